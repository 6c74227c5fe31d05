// Stand-in for the charting library's axes used by SydeMex.CyriTia.WPF.Chart: controls that hold their
// orientation, listeners and range and show plain text labels; no axis rendering is rebuilt.
using System.Collections.Generic;
using System.Linq;

namespace System.Windows.Controls.DataVisualization.Charting
{
    public abstract class Axis : ContentControl, IAxis
    {
        protected readonly StackPanel fLabels = new StackPanel();

        protected Axis()
        {
            Batch = new TBatchCommand();
            Content = fLabels;
        }

        public AxisOrientation Orientation { get; set; }

        /// <summary>The type the axis was requested as from the chart's axis factory.</summary>
        public AxisType AxisType { get; set; }

        public TBatchCommand Batch { get; private set; }

        public bool AutoFit { get; set; }

        /// <summary>Series plotted against this axis; several axes may share one list.</summary>
        public TSeriesList RegisteredListeners { get; set; }

        /// <summary>Range shared with other axes; when null the axis keeps a range of its own.</summary>
        public TRangeDouble CommonRange { get; set; }

        internal IEnumerable<DataPointSeries> Listeners
        {
            get { return RegisteredListeners == null ? Enumerable.Empty<DataPointSeries>() : RegisteredListeners.OfType<DataPointSeries>().ToList(); }
        }

        /// <summary>Position of a value along the axis in 0..1, or NaN when the axis cannot place it.</summary>
        internal abstract double Fraction(object value);
    }

    public abstract class DisplayAxis : Axis
    {
        private TRangeDouble fOwnRange;

        protected DisplayAxis()
        {
            Batch.OnInvalidate += (s, e) => Redraw();
        }

        internal TRangeDouble Range
        {
            get { return CommonRange ?? (fOwnRange ?? (fOwnRange = new TRangeDouble())); }
        }

        /// <summary>Redraws the labels and the points of the listeners, or waits for the end of the batch.</summary>
        public void Invalidate()
        {
            Batch.Invalidate();
        }

        /// <summary>Recomputes the range from the values of the registered series, then invalidates.</summary>
        public void RefreshDataRanges()
        {
            Range.Clear();
            foreach (DataPointSeries s in Listeners)
                foreach (DataPoint p in s.Points)
                    Range.Add(TRangeDouble.ToDouble(s.ValueFor(p, Orientation)));
            Invalidate();
        }

        protected abstract IEnumerable<object> Labels();

        private void Redraw()
        {
            fLabels.Orientation = Orientation == AxisOrientation.X ? Controls.Orientation.Horizontal : Controls.Orientation.Vertical;
            fLabels.Children.Clear();
            foreach (object label in Labels())
                fLabels.Children.Add(new TextBlock { Text = Convert.ToString(label), Margin = new Thickness(2) });
            foreach (DataPointSeries s in Listeners)
                s.PlacePoints();
        }
    }

    public class CategoryAxis : DisplayAxis
    {
        /// <summary>Supplies the category labels; when unset or returning null the series values are used.</summary>
        public Func<IList<object>> CreateCategoryCollectionInner { get; set; }

        internal IList<object> Categories()
        {
            IList<object> list = CreateCategoryCollectionInner?.Invoke();
            if (list != null)
                return list;
            return Listeners.SelectMany(s => s.Points.Select(p => s.ValueFor(p, Orientation)))
                .Where(v => v != null).GroupBy(v => v.ToString()).Select(g => g.First()).ToList();
        }

        protected override IEnumerable<object> Labels()
        {
            return Categories();
        }

        internal override double Fraction(object value)
        {
            if (value == null)
                return double.NaN;
            List<string> names = Categories().Select(c => Convert.ToString(c)).ToList();
            int i = names.IndexOf(value.ToString());
            return i < 0 ? double.NaN : (i + 0.5) / names.Count;
        }
    }

    public class LinearAxis : DisplayAxis
    {
        protected override IEnumerable<object> Labels()
        {
            if (Range.IsEmpty)
                return Enumerable.Empty<object>();
            return Orientation == AxisOrientation.Y ? new object[] { Range.Max, Range.Min } : new object[] { Range.Min, Range.Max };
        }

        internal override double Fraction(object value)
        {
            double d = TRangeDouble.ToDouble(value);
            if (double.IsNaN(d) || Range.IsEmpty)
                return double.NaN;
            return Range.Max == Range.Min ? 0.5 : (d - Range.Min) / (Range.Max - Range.Min);
        }
    }
}
