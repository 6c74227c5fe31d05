using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Visifire.Commons.Converters;

namespace Visifire.Gauges
{
    /// <summary>
    /// A scale drawn as a straight band. As the ticks, labels and markers place it, a Horizontal scale stands upright with
    /// its values running from the bottom (minimum) up, and a Vertical one lies flat with values running left to right.
    /// StartMargin and EndMargin keep the ends free (fractions of the length); with the Thermometer template a bulb takes
    /// the minimum end. Position places the band across (fractions of the size).
    /// </summary>
    public class LinearScale : Scale
    {
        public LinearScale()
        {
            DefaultStyleKey = typeof(LinearScale);
            ScaleRepresentation = ScaleRepresentations.Linear;
            ScaleChildren = new ObservableCollection<UIElement>();
            AddScaleElements(ScaleChildren);
            UpdateScaleManager();
            SizeChanged += (sender, e) => UpdateElementsWithRespectToScale(true);
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Unset, the band runs through the middle: (0.5, 0) when Horizontal, (0, 0.5) when Vertical.
        /// </summary>
        [TypeConverter(typeof(NullablePointConverter))]
        public Point? Position
        {
            get { return (Point?)GetValue(PositionProperty) ?? (Orientation == Orientation.Horizontal ? new Point(0.5, 0) : new Point(0, 0.5)); }
            set { SetValue(PositionProperty, value); }
        }

        public double StartMargin
        {
            get { return (double)GetValue(StartMarginProperty); }
            set { SetValue(StartMarginProperty, value); }
        }

        public double EndMargin
        {
            get { return (double)GetValue(EndMarginProperty); }
            set { SetValue(EndMarginProperty, value); }
        }

        /// <summary>
        /// Bulb radius as a fraction of half the scale's breadth.
        /// </summary>
        [TypeConverter(typeof(NullableDoubleConverter))]
        public double? ThermometerBulbSize
        {
            get { return (double?)GetValue(ThermometerBulbSizeProperty) ?? 0.35; }
            set { SetValue(ThermometerBulbSizeProperty, value); }
        }

        /// <summary>
        /// Gap between the bulb and the minimum as a fraction of half the scale's length.
        /// </summary>
        public double ThermometerBulbOffset
        {
            get { return (double)GetValue(ThermometerBulbOffsetProperty); }
            set { SetValue(ThermometerBulbOffsetProperty, value); }
        }

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(LinearScale), new PropertyMetadata(Orientation.Horizontal, OnLayoutPropertyChanged));

        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(Point?), typeof(LinearScale), new PropertyMetadata(OnLayoutPropertyChanged));

        public static readonly DependencyProperty StartMarginProperty = DependencyProperty.Register("StartMargin", typeof(double), typeof(LinearScale), new PropertyMetadata(0.1, OnLayoutPropertyChanged));

        public static readonly DependencyProperty EndMarginProperty = DependencyProperty.Register("EndMargin", typeof(double), typeof(LinearScale), new PropertyMetadata(0.1, OnLayoutPropertyChanged));

        public static readonly DependencyProperty ThermometerBulbSizeProperty = DependencyProperty.Register("ThermometerBulbSize", typeof(double?), typeof(LinearScale), new PropertyMetadata(OnLayoutPropertyChanged));

        public static readonly DependencyProperty ThermometerBulbOffsetProperty = DependencyProperty.Register("ThermometerBulbOffset", typeof(double), typeof(LinearScale), new PropertyMetadata(0.02, OnLayoutPropertyChanged));

        /// <summary>
        /// Where the values lie in pixels: from (minimum) and to (maximum) along the band, across its middle line,
        /// and the band's thickness, following the same margin and bulb rules as the ticks, labels and markers.
        /// </summary>
        internal void GetValueSpan(out double from, out double to, out double across, out double thickness)
        {
            bool valuesRunDown = Orientation == Orientation.Horizontal;
            double length = valuesRunDown ? ActualHeight : ActualWidth;
            double breadth = valuesRunDown ? ActualWidth : ActualHeight;
            double offset = valuesRunDown ? ActualHeight * Position.Value.Y : ActualWidth * Position.Value.X;

            double start = offset != 0 ? offset + length * StartMargin : length * StartMargin;
            double end = length - length * EndMargin;

            if (Gauge != null && Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
            {
                double bulb = breadth / 2 * ThermometerBulbSize.Value * 2 + length / 2 * ThermometerBulbOffset;

                if (valuesRunDown)
                    end -= bulb;
                else
                    start += bulb;
            }

            from = valuesRunDown ? end : start;
            to = valuesRunDown ? start : end;
            across = valuesRunDown ? ActualWidth * Position.Value.X : ActualHeight * Position.Value.Y;
            thickness = breadth / 2 * ScaleThickness.Value;
        }

        /// <summary>
        /// A rectangle from one place along the scale to another, between two places across it.
        /// </summary>
        internal Geometry GetBand(double alongStart, double alongEnd, double acrossStart, double acrossEnd)
        {
            if (Orientation == Orientation.Horizontal)
                return new RectangleGeometry(new Rect(new Point(acrossStart, alongStart), new Point(acrossEnd, alongEnd)));

            return new RectangleGeometry(new Rect(new Point(alongStart, acrossStart), new Point(alongEnd, acrossEnd)));
        }

        /// <summary>
        /// The band from minimum to maximum; a thermometer's band reaches down into its bulb at the minimum end.
        /// </summary>
        internal override void UpdateScaleVisual()
        {
            double from, to, across, thickness;
            GetValueSpan(out from, out to, out across, out thickness);

            if (Gauge != null && Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
            {
                bool valuesRunDown = Orientation == Orientation.Horizontal;
                double length = valuesRunDown ? ActualHeight : ActualWidth;
                double radius = (valuesRunDown ? ActualWidth : ActualHeight) / 2 * ThermometerBulbSize.Value;
                double bulbCenter = from + (valuesRunDown ? 1 : -1) * (length / 2 * ThermometerBulbOffset + radius);

                Point center = valuesRunDown ? new Point(across, bulbCenter) : new Point(bulbCenter, across);
                Geometry = new CombinedGeometry(GeometryCombineMode.Union, GetBand(bulbCenter, to, across - thickness / 2, across + thickness / 2), new EllipseGeometry(center, radius, radius));
            }
            else
                Geometry = GetBand(from, to, across - thickness / 2, across + thickness / 2);

            if (_path != null)
                _path.StrokeThickness = BorderThickness.Left;
        }
    }
}
