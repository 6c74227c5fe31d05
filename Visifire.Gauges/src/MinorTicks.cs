/*
 * Draws the minor tick marks of a gauge scale as shapes on a templated canvas. It handles circular
 * scales and horizontal or vertical linear scales, with linear or logarithmic value spacing.
 * UpdateTicksVisual clears the canvas and the shared ShapeElements list, then walks the tick
 * values between the parent scale's internal minimum and maximum. It hands each value to the
 * circular or linear placement method, which sizes, positions and rotates one shape and records it
 * in both the canvas and ShapeElements. Property changes do not redraw here; they ask Parent to
 * redraw, so nothing happens until Parent is set, and the canvas only exists after
 * OnApplyTemplate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Visifire.Commons.Converters;
using Visifire.Commons;

namespace Visifire.Gauges
{
    /// <summary>
    /// Constructs MinorTicks object
    /// </summary>
    [TemplatePart(Name = MinorTicksCanvasName, Type = typeof(Canvas))]
    public class MinorTicks : Ticks
    {
        #region Properties

        /// <summary>
        /// Template part that holds the tick shapes; it is null until OnApplyTemplate finds it, and
        /// UpdateTicksVisual draws nothing while it is null.
        /// </summary>
        Canvas _minorTicksCanvas;

        [TypeConverter(typeof(NullableDoubleConverter))]
        public double? Interval
        {
            get
            {
                // An unset Interval falls back to the parent scale's computed minor interval, so
                // reading it needs Parent to be set; a value that was set is returned as is.
                if ((double?)GetValue(IntervalProperty) == null)
                {
                    return Parent.InternalInterval4MinorTicks;
                }
                else
                    return (double?)GetValue(IntervalProperty);
            }
            set
            {
                SetValue(IntervalProperty, value);
            }
        }

        [TypeConverter(typeof(NullableDoubleConverter))]
        public double? TickWidth
        {
            get
            {
                // When unset, the width is a fraction of the scale size that Ticks.GetTickWidth
                // turns into pixels: 0.03 on the eight half and quarter circular templates, and
                // 0.05 on every other gauge and when there is no parent.
                if ((double?)GetValue(TickWidthProperty) == null)
                {
                    if( Parent != null )
                    {
                        Gauge gauge = Parent.Gauge;
                        if (gauge != null && gauge.Type == GaugeTypes.Circular)
                        {
                            if ((gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfNStyle) ||
                                (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfEStyle) ||
                                (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfWStyle) ||
                                (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfSStyle) ||
                                (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle) ||
                                (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle) ||
                                (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle) ||
                                (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle) )
                            {
                                return 0.03;
                            }
                        }
                        return 0.05;
                    }
                    return 0.05;
                }
                else
                    return (double?)GetValue(TickWidthProperty);
            }
            set
            {
                SetValue(TickWidthProperty, value);
            }
        }

        private double InnerRadius { get; set; }

        private double OuterRadius { get; set; }

        private double EndAngle { get; set; }

        [TypeConverter(typeof(NullableDoubleConverter))]
        public double? TickLength
        {
            get
            {
                // When unset, the length is a fraction of the scale size: 0.05 on the eight half
                // and quarter circular templates and 0.1 otherwise; e.g. 0.1 on a circular scale
                // with OuterRadius 200 becomes 10 px in GetTickLengthInPixel.
                if ((double?)GetValue(TickLengthProperty) == null)
                {
                    if (Parent != null)
                    {
                        Gauge gauge = Parent.Gauge;
                        if (gauge != null && gauge.Type == GaugeTypes.Circular)
                        {
                            if ( (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfNStyle) || 
                                (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfEStyle) || 
                                (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfWStyle) || 
                                (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfSStyle) || 
                                (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle) ||
                                (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle) ||
                                (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle) ||
                                (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle) )
                            {
                                return 0.05;
                            }
                        }
                        return 0.1;
                    }
                    return 0.1;
                }
                else
                    return (double?)GetValue(TickLengthProperty);
            }
            set
            {
                SetValue(TickLengthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the placement of the tick relative to the scale.
        /// </summary>
        public PlacementTypes Placement
        {
            get
            {
                return (PlacementTypes)GetValue(PlacementProperty);
            }
            set
            {
                SetValue(PlacementProperty, value);
            }
        }

        /// <summary>
        /// Owning scale. Every property change here is forwarded to it, and the drawing code reads
        /// the range, margins, orientation and geometry from it.
        /// </summary>
        internal Scale Parent { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Construct an instance of MinorTicks
        /// </summary>
        public MinorTicks()
        {

            DefaultStyleKey = typeof(MinorTicks);
            // Created before any drawing so UpdateTicksVisual and the base class's border handlers
            // can clear and walk it.
            ShapeElements = new List<Shape>();
        }
        #endregion Constructors

        #region Private fields
        private const string MinorTicksCanvasName = "MinorTicksCanvas";
        #endregion Private fields

        #region Public fields

        /// <summary>
        /// Nullable, so a null value lets the CLR getter above supply the default instead.
        /// </summary>
        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register(
            "Interval",
            typeof(double?),
            typeof(MinorTicks),
            new PropertyMetadata(OnIntervalPropertyChanged)
        );

        public static readonly DependencyProperty TickWidthProperty = DependencyProperty.Register(
            "TickWidth",
            typeof(double?),
            typeof(MinorTicks),
            new PropertyMetadata( OnTickWidthPropertyChanged)
        );

        public static readonly DependencyProperty TickLengthProperty = DependencyProperty.Register(
            "TickLength",
            typeof(double?),
            typeof(MinorTicks),
            new PropertyMetadata(OnTickLengthPropertyChanged)
        );

        public static readonly DependencyProperty PlacementProperty = DependencyProperty.Register(
            "Placement",
            typeof(PlacementTypes),
            typeof(MinorTicks),
            new PropertyMetadata(OnPlacementPropertyChanged)
        );

        #endregion Public fields

        #region OnLoaded

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Looked up on each template application; if the template has no Canvas with this name
            // the field stays null and drawing is skipped.
            _minorTicksCanvas = GetTemplateChild(MinorTicksCanvasName) as Canvas;

            // Tick positions are pixel values taken from ActualWidth and ActualHeight, so each
            // size change rebuilds every tick.
            SizeChanged += new SizeChangedEventHandler(MinorTicks_SizeChanged);
        }

        #endregion OnLoaded

        #region Internal methods

        /// <summary>
        /// Called by the base class when Shape changes; the parent scale performs the redraw, and
        /// with no parent the new shape only shows on the next rebuild.
        /// </summary>
        internal override void UpdateTicksShape()
        {
            if (Parent != null)
                Parent.UpdateMinorTicksVisual();
        }

        #endregion Internal methods

        #region Private methods

        #region OnPropertyChanged

        /// <summary>
        /// The four change callbacks all work the same way: d is a MinorTicks because the
        /// properties are registered on this type, and the redraw is left to the parent scale;
        /// without a parent the value is only stored.
        /// </summary>
        private static void OnPlacementPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MinorTicks minorTicks = d as MinorTicks;
            if (minorTicks.Parent != null)
                minorTicks.Parent.UpdateMinorTicksVisual();
        }

        private static void OnTickLengthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MinorTicks minorTicks = d as MinorTicks;
            if (minorTicks.Parent != null)
                minorTicks.Parent.UpdateMinorTicksVisual();
        }

        private static void OnTickWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MinorTicks minorTicks = d as MinorTicks;
            if (minorTicks.Parent != null)
                minorTicks.Parent.UpdateMinorTicksVisual();
        }

        private static void OnIntervalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MinorTicks minorTicks = d as MinorTicks;

            if (minorTicks.Parent != null)
                minorTicks.Parent.UpdateMinorTicksVisual();
        }

        #endregion // OnPropertyChanged

        private void MinorTicks_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateTicksVisual();
        }

        /// <summary>
        /// Rebuilds all ticks from scratch. The canvas is cleared before the parent is checked, so
        /// an invalid parent leaves no ticks on screen. ShapeElements is cleared along with the
        /// canvas.
        /// </summary>
        internal void UpdateTicksVisual()
        {
            // Without the template canvas there is nowhere to draw, and the existing ShapeElements
            // are left as they are.
            if (_minorTicksCanvas == null)
                return;

            _minorTicksCanvas.Children.Clear();
            ShapeElements.Clear();

            // If it returns false then there is no ticks to draw
            if (!Parent.ValidateParent())
                return;

            // Values are taken as decimal so tick positions can be computed as minVal plus a count
            // times the interval without binary rounding drift; e.g. min 0 and interval 0.1 make
            // the tenth step exactly 1, so the inclusive bound below still admits it.
            double interval = (double)Interval;
            decimal numTicks = 0;
            decimal minVal = (decimal)(double)Parent.InternalScaleMinimum;
            decimal maxVal = (decimal)(double)Parent.InternalScaleMaximum;
            decimal length = (decimal)(double)interval;
            double majorTicksInterval = 0;

            // Used only by the logarithmic walk; it stays 0 when the scale has no major ticks.
            if (Parent.MajorTicks != null)
                majorTicksInterval = (double)Parent.MajorTicks.Interval;

            // A zero or negative interval would never move the tick value forward in the loops
            // below, so nothing is drawn.
            if (length <= 0)
                return;

            // An empty range, where minimum equals maximum, draws nothing.
            if (minVal != maxVal)
            {
                if (Parent.Logarithmic)
                {
                    // In logarithmic mode the range is in exponents: drawing starts at
                    // base^minVal, and each pass fills the span from base^(cnt-1) to base^cnt with
                    // ticks spaced base^(cnt-1) times the interval. Example with base 10, minVal
                    // 0, major interval 1 and interval 1: the first pass draws 1, 2, ..., 9 and
                    // the second 10, 20, ..., 90.
                    decimal width = (decimal)Math.Pow(Parent.LogarithmBase, (double)minVal);
                    decimal value = width;

                    decimal singleValue = (decimal)majorTicksInterval;
                    // cnt starts at the major interval and stays below maxVal / majorInterval +
                    // majorInterval; numTicks restarts at zero for every pass.
                    for (double cnt = (double)singleValue; cnt < (double)((decimal)maxVal / (decimal)majorTicksInterval) + (double)singleValue; cnt++)
                    {
                        numTicks = 0;

                        decimal _powNext = (decimal)Math.Pow(Parent.LogarithmBase, cnt);
                        // Returns from the whole rebuild, not just this pass, once the next power
                        // exceeds the scale's Maximum.
                        if (_powNext > (decimal)Parent.Maximum)
                            return;

                        while (width < _powNext)
                        {
                            // Parent is cast by gauge type, so a circular gauge is expected to own
                            // a CircularScale and any other gauge a LinearScale.
                            if (Parent.Gauge.Type == GaugeTypes.Circular)
                            {
                                CircularScale circularScale = Parent as CircularScale;
                                CreateAndPositionTick4CircularScale(minVal, maxVal, width, circularScale);
                            }
                            else
                            {
                                LinearScale linearScale = Parent as LinearScale;
                                CreateAndPositionTick4LinearScale(minVal, maxVal, width, linearScale);
                            }
                            numTicks += (decimal)Math.Pow(Parent.LogarithmBase, cnt - 1);
                            // value keeps the starting base^minVal, so width is value ×
                            // base^(cnt-1) plus numTicks × interval; since numTicks grows by
                            // base^(cnt-1) per tick, the step inside the pass is base^(cnt-1) ×
                            // interval.
                            width = (decimal)(value * (decimal)Math.Pow(Parent.LogarithmBase, cnt - 1)) + (numTicks * length);
                        }
                    }
                }
                else
                {
                    decimal width = minVal;
                    // Ticks run from minVal to maxVal inclusive, at multiples of the interval from
                    // minVal.
                    while (width <= maxVal)
                    {
                        if (Parent.Gauge.Type == GaugeTypes.Circular)
                        {
                            CircularScale circularScale = Parent as CircularScale;
                            CreateAndPositionTick4CircularScale(minVal, maxVal, width, circularScale);
                        }
                        else
                        {
                            LinearScale linearScale = Parent as LinearScale;
                            CreateAndPositionTick4LinearScale(minVal, maxVal, width, linearScale);
                        }
                        // Recomputing width from the count instead of adding to it keeps errors
                        // from piling up; e.g. min 0, max 10 and interval 2.5 draw 0, 2.5, 5, 7.5
                        // and 10.
                        numTicks++;
                        width = minVal + (numTicks * length);
                    }
                }
            }
        }

        /// <summary>
        /// Places one tick for value on a linear scale. Its Width holds the tick length and its
        /// Height the thickness, both fractions of the scale turned into pixels with floors of 0.05
        /// and 0.01 so a tick never collapses to zero. In the Horizontal branch the value sets the
        /// vertical coordinate and Position.X the horizontal one; the other branch swaps the roles.
        /// </summary>
        private void CreateAndPositionTick4LinearScale(decimal minVal, decimal maxVal, decimal value, LinearScale scale)
        {
            Shape shape = GetShape();
            shape.Stretch = Stretch.Fill;

            // Bind fill, stroke and stroke thickness of the shape to the tick's properties
            Bind(shape);

            // Set Tick's Height and Width
            shape.Width = Math.Max(Ticks.GetTickLengthInPixel((double)TickLength, scale), 0.05);
            shape.Height = Math.Max(Ticks.GetTickWidth((double)TickWidth, scale), 0.01);

            // Position is a fraction of the scale size; e.g. X 0.5 on a 100 px wide scale puts the
            // tick line at 50 px.
            double startMarginPos = scale.ActualWidth * scale.Position.Value.X;
            double endMarginPos = scale.ActualHeight * scale.Position.Value.Y;
            double leftPos = 0;
            double topPos = 0;

            if (scale.Orientation == Orientation.Horizontal)
            {
                // A nonzero offset gets the start margin added; a zero offset becomes the start
                // margin itself.
                if (endMarginPos != 0)
                    endMarginPos += ActualHeight * scale.StartMargin;
                else
                    endMarginPos = scale.ActualHeight * scale.StartMargin;

                // The value axis stops EndMargin short of the scale height; e.g. 300 px with
                // EndMargin 0.1 leaves 270 px.
                double height = scale.ActualHeight - scale.ActualHeight * scale.EndMargin;

                // A thermometer gives up room for its bulb: the bulb diameter, from half the scale
                // width times ThermometerBulbSize, and the bulb offset are both taken off the
                // value axis.
                if (scale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    double bulbRadius = (scale.ActualWidth / 2.0) * scale.ThermometerBulbSize.Value;
                    height -= (bulbRadius * 2);

                    double bulbTopOffset = (base.ActualHeight / 2.0) * scale.ThermometerBulbOffset;
                    height -= bulbTopOffset;
                }

                double scaleThickness = (scale.ActualWidth / 2.0) * scale.ScaleThickness.Value;

                // Placement moves the tick across the scale bar: Inside starts half the bar
                // thickness past the line, Outside ends half the thickness before it, and Center
                // straddles the line.
                if (Placement == PlacementTypes.Inside)
                    startMarginPos += scaleThickness / 2;
                else if (Placement == PlacementTypes.Outside)
                {
                    startMarginPos -= scaleThickness / 2;
                    startMarginPos -= shape.Width;
                }
                else
                 startMarginPos -= shape.Width / 2;
                    

                leftPos = startMarginPos;

                // Logarithmic scales position the log of the value because the range is in
                // exponents; the two pixel ends are passed height first, the reverse of the order
                // used in the other branch.
                if (scale.Logarithmic)
                    topPos = Visifire.Commons.Graphics.ValueToPixelPosition(height, endMarginPos, (double)minVal, (double)maxVal, Math.Log((double)value, scale.LogarithmBase));
                else
                    topPos = Visifire.Commons.Graphics.ValueToPixelPosition(height, endMarginPos, (double)minVal, (double)maxVal, (double)value);

                Canvas.SetLeft(shape, leftPos);
                // Top is moved up by half the tick's height so the tick is centered on the value's
                // pixel.
                Canvas.SetTop( shape, topPos - (shape.Height / 2.0));

                RotateTransform rotateTransform = new RotateTransform();
                // Rotation is about the shape's center; Inside triangles turn 180° while other
                // triangles keep 0°, and all other shapes get 180°.
                if (Shape == Shapes.Triangle)
                {
                    if (Placement == PlacementTypes.Outside || Placement == PlacementTypes.Center)
                        rotateTransform.Angle = 0;
                    else
                        rotateTransform.Angle = 180;
                }
                else
                    rotateTransform.Angle = 180;

                shape.RenderTransformOrigin = new Point(0.5, 0.5);
                shape.RenderTransform = rotateTransform;
            }
            else
            {
                
                // A nonzero offset gets the start margin added; a zero offset becomes the start
                // margin itself.
                if (startMarginPos != 0)
                    startMarginPos += ActualWidth * scale.StartMargin;
                else
                    startMarginPos = scale.ActualWidth * scale.StartMargin;

                double width = scale.ActualWidth - scale.ActualWidth * scale.EndMargin;

                // For a thermometer the start of the value axis moves past the bulb diameter and
                // the bulb offset.
                if (scale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    double bulbRadius = (scale.ActualHeight / 2.0) * scale.ThermometerBulbSize.Value;
                    startMarginPos += bulbRadius * 2;

                    double bulbTopOffset = (base.ActualWidth / 2.0) * scale.ThermometerBulbOffset;
                    startMarginPos += bulbTopOffset;
                }


                double scaleThickness = (scale.ActualHeight / 2.0) * scale.ScaleThickness.Value;
                // Same Placement rules as the other branch, applied to the vertical coordinate:
                // Inside below the half thickness, Outside fully above it, Center straddling the
                // line.
                if (Placement == PlacementTypes.Inside)
                    endMarginPos += scaleThickness / 2;
                else if (Placement == PlacementTypes.Outside)
                {
                    endMarginPos -= scaleThickness / 2;
                    endMarginPos -= shape.Height;
                }
                else
                    endMarginPos -= shape.Height / 2;


                if (scale.Logarithmic)
                    leftPos = Visifire.Commons.Graphics.ValueToPixelPosition(startMarginPos, width, (double)minVal, (double)maxVal, Math.Log((double)value, scale.LogarithmBase));
                else
                    leftPos = Visifire.Commons.Graphics.ValueToPixelPosition(startMarginPos, width, (double)minVal, (double)maxVal, (double)value);

                topPos = endMarginPos;

                // Each placement pairs its Left with a RenderTransformOrigin that suits the 90°
                // rotation applied below, so the rotated tick lands at the value's pixel on the
                // chosen side.
                if (Placement == PlacementTypes.Inside)
                {
                    Canvas.SetLeft(shape, leftPos + (shape.Height / 2.0));
                    Canvas.SetTop(shape, topPos);
                    shape.RenderTransformOrigin = new Point(0,0);
                }
                else if (Placement == PlacementTypes.Outside)
                {
                    Canvas.SetLeft(shape, (leftPos - shape.Width - shape.Height / 2.0));
                    Canvas.SetTop(shape, topPos);
                    shape.RenderTransformOrigin = new Point(1, 1);
                }
                else
                {
                    Canvas.SetLeft(shape, (leftPos - shape.Width/2.0));
                    Canvas.SetTop(shape, topPos);
                    shape.RenderTransformOrigin = new Point(0.5, 0.5);
                }

                RotateTransform rotateTransform = new RotateTransform();


                // Inside triangles replace the position and origin chosen above and turn -90° so
                // they point the other way.
                if (Shape == Shapes.Triangle)
                {
                    if (Placement == PlacementTypes.Outside || Placement == PlacementTypes.Center)
                        rotateTransform.Angle = 90;
                    else
                    {
                        Canvas.SetLeft(shape, (leftPos - shape.Width - shape.Height / 2.0));
                        Canvas.SetTop(shape, topPos);
                        shape.RenderTransformOrigin = new Point(1, 0);
                        rotateTransform.Angle = -90;
                    }
                }
                else
                    rotateTransform.Angle = 90;

                shape.RenderTransform = rotateTransform;
            }
            // Each shape goes on the canvas and into ShapeElements, so later border changes from
            // the base class reach it.
            _minorTicksCanvas.Children.Add(shape);
            ShapeElements.Add(shape);
        }

        /// <summary>
        /// Places one tick on a circular scale at the angle that matches value, at a distance from
        /// the center chosen by Placement, and rotates it so its length runs along the radius.
        /// </summary>
        private void CreateAndPositionTick4CircularScale(decimal minVal, decimal maxVal, decimal value, CircularScale scale)
        {
            Shape shape = GetShape();
            shape.Stretch = Stretch.Fill;

            // Bind fill, stroke and stroke thickness of the shape to the tick's properties
            Bind(shape);

            // Set Tick's Height and Width
            shape.Width = Math.Max(Ticks.GetTickLengthInPixel((double)TickLength, scale), 0.05);
            shape.Height = Math.Max(Ticks.GetTickWidth((double)TickWidth, scale), 0.01);

            // Center is a fraction of the scale size, turned into pixels here.
            Point center = new Point(scale.ActualWidth * scale.Center.Value.X, scale.ActualHeight * scale.Center.Value.Y);

            // degree holds a distance from the center in pixels, starting at half the smaller side
            // of the scale.
            double degree = Math.Min(scale.ActualWidth, scale.ActualHeight) / 2;

            // Inside puts the tick's center half its length inside radius × (1 - ScaleThickness);
            // e.g. 400×300 gives 150, Radius 0.8 gives 120, ScaleThickness 0.1 gives 108 and a 10
            // px tick gives 103. Outside sits half a length beyond the radius, and Center sits in
            // the middle of the band.
            if (Placement == PlacementTypes.Inside)
            {
                degree *= (double)scale.Radius;
                degree -= degree * scale.ScaleThickness.Value;
                degree -= (shape.Width / 2.0);
            }
            else if (Placement == PlacementTypes.Outside)
            {
                degree *= (double)scale.Radius;
                degree += (shape.Width / 2.0);
            }
            else
            {
                degree *= (double)scale.Radius;
                degree -= (degree * scale.ScaleThickness.Value / 2.0);
            }

            
            // StartAngle and SweepAngle are in degrees and turned into radians; the value is then
            // mapped across the sweep from the start angle to the end angle.
            double startAngle = Scale.GetRadians((double)scale.StartAngle);
            double endAngle = Scale.GetRadians((double)scale.StartAngle) + Scale.GetRadians((double)scale.SweepAngle);

            double ringRangeFraction;

            if (scale.Logarithmic)
                ringRangeFraction = Visifire.Commons.Graphics.ValueToPixelPosition(startAngle, endAngle, (double)minVal, (double)maxVal, Math.Log((double)value, scale.LogarithmBase));
            else
                ringRangeFraction = Visifire.Commons.Graphics.ValueToPixelPosition(startAngle, endAngle, (double)minVal, (double)maxVal, (double)value);

            // Cos and Sin give the point on the circle; screen y grows downward, so increasing
            // angles run clockwise.
            double dLeft = (degree * Math.Cos(ringRangeFraction) + center.X);
            double dTop = (degree * Math.Sin(ringRangeFraction) + center.Y);
            // The shape is turned by the same angle in degrees, so its Width, which holds the tick
            // length, points along the radius.
            double dAngle = Visifire.Commons.Graphics.GetAngleInDegree(ringRangeFraction);

            Canvas.SetLeft(shape, dLeft - shape.Width / 2.0);
            Canvas.SetTop(shape, dTop - shape.Height / 2.0);

            RotateTransform rotateTransform = new RotateTransform();

            if (Shape == Shapes.Triangle)
            {
                // Outside and Center triangles get an extra 180° so they point the opposite way
                // from Inside ones.
                if (Placement == PlacementTypes.Outside || Placement == PlacementTypes.Center)
                    rotateTransform.Angle = 180 + dAngle;
                else
                    rotateTransform.Angle = dAngle;
            }
            else
                rotateTransform.Angle = dAngle;

            shape.RenderTransformOrigin = new Point(0.5, 0.5);
            shape.RenderTransform = rotateTransform;

            _minorTicksCanvas.Children.Add(shape);
            ShapeElements.Add(shape);
        }
        #endregion Private methods
    }
}
