/*
 * Builds and feeds the grid of OLAP chart sets. The constructor makes one vertical StackPanel per
 * column as the shared X axes and at least one chart set, each tied to the common X series list.
 * SetCellContent maps a grid cell to data coordinates and loads that cell's chart in every chart
 * set. On the first data column or row, it also builds the Y or X axis for the cell. Queries
 * report whether a pie lies earlier in column 0 and list each chart set's first series type.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls.DataVisualization.Charting;

namespace SydeMex.CyriTia.WPF.Chart
{
    internal partial class TOLAPChartSetMain
    {
        #region Constructor
        public TOLAPChartSetMain(int AColumn, int ARow, int AChartAreaCount, 
            Dictionary<string, TMember> AMembers)
	    {
	        // The list is filled with AColumn nulls first so each slot can be assigned by index.
	        this._AxisesX = new List<Panel>(AColumn);
            this._AxisesX.AddRange(new Panel[AColumn]);
            for (int i = 0; i < AColumn; i++)
            {
                StackPanel panel = new StackPanel();
                panel.Orientation = Orientation.Vertical;
                this._AxisesX[i] = panel;
            }

            // A count of 0 still yields one chart set, so ChartSets is never empty from this
            // constructor; a negative count yields none.
            if (AChartAreaCount == 0)
                AChartAreaCount = 1;

            // Создаем общий список для необходимостей
            this.RegisteredSeriesCommonX = new TSeriesList();
            // For example, AColumn 3 and ARow 2 give the name OLAPMAIN[COL=3 ROW=2].
            this.RegisteredSeriesCommonX.Name = string.Format("OLAPMAIN[COL={0} ROW={1}]", AColumn, ARow);

            // Наиболее общий набор - генерат
            this._ChartSets = new List<TOLAPChartSet>();
            for (var i = 0; i < AChartAreaCount; i++)
            {
                var item = new TOLAPChartSet(AColumn, ARow, this._AxisesX, this);
                item.members = AMembers;
                item.RegisteredSeriesX = this.RegisteredSeriesCommonX;
                this._ChartSets.Add(item);
            }

            this._BatchCommand = new TBatchCommand();
            this._BatchCommand.OnDoInit += this.BatchCommand_OnDoInit;
        }
        #endregion
        #region properties
        internal List<TOLAPChartSet> ChartSets
        {
            get { return this._ChartSets; }
        }

        internal TBatchCommand Batch
        {
            get { return this._BatchCommand; }
        }

        /// <summary>
        /// The chart area picks the chart set first; column and row then pick the chart inside it.
        /// </summary>
        public TChart this[int AColumn, int ARow, int AChartArea]
        {
            get { return this._ChartSets[AChartArea][AColumn, ARow]; }
        }
        #endregion
        #region Methods
        internal void SetCellContent(ChartCell ACell, ICell ARCell, InternalGrid g)
        {
            this._InternalGridChart = g as InternalGridChart;

            // Grid coordinates become data coordinates: StartColumn 5 with 2 fixed columns gives
            // ac 3.
            var ac = ARCell.StartColumn - g.Grid.CellSet.FixedColumns;
            var ar = ARCell.StartRow - g.Grid.CellSet.FixedRows;

            var charts = new List<TChart>();
            // это для первого раза - проинициализируем данными
            foreach (TChartSet s in this._ChartSets)
            {
                s.iGrid = (InternalGridChart)g;
                charts.Add(s[ac, ar]);
                // charts.Count - 1 equals the chart set's index, so chart set n loads from the
                // cell's n-th chart.
                s[ac, ar].LoadFrom(ACell, ARCell, (ARCell as IChartCell).Charts[charts.Count - 1], charts.Count - 1);
            }

            ACell.Init(charts);

            //Axis-ы
            if ((g.Grid.CellSet.FixedColumns == ARCell.StartColumn)) // ось Y
            {
                List<Panel> laxises = new List<Panel>();
                foreach (TChartSet s in this._ChartSets)
                    laxises.Add(s.AxisesY[ar]);

                AxisGrid axisG = new AxisGrid();
                axisG.Init(laxises, ACell, false, charts);
            }

            if (g.Grid.CellSet.FixedRows == ARCell.StartRow) // ось X
            {
                List<Panel> laxises = new List<Panel>();
                laxises.Add(this._AxisesX[ac]);

                AxisGrid axisG = new AxisGrid();
                axisG.Init(laxises, ACell, true, charts);
            }
        }

        internal bool IsPieExpectThis(TChart fChart)
        {
            var chartSetsArr = this.ChartSets.ToArray();
            foreach (TOLAPChartSet cs in chartSetsArr)
                for (var ar = 0; ar < cs.CountRows; ar++)
                {
                    // Only column 0 rows before fChart are checked in each chart set; reaching
                    // fChart ends that chart set, and the search goes on in the next.
                    if (cs[0, ar] == fChart)
                        break;
                    if (cs[0, ar].Series.Count > 0 && cs[0, ar].Series[0] is PieSeries)
                        return true;
                }
            return false;
	    }

	    internal void SetChartsType(SeriesType[] value)
	    {
	    }

	    internal SeriesType[] GetChartsType()
	    {
	        // Chart sets without a series at (0,0) are skipped, so the array can be shorter than
	        // ChartSets.
	        return this.ChartSets.Where(x => x.IsFirstSeriesPresent).Select(x => x.GetFirstSeriesType()).ToArray();
	    }

        #endregion
    }
}
