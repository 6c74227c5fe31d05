namespace Telerik.Examples.WP.Chart
{
    /// <summary>One chart point: a value and its category (usually a date).</summary>
    public class ChartBusinessObject
    {
        public double Value { get; set; }
        public object Category { get; set; }
    }
}
