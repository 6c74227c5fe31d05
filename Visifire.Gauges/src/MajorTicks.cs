using System;
using System.Collections.Generic;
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
    /// The ticks at every major interval of a scale, from the scale minimum to its maximum. On a logarithmic scale
    /// they stand at the exponents (1, 10, 100 ... for base 10 and interval 1).
    /// </summary>
    [TemplatePart(Name = MajorTicksCanvasName, Type = typeof(Canvas))]
    public class MajorTicks : Ticks
    {
        public MajorTicks()
        {
            DefaultStyleKey = typeof(MajorTicks);
            ShapeElements = new List<Shape>();
        }

        /// <summary>
        /// Unset, it is the scale's major interval.
        /// </summary>
        [TypeConverter(typeof(NullableDoubleConverter))]
        public double? Interval
        {
            get { return (double?)GetValue(IntervalProperty) ?? Parent.InternalInterval; }
            set { SetValue(IntervalProperty, value); }
        }

        /// <summary>
        /// Length of a tick relative to the scale size (see Ticks.GetTickLengthInPixel).
        /// </summary>
        [TypeConverter(typeof(NullableDoubleConverter))]
        public double? TickLength
        {
            get { return (double?)GetValue(TickLengthProperty) ?? 0.2; }
            set { SetValue(TickLengthProperty, value); }
        }

        [TypeConverter(typeof(NullableDoubleConverter))]
        public double? TickWidth
        {
            get { return (double?)GetValue(TickWidthProperty) ?? 0.08; }
            set { SetValue(TickWidthProperty, value); }
        }

        public PlacementTypes Placement
        {
            get { return (PlacementTypes)GetValue(PlacementProperty); }
            set { SetValue(PlacementProperty, value); }
        }

        internal Scale Parent { get; set; }

        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register("Interval", typeof(double?), typeof(MajorTicks), new PropertyMetadata(OnTicksPropertyChanged));

        public static readonly DependencyProperty TickLengthProperty = DependencyProperty.Register("TickLength", typeof(double?), typeof(MajorTicks), new PropertyMetadata(OnTicksPropertyChanged));

        public static readonly DependencyProperty TickWidthProperty = DependencyProperty.Register("TickWidth", typeof(double?), typeof(MajorTicks), new PropertyMetadata(OnTicksPropertyChanged));

        public static readonly DependencyProperty PlacementProperty = DependencyProperty.Register("Placement", typeof(PlacementTypes), typeof(MajorTicks), new PropertyMetadata(OnTicksPropertyChanged));

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _majorTicksCanvas = GetTemplateChild(MajorTicksCanvasName) as Canvas;
            SizeChanged -= MajorTicks_SizeChanged;
            SizeChanged += MajorTicks_SizeChanged;
        }

        internal override void UpdateTicksShape()
        {
            UpdateTicksVisual();
        }

        /// <summary>
        /// Draws one tick per interval; decimal steps keep e.g. 0.1 x 10 at exactly 1, so the last tick is not lost.
        /// </summary>
        internal void UpdateTicksVisual()
        {
            if (_majorTicksCanvas == null)
                return;

            _majorTicksCanvas.Children.Clear();
            ShapeElements.Clear();

            if (Parent == null || !Parent.ValidateParent())
                return;

            decimal minVal = (decimal)Parent.InternalScaleMinimum;
            decimal maxVal = (decimal)Parent.InternalScaleMaximum;
            decimal step = (decimal)Interval.Value;

            if (step <= 0 || minVal == maxVal)
                return;

            for (int index = 0; minVal + index * step <= maxVal; index++)
                CreateAndPositionTick((double)(minVal + index * step));
        }

        /// <summary>
        /// Same placement rules as the minor ticks: Inside ticks end at the inner edge of the scale band, Outside ticks
        /// start at its outer edge, Center ticks sit on its middle. A triangle points at the band.
        /// </summary>
        private void CreateAndPositionTick(double value)
        {
            Shape shape = GetShape();
            shape.Stretch = Stretch.Fill;
            Bind(shape);

            shape.Width = Math.Max(GetTickLengthInPixel(TickLength.Value, Parent), 0.05);
            shape.Height = Math.Max(GetTickWidth(TickWidth.Value, Parent), 0.01);

            bool triangle = Shape == Shapes.Triangle;
            double x, y, angle;

            CircularScale circularScale = Parent as CircularScale;

            if (circularScale != null)
            {
                double radius = circularScale.OuterRadius;

                if (Placement == PlacementTypes.Inside)
                    radius = radius - radius * circularScale.ScaleThickness.Value - shape.Width / 2;
                else if (Placement == PlacementTypes.Outside)
                    radius += shape.Width / 2;
                else
                    radius -= radius * circularScale.ScaleThickness.Value / 2;

                double radian = circularScale.ValueToAngle(value);
                x = circularScale.ActualWidth * circularScale.Center.Value.X + radius * Math.Cos(radian);
                y = circularScale.ActualHeight * circularScale.Center.Value.Y + radius * Math.Sin(radian);
                angle = Graphics.GetAngleInDegree(radian) + (triangle && Placement != PlacementTypes.Inside ? 180 : 0);
            }
            else
            {
                LinearScale linearScale = (LinearScale)Parent;
                double from, to, across, thickness;
                linearScale.GetValueSpan(out from, out to, out across, out thickness);

                double along = Graphics.ValueToPixelPosition(from, to, Parent.InternalScaleMinimum, Parent.InternalScaleMaximum, value);
                double side = Placement == PlacementTypes.Inside ? 1 : Placement == PlacementTypes.Outside ? -1 : 0;
                double cross = across + side * (thickness + shape.Width) / 2;

                // A horizontal scale runs its values down the height (see LinearScale), so its ticks lie across it.
                bool valuesRunDown = linearScale.Orientation == Orientation.Horizontal;
                x = valuesRunDown ? cross : along;
                y = valuesRunDown ? along : cross;
                angle = (valuesRunDown ? 0 : 90) + (triangle && Placement == PlacementTypes.Inside ? 180 : 0);
            }

            Canvas.SetLeft(shape, x - shape.Width / 2);
            Canvas.SetTop(shape, y - shape.Height / 2);
            shape.RenderTransformOrigin = new Point(0.5, 0.5);
            shape.RenderTransform = new RotateTransform(angle);

            _majorTicksCanvas.Children.Add(shape);
            ShapeElements.Add(shape);
        }

        private void MajorTicks_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateTicksVisual();
        }

        /// <summary>
        /// Labels keep clear of the major ticks, so they move with them.
        /// </summary>
        private static void OnTicksPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MajorTicks majorTicks = (MajorTicks)d;
            if (majorTicks.Parent != null)
            {
                majorTicks.Parent.UpdateMajorTicksVisual();
                majorTicks.Parent.UpdateScaleLabelsVisual(false);
            }
        }

        private const string MajorTicksCanvasName = "MajorTicksCanvas";

        private Canvas _majorTicksCanvas;
    }
}
