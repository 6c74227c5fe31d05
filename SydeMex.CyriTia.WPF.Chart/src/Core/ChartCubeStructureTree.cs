namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>The cube tree of a chart: when the color field of a pie chart is dragged back, the pie gets a new color field.</summary>
    public class ChartCubeStructureTree : CubeStructureTree
    {
        internal override bool NeedInvalidate(IDraggableObject draggedControl)
        {
            TOLAPChart chart = Grid as TOLAPChart;
            return chart != null && chart.ChartSet != null && chart.ChartSet.IsPieExist
                && draggedControl.Item == chart.AxesLayout.fColorAxisItem;
        }

        internal override void PieAddition(IDraggableObject draggedControl)
        {
            InternalGridChart g = ((TOLAPChart)Grid).iGrid as InternalGridChart;
            if (g == null) return;
            g.currentColorModifForPie = null;
            g.PrepearToPie();
        }
    }
}
