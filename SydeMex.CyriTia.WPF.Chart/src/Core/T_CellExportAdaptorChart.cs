/*
 * Exports one chart cell of a chart grid. It takes its caption from the wrapped grid cell and its
 * picture from the chart set's area at this export position, or from the grid's whole-cell chart
 * image when that area is not available.
 */
using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>An export cell showing, as an image, the chart of one measure group in a chart cell.</summary>
    internal class T_CellExportAdaptorChart : T_CellExportChartBase
    {
        private readonly ICell fCell;

        public T_CellExportAdaptorChart(TCellSetExport AOwner, ICell ACell, TExportPoints APoints, TChartGridZone AZone)
            : base(AOwner, APoints, AZone)
        {
            fCell = ACell;
        }

        public override string Description { get { return fCell == null ? string.Empty : fCell.Description; } }

        public override System.Drawing.Image Image
        {
            get
            {
                TOLAPChartSetMain main = Chart.ChartSet;
                int area = fPoints.ChartIndex;
                // With no chart set, or with an area index outside its chart sets, this falls back
                // to the whole chart cell image. Both paths subtract the fixed columns and rows,
                // so the indexes count from the first data cell.
                if (main == null || area < 0 || area >= main.ChartSets.Count)
                    return Chart.GetImageChart(fPoints.ColReal - fCellSet.FixedColumns, fPoints.RowReal - fCellSet.FixedRows);
                return main[fPoints.ColReal - fCellSet.FixedColumns, fPoints.RowReal - fCellSet.FixedRows, area].GetDrawingImage();
            }
        }
    }
}
