/*
 * Exposes one chart cell of the chart grid: its position, its cube address of trellis members, the
 * charts built for each Y measure group, and the category lists and X range that all cells share.
 * RowMember and ColumnMember find the cell's innermost headers in the cell set's table.
 */
using System.Collections.Generic;
using System.Linq;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>A chart cell of a chart cell set: the charts of one trellis row and column.</summary>
    public class TChartDataCell : IChartCell
    {
        private readonly TChartCellSet fCellSet;
        private readonly ICubeAddress fAddress;
        private readonly int fColumn, fRow;
        private readonly List<TMember> fXMembers, fYMembers;
        internal TChartArea[] fCharts;

        internal TChartDataCell(TChartCellSet ACellSet, ICubeAddress AAddress, int AColumn, int ARow, List<TMember> AXMembers, List<TMember> AYMembers)
        {
            fCellSet = ACellSet;
            fAddress = AAddress;
            fColumn = AColumn;
            fRow = ARow;
            fXMembers = AXMembers;
            fYMembers = AYMembers;
            // Sized to the number of Y measure groups; Layout fills each slot after construction.
            fCharts = new TChartArea[ACellSet.YAxesDescriptor.ChartAreas.Count];
        }

        public TCellType CellType { get { return TCellType.Chart; } }
        public TCellSet CellSet { get { return fCellSet; } }
        public int StartColumn { get { return fColumn; } }
        public int StartRow { get { return fRow; } }
        public int ColSpan { get { return 1; } }
        public int RowSpan { get { return 1; } }
        public int PagedStartColumn { get { return fColumn; } }
        public int PagedStartRow { get { return fRow; } }
        public string Value { get { return string.Empty; } }

        public string Description
        {
            // Lists the cell's trellis members, row members first, joined by commas.
            get { return string.Join(", ", Enumerable.Range(0, fAddress.LevelsCount).Select(i => fAddress.Members(i).DisplayName)); }
        }

        public ICubeAddress Address { get { return fAddress; } }

        /// <summary>The innermost header of the cell's trellis row; null when no row hierarchy makes chart rows.</summary>
        public IMemberCell RowMember
        {
            // The innermost row header sits in the last fixed column of the same row.
            get { return fCellSet.FixedColumns == 0 ? null : fCellSet.Cells(fCellSet.FixedColumns - 1, fRow) as IMemberCell; }
        }

        public IMemberCell ColumnMember
        {
            // The innermost column header sits in the last fixed row of the same column; null when
            // there is no column trellis.
            get { return fCellSet.FixedRows == 0 ? null : fCellSet.Cells(fColumn, fCellSet.FixedRows - 1) as IMemberCell; }
        }

        public TChartArea[] Charts { get { return fCharts; } }
        /// <summary>
        /// The X range comes from the cell set and is the same object for every chart cell.
        /// </summary>
        public TChartAxis AxisX { get { return fCellSet.XAxisDescriptor.Axis; } }
        public IList<TMember> XMembers { get { return fXMembers; } }
        public IList<TMember> YMembers { get { return fYMembers; } }

        public IList<TCubeAction> Actions(TChartCellDetails details)
        {
            // Actions are looked up by the point's own address, which adds category and other
            // members to the cell's address.
            return fCellSet.Grid.Cube.GetCubeActions(details.Address);
        }
    }
}
