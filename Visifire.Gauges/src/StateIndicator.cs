/*
 * Draws a gauge indicator as a circle, a rectangle or a text block, and takes its fill, border and
 * text from the last State whose inclusive StartValue–EndValue range holds Value. If no State
 * matches, it falls back to the control's own Background, BorderBrush, BorderThickness and Text.
 * OnApplyTemplate caches the named parts and binds shape stroke and corner radii to this control.
 * After that, Loaded or SizeChanged runs UpdateStateIndicatorLayout: it picks the visible
 * container, sets bevel visibility, then sizes and centres the shape, reapplies the state, places
 * the label and clips to the gauge. Property callbacks and States changes rerun ApplyState or
 * SetIndicatorPosition, and the _isLoaded, _isTemplateApplied and _isNotificationEnabled flags
 * control when this work may run.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Data;
using System.ComponentModel;
using Visifire.Commons;
using Visifire.Commons.Converters;
using CornerRadiusConverter = Visifire.Commons.Converters.CornerRadiusConverter;

namespace Visifire.Gauges
{
    #region Template Parts
    /// <summary>
    /// Label text block
    /// </summary>
    [TemplatePart(Name = LabelTextBlockName, Type = typeof(TextBlock))]
    /// <summary>
    /// Visifire ellipse shape
    /// </summary>
    [TemplatePart(Name = EllipseShapeName, Type = typeof(Shape))]
    /// <summary>
    /// Visifire label border
    /// </summary>
    [TemplatePart(Name = LabelBorderName, Type = typeof(Border))]
    /// <summary>
    /// Visifire rectangle shape
    /// </summary>
    [TemplatePart(Name = RectangleShapeName, Type = typeof(Shape))]
    /// <summary>
    /// Visifire state indicator root
    /// </summary>
    [TemplatePart(Name = StateIndicatorRootName, Type = typeof(Canvas))]
    /// <summary>
    /// Visifire state indicator shape
    /// </summary>
    [TemplatePart(Name = StateIndicatorShapeName, Type = typeof(Grid))]
    /// <summary>
    /// Visifire ellipse container
    /// </summary>
    [TemplatePart(Name = EllipseContainerName, Type = typeof(Grid))]
    /// <summary>
    /// Visifire rectangle container
    /// </summary>
    [TemplatePart(Name = RectangleContainerName, Type = typeof(Grid))]
    /// <summary>
    /// Visifire rectangle bevel canvas
    /// </summary>
    [TemplatePart(Name = RectangleBevelCanvasName, Type = typeof(Canvas))]
    /// <summary>
    /// Visifire label canvas
    /// </summary>
    [TemplatePart(Name = LabelCanvasName, Type = typeof(Canvas))]
    /// <summary>
    /// Visifire ellipse glossy layer (Lighting)
    /// </summary>
    [TemplatePart(Name = EllipseGlossyLayerName, Type = typeof(Shape))]
    /// <summary>
    /// Visifire ellipse bevel path
    /// </summary>
    [TemplatePart(Name = EllipseBevelPathName, Type = typeof(Shape))]
    /// <summary>
    /// Visifire text container
    /// </summary>
    [TemplatePart(Name = TextContainerName, Type = typeof(Grid))]
    /// <summary>
    /// Visifire state indicator text block
    /// </summary>
    [TemplatePart(Name = TextBlockName, Type = typeof(TextBlock))]
    #endregion
    public class StateIndicator : Indicator
    {
        #region Styles
        //Named parts and states

        private const string StateIndicatorRootName = "StateIndicatorRoot";
        /// <summary>
        /// These names are looked up with GetTemplateChild in OnApplyTemplate; a template that
        /// lacks one of them leaves the matching field null.
        /// </summary>
        private const string StateIndicatorShapeName = "StateIndicatorShape";
        private const string EllipseContainerName = "EllipseContainer";
        private const string EllipseShapeName = "EllipseShape";
        private const string EllipseBevelPathName = "EllipseBevelPath";
        private const string EllipseGlossyLayerName = "EllipseGlossyLayer";
        private const string RectangleContainerName = "RectangleContainer";
        private const string RectangleShapeName = "RectangleShape";
        private const string RectangleBevelCanvasName = "RectangleBevelCanvas";
        private const string TextContainerName = "TextContainer";
        private const string TextBlockName = "TextBlock";
        private const string LabelCanvasName = "LabelCanvas";
        private const string LabelBorderName = "LabelBorder";
        private const string LabelTextBlockName = "LabelTextBlock";
        #endregion

        #region Public Fields
        /// <summary>
        /// Identifies the StateIndicator.IndicatorStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty IndicatorStyleProperty =
            DependencyProperty.Register(
            "IndicatorStyle",
            typeof(StateIndicatorShapes),
            typeof(StateIndicator),
            new PropertyMetadata(StateIndicatorShapes.Circular, OnIndicatorStylePropertyChanged));

        /// <summary>
        /// Identifies the StateIndicator.IndicatorWidth dependency property.
        /// </summary>
        public static readonly DependencyProperty IndicatorWidthProperty =
            DependencyProperty.Register(
            "IndicatorWidth",
            typeof(double),
            typeof(StateIndicator),
            new PropertyMetadata(0.06, OnIndicatorWidthPropertyChanged));

        /// <summary>
        /// Identifies the StateIndicator.IndicatorLength dependency property.
        /// </summary>
        public static readonly DependencyProperty IndicatorLengthProperty =
            DependencyProperty.Register(
            "IndicatorLength",
            typeof(double),
            typeof(StateIndicator),
            new PropertyMetadata(0.06, OnIndicatorLengthPropertyChanged));

        /// <summary>
        /// Identifies the StateIndicator.FontColor dependency property.
        /// </summary>
        public static readonly DependencyProperty FontColorProperty =
            DependencyProperty.Register(
            "FontColor",
            typeof(Brush),
            typeof(StateIndicator),
            null);

        /// <summary>
        /// Identifies the StateIndicator.CornerRadius dependency property.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(
            "CornerRadius",
            typeof(CornerRadius),
            typeof(StateIndicator),
            null);

        /// <summary>
        /// Identifies the StateIndicator.InternalBackground dependency property.
        /// </summary>
        public static readonly DependencyProperty InternalBackgroundProperty =
            DependencyProperty.Register(
            "InternalBackground",
            typeof(Brush),
            typeof(StateIndicator),
            null);

        /// <summary>
        /// Identifies the StateIndicator.InternalBorderBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty InternalBorderBrushProperty =
            DependencyProperty.Register(
            "InternalBorderBrush",
            typeof(Brush),
            typeof(StateIndicator),
            null);

        /// <summary>
        /// Identifies the StateIndicator.InternalBorderThickness dependency property.
        /// </summary>
        public static readonly DependencyProperty InternalBorderThicknessProperty =
            DependencyProperty.Register(
            "InternalBorderThickness",
            typeof(Thickness),
            typeof(StateIndicator),
            null);

        /// <summary>
        /// Identifies the StateIndicator.Position dependency property.
        /// </summary>
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register(
            "Position",
            typeof(Point?),
            typeof(StateIndicator),
            new PropertyMetadata(OnPositionPropertyChanged));

        /// <summary>
        /// Identifies the StateIndicator.Text dependency property.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(StateIndicator),
            new PropertyMetadata(OnTextPropertyChanged));

        /// <summary>
        /// Identifies the Visifire StateIndicator LightingEnabled dependency property.
        /// </summary>
        public static readonly DependencyProperty LightingEnabledProperty =
            DependencyProperty.Register(
            "LightingEnabled",
            typeof(bool),
            typeof(StateIndicator),
            new PropertyMetadata(true, OnLightingEnabledPropertyChanged));

        /// <summary>
        /// Identifies the StateIndicator.Bevel dependency property.
        /// </summary>
        public static readonly DependencyProperty BevelProperty =
            DependencyProperty.Register(
            "Bevel",
            typeof(bool),
            typeof(StateIndicator),
            new PropertyMetadata(true, OnBevelPropertyChanged));
        #endregion

        #region Private Fields
        /// <summary>
        /// Set by the Loaded handler, or by a resize while the gauge has no parent.
        /// UpdateStateIndicatorLayout does nothing until it is true.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Fill chosen by ApplyState on every path through it and copied into InternalBackground at
        /// its end. A null value or an ImageBrush hides both bevel overlays.
        /// </summary>
        private Brush _newBrush;
        /// <summary>
        /// Set as the last step of OnApplyTemplate. ApplyState returns early until then, because
        /// property callbacks and collection changes can fire before the parts below are cached.
        /// </summary>
        private bool _isTemplateApplied = false;
        /// <summary>
        /// Template parts cached by OnApplyTemplate; any of them may be null if the template does
        /// not contain the named element with a matching type.
        /// </summary>
        private Canvas _stateIndicatorRoot;
        private Grid _stateIndicatorShape;
        private Grid _ellipseContainer;
        private Shape _ellipseShape;
        private Shape _ellipseBevelPath;
        private Shape _ellipseGlossyLayer;
        private Grid _rectangleContainer;
        private Shape _rectangleShape;
        private Canvas _rectangleBevelCanvas;
        private Grid _textContainer;
        /// <summary>
        /// Receives the matched State's Text, or the control's Text when no State matches. Unlike
        /// the other parts it is internal, so it is visible across the assembly.
        /// </summary>
        internal TextBlock _textBlock;
        private Canvas _labelCanvas;
        private Border _labelBorder;
        private TextBlock _labelTextBlock;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Constructor of Visifire.Gauges.StateIndicator
        /// </summary>
        public StateIndicator()
        {
            // Directs the theme lookup to this type, so the default StateIndicator template is
            // applied.
            DefaultStyleKey = typeof(StateIndicator);

            // The first full layout needs a Gauge and the applied template, so it waits for
            // Loaded.
            Loaded += new RoutedEventHandler(StateIndicator_Loaded);

            // States has to exist before XAML adds items to it, so the collection and its change
            // handler are created in the constructor.
            Init();
        }

        /// <summary>
        /// Marks the control as loaded and runs the first full layout pass. Before this,
        /// UpdateStateIndicatorLayout returns at its guard.
        /// </summary>
        void StateIndicator_Loaded(object sender, RoutedEventArgs e)
        {
            _isLoaded = true;
            UpdateStateIndicatorLayout();
        }
        #endregion

        #region Overridden functions
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each lookup uses 'as', so a missing or wrongly typed part yields null instead of
            // throwing.
            _stateIndicatorRoot = GetTemplateChild(StateIndicatorRootName) as Canvas;
            _stateIndicatorShape = GetTemplateChild(StateIndicatorShapeName) as Grid;
            _ellipseContainer = GetTemplateChild(EllipseContainerName) as Grid;
            _ellipseShape = GetTemplateChild(EllipseShapeName) as Shape;
            _ellipseBevelPath = GetTemplateChild(EllipseBevelPathName) as Shape;
            _ellipseGlossyLayer = GetTemplateChild(EllipseGlossyLayerName) as Shape;
            _rectangleContainer = GetTemplateChild(RectangleContainerName) as Grid;
            _rectangleBevelCanvas = GetTemplateChild(RectangleBevelCanvasName) as Canvas;
            _rectangleShape = GetTemplateChild(RectangleShapeName) as Shape;
            _textContainer = GetTemplateChild(TextContainerName) as Grid;
            _textBlock = GetTemplateChild(TextBlockName) as TextBlock;
            _labelCanvas = GetTemplateChild(LabelCanvasName) as Canvas;
            _labelBorder = GetTemplateChild(LabelBorderName) as Border;
            _labelTextBlock = GetTemplateChild(LabelTextBlockName) as TextBlock;
            // Hooked after the parts are cached, because the handler's layout pass reads them.
            SizeChanged += StateIndicator_SizeChanged;
            ApplyOrRemoveShadow();

            AttachToolTip(Gauge, this);

            // Stroke thickness on both shapes follows InternalBorderThickness, so ApplyState can
            // restyle the border just by assigning that property.
            Bind(_ellipseShape);
            Bind(_rectangleShape);
            // Set last, so ApplyState, which dereferences the cached parts, only does work once
            // every lookup above has run.
            _isTemplateApplied = true;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the style of StateIndicator
        /// </summary>
        public StateIndicatorShapes IndicatorStyle
        {
            get
            {
                return (StateIndicatorShapes)GetValue(IndicatorStyleProperty);
            }
            set
            {
                SetValue(IndicatorStyleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the height of the gauge indicatot represented as a fraction of control’s height	
        /// </summary>
        public double IndicatorWidth
        {
            // A fraction, not pixels. GetValueInPixel multiplies it by the smaller of the content
            // width and the gauge height, so 0.06 with a minimum of 300 gives 18 pixels.
            get
            {
                return (double)GetValue(IndicatorWidthProperty);
            }
            set
            {
                SetValue(IndicatorWidthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the width of the gauge indicatot represented as a fraction of control’s width
        /// </summary>
        public double IndicatorLength
        {
            // CalculateAndSetIndicatorPosition sizes the shape's Height from this value and its
            // Width from IndicatorWidth.
            get
            {
                return (double)GetValue(IndicatorLengthProperty);
            }
            set
            {
                SetValue(IndicatorLengthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Font Color of StateIndicator
        /// </summary>
        public Brush FontColor
        {
            get
            {
                return (Brush)GetValue(FontColorProperty);
            }
            set
            {
                SetValue(FontColorProperty, value);
                // Setting through this wrapper reruns ApplyState. FontColor matters there only for
                // the Text style when no State matches, where it becomes the fill. A binding or
                // style that sets the dependency property directly does not go through this
                // setter.
                if (Gauge != null)
                    ApplyState();
            }
        }

        /// <summary>
        /// Gets or sets the Corner Radius of the element
        /// </summary>
        public CornerRadius CornerRadius
        {
            get
            {
                return (CornerRadius)GetValue(CornerRadiusProperty);
            }
            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Background of the StateIndicator
        /// </summary>
        public new Brush Background
        {
            get
            {
                return (Brush)GetValue(Control.BackgroundProperty);
            }
            set
            {
                SetValue(Control.BackgroundProperty, value);
                // Hides Control.Background so that a change reruns ApplyState, because Background
                // is the fallback fill when no State covers Value.
                if (Gauge != null)
                    ApplyState();
            }
        }

        /// <summary>
        /// Gets or sets the internal background of StateIndicator
        /// </summary>
        internal Brush InternalBackground
        {
            // Holds the effective fill written by ApplyState, while Background keeps only the
            // fallback value.
            get
            {
                return (Brush)GetValue(InternalBackgroundProperty);
            }
            set
            {
                SetValue(InternalBackgroundProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the border brush of the element
        /// </summary>
        public new Brush BorderBrush
        {
            get
            {
                return (Brush)GetValue(Control.BorderBrushProperty);
            }
            set
            {
                SetValue(Control.BorderBrushProperty, value);
                // Rerunning ApplyState copies the new brush into InternalBorderBrush when no State
                // matches.
                if (Gauge != null)
                    ApplyState();
            }
        }

        /// <summary>
        /// Gets or sets the internal border brush of StateIndicator
        /// </summary>
        public Brush InternalBorderBrush
        {
            // Overwritten on every ApplyState run with the matched State's BorderBrush or with
            // BorderBrush, so a value set here directly lasts only until the next run.
            get
            {
                return (Brush)GetValue(InternalBorderBrushProperty);
            }
            set
            {
                SetValue(InternalBorderBrushProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the border thicnes of the element
        /// </summary>
        public new Thickness BorderThickness
        {
            get
            {
                // Backed by the base Indicator's BorderThicknessProperty rather than Control's.
                // ApplyState copies it into InternalBorderThickness when no State matches.
                return (Thickness)GetValue(Indicator.BorderThicknessProperty);
            }
            set
            {
                SetValue(Indicator.BorderThicknessProperty, value);
                if (Gauge != null)
                    ApplyState();
            }
        }

        /// <summary>
        /// Gets or sets the internal border thickness of StateIndicator
        /// </summary>
        public Thickness InternalBorderThickness
        {
            // Bound by Bind to the shapes' StrokeThickness, and replaced on each ApplyState run.
            get
            {
                return (Thickness)GetValue(InternalBorderThicknessProperty);
            }
            set
            {
                SetValue(InternalBorderThicknessProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the position of StateIndicator as a percentage measured from the top-left of the Gauge control
        /// </summary>
        [TypeConverter(typeof(NullablePointConverter))]
        public Point? Position
        {
            // A null stored value reads as (0.5, 0.8), so callers can use Position.Value without
            // checking. With a 400x300 content area, that default centres the shape at (200, 240).
            get
            {
                if ((Point?)GetValue(PositionProperty) == null)
                    return new Point(0.5, 0.8);

                return (Point?)GetValue(PositionProperty);
            }
            set
            {
                SetValue(PositionProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Text to be displayed in StateIndicator
        /// </summary>
        public string Text
        {
            // Fallback text, used only when no State matches Value. ApplyState clears the text
            // block first, so it is then always empty and receives this value.
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether to use lightening effect on the StateIndicator
        /// </summary>
        public bool LightingEnabled
        {
            // Controls three things: the glossy layer on the circular shape, the centre rectangle
            // of the rectangular bevel, and, when Bevel is off, a lighting gradient fill for
            // rectangles.
            get
            {
                return (bool)GetValue(LightingEnabledProperty);
            }
            set
            {
                SetValue(LightingEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether to add Bevel effect in the StateIndicator
        /// </summary>
        public bool Bevel
        {
            // Turns the bevel overlays on or off. OnBevelPropertyChanged updates their visibility
            // and then reruns ApplyState.
            get
            {
                return (bool)GetValue(BevelProperty);
            }
            set
            {
                SetValue(BevelProperty, value);
            }
        }

        /// <summary>
        /// A collection of Visifire.Gauges.State elements
        /// </summary>
        public StateCollection States
        {
            // Init assigns a collection and hooks its change handler. A collection assigned
            // through this setter does not get that handler.
            get;
            set;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Layout hook declared on the base Indicator. It runs the same path as Loaded and
        /// SizeChanged.
        /// </summary>
        internal override void UpdateIndicatorLayout()
        {
            UpdateStateIndicatorLayout();
        }

        internal override void ApplyOrRemoveShadow()
        {
            if (_stateIndicatorShape == null)
                return;
        }

        /// <summary>
        /// Full repositioning: refreshes the parsed tooltip text, hides the gauge tooltip, resets
        /// the storyboard, sizes and places the shape, reapplies the state, places the label and
        /// clips the root. Nothing happens before the shape part exists.
        /// </summary>
        internal override void SetIndicatorPosition()
        {
            if (_stateIndicatorShape != null)
            {
                // The parsed tooltip text is refreshed, and any tooltip the gauge is showing is
                // hidden, before the shape moves.
                _parsedToolTipText = TextParser(ToolTipText);
                Gauge._toolTip.Hide();

                // One Storyboard is kept per indicator. It is created on first use and otherwise
                // stopped before the state is recomputed.
                if (Storyboard == null)
                    Storyboard = new Storyboard();
                else
                    Storyboard.Stop();

                // Placement comes first because ApplyState's bevel geometry and SetLabelPosition
                // both read the shape's Width, Height and Canvas offsets set here.
                CalculateAndSetIndicatorPosition();

                ApplyState();

                SetLabelPosition();

                if (_stateIndicatorRoot != null)
                {
                    RectangleGeometry _clipGeometry = new RectangleGeometry();
                    // Quarter-circle templates clip to a square whose side is the gauge's smaller
                    // dimension, so a 300x200 gauge clips to 200x200 at the top-left corner. All
                    // other templates clip to the full gauge size.
                    if (Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
                        Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                        Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                        Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                    {
                        // Half of the smaller side, doubled again on the next line, so the
                        // square's side equals min(ActualWidth, ActualHeight).
                        double _side = Math.Min(Gauge.ActualWidth, Gauge.ActualHeight) / 2;
                        _clipGeometry.Rect = new Rect(0, 0, _side * 2, _side * 2);
                    }
                    else
                    {
                        _clipGeometry.Rect = new Rect(0, 0, Gauge.ActualWidth, Gauge.ActualHeight);
                    }
                    // The clip keeps a shape positioned near or beyond the edge from drawing
                    // outside the gauge area.
                    _stateIndicatorRoot.Clip = _clipGeometry;
                }
            }
        }

        /// <summary>
        /// An explicit colour wins. With null, GetAutoFontColor derives a colour from the gauge
        /// background, the label background and LabelFontColor.
        /// </summary>
        internal override void UpdateLabelFontColor(Brush fontColor)
        {
            if (_labelTextBlock != null)
            {
                if (fontColor != null)
                    _labelTextBlock.Foreground = fontColor;
                else
                    _labelTextBlock.Foreground = Indicator.GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
            }
        }

        /// <summary>
        /// Repeats SetLabelPosition's placement but leaves the foreground alone and does not
        /// measure the border first. When labels are disabled it collapses the label.
        /// </summary>
        internal override void UpdateLabelPosition()
        {
            if (Gauge != null)
            {
                if (_labelBorder != null && _labelTextBlock != null)
                {
                    if (LabelEnabled)
                    {
                        _labelBorder.Visibility = Visibility.Visible;
                        _labelTextBlock.Text = this.TextParser(LabelText);
                        _labelTextBlock.FontSize = GetDefaultFontSize();
                        // Forces the text block to lay out its new text and font size, so the
                        // ActualWidth and ActualHeight read below are current.
                        _labelTextBlock.UpdateLayout();

                        double _left;
                        double _top;
                        // Inside centres the label on the shape. A shape at (100, 50) sized 20x20
                        // with text 30x12 puts the border at (100 + 10 − 15, 50 + 10 − 6) = (95,
                        // 54).
                        if (LabelStyle == ValueIndicatorLabelStyles.Inside)
                        {
                            _left = (double)_stateIndicatorShape.GetValue(Canvas.LeftProperty);
                            _top = (double)_stateIndicatorShape.GetValue(Canvas.TopProperty);
                            _labelBorder.SetValue(Canvas.LeftProperty, _left + (_stateIndicatorShape.Width / 2 - _labelTextBlock.ActualWidth / 2));
                            _labelBorder.SetValue(Canvas.TopProperty, _top + (_stateIndicatorShape.Height / 2 - _labelTextBlock.ActualHeight / 2));
                        }
                        else
                        {
                            // Other styles centre the label horizontally and place it 3 pixels
                            // below the shape's bottom edge: a shape at top 50 that is 20 high
                            // gives a label top of 73.
                            double labelSpacing = 3;
                            _left = (double)_stateIndicatorShape.GetValue(Canvas.LeftProperty);
                            _top = (double)_stateIndicatorShape.GetValue(Canvas.TopProperty);
                            _labelBorder.SetValue(Canvas.LeftProperty, _left + (_stateIndicatorShape.Width / 2 - _labelTextBlock.ActualWidth / 2));
                            _labelBorder.SetValue(Canvas.TopProperty, _top + (_stateIndicatorShape.Height + labelSpacing));
                        }
                    }
                    else
                    {
                        _labelBorder.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Picks the fill, border brush, border thickness and text from States, or else from the
        /// control's own properties. It then updates the bevel and lighting layers and writes the
        /// fill to InternalBackground.
        /// </summary>
        internal void ApplyState()
        {
            // The parts are dereferenced below, so calls from callbacks or collection changes that
            // arrive before OnApplyTemplate return here without effect.
            if (!_isTemplateApplied)
            {
                return;
            }

            // Cleared first so that the fallback further down can tell whether a matching State
            // supplied text.
            if (_textBlock != null)
                _textBlock.Text = null;

            bool applied = false;

            // Both range ends are inclusive and the loop never breaks, so with overlapping ranges
            // the last matching State wins. With states [0,50] and [50,100], a Value of 50 takes
            // the second.
            foreach (State s in States)
            {
                if (Value <= s.EndValue && Value >= s.StartValue)
                {
                    applied = true;

                    if (IndicatorStyle == StateIndicatorShapes.Circular)
                    {
                        _newBrush = s.Background;
                    }
                    else if (IndicatorStyle == StateIndicatorShapes.Rectangular)
                    {
                        // A flat rectangle (Bevel off) with lighting gets a linear lighting brush
                        // built from the State's background. With Bevel on, the fill stays plain
                        // and the bevel polygons add the shading.
                        if (!Bevel && LightingEnabled)
                        {
                            double[] _offsets = new double[2];
                            _offsets[0] = 0.7;
                            _offsets[1] = 0.9;
                            _newBrush = Graphics.GetLightingEnabledBrush(s.Background, "Linear", _offsets, new Point(0, 0));
                        }
                        else
                        {
                            _newBrush = s.Background;
                        }
                    }
                    else
                    {
                        // For the Text style, the State's background is used as-is.
                        _newBrush = s.Background;
                    }

                    InternalBorderBrush = s.BorderBrush;
                    InternalBorderThickness = s.BorderThickness;

                    if (_textBlock != null)
                        _textBlock.Text = s.Text;
                }
            }
            // Runs when no State range contains Value, which includes an empty States collection.
            if (!applied)
            {
                // State Indicator Text Update
                if (_textBlock != null && string.IsNullOrEmpty(_textBlock.Text))
                    _textBlock.Text = Text;

                if (IndicatorStyle == StateIndicatorShapes.Circular)
                {
                    _newBrush = Background;
                }
                else if (IndicatorStyle == StateIndicatorShapes.Rectangular)
                {
                    // Same flat-lighting rule as for a matched State, but with offsets 0.9 and 0.6
                    // in place of 0.7 and 0.9.
                    if (!Bevel && LightingEnabled)
                    {
                        double[] _offsets = new double[2];
                        _offsets[0] = 0.9;
                        _offsets[1] = 0.6;
                        _newBrush = Graphics.GetLightingEnabledBrush(Background, "Linear", _offsets, new Point(0, 0));
                    }
                    else
                    {
                        _newBrush = Background;
                    }
                }
                else
                {
                    // For the Text style, FontColor takes precedence over Background as the fill
                    // when it is set.
                    if (FontColor != null)
                        _newBrush = FontColor;
                    else
                        _newBrush = Background;
                }

                InternalBorderBrush = BorderBrush;
                InternalBorderThickness = BorderThickness;
            }

            // No brush or an ImageBrush hides both bevel overlays. Otherwise they are shown only
            // when Bevel is on; when Bevel is off they keep whatever visibility they already have.
            if (_newBrush == null || _newBrush.GetType().Equals(typeof(ImageBrush)))
            {
                _ellipseBevelPath.Visibility = Visibility.Collapsed;
                _rectangleBevelCanvas.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (Bevel)
                {
                    _ellipseBevelPath.Visibility = Visibility.Visible;
                    _rectangleBevelCanvas.Visibility = Visibility.Visible;
                }
            }

            // The rectangular bevel polygons are rebuilt on every run from the current shape size.
            // The circular and text styles only toggle the glossy layer.
            if (IndicatorStyle == StateIndicatorShapes.Rectangular)
            {
                // Set Bevel
                ApplyBevel();
            }
            else
            {
                EnableLightingElement4CircularStateIndicator();
            }

            // Written last, after the overlays are updated. This is the only assignment of
            // InternalBackground in this class.
            InternalBackground = _newBrush;
        }

        /// <summary>
        /// Builds one-second colour animations between two brushes. Two SolidColorBrushes get one
        /// timeline; two linear or two radial gradients with equal stop counts get one timeline per
        /// stop. It returns false without touching the storyboard when either brush is null, and
        /// returns false after starting an empty storyboard for any other pair.
        /// </summary>
        private bool ApplyAnimation(Brush from, Brush to)
        {
            if (from == null || to == null)
                return false;

            bool returnValue = false;
            // SkipToFill followed by Stop jumps any running animation to its end value and
            // releases it before its timelines are cleared.
            Storyboard.SkipToFill();
            Storyboard.Stop();
            Storyboard.Children.Clear();

            if (from.GetType().Equals(typeof(SolidColorBrush)) &&
                to.GetType().Equals(typeof(SolidColorBrush)))
            {
                // Timelines target the current InternalBackground brush object, so the property
                // path is relative to that brush, such as Color or GradientStops[2].Color.
                CreateTimeLine((from as SolidColorBrush).Color, (to as SolidColorBrush).Color, "Color", InternalBackground, this);
                returnValue = true;
            }
            else if (from.GetType().Equals(typeof(LinearGradientBrush)) &&
                to.GetType().Equals(typeof(LinearGradientBrush)) &&
                (from as LinearGradientBrush).GradientStops.Count == (to as LinearGradientBrush).GradientStops.Count)
            {
                // Stops are paired by index, so stop i of the source fades into stop i of the
                // target.
                for (int i = 0; i < (from as LinearGradientBrush).GradientStops.Count; i++)
                {
                    CreateTimeLine((from as LinearGradientBrush).GradientStops[i].Color, (to as LinearGradientBrush).GradientStops[i].Color, "GradientStops[" + i + "].Color", InternalBackground, this);
                }
                returnValue = true;
            }
            else if (from.GetType().Equals(typeof(RadialGradientBrush)) &&
                to.GetType().Equals(typeof(RadialGradientBrush)) &&
                (from as RadialGradientBrush).GradientStops.Count == (to as RadialGradientBrush).GradientStops.Count)
            {
                for (int i = 0; i < (from as RadialGradientBrush).GradientStops.Count; i++)
                {
                    CreateTimeLine((from as RadialGradientBrush).GradientStops[i].Color, (to as RadialGradientBrush).GradientStops[i].Color, "GradientStops[" + i + "].Color", InternalBackground, this);
                }
                returnValue = true;
            }
            else
                returnValue = false;

            Storyboard.Begin();
            return returnValue;
        }

        /// <summary>
        /// Adds one ColorAnimation to the shared Storyboard that runs from 'from' to 'to' on the
        /// given property path of target.
        /// </summary>
        private void CreateTimeLine(Color from, Color to, string property, DependencyObject target, FrameworkElement parentObj)
        {
            ColorAnimation _animationValue = new ColorAnimation();
            Storyboard.SetTarget(_animationValue, target);
            Storyboard.SetTargetProperty(_animationValue, new PropertyPath(property));
            _animationValue.From = from;
            _animationValue.To = to;
            // The TimeSpan arguments are days, hours, minutes and seconds, so each animation lasts
            // one second.
            _animationValue.Duration = new Duration(new TimeSpan(0, 0, 0, 1));
            Storyboard.Children.Add(_animationValue);
        }

        /// <summary>
        /// Bevel depth is 15% of the shape's smaller side, capped at 6. A 20x30 shape gets 3; a
        /// 100x60 shape would get 9 and is capped to 6.
        /// </summary>
        private void ApplyBevel()
        {
            if (_stateIndicatorShape == null)
            {
                return;
            }

            double bevel = Math.Min(_stateIndicatorShape.Width, _stateIndicatorShape.Height) * 0.15;
            bevel = bevel > 6 ? 6 : bevel;

            double width = _stateIndicatorShape.Width;
            double height = _stateIndicatorShape.Height;
            double bevelX = bevel;
            double bevelY = bevel;
            // The top and centre gradients run top to bottom; the left, right and bottom gradients
            // run left to right. Each has its own pair of lighting values at offsets 0 and 1.
            Brush topBrush = Graphics.GetLightingSideBrush("Linear", new Point(0.5, 0), new Point(0.5, 1), new double[] { 0, 1 }, new double[] { 0.8, 0.24 });
            Brush leftBrush = Graphics.GetLightingSideBrush("Linear", new Point(0, 0.5), new Point(1, 0.5), new double[] { 0, 1 }, new double[] { 0.4, 0.58 });
            Brush rightBrush = Graphics.GetLightingSideBrush("Linear", new Point(0, 0.5), new Point(1, 0.5), new double[] { 0, 1 }, new double[] { 0.6, 0.58 });
            Brush bottomBrush = Graphics.GetLightingSideBrush("Linear", new Point(0, 0.5), new Point(1, 0.5), new double[] { 0, 1 }, new double[] { 0.7, 0.58 });
            Brush centerBrush = Graphics.GetLightingSideBrush("Linear", new Point(0.5, 0), new Point(0.5, 1), new double[] { 0, 1 }, new double[] { 0.5, 0.28 });

            ApplyBevel4Rectangle(width, height, bevelX, bevelY, topBrush, leftBrush, rightBrush, bottomBrush, centerBrush);
        }

        /// <summary>
        /// Rebuilds the bevel canvas as four trapezoids framing the shape and, when lighting is on,
        /// an inner rectangle. All coordinates are relative to the canvas, with the shape's size as
        /// the outer edge.
        /// </summary>
        private void ApplyBevel4Rectangle(double width, double height, double bevelX, double bevelY, Brush topBrush, Brush leftBrush, Brush rightBrush, Brush bottomBrush, Brush centerBrush)
        {
            // Cleared first so that repeated calls do not stack old polygons, and so the canvas
            // ends up empty when Bevel is off or the style is not rectangular.
            _rectangleBevelCanvas.Children.Clear();

            if (Bevel && IndicatorStyle == StateIndicatorShapes.Rectangular)
            {
                // Set Top Brush
                Polygon top = new Polygon();
                top.Points = new PointCollection();
                // Top band from the outer top edge to an inner edge inset by the bevel. For 40x20
                // with bevel 3 the points are (0,0), (40,0), (37,3), (3,3).
                top.Points.Add(new Point(0, 0));
                top.Points.Add(new Point(width, 0));
                top.Points.Add(new Point(width - bevelX, bevelY));
                top.Points.Add(new Point(bevelX, bevelY));
                top.Fill = topBrush;
                _rectangleBevelCanvas.Children.Add(top);

                // Set Left Brush
                Polygon left = new Polygon();
                left.Points = new PointCollection();
                // Left band. For 40x20 with bevel 3 the points are (0,0), (3,3), (3,17), (0,20).
                left.Points.Add(new Point(0, 0));
                left.Points.Add(new Point(bevelX, bevelY));
                left.Points.Add(new Point(bevelX, height - bevelY));
                left.Points.Add(new Point(0, height));
                left.Fill = leftBrush;
                _rectangleBevelCanvas.Children.Add(left);

                // Set Right Brush
                Polygon right = new Polygon();
                right.Points = new PointCollection();
                // Right band. For 40x20 with bevel 3 the points are (40,0), (40,20), (37,17),
                // (37,3).
                right.Points.Add(new Point(width, 0));
                right.Points.Add(new Point(width, height));
                right.Points.Add(new Point(width - bevelX, height - bevelY));
                right.Points.Add(new Point(width - bevelX, bevelY));
                right.Fill = rightBrush;
                _rectangleBevelCanvas.Children.Add(right);

                // Set Bottom Brush
                Polygon bottom = new Polygon();
                bottom.Points = new PointCollection();
                // Bottom band. For 40x20 with bevel 3 the points are (0,20), (3,17), (37,17),
                // (40,20).
                bottom.Points.Add(new Point(0, height));
                bottom.Points.Add(new Point(bevelX, height - bevelY));
                bottom.Points.Add(new Point(width - bevelX, height - bevelY));
                bottom.Points.Add(new Point(width, height));
                bottom.Fill = bottomBrush;
                _rectangleBevelCanvas.Children.Add(bottom);

                // Set Center Brush
                if (LightingEnabled)
                {
                    // Fills the area inside the four bands: 40x20 with bevel 3 gives a 34x14
                    // rectangle at (3,3).
                    Rectangle center = new Rectangle();
                    center.Width = width - (bevelX * 2);
                    center.Height = height - (bevelY * 2);
                    center.SetValue(Canvas.LeftProperty, bevelX);
                    center.SetValue(Canvas.TopProperty, bevelY);
                    center.Fill = centerBrush;
                    _rectangleBevelCanvas.Children.Add(center);
                }
            }
        }

        /// <summary>
        /// Binds the shape's StrokeThickness to InternalBorderThickness through a converter.
        /// Rectangle shapes also get RadiusX and RadiusY bound to CornerRadius. A null shape is
        /// skipped.
        /// </summary>
        private void Bind(Shape shape)
        {
            if (shape != null)
            {
                Binding _borderThicknessBinding = new Binding("InternalBorderThickness");
                _borderThicknessBinding.Source = this;
                BorderThicknessConverter _borderThicknessConventer = new BorderThicknessConverter();
                _borderThicknessConventer.Convert(BorderThickness, null, null, CultureInfo.InvariantCulture);
                _borderThicknessBinding.Converter = _borderThicknessConventer;
                _borderThicknessBinding.Mode = BindingMode.TwoWay;
                shape.SetBinding(Shape.StrokeThicknessProperty, _borderThicknessBinding);
            }
            // Only Rectangle has RadiusX and RadiusY, so any other shape type gets only the stroke
            // binding.
            if (shape != null && shape.GetType().Equals(typeof(System.Windows.Shapes.Rectangle)))
            {
                Binding _cornerRadiusBinding = new Binding("CornerRadius");
                _cornerRadiusBinding.Source = this;
                CornerRadiusConverter _cornerRadiusConventer = new CornerRadiusConverter();
                _cornerRadiusConventer.Convert(CornerRadius, null, null, CultureInfo.InvariantCulture);
                _cornerRadiusBinding.Converter = _cornerRadiusConventer;
                _cornerRadiusBinding.Mode = BindingMode.TwoWay;
                shape.SetBinding(System.Windows.Shapes.Rectangle.RadiusXProperty, _cornerRadiusBinding);

                // A separate binding feeds RadiusY from the same CornerRadius.
                _cornerRadiusBinding = new Binding("CornerRadius");
                _cornerRadiusBinding.Source = this;
                _cornerRadiusConventer = new CornerRadiusConverter();
                _cornerRadiusConventer.Convert(CornerRadius, null, null, CultureInfo.InvariantCulture);
                _cornerRadiusBinding.Converter = _cornerRadiusConventer;
                _cornerRadiusBinding.Mode = BindingMode.TwoWay;
                shape.SetBinding(System.Windows.Shapes.Rectangle.RadiusYProperty, _cornerRadiusBinding);
            }
        }

        /// <summary>
        /// Scales a fraction by the smaller of the two sizes, and a NaN fraction falls back to 8%.
        /// With 0.06 and sizes 400 and 300 the result is 18; with NaN it is 24.
        /// </summary>
        private double GetValueInPixel(double indicatorSize, double width, double height)
        {
            double star = indicatorSize;
            double passSize = Math.Min(width, height);
            double calculatedValue;
            if (double.IsNaN(star))
            {
                calculatedValue = passSize * 0.08;
            }
            else
            {
                calculatedValue = passSize * star;
            }
            return calculatedValue;
        }

        /// <summary>
        /// Like UpdateLabelPosition, but it also sets the automatic font colour and measures the
        /// border first. When the label is disabled or its parts are missing, it changes nothing.
        /// </summary>
        private void SetLabelPosition()
        {
            if (_labelBorder != null && _labelTextBlock != null && LabelEnabled)
            {
                _labelBorder.Visibility = Visibility.Visible;
                _labelTextBlock.Text = this.TextParser(LabelText);
                _labelTextBlock.Foreground = Indicator.GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
                _labelTextBlock.FontSize = GetDefaultFontSize();
                _labelTextBlock.UpdateLayout();

                // Measuring with unbounded space lets the border size itself to its text before
                // the position is computed.
                _labelBorder.Measure(new Size(Double.MaxValue, Double.MaxValue));

                double _left;
                double _top;
                if (LabelStyle == ValueIndicatorLabelStyles.Inside)
                {
                    _left = (double)_stateIndicatorShape.GetValue(Canvas.LeftProperty);
                    _top = (double)_stateIndicatorShape.GetValue(Canvas.TopProperty);
                    _labelBorder.SetValue(Canvas.LeftProperty, _left + (_stateIndicatorShape.Width / 2 - _labelTextBlock.ActualWidth / 2));
                    _labelBorder.SetValue(Canvas.TopProperty, _top + (_stateIndicatorShape.Height / 2 - _labelTextBlock.ActualHeight / 2));
                }
                else
                {
                    double labelSpacing = 3;
                    _left = (double)_stateIndicatorShape.GetValue(Canvas.LeftProperty);
                    _top = (double)_stateIndicatorShape.GetValue(Canvas.TopProperty);
                    _labelBorder.SetValue(Canvas.LeftProperty, _left + (_stateIndicatorShape.Width / 2 - _labelTextBlock.ActualWidth / 2));
                    _labelBorder.SetValue(Canvas.TopProperty, _top + (_stateIndicatorShape.Height + labelSpacing));
                }
            }
        }

        /// <summary>
        /// Converts the Position fractions into pixels over the gauge's content background and
        /// centres the shape on that point.
        /// </summary>
        private void CalculateAndSetIndicatorPosition()
        {
            // Nothing is placed until the content background exists, because every size here comes
            // from its ActualWidth or ActualHeight.
            if (Gauge._contentControlBackground == null) return;

            // Actual layout posiiton
            double left = Gauge._contentControlBackground.ActualWidth * (double)Position.Value.X;
            double top = Gauge._contentControlBackground.ActualHeight * (double)Position.Value.Y;

            // Size uses min(content width, gauge height) and is clamped to at least 1 pixel, so a
            // zero-sized gauge still gives a usable shape. A 400-wide content area in a 300-high
            // gauge with 0.06 gives 18x18.
            _stateIndicatorShape.Width = Math.Max(GetValueInPixel(IndicatorWidth, Gauge._contentControlBackground.ActualWidth, Gauge.ActualHeight), 1);
            _stateIndicatorShape.Height = Math.Max(GetValueInPixel(IndicatorLength, Gauge._contentControlBackground.ActualWidth, Gauge.ActualHeight), 1);

            // A bottom margin of half the height limits the ellipse bevel path to the upper half
            // of the shape's grid.
            _ellipseBevelPath.Margin = new Thickness(0, 0, 0, _stateIndicatorShape.Height / 2);
            // Offsets by half the size so that Position marks the centre. With content 400x300,
            // Position (0.5, 0.8) and size 18, Left is 191 and Top is 231.
            _stateIndicatorShape.SetValue(Canvas.LeftProperty, left - (_stateIndicatorShape.Width / 2));
            _stateIndicatorShape.SetValue(Canvas.TopProperty, top - (_stateIndicatorShape.Height / 2));
        }

        /// <summary>
        /// Ignored while UpdateStateIndicatorLayout is running, because that method clears
        /// _isNotificationEnabled. This keeps the resizing it causes from recursing back here.
        /// </summary>
        private void StateIndicator_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_isNotificationEnabled)
            {
                // When the gauge has no parent element, a resize also counts as loaded, so the
                // layout can run without Loaded.
                if (Gauge != null && Gauge.Parent == null)
                    _isLoaded = true;

                UpdateStateIndicatorLayout();
            }
        }

        /// <summary>
        /// Layout pass shared by Loaded, SizeChanged and UpdateIndicatorLayout. It needs the
        /// control loaded, a Gauge, and the shape part.
        /// </summary>
        private void UpdateStateIndicatorLayout()
        {
            if (!_isLoaded || Gauge == null || _stateIndicatorShape == null)
                return;

            // Notifications stay off for the whole pass, so size changes it triggers do not
            // re-enter through StateIndicator_SizeChanged.
            _isNotificationEnabled = false;
            // Order matters: choose the visible container, set bevel visibility from Bevel, then
            // position. Positioning reruns ApplyState, which may hide the overlays again for a
            // null or image fill.
            OnIndicatorStyleChanged();
            EnableBevelElements();
            SetIndicatorPosition();

            _isNotificationEnabled = true;
        }

        /// <summary>
        /// Creates the States collection and hooks its change handler; the constructor calls this.
        /// </summary>
        private void Init()
        {
            States = new StateCollection();
            States.CollectionChanged += new NotifyCollectionChangedEventHandler(States_CollectionChanged);
        }

        /// <summary>
        /// ApplyState sees the collection after the change and runs once per changed item. Removed
        /// states lose their Parent after the rerun; added states get this indicator as Parent
        /// before it.
        /// </summary>
        void States_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (State state in e.OldItems)
                {
                    ApplyState();
                    state.Parent = null;
                }
            }
            if (e.NewItems != null)
            {
                foreach (State state in e.NewItems)
                {
                    state.Parent = this;
                    ApplyState();
                }
            }
        }

        /// <summary>
        /// Exactly one of the three containers is visible, matching the style. A missing part is
        /// skipped.
        /// </summary>
        private void OnIndicatorStyleChanged()
        {
            if (_ellipseContainer != null)
                _ellipseContainer.Visibility = IndicatorStyle == StateIndicatorShapes.Circular ? Visibility.Visible : Visibility.Collapsed;

            if (_rectangleContainer != null)
                _rectangleContainer.Visibility = IndicatorStyle == StateIndicatorShapes.Rectangular ? Visibility.Visible : Visibility.Collapsed;

            if (_textContainer != null)
                _textContainer.Visibility = IndicatorStyle == StateIndicatorShapes.Text ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Shows or hides both bevel overlays together from Bevel, and does nothing if either
        /// overlay is missing.
        /// </summary>
        private void EnableBevelElements()
        {
            if (_ellipseBevelPath == null || _rectangleBevelCanvas == null)
                return;

            if (Bevel)
            {
                _ellipseBevelPath.Visibility = Visibility.Visible;
                _rectangleBevelCanvas.Visibility = Visibility.Visible;
            }
            else
            {
                _ellipseBevelPath.Visibility = Visibility.Collapsed;
                _rectangleBevelCanvas.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The glossy layer is visible only when LightingEnabled is set. ApplyState calls this for
        /// every non-rectangular style.
        /// </summary>
        private void EnableLightingElement4CircularStateIndicator()
        {
            if (_ellipseGlossyLayer == null)
                return;

            if (LightingEnabled)
                _ellipseGlossyLayer.Visibility = Visibility.Visible;
            else
                _ellipseGlossyLayer.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Switches the visible container, then recomputes the fill, because the fill rules differ
        /// per style. Before the template is applied, both calls return without effect.
        /// </summary>
        private static void OnIndicatorStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StateIndicator _stateIndicator = d as StateIndicator;
            _stateIndicator.OnIndicatorStyleChanged();
            _stateIndicator.ApplyState();
        }

        /// <summary>
        /// A size change needs the full reposition rather than just ApplyState, because the shape's
        /// Width and Height and the bevel geometry derive from this value.
        /// </summary>
        private static void OnIndicatorWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StateIndicator _stateIndicator = d as StateIndicator;
            _stateIndicator.SetIndicatorPosition();
        }

        /// <summary>
        /// Drives the shape's Height, so it takes the same full reposition as a width change.
        /// </summary>
        private static void OnIndicatorLengthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StateIndicator _stateIndicator = d as StateIndicator;
            _stateIndicator.SetIndicatorPosition();
        }

        /// <summary>
        /// The full reposition moves the shape, its label and the clip. It does nothing until the
        /// shape part exists.
        /// </summary>
        private static void OnPositionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StateIndicator _stateIndicator = d as StateIndicator;
            _stateIndicator.SetIndicatorPosition();
        }

        /// <summary>
        /// Reruns ApplyState, which shows this text only when no State matches Value.
        /// </summary>
        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StateIndicator _stateIndicator = d as StateIndicator;
            _stateIndicator.ApplyState();
        }

        /// <summary>
        /// For rectangles, the bevel geometry is rebuilt so the centre lighting rectangle is added
        /// or removed. ApplyState then updates the fill and the circular glossy layer.
        /// </summary>
        private static void OnLightingEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StateIndicator _stateIndicator = d as StateIndicator;
            if (_stateIndicator.IndicatorStyle == StateIndicatorShapes.Rectangular)
            {
                _stateIndicator.ApplyBevel();
            }
            _stateIndicator.ApplyState();
        }

        /// <summary>
        /// Updates the overlay visibility first, then reruns ApplyState, which rebuilds the
        /// rectangular bevel and may hide the overlays for a null or image fill.
        /// </summary>
        private static void OnBevelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StateIndicator _stateIndicator = d as StateIndicator;
            _stateIndicator.EnableBevelElements();
            _stateIndicator.ApplyState();
        }
        #endregion
    }
}
