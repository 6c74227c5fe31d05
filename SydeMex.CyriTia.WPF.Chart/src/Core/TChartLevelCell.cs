/*
 * Exposes a corner cell of the chart grid that names one trellis hierarchy. Its level is the
 * hierarchy's top level, and expanding all nodes is passed to the cell set for that level.
 */
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>A corner cell of a chart cell set naming a trellis hierarchy.</summary>
    public class TChartLevelCell : ILevelCell
    {
        private readonly TChartCellSet fCellSet;
        private readonly THierarchy fHierarchy;
        private readonly int fColumn, fRow;

        internal TChartLevelCell(TChartCellSet ACellSet, THierarchy AHierarchy, int AColumn, int ARow)
        {
            fCellSet = ACellSet;
            fHierarchy = AHierarchy;
            fColumn = AColumn;
            fRow = ARow;
        }

        public TCellType CellType { get { return TCellType.ctLevel; } }
        public TCellSet CellSet { get { return fCellSet; } }
        public int StartColumn { get { return fColumn; } }
        public int StartRow { get { return fRow; } }
        public int ColSpan { get { return 1; } }
        public int RowSpan { get { return 1; } }
        public int PagedStartColumn { get { return fColumn; } }
        public int PagedStartRow { get { return fRow; } }
        public string Value { get { return fHierarchy.DisplayName; } }
        public string Description { get { return fHierarchy.DisplayName; } }
        /// <summary>
        /// Always the top level, even when the trellis members come from a deeper visible level.
        /// </summary>
        public TLevel Level { get { return fHierarchy.Levels[0]; } }
        public byte Indent { get { return 0; } }

        public void ExpandAllNodes(TPossibleDrillActions Mode)
        {
            // The expansion is carried out by the cell set for this hierarchy's top level.
            fCellSet.ExpandAllNodes(Mode, Level);
        }
    }
}
