namespace SydeMex.CyriTia.WPF
{
    /// <summary>A chart export cell that knows its zone of the chart grid (axes, headers, the empty corner).</summary>
    internal interface IChartGridZone
    {
        Export.TChartGridZone Zone { get; }
    }
}
