namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>What a chart grid puts on one axis (X, color, size or shape) and the range of its values.</summary>
    public class TChartAxisDescriptor
    {
        public TChartAxisDescriptor(IDescriptionable AItem)
        {
            Item = AItem;
            Axis = new TChartAxis();
        }

        /// <summary>The measure or hierarchy on the axis; null for an empty axis.</summary>
        public IDescriptionable Item { get; private set; }
        public TChartAxis Axis { get; private set; }
    }
}
