namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>The axes layout of a chart: measures go on the Y axis (in groups) unless put on X.</summary>
    public class TChartAxesLayout : TAxesLayout
    {
        public TChartAxesLayout(TOLAPChart AChart)
            : base(AChart)
        {
            fMeasureLayout = SydeMex.CyriTia.WPF.Common.TLayoutArea.laRow;
        }
    }
}
