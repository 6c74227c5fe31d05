// Stand-in for the charting library's Chart control used by SydeMex.CyriTia.WPF.Chart: it holds its
// series and axes in plain panels (Y axes left, plot area, X axes below); no chart rendering is rebuilt.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace System.Windows.Controls.DataVisualization.Charting
{
    /// <summary>
    /// Adding a series to Series puts it in PlotArea and refreshes it, and the refresh calls
    /// AttachAxes, which gets an X and a Y axis from AxisFactory, registers the series with each
    /// and adds any new axis to the side panels; a series removed from Series leaves PlotArea and
    /// is unregistered from both its axes. Title and LegendTitle are only stored and never shown,
    /// unlike the toolkit Chart, which displays its title and a legend headed by the legend title.
    /// </summary>
    public class Chart : ContentControl, ISeriesHost
    {
        private readonly StackPanel fXAxes = new StackPanel { Orientation = Controls.Orientation.Vertical };
        private readonly StackPanel fYAxes = new StackPanel { Orientation = Controls.Orientation.Horizontal };
        private readonly Grid fBackground = new Grid();
        private readonly Grid fForeground = new Grid();

        public Chart()
        {
            Series = new ObservableCollection<ISeries>();
            Series.CollectionChanged += Series_CollectionChanged;
            Axes = new ObservableCollection<IAxis>();
            BackgroundElements = new ObservableCollection<UIElement>();
            BackgroundElements.CollectionChanged += (s, e) => Fill(fBackground, BackgroundElements);
            ForegroundElements = new ObservableCollection<UIElement>();
            ForegroundElements.CollectionChanged += (s, e) => Fill(fForeground, ForegroundElements);
            AxisFactory = new TAxisFactory(this);
            PlotArea = new Grid();

            Grid root = new Grid();
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            root.ColumnDefinitions.Add(new ColumnDefinition());
            root.RowDefinitions.Add(new RowDefinition());
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            foreach (UIElement e in new UIElement[] { fBackground, PlotArea, fForeground })
            {
                root.Children.Add(e);
                Grid.SetColumn(e, 1);
            }
            root.Children.Add(fYAxes);
            root.Children.Add(fXAxes);
            Grid.SetColumn(fXAxes, 1);
            Grid.SetRow(fXAxes, 1);
            Content = root;
        }

        public object Title { get; set; }
        public object LegendTitle { get; set; }

        public ObservableCollection<ISeries> Series { get; private set; }
        public ObservableCollection<IAxis> Axes { get; private set; }
        public ObservableCollection<UIElement> ForegroundElements { get; private set; }
        public ObservableCollection<UIElement> BackgroundElements { get; private set; }

        public TAxisFactory AxisFactory { get; set; }

        /// <summary>The grid the series are drawn in.</summary>
        public Grid PlotArea { get; private set; }

        /// <summary>Category labels for category axes along X and Y; null lets the axis use the series values.</summary>
        public Func<IList<object>> CreateCategoryCollectionInnerX { get; set; }
        public Func<IList<object>> CreateCategoryCollectionInnerY { get; set; }

        /// <summary>Number of series side by side in one category slot.</summary>
        internal virtual int GetSeriesCount()
        {
            return Series.Count;
        }

        protected virtual void AddAxisToChartArea(Axis axis)
        {
            AddAxisToChartAreaInner(axis);
            (axis as DisplayAxis)?.Invalidate();
        }

        /// <summary>Places the axis: X axes below the plot area, Y axes to its left.</summary>
        protected virtual void AddAxisToChartAreaInner(Axis axis)
        {
            (axis.Parent as Panel)?.Children.Remove(axis);
            (axis.Orientation == AxisOrientation.X ? fXAxes : fYAxes).Children.Add(axis);
        }

        /// <summary>Gets an axis per orientation from the factory for the series and registers the series with it.</summary>
        internal void AttachAxes(DataPointSeries series)
        {
            object handler = series.Points.Count > 0 ? series.Points[0].HandlerValue : null;
            IDictionary<AxisOrientation, AxisType> types = AxisFactory.GetAxisType(handler);
            foreach (KeyValuePair<AxisOrientation, AxisType> kind in types.ToList())
            {
                // A transposed series runs its values along X and its categories along Y, so each
                // orientation takes the axis type given for the other one.
                AxisType type = series.IsTransposed ? types[kind.Key == AxisOrientation.X ? AxisOrientation.Y : AxisOrientation.X] : kind.Value;
                Axis axis = AxisFactory.GetAxis(kind.Key, type);
                if (axis == null)
                    continue;
                axis.AxisType = type;
                AxisFactory.SetCategoryCollectionInner(axis, series);
                Detach(series, series.AxisFor(kind.Key));
                if (axis.RegisteredListeners == null)
                    axis.RegisteredListeners = new TSeriesList();
                if (!axis.RegisteredListeners.Contains(series))
                    axis.RegisteredListeners.Add(series);
                if (kind.Key == AxisOrientation.X)
                    series.AxisX = axis;
                else
                    series.AxisY = axis;
                if (!Axes.Contains(axis))
                {
                    Axes.Add(axis);
                    AddAxisToChartArea(axis);
                }
                DisplayAxis display = axis as DisplayAxis;
                if (display != null && AxisFactory.AutoDataRanged)
                    display.RefreshDataRanges();
            }
        }

        private static void Detach(DataPointSeries series, Axis axis)
        {
            if (axis != null && axis.RegisteredListeners != null)
                axis.RegisteredListeners.Remove(series);
        }

        private void Series_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (Series s in PlotArea.Children.OfType<Series>().Where(x => !Series.Contains(x)).ToList())
            {
                PlotArea.Children.Remove(s);
                s.SeriesHost = null;
                DataPointSeries dps = s as DataPointSeries;
                if (dps != null)
                {
                    Detach(dps, dps.AxisX);
                    Detach(dps, dps.AxisY);
                    dps.AxisX = dps.AxisY = null;
                }
            }
            foreach (Series s in Series.OfType<Series>().Where(x => x.Parent == null))
            {
                s.SeriesHost = this;
                PlotArea.Children.Add(s);
                (s as DataPointSeries)?.Refresh();
            }
        }

        private static void Fill(Grid layer, IEnumerable<UIElement> elements)
        {
            layer.Children.Clear();
            foreach (UIElement e in elements)
                layer.Children.Add(e);
        }
    }
}
