using System.Windows.Media;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>A remembered trend: its color (Value1) and kind (Value2), changed in place.</summary>
    internal class TrendWrapper
    {
        internal TrendWrapper(Color AColor, TrendType ATrendType)
        {
            Value1 = AColor;
            Value2 = ATrendType;
        }

        public Color Value1 { get; set; }
        public TrendType Value2 { get; set; }
    }
}
