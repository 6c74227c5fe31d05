/*
 * Draws a band over one scale of the gauge, between two values. The range resolves its scale
 * through GetReferringScale, keeps it in Scale, and redraws through UpdateRangeLayout when the
 * template is applied or any of its properties changes. Both values are first turned into scale
 * units (exponents on a logarithmic scale) and clamped. They then become an arc on a circular
 * scale or a rectangle on a linear one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Visifire.Commons;

namespace Visifire.Gauges
{
    /// <summary>
    /// A coloured stretch of a scale from StartValue to EndValue (clamped to the scale), drawn as a band half as thick as
    /// the scale's band along its inner side. ScaleName picks the scale as for indicators.
    /// </summary>
    [TemplatePart(Name = RangePathName, Type = typeof(Path))]
    public class Range : VisifireElement
    {
        public Range()
        {
            DefaultStyleKey = typeof(Range);
        }

        public Scale Scale { get; internal set; }

        public double StartValue
        {
            get { return (double)GetValue(StartValueProperty); }
            set { SetValue(StartValueProperty, value); }
        }

        public double EndValue
        {
            get { return (double)GetValue(EndValueProperty); }
            set { SetValue(EndValueProperty, value); }
        }

        public string ScaleName
        {
            get { return (string)GetValue(ScaleNameProperty); }
            set { SetValue(ScaleNameProperty, value); }
        }

        public static readonly DependencyProperty StartValueProperty = DependencyProperty.Register("StartValue", typeof(double), typeof(Range), new PropertyMetadata(OnRangePropertyChanged));

        public static readonly DependencyProperty EndValueProperty = DependencyProperty.Register("EndValue", typeof(double), typeof(Range), new PropertyMetadata(OnRangePropertyChanged));

        public static readonly DependencyProperty ScaleNameProperty = DependencyProperty.Register("ScaleName", typeof(string), typeof(Range), new PropertyMetadata(OnScaleNamePropertyChanged));

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _path = GetTemplateChild(RangePathName) as Path;
            AttachToolTip(Gauge, this);
            // The path exists only once the template is applied, so the first real draw happens
            // here. Property changes before this return at the null check.
            UpdateRangeLayout();
        }

        /// <summary>
        /// Redraws the band from the scale's current bounds and size; with no fitting scale nothing is drawn.
        /// </summary>
        internal void UpdateRangeLayout()
        {
            if (_path == null)
                return;

            // Once found, the scale is kept; only a ScaleName change replaces it. While no scale
            // matches, Scale stays null and the lookup is retried on every redraw.
            if (Scale == null)
                Scale = GetReferringScale();

            if (Scale == null || !Scale.ValidateParent())
            {
                // Clearing Data removes the band while the element stays in place, so it reappears
                // once a scale validates.
                _path.Data = null;
                return;
            }

            Visibility = Visibility.Visible;
            double start = ToScaleValue(StartValue);
            double end = ToScaleValue(EndValue);

            CircularScale circularScale = Scale as CircularScale;

            if (circularScale != null)
            {
                double outerRadius = circularScale.OuterRadius;
                // The arc sits just inside the scale's band and is half its width. For example, an
                // outer radius of 100 with ScaleThickness 0.2 gives an inner radius of 80 and a
                // range drawn from 80 in to 70.
                double innerRadius = outerRadius - outerRadius * circularScale.ScaleThickness.Value;
                Point center = new Point(circularScale.ActualWidth * circularScale.Center.Value.X, circularScale.ActualHeight * circularScale.Center.Value.Y);

                _path.Data = CircularScale.GetArcBand(center, innerRadius, innerRadius - (outerRadius - innerRadius) / 2, circularScale.ValueToAngle(start), circularScale.ValueToAngle(end));
            }
            else
            {
                LinearScale linearScale = (LinearScale)Scale;
                double from, to, across, thickness;
                linearScale.GetValueSpan(out from, out to, out across, out thickness);

                // Across the band, the rectangle starts at the scale band's edge (across +
                // thickness / 2) and reaches a further thickness / 2 outward. For example, across
                // 50 and thickness 20 give a strip from 60 to 70.
                _path.Data = linearScale.GetBand(
                    Graphics.ValueToPixelPosition(from, to, Scale.InternalScaleMinimum, Scale.InternalScaleMaximum, start),
                    Graphics.ValueToPixelPosition(from, to, Scale.InternalScaleMinimum, Scale.InternalScaleMaximum, end),
                    across + thickness / 2, across + thickness);
            }
        }

        /// <summary>
        /// The first scale of the gauge's type with this ScaleName, or the first unnamed one when ScaleName is empty.
        /// </summary>
        internal Scale GetReferringScale()
        {
            if (Gauge == null)
                return null;

            IEnumerable<Scale> scales = Gauge.Type == GaugeTypes.Circular ? Gauge.CircularScales.Cast<Scale>() : Gauge.LinearScales;

            // The match is exact, so an empty ScaleName never picks a named scale.
            return scales.FirstOrDefault(scale => string.IsNullOrEmpty(ScaleName) ? string.IsNullOrEmpty(scale.Name) : scale.Name == ScaleName);
        }

        /// <summary>
        /// A logarithmic scale places by exponent; values beyond the scale stop at its ends.
        /// </summary>
        private double ToScaleValue(double value)
        {
            if (Scale.Logarithmic)
                value = value > 0 ? Math.Log(value, Scale.LogarithmBase) : Scale.InternalScaleMinimum;

            // For example, on a 0 to 100 scale an EndValue of 130 draws to 100 and a StartValue of
            // -5 starts at 0.
            return Math.Max(Scale.InternalScaleMinimum, Math.Min(Scale.InternalScaleMaximum, value));
        }

        private static void OnRangePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Range)d).UpdateRangeLayout();
        }

        private static void OnScaleNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Range range = (Range)d;
            // The new lookup may give null, in which case the redraw clears the path.
            range.Scale = range.GetReferringScale();
            range.UpdateRangeLayout();
        }

        private const string RangePathName = "RangePath";

        private Path _path;
    }
}
