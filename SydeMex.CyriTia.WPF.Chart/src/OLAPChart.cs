/*
 * Wires one chart set of an OLAP chart grid into its shared container. TOLAPChartSet styles each
 * added data point from its handler's details and lines plot-area margins up with axis margins. It
 * also switches series types by measure and then rebuilds the grid. TOLAPChartSetMain owns every
 * chart set and the one list of X-axis panels they share. Its batch-init handler refreshes
 * min/max, then re-applies earlier chart types, then runs deferred actions once.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;
using SydeMex.CyriTia.WPF.Chart;

#endregion

namespace SydeMex.CyriTia.WPF.Chart
{
    internal class TOLAPChartSet : TChartSet
    {
// ReSharper disable once InconsistentNaming

        protected TOLAPChartSetMain _OLAPChartSetMain;

// ReSharper disable once RedundantOverridenMember
        internal override void value_AxisReplaced(TChart sender, EventAxisReplacedArg e)
        {
            base.value_AxisReplaced(sender, e);
        }

        // ReSharper disable once InconsistentNaming
        internal void SetMargin(Axis AAxis)
        {
            // i indexes the X-axis column of AAxis and j its Y-axis row, counted by walking the
            // axis panels.
            int i = 0, j = 0;

            if (AAxis.Orientation == AxisOrientation.X)
            {
                // The walk stops at the panel whose first child is AAxis, or at the first empty
                // panel, so i is the count of earlier non-matching panels.
                foreach (Panel pnl in this.AxisesX)
                {
                    if (pnl.Children.Count == 0 || pnl.Children[0] == AAxis)
                        break;
                    i++;
                }

                // X-axis panels are shared by all chart sets, so column i is adjusted in every
                // chart set, row by row, skipping empty cells.
                foreach (var cs in this._OLAPChartSetMain.ChartSets)
                    for (var k = 0; k < cs.AxisesY.Count; k++)
                    {
                        if (cs[i, k] == null)
                            continue;
                        var g = cs[i, k].PlotArea; // Grid
                        if (g != null)
                        {
                            // Only left and right come from the axis, so the plot area's top and
                            // bottom margins are kept.
                            g.Margin = new Thickness(AAxis.Margin.Left, g.Margin.Top, AAxis.Margin.Right, g.Margin.Bottom);
                            g.MinWidth = AAxis.ActualWidth;
                        }
                    }
            }
            else
            {
                foreach (Panel pnl in this.AxisesY)
                {
                    if (pnl.Children[0] == AAxis)
                        break;
                    j++;
                }
                // A Y axis belongs to this chart set alone, so only its own cells in row j get the
                // axis top and bottom margins, each less 2.0.
                for (var k = 0; k < this.AxisesX.Count; k++)
                {
                    var g = this[k, j].PlotArea; // Grid

                    g.Margin = new Thickness(g.Margin.Left, AAxis.Margin.Top - 2.0, g.Margin.Right, AAxis.Margin.Bottom - 2.0);
                }
            }
        }

// ReSharper disable once InconsistentNaming
        internal readonly Size __DEFAULT_POINT_SIZE = new Size(8.0, 8.0);

        public TOLAPChartSet(int AColumn, int ARow, List<Panel> AListX, TOLAPChartSetMain AChartSet)
            : base(AColumn, ARow)
        {
            // AListX is kept as given, so a panel added or replaced through one chart set is seen
            // by every chart set built on that list.
            this._AxisesX = AListX;
            this._OLAPChartSetMain = AChartSet;
        }

// ReSharper disable once RedundantOverridenMember
        internal override void AfterPointAdd_Action(ISeries series, DataPoint point)
        {
            base.AfterPointAdd_Action(series, point);

            var dd = ((IDataPoint) point);

            var handler = (IDataPointHandler)dd.GetHandler();

            ((IDataPoint)point).Background = Colors.Magenta;
            point.Size = __DEFAULT_POINT_SIZE;

            if (handler == null)
                return;

            ((IDataPoint)point).Background = handler.Details.GetColor(handler.Series, this.iGrid);

            // A NaN size becomes 0.0, so the point gets a 0x0 size instead of NaN.
            double sw = handler.Details.GetSize(handler.Series, this.iGrid);
            if (double.IsNaN(sw))
                sw = 0.0;
            point.Size = new Size(sw, sw);

            // Only scatter points have a marker shape, and the black one-unit border is set only
            // on the handler path.
            if (point is ScatterDataPoint)
                ((ScatterDataPoint) point).MarkerType = handler.Details.GetShape(handler.Series, this.iGrid);
            point.BorderThickness = new Thickness(1.0,1.0,1.0,1.0);
            point.BorderBrush = new SolidColorBrush(Colors.Black);
        }


        // ReSharper disable once InconsistentNaming
        internal override void ChangeSeriesTypeState(SeriesType ASeriesType)
        {
            // Min/max are refreshed before the base switches the type, and category axes are
            // refreshed after it, all inside BeginInit/EndInit.
            BeginInit();
            RefreshMinMax();

            base.ChangeSeriesTypeState(ASeriesType);

            RefreshCategoryAxes();
            // The chart set's position in ChartSets picks its entry in the Y-axis measure lists.
            var i = this._OLAPChartSetMain.ChartSets.IndexOf(this);
            string measureName = string.Empty;
            // The name comes from the first measure of that Y entry if there is one, otherwise
            // from the X-axis measure, otherwise it stays empty.
            if (this.iGrid.Grid.AxesLayout.fYAxisMeasures.Count > 0
                && ((this.iGrid.Grid.AxesLayout.fYAxisMeasures[i] as List<TMeasure>)).Count > 0)
            {
                measureName = ((this.iGrid.Grid.AxesLayout.fYAxisMeasures[i] 
                    as List<TMeasure>))[0].UniqueName;
            }
            else if (this.iGrid.Grid.AxesLayout.fXAxisMeasure != null)
                measureName = this.iGrid.Grid.AxesLayout.fXAxisMeasure.UniqueName;
            SeriesTypeManager.ChangeSeriesType(measureName, ASeriesType, this.iGrid);
            this.iGrid.Rebuild();

            EndInit();
        }


// ReSharper disable RedundantOverridenMember

        // ReSharper disable once InconsistentNaming
        private void ResetCanvas(Canvas c)
        {
            // NaN width and height let WPF layout size the canvas to its content again, and the
            // invalidations force a new measure and arrange pass.
            c.Width = double.NaN;
            c.Height = double.NaN;
            c.InvalidateMeasure();
            c.InvalidateArrange();
        }

// ReSharper restore RedundantOverridenMember

        internal bool IsFirstSeriesPresent
        {
            // Only cell (0,0) is checked, and the same cell gives the type for GetFirstSeriesType.
            get { return this[0, 0].Series.Count > 0; }
        }

        internal SeriesType GetFirstSeriesType()
        {
            return SeriesConverter.GetSeriesType(this[0, 0].Series);
        }
    }

    internal partial class TOLAPChartSetMain
    {
        protected List<Panel> _AxisesX;
        internal List<TOLAPChartSet> _ChartSets;

        /// <summary>
        ///  Располагаем список серий для оси X, (для черчения Min/Max/Axis в общем случае серии нужны общие), хранится только 1 экз. (элемент всегда существует)
        ///  </summary>
        /// <remarks>
        ///  Реализуется общий список серий для всех областей (тут находится серия-фиктивная, диапазон по X можно получить отсюда)
        /// </remarks>
        internal TSeriesList RegisteredSeriesCommonX;

        /// <summary>
        /// The batch command's OnDoInit is wired in the constructor to BatchCommand_OnDoInit.
        /// </summary>
        private TBatchCommand _BatchCommand;
        private InternalGridChart _InternalGridChart;

        private List<Action> _SetChartsTypeActions;

        private void BatchCommand_OnDoInit(object sender, EventArgs e)
        {
            foreach (var cs in this.ChartSets)
            {
                cs.RefreshMinMax();
            }
            this.RefreshChartsType();
            if (this._SetChartsTypeActions != null)
            {
                // Each deferred action runs once, and the list is then dropped so a later init
                // does not run it again.
                this._SetChartsTypeActions.ForEach(x => x.Invoke());
                this._SetChartsTypeActions = null;
            }
        }

        private void RefreshChartsType()
        {
            SeriesType[] prevChartsType = null;
            try
            {
                if (this._InternalGridChart != null && this._InternalGridChart.ChartsType != null)
                {
                    prevChartsType = this._InternalGridChart.ChartsType;
                }

                if (prevChartsType != null)
                {
                    var newChartsType = this.GetChartsType();
                    // Types are re-applied only when the counts match and an earlier type is
                    // absent from the new set: earlier [Line, Pie] with new [Line, Line]
                    // re-applies, but earlier [Line, Pie] with new [Pie, Line] does not, since
                    // Except compares as sets.
                    if (prevChartsType.Length == newChartsType.Length && prevChartsType.Except(newChartsType).Count() != 0)
                    {
                        // Entry i is applied to ChartSets[i].
                        for (int i = 0; i < prevChartsType.Length; i++)
                            this.ChartSets[i].ChangeSeriesTypeState(prevChartsType[i]);
                    }
                }
            }
            finally
            {
                // The grid's ChartsType is cleared even when re-applying throws.
                if (_InternalGridChart != null && _InternalGridChart.Grid != null)
                    _InternalGridChart.Grid.ChartsType = null;
            }
        }

    }
}
