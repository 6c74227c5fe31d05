namespace Telerik.Examples.WP.Chart.Features
{
    /// <summary>GDP growth of one year; Percent is null where the year has no figure.</summary>
    public class GdpData
    {
        public string Year { get; set; }
        public double? Percent { get; set; }
    }
}
