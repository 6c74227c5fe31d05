// Stand-in for the charting library's series used by SydeMex.CyriTia.WPF.Chart: controls that make one
// data point per item of their source and place it by their axes; no chart rendering is rebuilt.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace System.Windows.Controls.DataVisualization.Charting
{
    public abstract class Series : ContentControl, ISeries
    {
        public ISeriesHost SeriesHost { get; set; }

        public object Trend { get; set; }
    }

    public abstract class DataPointSeries : Series
    {
        private readonly List<DataPoint> fPoints = new List<DataPoint>();
        protected readonly Canvas fCanvas = new Canvas();
        private readonly Shapes.Polyline fTrendLine = new Shapes.Polyline { StrokeThickness = 1.5 };

        protected DataPointSeries()
        {
            Content = fCanvas;
            fCanvas.SizeChanged += (s, e) => PlacePoints();
        }

        public IEnumerable ItemsSource { get; set; }
        public Binding DependentValueBinding { get; set; }
        public Binding IndependentValueBinding { get; set; }
        public Binding HandlerValueBinding { get; set; }

        /// <summary>Called for every point as soon as it is made and bound.</summary>
        public Action<DataPointSeries, DataPoint> AfterPointAdd { get; set; }

        internal IList<DataPoint> Points
        {
            get { return fPoints; }
        }

        internal Axis AxisX { get; set; }
        internal Axis AxisY { get; set; }

        /// <summary>True where the independent values run along the Y axis.</summary>
        protected internal virtual bool IsTransposed
        {
            get { return false; }
        }

        /// <summary>True where the points of several series share a category slot side by side.</summary>
        protected virtual bool IsClustered
        {
            get { return false; }
        }

        protected virtual DataPoint CreateDataPoint()
        {
            return new DataPoint();
        }

        /// <summary>Rebuilds the points from ItemsSource and the bindings, then lets the chart attach axes.</summary>
        public void Refresh()
        {
            fPoints.Clear();
            fCanvas.Children.Clear();
            if (ItemsSource != null)
            {
                foreach (object item in ItemsSource)
                {
                    DataPoint p = CreateDataPoint();
                    p.DataContext = item;
                    Bind(p, DataPoint.IndependentValueProperty, IndependentValueBinding);
                    Bind(p, DataPoint.DependentValueProperty, DependentValueBinding);
                    Bind(p, DataPoint.HandlerValueProperty, HandlerValueBinding);
                    fPoints.Add(p);
                    fCanvas.Children.Add(p);
                    AfterPointAdd?.Invoke(this, p);
                }
            }
            Chart chart = SeriesHost as Chart;
            if (chart != null)
                chart.AttachAxes(this);
            PlacePoints();
        }

        private static void Bind(DataPoint p, DependencyProperty property, Binding binding)
        {
            if (binding != null)
                BindingOperations.SetBinding(p, property, binding);
        }

        internal object ValueFor(DataPoint p, AxisOrientation orientation)
        {
            return (orientation == AxisOrientation.X) != IsTransposed ? p.IndependentValue : p.DependentValue;
        }

        internal Axis AxisFor(AxisOrientation orientation)
        {
            return orientation == AxisOrientation.X ? AxisX : AxisY;
        }

        /// <summary>Position of a point along one axis in 0..1; by order where the axis cannot place it.</summary>
        protected double Fraction(AxisOrientation orientation, int index)
        {
            Axis axis = AxisFor(orientation);
            double f = axis == null ? double.NaN : axis.Fraction(ValueFor(fPoints[index], orientation));
            if (double.IsNaN(f))
                f = (index + 0.5) / fPoints.Count;
            if (IsClustered && (orientation == AxisOrientation.X) != IsTransposed)
            {
                Chart chart = SeriesHost as Chart;
                int count = chart == null ? 1 : Math.Max(1, chart.GetSeriesCount());
                int at = chart == null ? 0 : Math.Max(0, chart.Series.IndexOf(this));
                f += ((at + 0.5) / count - 0.5) * 0.8 / fPoints.Count;
            }
            return f;
        }

        /// <summary>Positions the points in the plot by their axes; runs again when the plot is resized.</summary>
        internal virtual void PlacePoints()
        {
            // Nothing is placed before layout, so the series count is read at layout time only.
            if (!HasSize)
                return;
            double w = fCanvas.ActualWidth, h = fCanvas.ActualHeight;
            for (int i = 0; i < fPoints.Count; i++)
            {
                DataPoint p = fPoints[i];
                Canvas.SetLeft(p, Fraction(AxisOrientation.X, i) * w - p.Width / 2);
                Canvas.SetTop(p, (1 - Fraction(AxisOrientation.Y, i)) * h - p.Height / 2);
            }
            DrawTrend();
        }

        /// <summary>Draws the trend set in Trend (an ITrendLine) through the point centres, or removes it.</summary>
        private void DrawTrend()
        {
            ITrendLine trend = Trend as ITrendLine;
            fCanvas.Children.Remove(fTrendLine);
            if (trend == null)
                return;
            fTrendLine.Stroke = new Media.SolidColorBrush(trend.Color);
            fTrendLine.Points = new Media.PointCollection(trend.Curve(Centres().ToList()));
            fCanvas.Children.Add(fTrendLine);
        }

        protected bool HasSize
        {
            get { return fCanvas.ActualWidth > 0 && fCanvas.ActualHeight > 0; }
        }

        protected IEnumerable<Point> Centres()
        {
            return fPoints.Select(p => new Point(Canvas.GetLeft(p) + p.Width / 2, Canvas.GetTop(p) + p.Height / 2));
        }
    }
}
