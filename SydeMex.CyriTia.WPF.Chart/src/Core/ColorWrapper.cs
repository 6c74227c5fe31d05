using System.Windows.Media;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>A remembered color, changed in place.</summary>
    internal class ColorWrapper
    {
        internal ColorWrapper(Color AColor) { Color = AColor; }

        public Color Color { get; set; }
    }
}
