/*
 * Draws a small marker shape from the control template (triangle, diamond, circle, cross or line)
 * at the indicator's value on a circular or linear scale, with an optional text label and optional
 * animated movement. Loaded, SizeChanged and the size properties all lead to UpdateMarkerLayout,
 * which finds the scale, sizes this control to it, shows the chosen shape and calls
 * SetIndicatorPosition. SetIndicatorPosition hands off to the linear or circular calculation,
 * which places the marker Grid and the label border on the canvas and fills the shared Storyboard.
 * Template parts must exist first, because each step skips its work when the part fields are null.
 * The _oldValue field links one update to the next: NaN means the next animation starts from the
 * scale minimum, and otherwise it starts from the previous value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using Visifire.Commons;

namespace Visifire.Gauges
{
    /// <summary>
    /// Marker indicator used to point out values on the gauge.
    /// </summary>
    [TemplatePart(Name = CircleShapeName, Type = typeof(Shape))]
    [TemplatePart(Name = LabelTextBlockName, Type = typeof(TextBlock))]
    [TemplatePart(Name = MarkerShapeName, Type = typeof(Grid))]
    [TemplatePart(Name = TriangleShapeName, Type = typeof(Shape))]
    [TemplatePart(Name = DiamondShapeName, Type = typeof(Shape))]
    [TemplatePart(Name = CrossShapeName, Type = typeof(Shape))]
    [TemplatePart(Name = LabelCanvasName, Type = typeof(Canvas))]
    [TemplatePart(Name = LabelBorderName, Type = typeof(Border))]
    public class MarkerIndicator : Indicator
    {
        #region Template parts

        /// <summary>
        /// Template part names that OnApplyTemplate looks up. The marker Grid holds all the
        /// alternative shapes, and OnShapeChanged makes at most one of them visible. The same
        /// "MarkerShape" string is also the registered name of MarkerShapeProperty.
        /// </summary>
        private const string MarkerShapeName                       = "MarkerShape";

        private const string TriangleShapeName                     = "TriangleShape";

        private const string DiamondShapeName                      = "DiamondShape";

        private const string CircleShapeName                       = "CircleShape";

        private const string CrossShapeName                        = "CrossShape";

        /// <summary>
        /// This part has no TemplatePart attribute but is still looked up. GetTemplateChild with
        /// "as" leaves the field null when the template lacks it, and OnShapeChanged then skips it.
        /// </summary>
        private const string LineShapeName                         = "LineShape";

        /// <summary>
        /// The label canvas is clipped only when the gauge is circular. The border is moved with
        /// Canvas.Left/Top, and the text block holds the parsed label text.
        /// </summary>
        private const string LabelCanvasName                       = "LabelCanvas";

        private const string LabelBorderName                       = "LabelBorder";

        private const string LabelTextBlockName                    = "LabelTextBlock";

        #endregion
        #region Public Properties
        /// <summary>
        /// Defaults to Triangle. Every change calls OnShapeChanged, which only toggles the
        /// Visibility of the shape parts that already exist, so a change made before the template
        /// is applied has no effect until UpdateMarkerLayout calls OnShapeChanged again.
        /// </summary>
        public static readonly DependencyProperty MarkerShapeProperty      = DependencyProperty.Register(MarkerShapeName, typeof(Shapes), typeof(MarkerIndicator), new PropertyMetadata(Shapes.Triangle, OnMarkerShapePropertyChanged));

        /// <summary>
        /// Defaults to NaN. GetValueInPixel turns the value into pixels against the scale size, and
        /// the result, never less than 1, becomes _markerShape.Height, which is the marker's
        /// breadth across its pointing direction. A change calls SetIndicatorPosition directly.
        /// </summary>
        public static readonly DependencyProperty IndicatorWidthProperty   = DependencyProperty.Register("IndicatorWidth", typeof(double), typeof(MarkerIndicator), new PropertyMetadata(Double.NaN, OnIndicatorWidthPropertyChanged));

        /// <summary>
        /// Becomes _markerShape.Width after the same GetValueInPixel conversion and 1 pixel floor.
        /// The placement code offsets the marker by this width (or half of it) so the shape stands
        /// clear of the scale band.
        /// </summary>
        public static readonly DependencyProperty IndicatorLengthProperty  = DependencyProperty.Register("IndicatorLength", typeof(double), typeof(MarkerIndicator), new PropertyMetadata(Double.NaN, OnIndicatorLengthPropertyChanged));

        /// <summary>
        /// Points the marker shape.
        /// </summary>
        public Shapes MarkerShape
        {
            get { return (Shapes)GetValue(MarkerShapeProperty); }
            set { SetValue(MarkerShapeProperty, value); }
        }

        /// <summary>
        /// Breadth of the marker expressed in pixel or percentage.
        /// </summary>
        public double IndicatorWidth
        {
            get { return (double)GetValue(IndicatorWidthProperty); }
            set { SetValue(IndicatorWidthProperty, value); }
        }

        /// <summary>
        /// Measures the length of marker expressed in pixel or percentage.
        /// </summary>
        public double IndicatorLength
        {
            get { return (double)GetValue(IndicatorLengthProperty); }
            set { SetValue(IndicatorLengthProperty, value); }
        } 
        #endregion

        #region Default Constructor

        /// <summary>
        /// Creates new instance of MarkerIndicator
        /// </summary>
        public MarkerIndicator()
        {
            // Reference to the type, which defines the templated parts.
            DefaultStyleKey = typeof(MarkerIndicator);
            // Positioning waits for Loaded because UpdateMarkerLayout returns at once while
            // _isLoaded is false.
            Loaded += new RoutedEventHandler(MarkerIndicator_Loaded);
        }

        #endregion

        /// <summary>
        /// Gate for UpdateMarkerLayout. It is set by Loaded, and also by SizeChanged when the gauge
        /// has no parent.
        /// </summary>
        private bool _isLoaded = false;

        /// <summary>
        /// The value the marker was last animated to. NaN means no animation has run yet, so the
        /// next one starts from scale.Minimum, and on a linear scale the label fades in instead of
        /// moving.
        /// </summary>
        private double _oldValue = Double.NaN;

        /// <summary>
        /// The first layout pass happens here, once the element is in the visual tree and the scale
        /// sizes can be read.
        /// </summary>
        void MarkerIndicator_Loaded(object sender, RoutedEventArgs e)
        {
            _isLoaded = true; UpdateMarkerLayout();
        }

        #region Template Parts

        /// <summary>
        /// Template parts found in OnApplyTemplate. Each one can be null, and every method that
        /// uses one tests it first, except the position code, which runs only after
        /// SetIndicatorPosition has checked _markerShape.
        /// </summary>
        Grid _markerShape;
        Shape _triangleShape;
        Shape _diamondShape;
        Shape _circleShape;
        Shape _crossShape;
        Shape _lineShape;
        Canvas _labelCanvas;
        Border _labelBorder;
        TextBlock _labelTextBlock;

        /// <summary>
        /// Occurs when the code that you typically write to customize Gauge runs
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The base call runs first. Then every part is fetched before the handlers and
            // bindings that depend on them are wired up.
            base.OnApplyTemplate();

            _markerShape = GetTemplateChild(MarkerShapeName) as Grid;
            _triangleShape = GetTemplateChild(TriangleShapeName) as Shape;
            _diamondShape = GetTemplateChild(DiamondShapeName) as Shape;
            _circleShape = GetTemplateChild(CircleShapeName) as Shape;
            _crossShape = GetTemplateChild(CrossShapeName) as Shape;
            _lineShape = GetTemplateChild(LineShapeName) as Shape;

            _labelCanvas = GetTemplateChild(LabelCanvasName) as Canvas;
            _labelBorder = GetTemplateChild(LabelBorderName) as Border;
            _labelTextBlock = GetTemplateChild(LabelTextBlockName) as TextBlock;

            // The handler is attached only after the parts are found, so a size change cannot
            // reach UpdateMarkerLayout while _markerShape is still unset.
            SizeChanged += new SizeChangedEventHandler(MarkerIndicator_SizeChanged); 

            ApplyOrRemoveShadow();
            
            // The tooltip is attached to this indicator through the owning Gauge, and the text it
            // shows is parsed again on each reposition.
            AttachToolTip(Gauge, this);

            // Bind is applied to each shape that may be visible. Null parts are passed in as they
            // are.
            Bind(_triangleShape);
            Bind(_diamondShape);
            Bind(_circleShape);
            Bind(_crossShape);
            Bind(_lineShape);
        }

        #endregion

        internal override void ApplyOrRemoveShadow()
        {
            if (_markerShape == null)
                return;
        }

        /// <summary>
        /// Runs only when the marker Grid and a scale both exist. It hides any open gauge tooltip,
        /// makes sure a Storyboard exists, and then hands off by gauge type: Circular uses the
        /// circular calculation, and any other type is treated as linear.
        /// </summary>
        internal override void SetIndicatorPosition()
        {
            if (_markerShape != null && Scale != null)
            {
                // The tooltip text is parsed again on every reposition, so placeholders in
                // ToolTipText reflect the current value.
                _parsedToolTipText = TextParser(ToolTipText);

                // Switch off the tooltip displayed before Gauge is changed
                Gauge._toolTip.Hide();

                if (Gauge.Type == GaugeTypes.Circular)
                {
                    CircularScale scale = Scale as CircularScale;

                    // The Storyboard is created once and reused. The animation methods stop it and
                    // clear its children before adding new timelines.
                    if (Storyboard == null) Storyboard = new Storyboard();
                    CalculateAndSetIndicatorPosition4CircularScale(scale);

                    // The label canvas is clipped so a label on the far side of the marker cannot
                    // spill outside the visible gauge area.
                    if (_labelCanvas != null)
                    {
                        RectangleGeometry rectGeometry = new RectangleGeometry();

                        if (Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
                            Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                            Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                            Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle
                            )
                        {
                            // The quarter templates use a square of side min(width, height) of the
                            // scale. For example, a 300 by 200 scale gives radius 100 and a 200 by
                            // 200 clip rectangle at the origin.
                            double radius = Math.Min(scale.ActualWidth, scale.ActualHeight) / 2.0;
                            
                            rectGeometry.Rect = new Rect(0, 0, radius * 2.0, radius *2.0);
                        }
                        else
                        {
                            // All other circular templates clip to the whole gauge size.
                            rectGeometry.Rect = new Rect(0, 0, Gauge.ActualWidth, Gauge.ActualHeight);
                        }

                        _labelCanvas.Clip = rectGeometry;
                    }
                }
                else
                {
                    // Any gauge type other than Circular arrives here and uses the scale as a
                    // LinearScale.
                    LinearScale scale = Scale as LinearScale;

                    if (Storyboard == null) Storyboard = new Storyboard();
                    CalculateAndSetIndicatorPosition4LinearScale(scale);
                }
            }
        }

        /// <summary>
        /// Refreshes the label text, font size and placement without moving the marker. When
        /// LabelEnabled is false it only collapses the border.
        /// </summary>
        internal override void UpdateLabelPosition()
        {
            if (Scale != null && _labelBorder != null && _labelTextBlock != null)
            {
                if (LabelEnabled)
                {
                    // Show label
                    _labelBorder.Visibility = Visibility.Visible;
                    _labelTextBlock.Text = TextParser(LabelText);
                    _labelTextBlock.FontSize = GetDefaultFontSize(); 
                    // Both elements are measured with unbounded space so that DesiredSize gives
                    // the natural label size. PositionLabel subtracts that size to center or
                    // offset the label.
                    _labelTextBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));
                    _labelBorder.Measure(new Size(Double.MaxValue, Double.MaxValue));

                    // In the vertical orientation the label anchor points are recomputed first,
                    // because label style or placement may have changed since the last
                    // positioning.
                    if (Gauge.Type == GaugeTypes.Linear && (Scale as LinearScale).Orientation == Orientation.Vertical)
                        ReCalculateLabelPosition(Scale as LinearScale);

                    if (Gauge.Type == GaugeTypes.Circular)
                        PositionLabel(true);
                    else
                        PositionLabel(false);

                }
                else
                {
                    // Hide label
                    _labelBorder.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// An explicit brush wins. A null brush falls back to GetAutoFontColor, which is given the
        /// gauge background, the label background and LabelFontColor.
        /// </summary>
        internal override void UpdateLabelFontColor(Brush fontColor)
        {
            if (_labelTextBlock != null)
            {
                if (fontColor != null)
                {
                    _labelTextBlock.Foreground = fontColor;
                }
                else
                {
                    _labelTextBlock.Foreground = Indicator.GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
                }
            }
        }

        /// <summary>
        /// Only stops the storyboard. Completed handlers that are still attached are left in place.
        /// </summary>
        internal override void StopCurrentAnimation()
        {
            if (Storyboard != null)
            {
                Storyboard.Stop();
            }
        }

        /// <summary>
        /// The base class uses this entry point to request a full re-layout, which still passes
        /// through the _isLoaded and scale guards.
        /// </summary>
        internal override void UpdateIndicatorLayout()
        {
            UpdateMarkerLayout();
        }

        #region CalculateAndSetIndicatorPosition

        #region CalculateAndSetIndicatorPosition4LinearScale

        /// <summary>
        /// Places the marker on a linear scale, sets its rotation and the label anchors, and, when
        /// animation is enabled, starts it at the old or minimum position and schedules the
        /// animation to the new value. It records the scale range at the end so the next call can
        /// tell whether the range changed.
        /// </summary>
        private void CalculateAndSetIndicatorPosition4LinearScale(LinearScale scale)
        {
            // Quick fix for Silverlight3 where the SizeChange is called with PreviousSize.Width = 0.
            if (scale.ActualWidth == 0 || scale.ActualHeight == 0)
                return;

            // IndicatorLength sets Width and IndicatorWidth sets Height, each resolved against the
            // scale size and floored at 1 pixel.
            _markerShape.Width = Math.Max(GetValueInPixel(IndicatorLength, scale, scale.ActualWidth, scale.ActualHeight), 1);
            _markerShape.Height = Math.Max(GetValueInPixel(IndicatorWidth, scale, scale.ActualWidth, scale.ActualHeight), 1);

            // Scale.Position holds fractions of the scale size. For example, X 0.5 on a 300 pixel
            // wide scale gives centerX 150.
            double centerX = scale.ActualWidth * (double)scale.Position.Value.X;
            double centerY = scale.ActualHeight * (double)scale.Position.Value.Y;

            // In this branch the value drives the vertical coordinate (Canvas.Top) and centerX
            // stays fixed across the scale.
            if (scale.Orientation == Orientation.Horizontal)
            {
                // The start offset is StartMargin of this control's height when the position is
                // nonzero, and StartMargin of the scale height when it is zero. UpdateMarkerLayout
                // sizes this control to the scale, so the two heights normally agree.
                if (centerY != 0)
                    centerY += (base.ActualHeight * scale.StartMargin);
                else
                    centerY = scale.ActualHeight * scale.StartMargin;

                // The far end of the value range, which is the scale height less its EndMargin
                // fraction. Together with centerY it forms the span passed to
                // ValueToPixelPosition.
                double minValInPx = scale.ActualHeight - (scale.ActualHeight * scale.EndMargin);

                if (scale.Gauge.DefaultTemplate == Gauges.DefaultTemplates.Thermometer)
                {
                    // For a thermometer, the bulb diameter (twice the bulb size) and the bulb
                    // offset are taken off that end, so the range stops before the bulb.
                    double bulbSize = base.ActualWidth / 2 * (double)scale.ThermometerBulbSize.Value;
                    minValInPx -= (bulbSize * 2);
                    double bulbOffset = base.ActualHeight / 2 * scale.ThermometerBulbOffset;
                    minValInPx -= bulbOffset;
                }

                // Half the scale band thickness in pixels. For example, width 300 and
                // ScaleThickness 0.1 give 15.
                double outerWidth = scale.ActualWidth / 2 * (double)scale.ScaleThickness.Value;

                // Example for Inside: centerX 150, outerWidth 15, DistanceFromScale 0.1 and marker
                // width 10 give 157.5, then 173.25, then 178.25. Outside moves the same amounts
                // the other way. Any other placement only applies the distance factor.
                if (Placement == PlacementTypes.Inside)
                {
                    centerX += (outerWidth / 2);
                    centerX += centerX * DistanceFromScale;
                    centerX += _markerShape.Width / 2;
                }
                else if (Placement == PlacementTypes.Outside)
                {
                    centerX -= (outerWidth / 2);
                    centerX -= centerX * DistanceFromScale;
                    centerX -= _markerShape.Width / 2;
                }
                else
                {
                    centerX += centerX * DistanceFromScale;
                }

                double left = centerX;
                double top;
                // With a logarithmic scale the value is first turned into its logarithm in
                // LogarithmBase, and the same is done for every point along the scale below.
                if(scale.Logarithmic)
                    top = Graphics.ValueToPixelPosition(minValInPx, centerY, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(InternalValue, scale.LogarithmBase));
                else
                    top = Graphics.ValueToPixelPosition(minValInPx, centerY, scale.InternalScaleMinimum, scale.InternalScaleMaximum, InternalValue);


                // Canvas.Left/Top are the top-left corner, so half the marker size is subtracted
                // to center the Grid on the computed point.
                _markerShape.SetValue(Canvas.LeftProperty, left - (_markerShape.Width / 2));
                _markerShape.SetValue(Canvas.TopProperty, top - (_markerShape.Height / 2));

                // The marker is rotated about its center: 180 degrees for Inside and 0 otherwise,
                // so it points toward the scale from the side it sits on.
                RotateTransform rotateTransform = new RotateTransform();
                rotateTransform.Angle = 180;
                _markerShape.RenderTransformOrigin = new Point(0.5, 0.5);
                if (Placement == PlacementTypes.Inside)
                    rotateTransform.Angle = 180;
                else
                    rotateTransform.Angle = 0;

                _markerShape.RenderTransform = rotateTransform;

                // The label anchor uses the same value position but sits at the marker's left edge
                // (centerX minus half its width). PositionLabel then offsets the label from this
                // point.
                if (_labelBorder != null && _labelTextBlock != null)
                {
                    // Calculate X-Position where center point of text will be fixed
                    double x = centerX;

                    // Calculate Y-position where center point of text will be fixed
                    double y;

                    if (scale.Logarithmic)
                        y = Graphics.ValueToPixelPosition(minValInPx, centerY, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(InternalValue, scale.LogarithmBase));
                    else
                        y = Graphics.ValueToPixelPosition(minValInPx, centerY, scale.InternalScaleMinimum, scale.InternalScaleMaximum, InternalValue);

                    LabelPositionOutside = new Point(x - _markerShape.Width / 2, y);

                    if (LabelEnabled)
                    {
                        // Show label
                        _labelBorder.Visibility = Visibility.Visible;

                        _labelTextBlock.Text = TextParser(LabelText);

                        // The color is always chosen automatically here, whatever brush was last
                        // given to UpdateLabelFontColor.
                        _labelTextBlock.Foreground = Indicator.GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
                        _labelTextBlock.FontSize = GetDefaultFontSize();
                        // UpdateLayout on the text and Measure on the border bring DesiredSize up
                        // to date before PositionLabel reads it.
                        _labelTextBlock.UpdateLayout();
                        _labelBorder.Measure(new Size(Double.MaxValue, Double.MaxValue));

                        PositionLabel(false);
                    }
                    else
                    {
                        // Hide lable
                        _labelBorder.Visibility = Visibility.Collapsed;
                    }
                }

                // The final position was already set above. When animating, the marker is first
                // moved back to its start so it does not appear at the end for a moment.
                if (Gauge.AnimationEnabled)
                {
                    // First animation only: the start point is scale.Minimum, mapped the same way
                    // as the value.
                    if (Double.IsNaN(_oldValue))
                    {
                        // Calculate X-Position where center point of text will be fixed
                        double tempX = centerX;

                        // Calculate Y-position where center point of text will be fixed
                        double tempY;

                        if (scale.Logarithmic)
                            tempY = Graphics.ValueToPixelPosition(minValInPx, centerY, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(scale.Minimum.Value, scale.LogarithmBase));
                        else
                            tempY = Graphics.ValueToPixelPosition(minValInPx, centerY, scale.InternalScaleMinimum, scale.InternalScaleMaximum, scale.Minimum.Value);

                        _markerShape.SetValue(Canvas.LeftProperty, tempX - (_markerShape.Width / 2));
                        _markerShape.SetValue(Canvas.TopProperty, tempY - (_markerShape.Height / 2));
                    }
                    else
                    {
                        // On later animations the label border is made fully opaque, since only
                        // the first animation fades it in.
                        if (_labelBorder != null) _labelBorder.Opacity = 1;
                    }

                    // The completion handler has to refer to itself in order to detach, so the
                    // variable is declared before the lambda is assigned.
                    Action<object, EventArgs> onAnimationComplete = null;

                    onAnimationComplete = (object a, EventArgs b) =>
                    {
                        // On completion the marker is set to its final position, so it ends in the
                        // right place even if the storyboard's hold on the property is lost.
                        _markerShape.SetValue(Canvas.LeftProperty, left - (_markerShape.Width / 2));
                        _markerShape.SetValue(Canvas.TopProperty, top - (_markerShape.Height / 2));
                        if (_labelBorder != null) _labelBorder.Opacity = 1;
                        // Detaching the handler makes it run once, so the handlers from earlier
                        // calls do not pile up on the shared Storyboard.
                        Storyboard.Completed -= new EventHandler(onAnimationComplete);
                    };

                    Storyboard.Completed += new EventHandler(onAnimationComplete);

                    // minValInPx and centerY are passed as the span, so the animation maps values
                    // exactly as the static placement did.
                    ApplyAnimation4LinearScale(scale, scale.Orientation, minValInPx, centerY);
                }
                
            }
            else
            {
                // In the other orientation the value drives the horizontal coordinate. centerX
                // becomes the start of the value range, and centerY stays fixed across the scale.
                if (centerX != 0)
                    centerX += (base.ActualWidth * scale.StartMargin);
                else
                    centerX = scale.ActualWidth * scale.StartMargin;

                // The far end of the value range is the scale width less its EndMargin fraction.
                double maxValInPx = scale.ActualWidth - (scale.ActualWidth * scale.EndMargin);

                if (scale.Gauge.DefaultTemplate == Gauges.DefaultTemplates.Thermometer)
                {
                    // For a thermometer the start is pushed past the bulb diameter and the bulb
                    // offset, so values begin after the bulb.
                    double bulbSize = base.ActualHeight / 2 * (double)scale.ThermometerBulbSize.Value;
                    centerX += (bulbSize * 2);
                    double bulbOffset = base.ActualWidth / 2 * scale.ThermometerBulbOffset;
                    centerX += bulbOffset;
                }

                double outerWidth = (scale.ActualHeight / 2 * (double)scale.ScaleThickness.Value);

                // The label's Y coordinate is taken before Outside and Center shift the marker up
                // by its height, so the label follows the band and not the shifted marker.
                double labelPos = 0.0;

                if (Placement == PlacementTypes.Inside)
                {
                    centerY += (outerWidth / 2);
                    centerY += centerY * DistanceFromScale;
                    labelPos = centerY;
                }
                else if (Placement == PlacementTypes.Outside)
                {
                    centerY -= (outerWidth / 2);
                    centerY -= centerY * DistanceFromScale;
                    labelPos = centerY;
                    // Outside moves the marker up by its full height, and Center by half its
                    // height, so the rotated shape sits above or across the band line.
                    centerY -= _markerShape.Height;
                }
                else
                {
                    centerY += centerY * DistanceFromScale;
                    labelPos = centerY;
                    centerY -= _markerShape.Height / 2;
                }

                // In this branch "top" holds the X coordinate along the scale and "left" holds the
                // fixed Y coordinate.
                double top;
                if(scale.Logarithmic)
                    top = Graphics.ValueToPixelPosition(centerX, maxValInPx, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(InternalValue, scale.LogarithmBase));
                else
                    top = Graphics.ValueToPixelPosition(centerX, maxValInPx, scale.InternalScaleMinimum, scale.InternalScaleMaximum, InternalValue);
                double left = centerY;

                RotateTransform rotateTransform = new RotateTransform();
                rotateTransform.Angle = 180;
                
                // Inside and Outside rotate about the right edge (origin 1,0 or 1,1), so the Left
                // offset subtracts the full width and half the height to bring the rotated tip
                // onto the value. Center rotates about the middle and subtracts only half the
                // width.
                if (Placement == PlacementTypes.Inside)
                {
                    _markerShape.SetValue(Canvas.LeftProperty, top - _markerShape.Width - (_markerShape.Height / 2));
                    _markerShape.SetValue(Canvas.TopProperty, left);

                    rotateTransform.Angle = -90;
                    _markerShape.RenderTransformOrigin = new Point(1, 0);
                }
                else if (Placement == PlacementTypes.Outside)
                {
                    _markerShape.SetValue(Canvas.LeftProperty, top - _markerShape.Width - (_markerShape.Height / 2));
                    _markerShape.SetValue(Canvas.TopProperty, left);

                    rotateTransform.Angle = 90;
                    _markerShape.RenderTransformOrigin = new Point(1, 1);
                }
                else
                {
                    _markerShape.SetValue(Canvas.LeftProperty, top - _markerShape.Width / 2);
                    _markerShape.SetValue(Canvas.TopProperty, left);

                    rotateTransform.Angle = 90;
                    _markerShape.RenderTransformOrigin = new Point(0.5, 0.5);
                }


                _markerShape.RenderTransform = rotateTransform;

                if (_labelBorder != null && _labelTextBlock != null)
                {
                    // Calculate X-Position where center point of text will be fixed
                    double x;
                    if(scale.Logarithmic)
                        x = Graphics.ValueToPixelPosition(centerX, maxValInPx, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(InternalValue, scale.LogarithmBase));
                    else
                        x = Graphics.ValueToPixelPosition(centerX, maxValInPx, scale.InternalScaleMinimum, scale.InternalScaleMaximum, InternalValue);

                    // Calculate Y-position where center point of text will be fixed
                    double y = labelPos;

                    // The gap between the label and the band. Outside placement with the Outside
                    // style uses 0.05 of the scale size through GetValueInPixel, and Outside with
                    // any other style uses the marker width. Inside uses the marker width for the
                    // Outside style and 0 otherwise. Center always uses half the width.
                    double TempValue = 0;
                    if (Placement == PlacementTypes.Outside)
                    {
                        if (LabelStyle == LabelStyles.Outside)
                        {
                            TempValue = GetValueInPixel(0.05, scale, scale.ActualWidth, scale.ActualHeight);
                        }
                        else
                        {
                            TempValue = _markerShape.Width ;
                        }
                       
                        // Both anchors are stored whatever the style. PositionLabel chooses
                        // between them using LabelStyle and Placement.
                        LabelPositionOutside = new Point(x, y - TempValue);
                        LabelPositionInside = new Point(x, y + TempValue);
                    }
                    else if (Placement == PlacementTypes.Inside)
                    {
                        if(LabelStyle == LabelStyles.Outside)
                        {
                            TempValue = _markerShape.Width ;
                        }
                        else
                        {
                            TempValue = 0;
                        }
                        LabelPositionOutside = new Point(x, y - TempValue);
                        LabelPositionInside = new Point(x, y + TempValue);
                    }
                    else
                    {
                        TempValue = _markerShape.Width / 2;
                        LabelPositionOutside = new Point(x, y - TempValue);
                        LabelPositionInside = new Point(x, y + TempValue);
                    }

                    if (LabelEnabled)
                    {
                        // Show label
                        _labelBorder.Visibility = Visibility.Visible;

                        _labelTextBlock.Text = TextParser(LabelText);

                        _labelTextBlock.Foreground = Indicator.GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
                        _labelTextBlock.FontSize = GetDefaultFontSize();
                        _labelTextBlock.UpdateLayout();
                        _labelBorder.Measure(new Size(Double.MaxValue, Double.MaxValue));

                        PositionLabel(false);
                    }
                    else
                    {
                        // Hide lable
                        _labelBorder.Visibility = Visibility.Collapsed;
                    }
                }

               
		       // Same pattern as the other orientation. The first run parks the marker at
		       // scale.Minimum using the same per-placement offsets, and later runs keep the label
		       // opaque.
		       if (Gauge.AnimationEnabled)
                {
                    if (Double.IsNaN(_oldValue))
                    {

                        // Calculate X-Position where center point of text will be fixed
                        double tempX;
                        if(scale.Logarithmic)
                            tempX = Graphics.ValueToPixelPosition(centerX, maxValInPx, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(scale.Minimum.Value, scale.LogarithmBase));
                        else
                            tempX = Graphics.ValueToPixelPosition(centerX, maxValInPx, scale.InternalScaleMinimum, scale.InternalScaleMaximum, scale.Minimum.Value);

                        // Calculate Y-position where center point of text will be fixed
                        double tempY = centerY;

                        if (Placement == PlacementTypes.Inside)
                        {
                            _markerShape.SetValue(Canvas.LeftProperty, tempX - _markerShape.Width - (_markerShape.Height / 2));
                            _markerShape.SetValue(Canvas.TopProperty, tempY);
                        }
                        else if (Placement == PlacementTypes.Outside)
                        {
                            _markerShape.SetValue(Canvas.LeftProperty, tempX - _markerShape.Width - (_markerShape.Height / 2));
                            _markerShape.SetValue(Canvas.TopProperty, tempY);
                        }
                        else
                        {
                            _markerShape.SetValue(Canvas.LeftProperty, tempX - _markerShape.Width / 2);
                            _markerShape.SetValue(Canvas.TopProperty, tempY);
                        }
                    }
                    else
                    {   
                        if (_labelBorder != null) _labelBorder.Opacity = 1;
                    }

                    Action<object, EventArgs> onAnimationComplete = null;

                    // The completion handler repeats the per-placement Left formula with the final
                    // "top" value, so the resting position matches the static placement.
                    onAnimationComplete = (object a, EventArgs b) =>
                    {
                        if (Placement == PlacementTypes.Inside)
                        {
                            _markerShape.SetValue(Canvas.LeftProperty, top - _markerShape.Width - (_markerShape.Height / 2));
                            _markerShape.SetValue(Canvas.TopProperty, left);
                        }
                        else if (Placement == PlacementTypes.Outside)
                        {
                            _markerShape.SetValue(Canvas.LeftProperty, top - _markerShape.Width - (_markerShape.Height / 2));
                            _markerShape.SetValue(Canvas.TopProperty, left);
                        }
                        else
                        {
                            _markerShape.SetValue(Canvas.LeftProperty, top - _markerShape.Width / 2);
                            _markerShape.SetValue(Canvas.TopProperty, left);
                        }
                           
                        if (_labelBorder != null) _labelBorder.Opacity = 1;
                        Storyboard.Completed -= new EventHandler(onAnimationComplete);
                    };

                    Storyboard.Completed += new EventHandler(onAnimationComplete);

                    // centerX and maxValInPx form the span, which matches the one used to place
                    // the marker.
                    ApplyAnimation4LinearScale(scale, scale.Orientation, centerX, maxValInPx);
                }
            }

            // The range is stored after the animation was set up. The check in
            // ApplyAnimation4LinearScale therefore compares against the previous call's range, and
            // the storyboard starts only if the range is unchanged or has never been recorded.
            _oldScaleMinimumUsed4Animation = Scale.InternalScaleMinimum;
            _oldScaleMaximumUsed4Animation = Scale.InternalScaleMaximum;
        }

        /// <summary>
        /// Builds a two-keyframe animation on one Canvas coordinate of the marker (and of the
        /// label) from the start value to InternalValue. It does nothing when the value has not
        /// changed since the last animation.
        /// </summary>
        private void ApplyAnimation4LinearScale(LinearScale scale, Orientation orientation, double min, double max)
        {
            if (_oldValue != InternalValue)
            {
                double minValueInPixel = 0;
                double maxValueInPixel = 0;

                double begintimeForValue = 0;
                double endtimeForValue = 1;

                double minValueInPixel4Animation;

                if (double.IsNaN(_oldValue))
                {
                    // The first animation is delayed: 0.5 when CheckIfRunningInEmulator is true, 1
                    // when it is false. Later animations start at 0 with an end time of 1.
                    begintimeForValue = 0.5;
                    if (Gauge != null)
                    {
                        if (Gauge.CheckIfRunningInEmulator() == false)
                        {
                            begintimeForValue = 1;
                        }
                    }
                    endtimeForValue = 1;
                    // On the first run the start is scale.Minimum, and after that it is the
                    // previously animated value.
                    minValueInPixel4Animation = (double)scale.Minimum;
                }
                else
                {
                    begintimeForValue = 0;
                    endtimeForValue = 1;
                    minValueInPixel4Animation = _oldValue;
                }

                if (scale.Logarithmic)
                    minValueInPixel = Graphics.ValueToPixelPosition(min, max, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(minValueInPixel4Animation, scale.LogarithmBase));
                else
                    minValueInPixel = Graphics.ValueToPixelPosition(min, max, scale.InternalScaleMinimum, scale.InternalScaleMaximum, minValueInPixel4Animation);

                if (scale.Logarithmic)
                    maxValueInPixel = Graphics.ValueToPixelPosition(min, max, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(InternalValue, scale.LogarithmBase));
                else
                    maxValueInPixel = Graphics.ValueToPixelPosition(min, max, scale.InternalScaleMinimum, scale.InternalScaleMaximum, InternalValue);

                double minValue = minValueInPixel;
                double maxValue = maxValueInPixel;  // Value into pixel which needs to be shown

                double minValAsLeftValue = minValueInPixel;
                double maxValAsLeftValue = maxValueInPixel;

                string animatingProperty = "";

                // Horizontal orientation animates Canvas.Top, and the start and end are shifted up
                // by half the marker height, which matches the centering used when the marker was
                // placed.
                if (orientation == Orientation.Horizontal)
                {
                    minValue -= _markerShape.Height / 2;
                    maxValue -= _markerShape.Height / 2;

                    // The label positions are centered on the same points using the label's
                    // measured height. The label is treated as zero-sized when there is no border.
                    minValAsLeftValue = minValAsLeftValue - (_labelBorder != null ? _labelBorder.DesiredSize.Height : 0) / 2;
                    maxValAsLeftValue = maxValAsLeftValue - (_labelBorder != null ? _labelBorder.DesiredSize.Height : 0) / 2;

                    animatingProperty = "(Canvas.Top)";
                }
                else
                {
                    // The other orientation animates Canvas.Left with the same per-placement
                    // offsets as the static placement: width plus half the height for Inside and
                    // Outside, half the width for Center.
                    if (Placement == PlacementTypes.Inside || Placement == PlacementTypes.Outside)
                    {
                        minValue = minValue - _markerShape.Width - (_markerShape.Height / 2);
                        maxValue = maxValue - _markerShape.Width - (_markerShape.Height / 2);
                    }
                    else
                    {
                        minValue -= _markerShape.Width / 2;
                        maxValue -= _markerShape.Width / 2;
                    }

                    minValAsLeftValue = minValAsLeftValue - (_labelBorder != null ? _labelBorder.DesiredSize.Width : 0) / 2;
                    maxValAsLeftValue = maxValAsLeftValue - (_labelBorder != null ? _labelBorder.DesiredSize.Width : 0) / 2;

                    animatingProperty = "(Canvas.Left)";
                }

                // Apply Animation
                Storyboard.Stop();
                // Earlier timelines are removed so that only this update's animations run.
                Storyboard.Children.Clear();                
                // Keyframes at relative times 0 and 1 move the marker from the start value to the
                // end value.
                AnimationHelper.ApplyPropertyAnimation(_markerShape, animatingProperty, this, Storyboard, begintimeForValue, endtimeForValue, new double[2] { 0, 1 }, new double[2] { minValue, maxValue });

                if (LabelEnabled && _labelBorder != null)
                {
                    // On the first run the label fades from opacity 0 to 1. On later runs it
                    // slides along with the marker on the same axis.
                    if (Double.IsNaN(_oldValue))
                    {
                        _labelBorder.Opacity = 0;
                        AnimationHelper.ApplyOpacityAnimation(_labelBorder, this, Storyboard, 0.5, 1, 0, 1);
                    }
                    else
                    {
                        _labelBorder.Opacity = 1;
                        AnimationHelper.ApplyPropertyAnimation(_labelBorder, animatingProperty, this, Storyboard, 0, 1, new double[2] { 0, 1 }, new double[2] { minValAsLeftValue, maxValAsLeftValue });
                    }
                }

                // To prevent the animation next time because of the animation complete code is not executed
                // So the canvas positions are not set to its proper values and this causes problems
                // So check if the scale min and max values are not changed still the animation is starting it will not really matter
                if (((double.IsNaN(_oldScaleMinimumUsed4Animation) && double.IsNaN(_oldScaleMaximumUsed4Animation)) || (_oldScaleMinimumUsed4Animation == Scale.InternalScaleMinimum && _oldScaleMaximumUsed4Animation == Scale.InternalScaleMaximum)))
                {
                    Storyboard.Begin();
                }


                // The value is recorded whether or not the storyboard began, so calling again with
                // the same value does not animate again.
                _oldValue = InternalValue;
            }
        }

        /// <summary>
        /// Recomputes LabelPositionOutside and LabelPositionInside for the vertical linear layout
        /// using the same geometry as the positioning pass, and measures the label. It does not
        /// move the marker.
        /// </summary>
        private void ReCalculateLabelPosition(LinearScale scale)
        {
            double centerX = scale.ActualWidth * (double)scale.Position.Value.X;
            double centerY = scale.ActualHeight * (double)scale.Position.Value.Y;

            if (centerX != 0)
                centerX += (base.ActualWidth * scale.StartMargin);
            else
                centerX = scale.ActualWidth * scale.StartMargin;

            double maxValInPx = scale.ActualWidth - (scale.ActualWidth * scale.EndMargin);

            if (scale.Gauge.DefaultTemplate == Gauges.DefaultTemplates.Thermometer)
            {
                // Here the bulb size is taken from the mean of this control's width and height,
                // where the positioning pass uses its height.
                double gaugeActualSize = (base.ActualWidth + base.ActualHeight) / 2;
                double bulbSize = gaugeActualSize / 2 * (double)scale.ThermometerBulbSize.Value;
                centerX += (bulbSize * 2);
                double bulbOffset = base.ActualWidth / 2 * scale.ThermometerBulbOffset;
                centerX += bulbOffset;
            }

            double outerWidth = (scale.ActualHeight / 2 * (double)scale.ScaleThickness.Value);

            if (Placement == PlacementTypes.Inside)
            {
                centerY += (outerWidth / 2);
                centerY += centerY * DistanceFromScale;
            }
            else if (Placement == PlacementTypes.Outside)
            {
                centerY -= (outerWidth / 2);
                centerY -= centerY * DistanceFromScale;
            }
            else
            {
                centerY += centerY * DistanceFromScale;
            }

            // Calculate X-Position where center point of text will be fixed
            double x;
            // The X coordinate maps InternalValue (or its logarithm) between centerX and
            // maxValInPx.
            if(scale.Logarithmic)
                x = Graphics.ValueToPixelPosition((double)centerX, (double)maxValInPx, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(InternalValue, scale.LogarithmBase));
            else
                x = Graphics.ValueToPixelPosition((double)centerX, (double)maxValInPx, scale.InternalScaleMinimum, scale.InternalScaleMaximum, InternalValue);

            // Calculate Y-position where center point of text will be fixed
            double y = centerY;

            // Label anchors are updated only when a label will be shown and its parts exist.
            // Otherwise the stored points keep their earlier values.
            if (LabelEnabled && _labelBorder != null && _labelTextBlock != null)
            {
                // Show label
                _labelBorder.Visibility = Visibility.Visible;
                _labelTextBlock.Text = TextParser(LabelText);

                _labelTextBlock.Foreground = Indicator.GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor); ;
                _labelTextBlock.FontSize = GetDefaultFontSize();
                _labelTextBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));
                _labelBorder.Measure(new Size(Double.MaxValue, Double.MaxValue));


                // The offsets follow the same rules as the positioning pass, using the 0.05
                // GetValueInPixel gap, the marker width, half the width or 0 according to
                // Placement and LabelStyle.
                double TempValue = 0;
                if (Placement == PlacementTypes.Outside)
                {
                    if (LabelStyle == LabelStyles.Outside)
                    {
                        TempValue = GetValueInPixel(0.05, scale, scale.ActualWidth, scale.ActualHeight);
                    }
                    else
                    {
                        TempValue = _markerShape.Width;
                    }
                    LabelPositionOutside = new Point(x, y - TempValue);
                    LabelPositionInside = new Point(x, y + TempValue);
                }
                else if (Placement == PlacementTypes.Inside)
                {
                    if (LabelStyle == LabelStyles.Outside)
                    {
                        TempValue = _markerShape.Width;
                    }
                    else
                    {
                        TempValue = 0;
                    }
                    LabelPositionOutside = new Point(x, y - TempValue);
                    LabelPositionInside = new Point(x, y + TempValue);
                }
                else
                {
                    TempValue =  _markerShape.Width / 2;
                    LabelPositionOutside = new Point(x, y - TempValue);
                    LabelPositionInside = new Point(x, y + TempValue); ;
                }
            }
        }


        /// <summary>
        /// Places the marker on a circle around the scale center at the angle for InternalValue,
        /// rotates it to face along the radius, sets up the animation and computes the label
        /// anchors just outside and just inside the marker's circle.
        /// </summary>
        private void CalculateAndSetIndicatorPosition4CircularScale(CircularScale scale)
        {
            // Center holds fractions of the scale size. For example, 0.5, 0.5 on a 200 by 200
            // scale gives 100, 100.
            Point center = new Point(
                scale.ActualWidth * scale.Center.Value.X,
                scale.ActualHeight * scale.Center.Value.Y);

            double radius = Math.Min(scale.ActualWidth, scale.ActualHeight) / 2.0;

            _markerShape.Width = Math.Max(GetValueInPixel(IndicatorLength, scale, scale.ActualWidth, scale.ActualHeight), 1);
            _markerShape.Height = Math.Max(GetValueInPixel(IndicatorWidth, scale, scale.ActualWidth, scale.ActualHeight), 1);

            // Example for Inside on a 200 pixel scale: base radius 100, Radius 0.8 gives 80,
            // ScaleThickness 0.1 takes it to 72, DistanceFromScale 0.05 to 68.4, and half of a 10
            // pixel marker to 63.4. Outside grows the radius instead, and Center takes off half
            // the band thickness.
            if (Placement == PlacementTypes.Inside)
            {
                radius *= (double)scale.Radius.Value;
                radius -= (radius * (double)scale.ScaleThickness.Value);
                radius -= (radius * DistanceFromScale);
                radius -= (_markerShape.Width / 2);
            }
            else if (Placement == PlacementTypes.Outside)
            {
                radius *= (double)scale.Radius.Value;
                radius += (radius * DistanceFromScale);
                radius += (_markerShape.Width / 2);
            }
            else
            {
                radius *= (double)scale.Radius.Value;
                radius -= (((radius * (double)scale.ScaleThickness.Value)) / 2);
                radius -= (radius * DistanceFromScale);
            }

            // Calculate Value in radian which is retention value.
            double minValInRadian = Scale.GetRadians((double)scale.StartAngle);
            // The value range is mapped onto the arc from StartAngle to StartAngle plus
            // SweepAngle, with both angles turned into radians by Scale.GetRadians.
            double maxValueInRadian = Scale.GetRadians((double)scale.StartAngle) + Scale.GetRadians((double)scale.SweepAngle);

            double retentionValue;
            // retentionValue is the marker's angle in radians. It is used both for the Cartesian
            // position and for the rotation.
            if(scale.Logarithmic)
                retentionValue = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, (double)scale.InternalScaleMinimum, (double)scale.InternalScaleMaximum, Math.Log((double)InternalValue, scale.LogarithmBase));
            else
                retentionValue = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, (double)scale.InternalScaleMinimum, (double)scale.InternalScaleMaximum, (double)InternalValue);

            // Polar to Cartesian conversion around the scale center. For example, radius 63.4 at
            // angle 0 with center 100,100 gives 163.4,100.
            double left = (radius * Math.Cos(retentionValue)) + center.X;
            double top = (radius * Math.Sin(retentionValue)) + center.Y;

            _markerShape.SetValue(Canvas.LeftProperty, left - (_markerShape.Width / 2));
            _markerShape.SetValue(Canvas.TopProperty, top - (_markerShape.Height / 2));

            double angleIndegree = Graphics.GetAngleInDegree(retentionValue);

            RotateTransform transform = new RotateTransform();
            // 180 is added to the radial angle in degrees so that the shape, drawn pointing one
            // way, faces across the radius toward the scale.
            transform.Angle = 180 + angleIndegree;
            _markerShape.RenderTransformOrigin = new Point(0.5, 0.5);

            _markerShape.RenderTransform = transform;


            if (Gauge.AnimationEnabled)
            {
                // First animation only: the marker is moved to the angle for scale.Minimum and
                // rotated to match, so the sweep begins there.
                if (Double.IsNaN(_oldValue))
                {
                    // If gauge animation happen default value will be equivalent to Minimum other ways 0 if Minimum doesnt exist
                    // Calculate retention value if new value is present.
                    double defaultValueInRadian;

                    if (scale.Logarithmic)
                        defaultValueInRadian = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, (double)scale.InternalScaleMinimum, (double)scale.InternalScaleMaximum, Math.Log(scale.Minimum.Value, scale.LogarithmBase));
                    else
                        defaultValueInRadian = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, (double)scale.InternalScaleMinimum, (double)scale.InternalScaleMaximum, (double)scale.Minimum.Value);

                    double tempLeft = (radius * Math.Cos(defaultValueInRadian)) + center.X;
                    double tempTop = (radius * Math.Sin(defaultValueInRadian)) + center.Y;

                    _markerShape.SetValue(Canvas.LeftProperty, tempLeft - (_markerShape.Width / 2));
                    _markerShape.SetValue(Canvas.TopProperty, tempTop - (_markerShape.Height / 2));

                    double defaultValueAngle = Graphics.GetAngleInDegree(defaultValueInRadian);
                    transform.Angle = 180 + defaultValueAngle;
                }
                else
                {
                    if (_labelBorder != null) _labelBorder.Opacity = 1;
                }

                Action<object, EventArgs> onAnimationComplete = null;

                // The completion handler resets position and angle to the final values, so the
                // marker rests correctly even if the storyboard's hold on the properties is lost,
                // and then detaches itself.
                onAnimationComplete = (object a, EventArgs b) =>
                {
                    _markerShape.SetValue(Canvas.LeftProperty, left - (_markerShape.Width / 2));
                    _markerShape.SetValue(Canvas.TopProperty, top - (_markerShape.Height / 2));
                    transform.Angle = 180 + angleIndegree;
                    if (_labelBorder != null) _labelBorder.Opacity = 1;
                    Storyboard.Completed -= new EventHandler(onAnimationComplete);
                };

                Storyboard.Completed += new EventHandler(onAnimationComplete);

                ApplyAnimation4CircularScale(scale, minValInRadian, maxValueInRadian, radius, center);
            }

            // Stored after the animation was set up, so ApplyAnimation4CircularScale compared
            // against the previous call's range.
            _oldScaleMinimumUsed4Animation = Scale.InternalScaleMinimum;
            _oldScaleMaximumUsed4Animation = Scale.InternalScaleMaximum;

            // Setup the label position
            if (_labelBorder != null && _labelTextBlock != null)
            {
                // The outside anchor is 8 percent beyond the radius plus half the marker width,
                // and the inside anchor is 8 percent short of it minus half the width. Example:
                // radius 63.4 and width 10 give 73.472 and 53.328.
                double position = radius + (radius * 0.08);
                double extraSpace = _markerShape.Width / 2;

                double x = (position + extraSpace) * Math.Cos(retentionValue) + center.X;
                double y = (position + extraSpace) * Math.Sin(retentionValue) + center.Y;

                LabelPositionOutside = new Point(x, y);

                position = radius - (radius * 0.08);

                x = (position - extraSpace) * Math.Cos(retentionValue) + center.X;
                y = (position - extraSpace) * Math.Sin(retentionValue) + center.Y;

                LabelPositionInside = new Point(x, y);

                if (LabelEnabled)
                {
                    // Show label
                    _labelBorder.Visibility = Visibility.Visible;
                    _labelTextBlock.Text = TextParser(LabelText);

                    _labelTextBlock.Foreground = Indicator.GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
                    _labelTextBlock.FontSize = GetDefaultFontSize();
                    _labelTextBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));
                    _labelBorder.Measure(new Size(Double.MaxValue, Double.MaxValue));

                    PositionLabel(true);
                }
                else
                {
                    // Hide lable
                    _labelBorder.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Animates the marker along the arc by sampling about a hundred intermediate values from
        /// the start value to InternalValue, plus the exact end point. Each sample becomes a
        /// keyframe for Left, Top and rotation angle, and, when a label is shown, Left and Top for
        /// the label.
        /// </summary>
        private void ApplyAnimation4CircularScale(CircularScale scale, double minValInRadian, double maxValueInRadian, double radius, Point center)
        {
            if (_oldValue != InternalValue)
            {
                double begintimeForValue;
                double endtimeForValue;

                double minValueInPixel;

                if (Double.IsNaN(_oldValue))
                {
                    // The first animation waits 0.5 when CheckIfRunningInEmulator is true and 1.5
                    // when it is false. Later animations start at once.
                    begintimeForValue = 0.5;
                    if (Gauge != null)
                    {
                        if (Gauge.CheckIfRunningInEmulator() == false)
                        {
                            begintimeForValue = 1.5;
                        }
                    }
                    endtimeForValue = 1;
                    minValueInPixel = (double)scale.Minimum;
                }
                else
                {
                    begintimeForValue = 0;
                    endtimeForValue = 1;
                    minValueInPixel = (_oldValue);
                }

                double retentionValue = 0;
                double leftValue;
                double topValue;

                double left;
                double top;
                double angle;

                DoubleCollection leftCollForMarker = new DoubleCollection();
                DoubleCollection topCollForMarker = new DoubleCollection();
                DoubleCollection angleCollForMarker = new DoubleCollection();

                DoubleCollection leftCollForLabel = new DoubleCollection();
                DoubleCollection topCollForLabel = new DoubleCollection();

                // The sampling direction depends on whether the value rises or falls. Each step is
                // one hundredth of the distance. For example, from 0 to 50 the step is 0.5, which
                // gives about 101 samples before the exact end point is added.
                if (minValueInPixel < InternalValue)
                {
                    double gap = (InternalValue - minValueInPixel) / 100;

                    for (double i = minValueInPixel; i <= InternalValue; i += gap)
                    {
                        if (scale.Logarithmic)
                            retentionValue = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, (double)scale.InternalScaleMinimum, (double)scale.InternalScaleMaximum, Math.Log(i, scale.LogarithmBase));
                        else
                            retentionValue = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, (double)scale.InternalScaleMinimum, (double)scale.InternalScaleMaximum, i);

                        left = (radius * Math.Cos(retentionValue)) + center.X;
                        top = (radius * Math.Sin(retentionValue)) + center.Y;

                        leftCollForMarker.Add(left - (_markerShape.Width / 2));
                        topCollForMarker.Add(top - (_markerShape.Height / 2));

                        // 180 is added because rotate transform was set as 180 in render section for all annotations.
                        angle = Graphics.GetAngleInDegree(retentionValue);

                        angleCollForMarker.Add(angle + 180);
                        
                        if (LabelEnabled)
                        {
                            // Label samples follow the same radii as the static anchors but with a
                            // 9 percent margin: beyond the radius for the Outside style and within
                            // it otherwise. Each is offset by half the label's measured size so
                            // the label is centered on the path.
                            double angleContribution = _markerShape.Width / 2;
                            double wholeValue;
                            if (LabelStyle == LabelStyles.Outside)
                            {
                                wholeValue = radius + (radius * 0.09);

                                leftValue = (wholeValue + angleContribution) * Math.Cos(retentionValue) + center.X;
                                topValue = (wholeValue + angleContribution) * Math.Sin(retentionValue) + center.Y;
                            }
                            else
                            {
                                wholeValue = radius - (radius * 0.09);

                                leftValue = (wholeValue - angleContribution) * Math.Cos(retentionValue) + center.X;
                                topValue = (wholeValue - angleContribution) * Math.Sin(retentionValue) + center.Y;
                            }
                            leftCollForLabel.Add(leftValue - ((_labelBorder != null ? _labelBorder.DesiredSize.Width : 0) / 2));
                            topCollForLabel.Add(topValue - ((_labelBorder != null ? _labelBorder.DesiredSize.Height : 0) / 2));
                        }
                    }
                }
                else
                {
                    // For animation if the old value and new value is equal then its not required any animation just return
                    if ((minValueInPixel == 0 && InternalValue == 0) || (minValueInPixel == InternalValue))
                    {
                        // Nothing has moved, so the value is recorded and the current storyboard
                        // is left as it is.
                        _oldValue = InternalValue;
                        return;
                    }

                    // For a falling value the step is positive and subtracted, and the loop runs
                    // while i stays at or above the target.
                    double gap = (minValueInPixel - InternalValue) / 100;

                    for (double i = minValueInPixel; i >= InternalValue; i -= gap)
                    {
                        if (scale.Logarithmic)
                            retentionValue = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, (double)scale.InternalScaleMinimum, (double)scale.InternalScaleMaximum, Math.Log(i, scale.LogarithmBase));
                        else
                            retentionValue = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, (double)scale.InternalScaleMinimum, (double)scale.InternalScaleMaximum, i);

                        left = (radius * Math.Cos(retentionValue)) + center.X;
                        top = (radius * Math.Sin(retentionValue)) + center.Y;

                        leftCollForMarker.Add(left - (_markerShape.Width / 2));
                        topCollForMarker.Add(top - (_markerShape.Height / 2));

                        // 180 is added because rotate transform was set as 180 in render section for all annotations.
                        angle = Graphics.GetAngleInDegree(retentionValue);
                        angleCollForMarker.Add(angle + 180);

                        if (LabelEnabled && _labelBorder != null)
                        {
                            double angleContribution = _markerShape.Width / 2;
                            double wholeValue;
                            if (LabelStyle == LabelStyles.Outside)
                            {
                                wholeValue = radius + (radius * 0.09);

                                leftValue = (wholeValue + angleContribution) * Math.Cos(retentionValue) + center.X;
                                topValue = (wholeValue + angleContribution) * Math.Sin(retentionValue) + center.Y;
                            }
                            else
                            {
                                wholeValue = radius - (radius * 0.09);

                                leftValue = (wholeValue - angleContribution) * Math.Cos(retentionValue) + center.X;
                                topValue = (wholeValue - angleContribution) * Math.Sin(retentionValue) + center.Y;
                            }
                            leftCollForLabel.Add(leftValue - (_labelBorder.DesiredSize.Width / 2));
                            topCollForLabel.Add(topValue - (_labelBorder.DesiredSize.Height / 2));
                        }

                    }
                }

                // The exact target is added as the last keyframe, because stepping in floating
                // point can stop short of InternalValue.
                if (scale.Logarithmic)
                    retentionValue = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, (double)scale.InternalScaleMinimum, (double)scale.InternalScaleMaximum, Math.Log(InternalValue, scale.LogarithmBase));
                else
                    retentionValue = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, (double)scale.InternalScaleMinimum, (double)scale.InternalScaleMaximum, InternalValue);

                left = (radius * Math.Cos(retentionValue)) + center.X;
                top = (radius * Math.Sin(retentionValue)) + center.Y;

                leftCollForMarker.Add(left - (_markerShape.Width / 2));
                topCollForMarker.Add(top - (_markerShape.Height / 2));

                // 180 is added because rotate transform was set as 180 in render section for all annotations.
                angle = Graphics.GetAngleInDegree(retentionValue);

                angleCollForMarker.Add(angle + 180);

                if (LabelEnabled && _labelBorder != null)
                {
                    double angleContribution = _markerShape.Width / 2;
                    double wholeValue;
                    if (LabelStyle == LabelStyles.Outside)
                    {
                        wholeValue = radius + (radius * 0.09);

                        leftValue = (wholeValue + angleContribution) * Math.Cos(retentionValue) + center.X;
                        topValue = (wholeValue + angleContribution) * Math.Sin(retentionValue) + center.Y;
                    }
                    else
                    {
                        wholeValue = radius - (radius * 0.09);

                        leftValue = (wholeValue - angleContribution) * Math.Cos(retentionValue) + center.X;
                        topValue = (wholeValue - angleContribution) * Math.Sin(retentionValue) + center.Y;
                    }
                    leftCollForLabel.Add(leftValue - (_labelBorder.DesiredSize.Width / 2));
                    topCollForLabel.Add(topValue - (_labelBorder.DesiredSize.Height / 2));
                }
                // Aniamtion
                int count = leftCollForMarker.Count;
                // The key times are spread evenly over the samples. With 4 samples they are 0,
                // 0.25, 0.5 and 0.75, so the last frame lands one interval before the end time.
                DoubleCollection keyTimesForMarker = new DoubleCollection();
                // The step goes through decimal before being added as a double, so the key times
                // are built from that rounded step.
                decimal amount = (decimal)(1 / (double)count);
                double temp = 0;
                for (int i = 0; i < count; i++)
                {
                    keyTimesForMarker.Add(temp);
                    temp += (double)amount;
                }

                // Name of properties are fixed and hard coded so that when in future if someone changes the visual them that will not affect the animation
                string leftPropertyName = "(Canvas.Left)";
                string topPropertyName = "(Canvas.Top)";
                string anglePropertyName = "(RotateTransform.Angle)";

                Storyboard.Stop();
                Storyboard.Children.Clear();

                // One call animates Left, Top and the rotation angle of the marker together, using
                // the shared key times.
                AnimationHelper.ApplyPropertyAnimation(_markerShape, leftPropertyName, topPropertyName, anglePropertyName, this, Storyboard, begintimeForValue, endtimeForValue, keyTimesForMarker, leftCollForMarker, topCollForMarker, angleCollForMarker);

                if (LabelEnabled && _labelBorder != null)
                {
                    // The first animation fades the label in from opacity 0, starting at the same
                    // delay as the marker. Later animations move the label along its sampled path,
                    // with no angle animation.
                    if (Double.IsNaN(_oldValue))
                    {
                        _labelBorder.Opacity = 0;
                        AnimationHelper.ApplyOpacityAnimation(_labelBorder, this, Storyboard, begintimeForValue, 1, 0, 1);
                    }
                    else
                    {
                        _labelBorder.Opacity = 1;
                        AnimationHelper.ApplyPropertyAnimation(_labelBorder, leftPropertyName, topPropertyName, "", this, Storyboard, begintimeForValue, endtimeForValue, keyTimesForMarker, leftCollForLabel, topCollForLabel, null);
                    }
                }

                // To prevent the animation next time because of the animation complete code is not executed
                // So the canvas positions are not set to its proper values and this causes problems
                // So check if the scale min and max values are not changed still the animation is starting it will not really matter
                if (((double.IsNaN(_oldScaleMinimumUsed4Animation) && double.IsNaN(_oldScaleMaximumUsed4Animation)) || (_oldScaleMinimumUsed4Animation == Scale.InternalScaleMinimum && _oldScaleMaximumUsed4Animation == Scale.InternalScaleMaximum)))
                {
                    Storyboard.Begin();
                }

                // The value is recorded whether or not the storyboard began, so the same value is
                // not animated twice.
                _oldValue = InternalValue;
            }
        }

        /// <summary>
        /// Moves the label border to the stored anchor points using its measured DesiredSize.
        /// Circular labels are centered on the Outside or Inside anchor chosen by LabelStyle. The
        /// linear cases read only LabelPositionOutside in the Horizontal orientation, and in the
        /// other orientation read one anchor or the other according to LabelStyle.
        /// </summary>
        private void PositionLabel(bool isCircular)
        {
            if (_labelBorder != null && _markerShape != null)
            {
                if (isCircular)
                {
                    if (LabelStyle == LabelStyles.Outside)
                    {
                        _labelBorder.SetValue(Canvas.LeftProperty, LabelPositionOutside.X - _labelBorder.DesiredSize.Width / 2);
                        _labelBorder.SetValue(Canvas.TopProperty, LabelPositionOutside.Y - _labelBorder.DesiredSize.Height / 2);
                    }
                    else
                    {
                        _labelBorder.SetValue(Canvas.LeftProperty, LabelPositionInside.X - _labelBorder.DesiredSize.Width / 2);
                        _labelBorder.SetValue(Canvas.TopProperty, LabelPositionInside.Y - _labelBorder.DesiredSize.Height / 2);
                    }
                }
                else if (Scale != null)
                {
                    if ((Scale as LinearScale).Orientation == Orientation.Horizontal)
                    {
                        if (LabelStyle == LabelStyles.Outside)
                        {
                            // Horizontal with the Outside style puts the label to the left of the
                            // anchor with a 2 pixel gap, vertically centered. Any other style puts
                            // it to the right of the marker, again 2 pixels clear.
                            _labelBorder.SetValue(Canvas.LeftProperty, LabelPositionOutside.X - _labelBorder.DesiredSize.Width - 2);
                            _labelBorder.SetValue(Canvas.TopProperty, LabelPositionOutside.Y - _labelBorder.DesiredSize.Height / 2);
                        }
                        else
                        {
                            if (_markerShape != null)
                            {
                                _labelBorder.SetValue(Canvas.LeftProperty, LabelPositionOutside.X + _markerShape.Width + 2);
                                _labelBorder.SetValue(Canvas.TopProperty, LabelPositionOutside.Y - _labelBorder.DesiredSize.Height / 2);
                            }
                        }
                    }
                    else
                    {
                        if (LabelStyle == LabelStyles.Outside)
                        {
                            // The other orientation with the Outside style hangs the label below
                            // the inside anchor for Inside and Center placement, and centers it 2
                            // pixels above that anchor for Outside placement. Any other style
                            // places it so its bottom edge sits at the outside anchor.
                            if (Placement == PlacementTypes.Inside || Placement == PlacementTypes.Center)
                            {
                                _labelBorder.SetValue(Canvas.LeftProperty, LabelPositionInside.X - _labelBorder.DesiredSize.Width / 2);
                                _labelBorder.SetValue(Canvas.TopProperty, LabelPositionInside.Y);
                            }
                            else
                            {
                                _labelBorder.SetValue(Canvas.LeftProperty, LabelPositionInside.X - _labelBorder.DesiredSize.Width / 2);
                                _labelBorder.SetValue(Canvas.TopProperty, LabelPositionInside.Y - _labelBorder.DesiredSize.Height / 2 - 2);
                            }
                        }
                        else
                        {
                            _labelBorder.SetValue(Canvas.LeftProperty, LabelPositionOutside.X - _labelBorder.DesiredSize.Width / 2);
                            _labelBorder.SetValue(Canvas.TopProperty, LabelPositionOutside.Y - _labelBorder.DesiredSize.Height);
                        }
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Property Change Handlers

        /// <summary>
        /// Each callback casts the sender and redirects to the instance method. The width and
        /// length callbacks reposition at once, because SetIndicatorPosition does its own null
        /// checks.
        /// </summary>
        private static void OnMarkerShapePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MarkerIndicator obj = d as MarkerIndicator;
            obj.OnShapeChanged();
        }

        private static void OnIndicatorWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MarkerIndicator obj = d as MarkerIndicator;
            obj.SetIndicatorPosition();
        }

        private static void OnIndicatorLengthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MarkerIndicator obj = d as MarkerIndicator;
            obj.SetIndicatorPosition();
        }

        #endregion

        /// <summary>
        /// Shows only the part that matches MarkerShape and collapses the others. Parts missing
        /// from the template are skipped, so a value with no matching part shows nothing.
        /// </summary>
        private void OnShapeChanged()
        {
            if (_triangleShape != null)
                _triangleShape.Visibility = (MarkerShape == Shapes.Triangle) ? Visibility.Visible : Visibility.Collapsed;

            if (_diamondShape != null)
                _diamondShape.Visibility = (MarkerShape == Shapes.Diamond) ? Visibility.Visible : Visibility.Collapsed;

            if (_circleShape != null)
                _circleShape.Visibility = (MarkerShape == Shapes.Circle) ? Visibility.Visible : Visibility.Collapsed;

            if (_crossShape != null)
                _crossShape.Visibility = (MarkerShape == Shapes.Cross) ? Visibility.Visible : Visibility.Collapsed;

            if (_lineShape != null)
                _lineShape.Visibility = (MarkerShape == Shapes.Line) ? Visibility.Visible : Visibility.Collapsed;
        }

        #region Property Changed Handlers

        /// <summary>
        /// Size changes re-run the layout only while notifications are enabled, because
        /// UpdateMarkerLayout turns them off while it resizes this control, which stops the handler
        /// from re-entering itself.
        /// </summary>
        private void MarkerIndicator_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_isNotificationEnabled)
            {
                // When the gauge has no parent, Loaded may not have been raised, so this size
                // change acts as the load signal.
                if (Gauge != null && Gauge.Parent == null)
                {
                    _isLoaded = true;
                }

                UpdateMarkerLayout();
            }
        }

        #endregion

        /// <summary>
        /// Guards against running before load, without a gauge or before the template, and against
        /// a single default scale that has no grid yet. It then resolves the scale, matches this
        /// control's size to it, shows the current shape and repositions.
        /// </summary>
        private void UpdateMarkerLayout()
        {
            if (!_isLoaded || Gauge == null || _markerShape == null)
                return;

            if (Gauge.Type == GaugeTypes.Circular)
            {
                // A gauge that only has its placeholder default scale, with no _ScaleGrid, has
                // nothing to measure against, so layout waits.
                if (Gauge.CircularScales.Count == 1 && Gauge.CircularScales[0]._isDefault && Gauge.CircularScales[0]._ScaleGrid == null)
                    return;
            }
            else
            {
                if (Gauge.LinearScales.Count == 1 && Gauge.LinearScales[0]._isDefault && Gauge.LinearScales[0]._ScaleGrid == null)
                    return;
            }

            // The scale is looked up once and then kept. GetReferringScale finds it for this
            // indicator.
            if (Scale == null) 
                Scale = GetReferringScale();
            
            // Quick fix for taking care of PreviousSize for Silverlight3
            if (Scale != null)
            {
                // Matching the scale's size lets the canvas coordinates computed from the scale's
                // ActualWidth and ActualHeight line up with this control.
                Width = Scale.ActualWidth;
                Height = Scale.ActualHeight;
                MaxWidth = Scale.ActualWidth;
                MaxHeight = Scale.ActualHeight;
                // Notifications are turned off around the resize and reposition so that the
                // SizeChanged raised by setting Width and Height does not start another layout
                // pass.
                _isNotificationEnabled = false;
                Visibility = Visibility.Visible;

                OnShapeChanged();

                if (_labelBorder != null)
                {
                    // The label is collapsed before repositioning. The positioning code makes it
                    // visible again only when LabelEnabled is true.
                    _labelBorder.Visibility = Visibility.Collapsed;
                }

                SetIndicatorPosition();
                _isNotificationEnabled = true;
            }
            else
            {
                Visibility = Visibility.Collapsed;
                // With no matching scale the marker is hidden and an exception naming ScaleName is
                // raised. The gauge type is not recorded in that case.
                throw new Exception("There is no Scale present associated with the Gauge's Type and MarkerIndicator with ScaleName " + ScaleName);
            }

            // Records the gauge type this layout was done for.
            _oldGaugeType = Gauge.Type;
        }

        /// <summary>
        /// The anchor for labels on the far side of the marker. The positioning passes set it, and
        /// PositionLabel reads it.
        /// </summary>
        internal Point LabelPositionOutside { get; set; }

        /// <summary>
        /// The anchor for labels on the near (inside) side. The linear Horizontal branch never sets
        /// it.
        /// </summary>
        internal Point LabelPositionInside { get; set; }
    }
}
