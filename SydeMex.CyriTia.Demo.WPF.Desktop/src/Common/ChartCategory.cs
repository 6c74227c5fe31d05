namespace SydeMex.CyriTia.Demo.WPF.Common
{
    /// <summary>
    /// Tree category that groups the chart samples.
    /// </summary>
    internal class ChartCategory : TreeCategory
    {
        public override string DisplayName
        {
            get { return "Chart samples"; }
        }
    }
}
