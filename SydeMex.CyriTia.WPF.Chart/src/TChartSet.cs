/*
 * Keeps a grid of charts in columns and rows, with one vertical StackPanel per column for X axes
 * and one horizontal StackPanel per row for Y axes. The two-dimensional indexer creates each chart
 * on first access and gives it value_AxisReplaced, so axes made for a chart are moved into the
 * shared panels. Axis-wide work reads only the first child of each panel, through AxisX, AxisY and
 * AxisXY. BeginInit and EndInit suspend and resume the set's batch and those axes' batches, and
 * ChangeSeriesTypeState converts every chart's series inside that bracket.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media.Animation;

namespace SydeMex.CyriTia.WPF.Chart
{
    internal class TChartSet : ISeriesHost, IBatchCommand, IResourceDictionaryDispenser, IRequireSeriesHost
    {
        internal Dictionary<string, TMember> members;

        /// <summary>
        /// One panel per chart column, created in the constructor; Children[0] of each panel is
        /// treated as that column's X axis.
        /// </summary>
        protected List<Panel> _AxisesX;
        /// <summary>
        /// One panel per chart row; Children[0] of each panel is treated as that row's Y axis.
        /// </summary>
        private List<System.Windows.Controls.Panel> _AxisesY;

        internal TSeriesList RegisteredSeriesY;
        internal TSeriesList RegisteredSeriesX;

        /// <summary>
        /// Cleared by RefreshMinMax before every axis recomputes its data range.
        /// </summary>
        internal TRangeDouble CommonRangeX
        {
            get;
            set;
        }

        internal TRangeDouble CommonRangeY
        {
            get;
            set;
        }

        // коллекция осей значений вертикального положения
        public IList<Panel> AxisesX
        {
            get
            {
                return _AxisesX;
            }
        }

        // колекция осей значений горизонтального положения
        public IList<Panel> AxisesY
        {
            get
            {
                return _AxisesY;
            }
        }

        /// <summary>
        /// Yields Children[0] of each row panel and skips empty panels, so with 3 rows and one
        /// empty panel it yields 2 axes. The foreach cast throws if a panel is not a StackPanel.
        /// </summary>
        internal IEnumerable<Axis> AxisY()
        {
            foreach (StackPanel AxisPanel in AxisesY)
            {
                if (AxisPanel.Children.Count > 0)
                {
                    Axis axisY = (Axis)AxisPanel.Children[0];
                    yield return axisY;
                }
            }
        }
        internal IEnumerable<Axis> AxisX()
        {
            foreach (StackPanel AxisPanel in AxisesX)
            {
                if (AxisPanel.Children.Count > 0)
                {
                    Axis axisX = (Axis)AxisPanel.Children[0];
                    yield return axisX;
                }
            }
        }

        /// <summary>
        /// X axes come first, then Y axes. BeginInit, EndInit and DoInit use this order.
        /// </summary>
        internal IEnumerable<Axis> AxisXY()
        {
            foreach (StackPanel AxisPanel in AxisesX)
            {
                if (AxisPanel.Children.Count > 0)
                {
                    Axis axis = (Axis)AxisPanel.Children[0];
                    yield return axis;
                }
            }
            foreach (StackPanel AxisPanel in AxisesY)
            {
                if (AxisPanel.Children.Count > 0)
                {
                    Axis axis = (Axis)AxisPanel.Children[0];
                    yield return axis;
                }
            }
        }

        // возвращаем количество печатаемых колонок
        public int CountColumns
        {
            get
            {
                return _AxisesX.Count;
            }
        }

        // возвращаем количество печатаемых строк
        public int CountRows
        {
            get
            {
                return _AxisesY.Count;
            }
        }

        internal TBatchCommand Batch
        {
            get
            {
                return _BatchCommand;
            }
        }

        public TChartSet(int AColumn, int ARow)
        {
            // Refresh step that RefreshMinMax runs on each axis: it invalidates the axis and then
            // recomputes its data ranges.
            action = new Action<DisplayAxis>(a =>
            {
                a.Invalidate();
                a.RefreshDataRanges();
            });
            // -1 marks the series count as not yet computed; see GetSeriesCount.
            _GetSeriesCount = -1;

            _AxisesX = new List<Panel>(AColumn);
            _AxisesY = new List<Panel>(ARow);

            // Capacity alone leaves Count at 0, so the loop's _AxisesX[i] assignment would throw.
            // Padding with nulls makes Count equal AColumn, for example 2 nulls for 2 columns,
            // which the loop then replaces with StackPanels.
            _AxisesX.AddRange(new Panel[AColumn]);
            _AxisesY.AddRange(new Panel[ARow]);

            for (int i = 0; i < AColumn; i++)
            {
                StackPanel sp = new StackPanel();
                sp.Orientation = Orientation.Vertical;
                _AxisesX[i] = sp;
            }
            for (int i = 0; i < ARow; i++)
            {
                StackPanel sp = new StackPanel();
                sp.Orientation = Orientation.Horizontal;
                _AxisesY[i] = sp;
            }
            _Charts = new TChart[AColumn, ARow];
            RegisteredSeriesY = new TSeriesList();
            // The name carries the grid size, so 2 columns and 3 rows give "Y[COL=2 ROW=3]".
            RegisteredSeriesY.Name = string.Format("Y[COL={0} ROW={1}]", AColumn, ARow);
            CommonRangeX = new TRangeDouble();
            CommonRangeY = new TRangeDouble();
            _BatchCommand = new TBatchCommand();
            Batch.OnDoInit += new EventHandler(Batch_OnDoInit);
            Batch.OnInvalidate += new EventHandler(Batch_OnInvalidate);
        }

        private void Batch_OnInvalidate(object sender, EventArgs e)
        {
        }

        private void Batch_OnDoInit(object sender, EventArgs e)
        {
        }

        // двумерный индексатор диаграмм
        internal virtual TChart this[int AColumn, int ARow]
        {
            // On first access to a cell, builds a chart and wires it to this set's grid,
            // axis-replaced callback and axis factory, so each cell's chart is created at most
            // once. Indexes outside the constructor's sizes throw from GetValue.
            get
            {
                TChart result = (TChart)_Charts.GetValue(AColumn, ARow);
                if (result == null)
                {
                    // The new chart receives whatever iGrid holds at that moment.
                    result = new TChart(iGrid, value_AxisReplaced);
                    result.Col = AColumn;
                    result.Row = ARow;
                    result._ChartSet = this;
                    result.AxisFactory = new TAxisFactoryRS(result, this);
                }
                _Charts[AColumn, ARow] = result;
                return result;
            }
        }

        // возвращаем все открытые диаграммы
        internal IEnumerable<TChart> GetAllChart()
        {
            // Walks column by column, so a 2×3 set yields 6 charts in the order [0,0], [0,1],
            // [0,2], [1,0]… Iterating it creates every chart that does not exist yet.
            for (int Column = 0; Column < this.CountColumns; Column++)
            {
                for (int Row = 0; Row < this.CountRows; Row++)
                {
                    yield return this[Column, Row];
                }
            }
        }
        internal TChart[,] _Charts;

        internal void PrepearChart(int AColumn, int ARow)
        {
        }

        /// <summary>
        /// A WPF element can have only one parent panel, so the axis is taken out of its old panel
        /// before it is added to a new one. X axes are appended to their column's panel. Y axes are
        /// inserted at the front, so the newest Y axis becomes Children[0], which is the only child
        /// AxisY() and RefreshCategoryAxes read.
        /// </summary>
        internal virtual void value_AxisReplaced(TChart sender, EventAxisReplacedArg e)
        {
            if (e.Axis.Parent != null)
            {
                StackPanel sp = e.Axis.Parent as StackPanel;
                sp.Children.Remove(e.Axis as Control);
            }

            if (e.Axis.Orientation == AxisOrientation.X)
            {
                // The sender's Col chooses the column panel, and Row chooses the row panel below.
                _AxisesX[sender.Col].Children.Add(e.Axis);
                e.Axis.SizeChanged += new SizeChangedEventHandler(TChartSet_SizeChanged);
            }
            else
            {
                _AxisesY[sender.Row].Children.Insert(0, e.Axis);
                e.Axis.SizeChanged += new SizeChangedEventHandler(TChartSet_SizeChanged);
            }
        }

        private void TChartSet_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        /// <summary>
        /// Only DataPointSeries get the point-added hook. The assignment replaces any hook already
        /// set, and other series are left unchanged.
        /// </summary>
        internal void SetBackColorTo(TChart AChart, ISeries series)
        {
            if (series is DataPointSeries)
            {
                (series as DataPointSeries).AfterPointAdd = new Action<DataPointSeries, DataPoint>(AfterPointAdd_Action);
            }
        }

        /// <summary>
        /// Empty here. Derived sets override it to act on each point added to a hooked series.
        /// </summary>
        internal virtual void AfterPointAdd_Action(ISeries series, DataPoint point)
        {
        }

        /// <summary>Recomputes the common X and Y ranges from all series of the set and redraws every axis.</summary>
        internal void RefreshMinMax()
        {
            CommonRangeX.Clear();
            CommonRangeY.Clear();
            // OfType skips axes that are not DisplayAxis, so mixed axis types do not throw here.
            foreach (DisplayAxis a in AxisXY().OfType<DisplayAxis>())
                action(a);
        }

        internal void RefreshCategoryAxes()
        {
            // Returns without work while the grid has no cells or the first column or row has no
            // axis yet.
            if (AxisesY.Count == 0 || AxisesX.Count == 0)
                return;
            if (AxisesY[0].Children.Count == 0 || AxisesX[0].Children.Count == 0)
                return;
            Axis axisY = this.AxisesY[0].Children[0] as Axis;
            Axis axisX = this.AxisesX[0].Children[0] as Axis;

            Action<DisplayAxis> action = a =>
            {
                a.Invalidate();
                a.RefreshDataRanges();
            };

            // The first column's X axis and the first row's Y axis decide for their whole
            // direction. If column 0's X axis is Category and row 0's Y axis is not, only the X
            // axes are refreshed.
            if (axisX.AxisType == AxisType.Category)
            {
                foreach (DisplayAxis ax in this.AxisX())
                {
                    action(ax);
                }
            }

            if (axisY.AxisType == AxisType.Category)
            {
                foreach (DisplayAxis ax in this.AxisY())
                {
                    action(ax);
                }
            }
        }

        /// <summary>
        /// Null until ChangeSeriesTypeState first runs. After that it is true only when the last
        /// requested type was Pie.
        /// </summary>
        internal System.Nullable<Boolean> IsPieAll
        {
            get { return _IsPieAll; }
        }

        internal virtual void ChangeSeriesTypeState(SeriesType ASeriesType)
        {
            _IsPieAll = (ASeriesType == SeriesType.Pie);
            this.BeginInit();
            // Reset on every call, then set when the new type crosses a column, pie or stacked
            // family boundary.
            _needinvalidate = false;

            if (CountColumns > 0 && CountRows > 0)
            {
                // Compares against the type of chart [0,0]'s series, or the enum default when that
                // chart has no series.
                SeriesType createdSeriesType = default(SeriesType);
                if (this[0, 0].Series.Count > 0)
                    createdSeriesType = SeriesConverter.GetSeriesType(this[0, 0].Series);

                // The name comes from the first Y measure if there is one, otherwise from the X
                // measure, otherwise it stays empty.
                string seriesName = string.Empty;
                if (iGrid.Grid.AxesLayout.fYAxisMeasures.Count > 0)
                {
                    seriesName = iGrid.Grid.AxesLayout.fYAxisMeasures[0][0].UniqueName;
                }
                else if (iGrid.Grid.AxesLayout.fXAxisMeasure != null)
                {
                    seriesName = iGrid.Grid.AxesLayout.fXAxisMeasure.UniqueName;
                }

                bool containsAttribute = SeriesTypeManager.Contains(seriesName, iGrid);
                if (containsAttribute)
                {
                    // When the name is known to SeriesTypeManager, only a change of family counts.
                    // Column to Radar leaves the flag false because both are column-like. Column
                    // to StackedColumn sets it because the stacked state differs.
                    if (IsColumnLike(ASeriesType) != IsColumnLike(createdSeriesType) || IsPieLike(ASeriesType) != IsPieLike(createdSeriesType) || IsStacked(ASeriesType) != IsStacked(createdSeriesType))
                        _needinvalidate = true;
                }
                else
                {
                    // Otherwise any column-like or stacked target sets the flag.
                    if (IsColumnLike(ASeriesType) || IsStacked(ASeriesType))
                        _needinvalidate = true;
                }
            }
            foreach (var chart in this.GetAllChart())
            {
                // Converts from a snapshot, so the loop does not depend on chart.Series staying
                // unchanged while series are converted.
                List<ISeries> _series = new List<ISeries>(chart.Series.Cast<ISeries>());
                foreach (var series in _series)
                {
                    SeriesConverter.ConvertTo(series, ASeriesType, iGrid);
                }
            }


            this.EndInit();
        }

        private Boolean IsColumnLike(SeriesType AType)
        {
            // Radar counts as column-like here.
            return ((AType == SeriesType.Column) || (AType == SeriesType.Radar));
        }
        private Boolean IsStacked(SeriesType AType)
        {
            // Covers the stacked area, column, bar and radar types and their 100% variants.
            return ((AType == SeriesType.StackedArea) || (AType == SeriesType.StackedArea100)
                 || (AType == SeriesType.StackedColumn) || (AType == SeriesType.StackedColumn100)
                 || (AType == SeriesType.StackedBar) || (AType == SeriesType.StackedBar100)
                 || (AType == SeriesType.StackedRadar) || (AType == SeriesType.StackedRadar100));
        }
        private Boolean IsPieLike(SeriesType AType)
        {
            return (AType == SeriesType.Pie);
        }

        private System.Nullable<Boolean> _IsPieAll;

        internal int GetSeriesCount()
        {
            // Computed once and then cached as the largest Series.Count over all charts: counts of
            // 3, 5 and 2 give 5. With no cells the value stays -1 and is recomputed on each call.
            // Computing it creates every chart.
            if (_GetSeriesCount == -1)
            {
                foreach (TChart chart in this.GetAllChart())
                {
                    _GetSeriesCount = Math.Max(_GetSeriesCount, chart.Series.Count);
                }
            }
            return _GetSeriesCount;
        }
        private int _GetSeriesCount;

        #region реализация IBatchCommand

        public void BeginInit()
        {
            // Axis batches are opened only when the set's batch is not already updating. A nested
            // BeginInit then touches only the set's batch.
            if (!IsUpdate)
            {
                foreach (Axis iter in AxisXY())
                {
                    iter.Batch.BeginInit();
                }
            }
            this.Batch.BeginInit();
        }
        public void EndInit()
        {
            // Closes the set's batch first, so the axis batches end only once the set reports it
            // is no longer updating, which mirrors BeginInit.
            this.Batch.EndInit();
            if (!IsUpdate)
            {
                foreach (Axis iter in AxisXY())
                {
                    iter.Batch.EndInit();
                }
            }
        }
        /// <summary>
        /// Unlike Begin and End, this always reaches the set's batch and the first axis of every
        /// panel.
        /// </summary>
        public void DoInit()
        {
            this.Batch.DoInit();
            foreach (Axis iter in AxisXY())
            {
                iter.Batch.DoInit();
            }
        }
        public Boolean IsUpdate
        {
            get
            {
                return this.Batch.IsUpdate;
            }
        }
        #endregion

        #region реализация ISeriesHost
        /// <summary>
        /// ISeriesHost is implemented only nominally. Every member in this region throws
        /// NotSupportedException, so the set must not be used through that interface.
        /// </summary>
        public ObservableCollection<IAxis> Axes
        { get { throw new NotSupportedException(); } }
        public ObservableCollection<Series> Series
        { get { throw new NotSupportedException(); } }
        public ObservableCollection<UIElement> ForegroundElements
        { get { throw new NotSupportedException(); } }
        public ObservableCollection<UIElement> BackgroundElements
        { get { throw new NotSupportedException(); } }
        public event RoutedEventHandler GlobalSeriesIndexesInvalidated;
        public ISeriesHost SeriesHost
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        public IEnumerator<System.Windows.Style> GetStylesWhere(Func<System.Windows.Style, bool> stylePredicate)
        {
            throw new NotSupportedException();
        }
        public void ResetStyles()
        {
            throw new NotSupportedException();
        }

        ObservableCollection<ISeries> ISeriesHost.Series
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        private TBatchCommand _BatchCommand;

        /// <summary>
        /// Throws as well, like the ISeriesHost members.
        /// </summary>
        public IEnumerator<ResourceDictionary> GetResourceDictionariesWhere(Func<ResourceDictionary, bool> predicate)
        {
            throw new NotSupportedException();
        }
        public event EventHandler ResourceDictionariesChanged;

        /// <summary>
        /// Passed to each new chart and read by ChangeSeriesTypeState for measures and series
        /// conversion.
        /// </summary>
        public InternalGridChart iGrid { get; set; }

        protected bool _needinvalidate;        

        private Action<DisplayAxis> action;
    }
}
