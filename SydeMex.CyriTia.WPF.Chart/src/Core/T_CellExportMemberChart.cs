using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>
    /// An export cell showing a trellis header of a chart grid as a caption: a column header moved
    /// right by the inserted Y axis column, or a row header stretched over the rows of its charts.
    /// </summary>
    internal class T_CellExportMemberChart : T_CellExportChartBase
    {
        private readonly ICell fCell;
        private readonly int fColumn, fRow, fRowSpan;

        public T_CellExportMemberChart(TCellSet ACellSet, ICell ACell, TChartGridZone AZone)
            : base(ACellSet, new TExportPoints(ACell.StartColumn + 1, ACell.StartRow), AZone)
        {
            fCell = ACell;
            fColumn = ACell.StartColumn + 1;
            fRow = ACell.StartRow;
            fRowSpan = ACell.RowSpan;
        }

        public T_CellExportMemberChart(TCellSetExport AOwner, ICell ACell, TExportPoints APoints, TChartGridZone AZone)
            : base(AOwner, APoints, AZone)
        {
            fCell = ACell;
            int charts = AOwner.GetYAxisMeasures();
            fColumn = ACell.StartColumn;
            fRow = ACell.StartRow < fCellSet.FixedRows ? ACell.StartRow : fCellSet.FixedRows + (ACell.StartRow - fCellSet.FixedRows) * charts;
            fRowSpan = ACell.RowSpan * charts;
        }

        public override TCellType CellType { get { return TCellType.ctLevel; } }
        public override int StartColumn { get { return fColumn; } }
        public override int StartRow { get { return fRow; } }
        public override int ColSpan { get { return fCell.ColSpan; } }
        public override int RowSpan { get { return fRowSpan; } }
        public override string Value { get { return fCell.Value; } }
        public override string Description { get { return fCell.Description; } }
        public override System.Drawing.Image Image { get { return null; } }
    }
}
