namespace SydeMex.CyriTia.WPF
{
    /// <summary>Marks what a chart can put on an axis (a group of measures).</summary>
    public interface IChartable
    {
    }
}
