/*
 * Presents a chart's cell set as an export grid with one extra column and one extra row. When
 * there is more than one Y-axis measure, that grid also repeats each data row once per measure.
 * Cells classifies a requested export position with GetGridZone, maps it to the underlying cell
 * set with GetRealLocation, and wraps the result in an export cell for that zone. GetYAxisMeasures
 * supplies the measure count that RowCount, Cells and GetRealLocation all depend on, and never
 * returns less than 1.
 */
using System;
using SydeMex.CyriTia.WPF.Export;
namespace SydeMex.CyriTia.WPF.Chart
{
    internal class TCellSetExport : ICellSet
    {
        /// <summary>
        /// Wrapped cell set, assigned once by the constructor, which rejects null, so members use
        /// it without further checks.
        /// </summary>
        private TCellSet _CellSet;
        #region ICellSet Members
        public TCellSet CellSet
        {
            get { return _CellSet; }
        }
        public TCellSetExport(TCellSet ACellSet)
        {
            if (ACellSet == null)
            {
                throw new Exception("Unxpected null value !! cellset == null !!");
            }
            this._CellSet = ACellSet;
        }
        public int ColumnCount
        {
            get
            {
                // The extra column sits at index equal to the underlying FixedColumns and counts
                // as fixed (see FixedColumns), which GetGridZone uses for RowRightHeader.
                return this._CellSet.ColumnCount + 1;
            }
        }
        public int RowCount
        {
            get
            {
                int ret = this._CellSet.RowCount + 1;
                int chartCount = GetYAxisMeasures();
                // With several measures, each row below the fixed rows is repeated once per
                // measure, plus one trailing row; e.g. FixedRows 2, RowCount 5 and three measures
                // give 2 + 3*3 + 1 = 12.
                if (chartCount > 1)
                {
                    ret = _CellSet.FixedRows + (_CellSet.RowCount - _CellSet.FixedRows) * chartCount + 1;
                }
                return ret;
            }
        }
        public int FixedColumns
        {
            get
            {
                return this._CellSet.FixedColumns + 1;
            }
        }
        internal int GetYAxisMeasures()
        {
            // The direct cast throws if the grid is not a TOLAPChart.
            int ret = ((TOLAPChart)this._CellSet.Grid).AxesLayout.fYAxisMeasures.Count;
            // Clamped to 1 so callers can divide and take remainders by the result.
            if (ret == 0)
                ret = 1;
            return ret;
        }
        private ICell GetICell(int Col, int Row)
        {
            ICell cell = null;
            // Reads through the grid's CellSet property rather than the wrapped field.
            cell = this._CellSet.Grid.CellSet.Cells(Col, Row);
            return cell;
        }
        void Test() { }
        public ICell Cells(int Column, int Row)
        {
            TChartGridZone Zone = GetGridZone(Column, Row);
            ICell cell = null;
            TExportPoints p = null;
            // must be => 1;
            int chartCount = GetYAxisMeasures();
            switch (Zone)
            {

                // The top-left corner breaks out to the code after the switch; every other handled
                // zone returns from inside it.
                case TChartGridZone.Unknown:
                    break;

                case TChartGridZone.MeasuresHeader:
                    p = GetRealLocation(Column, Row, chartCount, Zone) ;
					// Moves one column left to undo the extra export column.
					p.ColReal--;
                    return new T_CellExportChartBase(this, p, Zone);

                case TChartGridZone.HeaderUpLeft:
                    // Column - 1 undoes the extra export column before reading the underlying
                    // cell.
                    cell = GetICell(Column - 1, Row);
                    return new T_CellExportMemberChart(_CellSet, cell, Zone);

                case TChartGridZone.HeaderUpRight:
                    p = GetRealLocation(Column, Row, chartCount, Zone);
                    p.ColReal--;
                    cell = GetICell(p.ColReal, p.RowReal);
                    return new T_CellExportAdaptorChart(this, cell, p, Zone);

                case TChartGridZone.RowLeftHeader:
                case TChartGridZone.RowRightHeader:
                    p = GetRealLocation(Column, Row, chartCount, Zone);
                    return new T_CellExportChartBase(_CellSet, p, Zone);

                case TChartGridZone.ColumnHeaderRight:
                    // The three-argument overload uses GridAll, so ChartIndex comes back as -1.
                    p = GetRealLocation(Column, Row, chartCount);
                    cell = GetICell(p.ColReal, p.RowReal);
                    return new T_CellExportMemberChart(this, cell, p, Zone);
                default:
                    return null;
            }
            // Clamps the column to the last underlying fixed column; e.g. with 2 underlying fixed
            // columns, export column 2 (the extra column) reads underlying column 1.
            while (Column >= this._CellSet.FixedColumns)
            {
                Column--;
            } 
            cell = this._CellSet.Grid.CellSet.Cells(Column, Row);       

			return new T_CellLevelExportChart (cell);
        }
        TExportPoints GetRealLocation(int Column, int Row, int YAxisMeasures)
        {
            return GetRealLocation(Column, Row, YAxisMeasures, TChartGridZone.GridAll);
        }
        TExportPoints GetRealLocation(int Column, int Row, int YAxisMeasures, TChartGridZone AZone)
        {
            // Col and Row keep the export coordinates; the fields set below describe the
            // underlying location.
            TExportPoints ret = new TExportPoints(Column, Row);
            // Rows below the fixed area form blocks of YAxisMeasures rows: the remainder picks the
            // measure and the quotient the underlying row. E.g. FixedRows 2, three measures,
            // export row 7: i = 5, ChartIndex 2, RowReal 2 + 1 = 3.
            int i = Row - this.FixedRows;
            switch (AZone)
            {
                case TChartGridZone.RowRightHeader:
                    ret.ChartIndex = i % YAxisMeasures;
                    break;
                case TChartGridZone.HeaderUpRight:
                    ret.ChartIndex = i % YAxisMeasures;
                    break;
                case TChartGridZone.RowLeftHeader:
                default:
                    // -1 marks a location not tied to one measure.
                    ret.ChartIndex = -1;
                    break;
            }
            if (YAxisMeasures != 0) i = i / YAxisMeasures;
            i = i + this.FixedRows;
            ret.RowReal = i;
            ret.ColReal = Column;
            // Every mapped location spans exactly one row.
            ret.RowSpan = 1;
            ret.RowSpanReal = 1;
            return ret;
        }
        public int FixedRows
        {
            get
            {
                return this._CellSet.FixedRows;
            }
        }
        #endregion
        internal TChartGridZone GetGridZone(int Column, int Row)
        {
            // Within the fixed columns, which include the extra column, the last-row test runs
            // before the extra-column test, so the bottom cell of the extra column is
            // RowLeftHeader rather than RowRightHeader.
            if (Column < this.FixedColumns)
            {
                if (Row < this.FixedRows)
                {
                    return TChartGridZone.Unknown;
                }
                else if (Row == this.RowCount - 1)
                {
                    return TChartGridZone.RowLeftHeader;
                }
                else if (Column == this.FixedColumns - 1)
                {
                    return TChartGridZone.RowRightHeader;
                }
                return TChartGridZone.ColumnHeaderRight;
            }
            // Outside the fixed columns, fixed rows are HeaderUpLeft, the last row is
            // MeasuresHeader and all other rows are HeaderUpRight.
            if (Row < this.FixedRows)
            {
                return TChartGridZone.HeaderUpLeft;
            }
            else if (Row == this.RowCount - 1)
            {
                return TChartGridZone.MeasuresHeader;
            }
            return TChartGridZone.HeaderUpRight;
        }
    }
    /// <summary>
    /// Pairs an export grid position (Col, Row) with the underlying position (ColReal, RowReal),
    /// the row spans and the measure index ChartIndex, all filled in by GetRealLocation.
    /// </summary>
    internal class TExportPoints
    {
        public int Col;
        public int Row;
        public int ColReal;
        public int RowReal;
        public int RowSpan;
        public int RowSpanReal;
        public int ChartIndex;
        public TExportPoints(int ACol, int ARow)
        {
            this.Col = ACol;
            this.Row = ARow;
        }
    }
}
