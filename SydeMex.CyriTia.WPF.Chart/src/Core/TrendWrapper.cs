using System.Windows.Media;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>A remembered trend: its color and kind, changed in place.</summary>
    internal class TrendWrapper
    {
        internal TrendWrapper(Color AColor, TrendType ATrendType)
        {
            Color = AColor;
            TrendType = ATrendType;
        }

        public Color Color { get; set; }
        public TrendType TrendType { get; set; }
    }
}
