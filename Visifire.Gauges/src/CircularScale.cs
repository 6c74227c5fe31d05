using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Visifire.Commons;
using Visifire.Commons.Converters;

namespace Visifire.Gauges
{
    /// <summary>
    /// A scale drawn as a ring band. Values run clockwise from StartAngle over SweepAngle (degrees, 0 pointing right);
    /// the outer radius is Radius times half the smaller side, the band is ScaleThickness of it deep.
    /// Unset Center, Radius and angles follow the gauge's DefaultTemplate (full dial, half or quarter dial).
    /// </summary>
    public class CircularScale : Scale
    {
        public CircularScale()
        {
            DefaultStyleKey = typeof(CircularScale);
            ScaleRepresentation = ScaleRepresentations.Circular;
            ScaleChildren = new ObservableCollection<UIElement>();
            AddScaleElements(ScaleChildren);
            UpdateScaleManager();
            SizeChanged += (sender, e) => UpdateElementsWithRespectToScale(true);
        }

        [TypeConverter(typeof(NullablePointConverter))]
        public Point? Center
        {
            get { return (Point?)GetValue(CenterProperty) ?? new Point(Defaults[0], Defaults[1]); }
            set { SetValue(CenterProperty, value); }
        }

        [TypeConverter(typeof(NullableDoubleConverter))]
        public double? Radius
        {
            get { return (double?)GetValue(RadiusProperty) ?? Defaults[2]; }
            set { SetValue(RadiusProperty, value); }
        }

        [TypeConverter(typeof(NullableDoubleConverter))]
        public double? StartAngle
        {
            get { return (double?)GetValue(StartAngleProperty) ?? Defaults[3]; }
            set { SetValue(StartAngleProperty, value); }
        }

        [TypeConverter(typeof(NullableDoubleConverter))]
        public double? SweepAngle
        {
            get { return (double?)GetValue(SweepAngleProperty) ?? Defaults[4]; }
            set { SetValue(SweepAngleProperty, value); }
        }

        public static readonly DependencyProperty CenterProperty = DependencyProperty.Register("Center", typeof(Point?), typeof(CircularScale), new PropertyMetadata(OnLayoutPropertyChanged));

        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("Radius", typeof(double?), typeof(CircularScale), new PropertyMetadata(OnLayoutPropertyChanged));

        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register("StartAngle", typeof(double?), typeof(CircularScale), new PropertyMetadata(OnLayoutPropertyChanged));

        public static readonly DependencyProperty SweepAngleProperty = DependencyProperty.Register("SweepAngle", typeof(double?), typeof(CircularScale), new PropertyMetadata(OnLayoutPropertyChanged));

        /// <summary>
        /// Outer radius of the band in pixels.
        /// </summary>
        internal double OuterRadius
        {
            get { return Math.Min(ActualWidth, ActualHeight) / 2 * Radius.Value; }
        }

        /// <summary>
        /// Angle in radians of a scale value (an exponent on a logarithmic scale), as ticks, labels and indicators place it.
        /// </summary>
        internal double ValueToAngle(double scaleValue)
        {
            double startAngle = GetRadians(StartAngle.Value);
            return Graphics.ValueToPixelPosition(startAngle, startAngle + GetRadians(SweepAngle.Value), InternalScaleMinimum, InternalScaleMaximum, scaleValue);
        }

        /// <summary>
        /// A ring band between two radii from one angle to another (radians, clockwise when end is larger); a full turn gives a whole ring.
        /// </summary>
        internal static Geometry GetArcBand(Point center, double outerRadius, double innerRadius, double startAngle, double endAngle)
        {
            innerRadius = Math.Max(innerRadius, 0);
            double sweep = endAngle - startAngle;

            if (Math.Abs(sweep) >= 2 * Math.PI - 1e-9)
                return new CombinedGeometry(GeometryCombineMode.Exclude, new EllipseGeometry(center, outerRadius, outerRadius), new EllipseGeometry(center, innerRadius, innerRadius));

            bool isLargeArc = Math.Abs(sweep) > Math.PI;
            SweepDirection forward = sweep >= 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
            SweepDirection back = sweep >= 0 ? SweepDirection.Counterclockwise : SweepDirection.Clockwise;

            PathFigure figure = new PathFigure { StartPoint = PointOnCircle(center, outerRadius, startAngle), IsClosed = true };
            figure.Segments.Add(new ArcSegment(PointOnCircle(center, outerRadius, endAngle), new Size(outerRadius, outerRadius), 0, isLargeArc, forward, true));
            figure.Segments.Add(new LineSegment(PointOnCircle(center, innerRadius, endAngle), true));
            figure.Segments.Add(new ArcSegment(PointOnCircle(center, innerRadius, startAngle), new Size(innerRadius, innerRadius), 0, isLargeArc, back, true));

            PathGeometry geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            return geometry;
        }

        internal override void UpdateScaleVisual()
        {
            double outerRadius = OuterRadius;
            Point center = new Point(ActualWidth * Center.Value.X, ActualHeight * Center.Value.Y);

            Geometry = GetArcBand(center, outerRadius, outerRadius - outerRadius * ScaleThickness.Value, ValueToAngle(InternalScaleMinimum), ValueToAngle(InternalScaleMaximum));

            if (_path != null)
                _path.StrokeThickness = BorderThickness.Left;
        }

        private static Point PointOnCircle(Point center, double radius, double angle)
        {
            return new Point(center.X + radius * Math.Cos(angle), center.Y + radius * Math.Sin(angle));
        }

        /// <summary>
        /// Center x, center y, radius, start angle and sweep angle for the gauge's DefaultTemplate; a half or quarter dial
        /// sits its center at the straight edge and may reach further than half the smaller side.
        /// </summary>
        private double[] Defaults
        {
            get { return TemplateDefaults[Gauge == null ? 0 : (int)Gauge.DefaultTemplate]; }
        }

        private static readonly double[][] TemplateDefaults =
        {
            new double[] { 0.5, 0.5, 0.8, 135, 270 },   // Default
            new double[] { 0.5, 0.9, 1.6, 180, 180 },   // CircularGaugeHalfNStyle
            new double[] { 0.1, 0.5, 1.6, 270, 180 },   // CircularGaugeHalfEStyle
            new double[] { 0.5, 0.1, 1.6, 0, 180 },     // CircularGaugeHalfSStyle
            new double[] { 0.9, 0.5, 1.6, 90, 180 },    // CircularGaugeHalfWStyle
            new double[] { 0.1, 0.9, 1.6, 270, 90 },    // CircularGaugeQuarterNEStyle
            new double[] { 0.9, 0.9, 1.6, 180, 90 },    // CircularGaugeQuarterNWStyle
            new double[] { 0.1, 0.1, 1.6, 0, 90 },      // CircularGaugeQuarterSEStyle
            new double[] { 0.9, 0.1, 1.6, 90, 90 },     // CircularGaugeQuarterSWStyle
            new double[] { 0.5, 0.5, 0.8, 135, 270 }    // Thermometer (a linear look) keeps the full dial
        };
    }
}
