namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>The range of the values a measure takes over all charts of a chart grid.</summary>
    public class TChartAxis
    {
        public double Min { get; private set; } = double.NaN;
        public double Max { get; private set; } = double.NaN;

        internal void Add(double Value)
        {
            if (double.IsNaN(Value) || double.IsInfinity(Value)) return;
            if (double.IsNaN(Min) || Value < Min) Min = Value;
            if (double.IsNaN(Max) || Value > Max) Max = Value;
        }
    }
}
