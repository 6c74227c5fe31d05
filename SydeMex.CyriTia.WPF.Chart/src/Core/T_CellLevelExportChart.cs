using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>An export cell for the fixed corner of a chart grid: the caption of the cell set's corner cell (empty where there is none).</summary>
    internal class T_CellLevelExportChart : ICell
    {
        private readonly ICell fCell;

        public T_CellLevelExportChart(ICell ACell)
        {
            fCell = ACell;
        }

        public TCellType CellType { get { return TCellType.ctLevel; } }
        public TCellSet CellSet { get { return fCell == null ? null : fCell.CellSet; } }
        public int StartColumn { get { return fCell == null ? 0 : fCell.StartColumn; } }
        public int StartRow { get { return fCell == null ? 0 : fCell.StartRow; } }
        public int ColSpan { get { return fCell == null ? 1 : fCell.ColSpan; } }
        public int RowSpan { get { return fCell == null ? 1 : fCell.RowSpan; } }
        public int PagedStartColumn { get { return StartColumn; } }
        public int PagedStartRow { get { return StartRow; } }
        public string Value { get { return fCell == null ? string.Empty : fCell.Value; } }
        public string Description { get { return fCell == null ? string.Empty : fCell.Description; } }
    }
}
