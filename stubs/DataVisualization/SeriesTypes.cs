// Stand-in for the charting library's series kinds used by SydeMex.CyriTia.WPF.Chart; each differs only
// in how its plain points are placed or joined.
using System.Linq;
using System.Windows.Media;
using System.Windows.Shapes;

namespace System.Windows.Controls.DataVisualization.Charting
{
    public class ColumnSeries : DataPointSeries
    {
        protected override bool IsClustered
        {
            get { return true; }
        }
    }

    public class BarSeries : DataPointSeries
    {
        protected override bool IsClustered
        {
            get { return true; }
        }

        protected internal override bool IsTransposed
        {
            get { return true; }
        }
    }

    public class ScatterSeries : DataPointSeries
    {
        protected override DataPoint CreateDataPoint()
        {
            return new ScatterDataPoint();
        }
    }

    public class LineSeries : DataPointSeries
    {
        private readonly Polyline fLine = new Polyline { Stroke = Brushes.Black, StrokeThickness = 1.0 };

        internal override void PlacePoints()
        {
            base.PlacePoints();
            if (!HasSize)
                return;
            fLine.Points = new PointCollection(Centres());
            if (fLine.Parent == null)
                fCanvas.Children.Insert(0, fLine);
        }
    }

    public class AreaSeries : DataPointSeries
    {
        private readonly Polygon fArea = new Polygon { Fill = Brushes.LightGray, Stroke = Brushes.Gray };

        internal override void PlacePoints()
        {
            base.PlacePoints();
            if (!HasSize)
                return;
            Point[] centres = Centres().ToArray();
            PointCollection outline = new PointCollection(centres);
            if (centres.Length > 0)
            {
                outline.Add(new Point(centres[centres.Length - 1].X, fCanvas.ActualHeight));
                outline.Add(new Point(centres[0].X, fCanvas.ActualHeight));
            }
            fArea.Points = outline;
            if (fArea.Parent == null)
                fCanvas.Children.Insert(0, fArea);
        }
    }

    public class PieSeries : DataPointSeries
    {
        /// <summary>Diameter of the pie as a part of the plot size; nested pies get smaller factors.</summary>
        public double DiamKoef { get; set; } = 1.0;

        /// <summary>Points go round a circle, each at the middle of its share of the total.</summary>
        internal override void PlacePoints()
        {
            if (!HasSize)
                return;
            double total = Points.Sum(p => Math.Abs(Value(p)));
            double r = DiamKoef * Math.Min(fCanvas.ActualWidth, fCanvas.ActualHeight) / 2;
            double cx = fCanvas.ActualWidth / 2, cy = fCanvas.ActualHeight / 2, start = 0;
            foreach (DataPoint p in Points)
            {
                double share = total > 0 ? Math.Abs(Value(p)) / total : 1.0 / Points.Count;
                double a = 2 * Math.PI * (start + share / 2);
                start += share;
                Canvas.SetLeft(p, cx + r * Math.Sin(a) - p.Width / 2);
                Canvas.SetTop(p, cy - r * Math.Cos(a) - p.Height / 2);
            }
        }

        /// <summary>The dependent value, or the independent one where the dependent value is a category.</summary>
        private static double Value(DataPoint p)
        {
            double d = TRangeDouble.ToDouble(p.DependentValue);
            if (double.IsNaN(d))
                d = TRangeDouble.ToDouble(p.IndependentValue);
            return double.IsNaN(d) ? 0 : d;
        }
    }
}
