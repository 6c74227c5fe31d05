/*
 * Abstract base for gauge indicators that keeps each indicator setting as a dependency property
 * and forwards every change to a virtual hook (SetIndicatorPosition, UpdateLabelPosition,
 * UpdateIndicatorLayout, ApplyOrRemoveShadow, UpdateLabelFontColor), which does nothing here, so
 * subclasses do the drawing. The indicator's Scale is found from ScaleName by GetReferringScale,
 * searching the gauge's circular or linear scales by gauge type, and InternalValue clamps Value
 * into that scale's range. Label and tooltip templates containing #Value are expanded by
 * TextParser; the tooltip result is cached in _parsedToolTipText, and ParseToolTipText hands back
 * that cache. Shared helpers turn fractional thicknesses into pixels, pick a default label font
 * size and choose a readable font colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Visifire.Commons;

namespace Visifire.Gauges
{
    public abstract class Indicator : VisifireElement
    {
        #region Public Methods

        /// <summary>
        /// Reads the element's Name dependency property directly through GetValue rather than
        /// through a property wrapper.
        /// </summary>
        public string GetName()
        {
            return (string)GetValue(NameProperty);
        }

        /// <summary>
        /// Returns the runtime type's full name (namespace included), so callers can tell which
        /// concrete indicator subclass they hold.
        /// </summary>
        public string GetTypeFromJs()
        {
            return GetType().ToString();
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Set by OnScaleNamePropertyChanged from GetReferringScale; stays null while the indicator
        /// is not attached to a gauge or no scale matches ScaleName, and several members below fall
        /// back to other behaviour in that case.
        /// </summary>
        public Scale Scale 
        { 
            get; 
            internal set;
        }

        public HrefTargets HrefTarget
        {
            get
            {
                return (HrefTargets)GetValue(HrefTargetProperty);
            }
            set
            {
                SetValue(HrefTargetProperty, value);
            }
        }
        public static readonly DependencyProperty HrefTargetProperty =
            DependencyProperty.Register(
            "HrefTarget", typeof(HrefTargets), typeof(Indicator),
            new PropertyMetadata(new PropertyChangedCallback(OnHrefTargetChanged)));

        public string Href
        {
            get
            {
                return (string)GetValue(HrefProperty);
            }
            set
            {
                SetValue(HrefProperty, value);
            }
        }
        public static readonly DependencyProperty HrefProperty = DependencyProperty.Register(
            "Href",
            typeof(string),
            typeof(Indicator),
            new PropertyMetadata(new PropertyChangedCallback(OnHrefChanged)));

        public Thickness BorderThickness
        {
            get
            {
                return (Thickness)GetValue(BorderThicknessProperty);
            }
            set
            {
                SetValue(BorderThicknessProperty, value);
            }
        }
        public static readonly DependencyProperty BorderThicknessProperty =
            DependencyProperty.Register(
            "BorderThickness",
            typeof(Thickness),
            typeof(Indicator),
            new PropertyMetadata(new Thickness(1)));

        public string ScaleName
        {
            get
            {
                return (string)GetValue(ScaleNameProperty);
            }
            set
            {
                SetValue(ScaleNameProperty, value);
            }
        }
        public static readonly DependencyProperty ScaleNameProperty =
            DependencyProperty.Register(
            "ScaleName",
            typeof(string),
            typeof(Indicator),
            new PropertyMetadata(new PropertyChangedCallback(OnScaleNamePropertyChanged)));

        public double Value
        {
            get
            {
                return (double)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
            "Value",
            typeof(double),
            typeof(Indicator),
            new PropertyMetadata(new PropertyChangedCallback(OnValuePropertyChanged)));

        /// <summary>
        /// Value clamped into the referred scale's range; without a Scale the raw Value is returned
        /// unchanged.
        /// </summary>
        public double InternalValue
        {
            get
            {
                double value = Value;
                if (null != Scale)
                {
                    // On a logarithmic scale InternalScaleMinimum and InternalScaleMaximum are
                    // exponents, so the bounds are LogarithmBase raised to them: base 10 with
                    // exponents 0 and 3 gives 1..1000, and a Value of 5000 comes back as 1000.
                    if (Scale.Logarithmic)
                    {
                        if (value < Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMinimum))
                            return Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMinimum);
                        else if (value > Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMaximum))
                            return Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMaximum);
                        else
                            return value;
                    }
                    else
                    {
                        // Linear scale: with limits 0..100, a Value of -5 returns 0 and 120
                        // returns 100.
                        if (value < Scale.InternalScaleMinimum)
                            return Scale.InternalScaleMinimum;
                        else if (value > Scale.InternalScaleMaximum)
                            return Scale.InternalScaleMaximum;
                        else
                            return value;
                    }
                }
                return value; 
            }
        }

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
        public static readonly DependencyProperty PlacementProperty =
            DependencyProperty.Register(
            "Placement",
            typeof(PlacementTypes),
            typeof(Indicator),
            new PropertyMetadata(PlacementTypes.Center, new PropertyChangedCallback(OnPlacementPropertyChanged)));

        public double DistanceFromScale
        {
            get
            {
                return (double)GetValue(DistanceFromScaleProperty);
            }
            set
            {
                SetValue(DistanceFromScaleProperty, value);
            }
        }
        public static readonly DependencyProperty DistanceFromScaleProperty =
            DependencyProperty.Register(
            "DistanceFromScale",
            typeof(double),
            typeof(Indicator),
            new PropertyMetadata(new PropertyChangedCallback(OnDistanceFromScalePropertyChanged)));

        public string ValueFormatString
        {
            get
            {
                return (string)GetValue(ValueFormatStringProperty);
            }
            set
            {
                SetValue(ValueFormatStringProperty, value);
            }
        }
        public static readonly DependencyProperty ValueFormatStringProperty =
            DependencyProperty.Register(
            "ValueFormatString",
            typeof(string),
            typeof(Indicator),
            new PropertyMetadata(new PropertyChangedCallback(OnValueFormatStringPropertyChanged)));

        /// <summary>
        /// Returns null when the gauge has its own tooltip text, so that text takes precedence over
        /// the indicator's tooltip.
        /// </summary>
        public override string ToolTipText
        {
            get
            {
                if (null != Gauge && !string.IsNullOrEmpty(Gauge.ToolTipText))
                    return null;
                else
                {
                    // A null tooltip stays null (no tooltip), while an empty string falls back to
                    // the "#Value" template, so the two cases behave differently.
                    if (string.IsNullOrEmpty((string)GetValue(ToolTipTextProperty)))
                        if (null == GetValue(ToolTipTextProperty))
                            return null;
                        else 
                            return "#Value";
                     return (string)GetValue(ToolTipTextProperty); 
                } 
            }
            set 
            { 
                SetValue(ToolTipTextProperty, value); 
            }
        }

        public bool LabelEnabled
        {
            get
            {
                return (bool)GetValue(LabelEnabledProperty);
            }
            set
            {
                SetValue(LabelEnabledProperty, value);
            }
        }
        public static readonly DependencyProperty LabelEnabledProperty =
            DependencyProperty.Register(
            "LabelEnabled",
            typeof(bool),
            typeof(Indicator),
            new PropertyMetadata(new PropertyChangedCallback(OnLabelEnabledPropertyChanged)));

        /// <summary>
        /// Null or empty text falls back to "#Value", so an enabled label shows the value by
        /// default.
        /// </summary>
        public string LabelText
        {
            get
            {
                if (string.IsNullOrEmpty((string)GetValue(LabelTextProperty)))
                    return "#Value";
                return (string)GetValue(LabelTextProperty);
            }
            set
            {
                SetValue(LabelTextProperty, value);
            }
        }
        public static readonly DependencyProperty LabelTextProperty = 
            DependencyProperty.Register(
            "LabelText",
            typeof(string),
            typeof(Indicator), 
            new PropertyMetadata(new PropertyChangedCallback(OnLabelTextPropertyChanged)));

        /// <summary>
        /// With nothing set, each read builds a new Arial FontFamily instead of returning a stored
        /// one.
        /// </summary>
        public FontFamily LabelFontFamily
        {
            get 
            {
                if (null == (FontFamily)GetValue(LabelFontFamilyProperty))
                    return new System.Windows.Media.FontFamily("Arial");
                return (FontFamily)GetValue(LabelFontFamilyProperty);
            }
            set { SetValue(LabelFontFamilyProperty, value); }
        }
        public static readonly DependencyProperty LabelFontFamilyProperty =
            DependencyProperty.Register("LabelFontFamily", typeof(FontFamily), typeof(Indicator), null);

        /// <summary>
        /// The double property's default is 0, which GetDefaultFontSize treats as "not set" through
        /// _isFontSizeSet.
        /// </summary>
        public double LabelFontSize
        {
            get 
            {
                return (double)GetValue(LabelFontSizeProperty);
            }
            set 
            { 
                // Marks the size as user-chosen before SetValue fires the change callback, which
                // clears the flag again if the new value is 0.
                _isFontSizeSet = true;
                SetValue(LabelFontSizeProperty, value); 
            }
        }
        public static readonly DependencyProperty LabelFontSizeProperty =
            DependencyProperty.Register(
            "LabelFontSize",
            typeof(double),
            typeof(Indicator),
            new PropertyMetadata(new PropertyChangedCallback(OnLabelFontSizePropertyChanged)));

        public Brush LabelFontColor
        {
            get
            {
                return (Brush)GetValue(LabelFontColorProperty);
            }
            set 
            {
                SetValue(LabelFontColorProperty, value);
            }
        }
        public static readonly DependencyProperty LabelFontColorProperty =
            DependencyProperty.Register(
            "LabelFontColor",
            typeof(Brush),
            typeof(Indicator),
            new PropertyMetadata(new PropertyChangedCallback(OnLabelFontColorPropertyChanged)));

        public FontWeight LabelFontWeight
        {
            get { return (FontWeight)GetValue(LabelFontWeightProperty); }
            set { SetValue(LabelFontWeightProperty, value); }
        }
        public static readonly DependencyProperty LabelFontWeightProperty =
            DependencyProperty.Register("LabelFontWeight", typeof(FontWeight), typeof(Indicator), null);

        public FontStyle LabelFontStyle
        {
            get { return (FontStyle)GetValue(LabelFontStyleProperty); }
            set { SetValue(LabelFontStyleProperty, value); }
        }
        public static readonly DependencyProperty LabelFontStyleProperty =
            DependencyProperty.Register("LabelFontStyle", typeof(FontStyle), typeof(Indicator), null);

        public Brush LabelBackground
        {
            get { return (Brush)GetValue(LabelBackgroundProperty); }
            set { SetValue(LabelBackgroundProperty, value); }
        }
        public static readonly DependencyProperty LabelBackgroundProperty =
            DependencyProperty.Register("LabelBackground", typeof(Brush), typeof(Indicator), null);

        public LabelStyles LabelStyle
        {
            get
            {
                return (LabelStyles)GetValue(LabelStyleProperty);
            }
            set
            {
                SetValue(LabelStyleProperty, value);
            }
        }
        public static readonly DependencyProperty LabelStyleProperty =
            DependencyProperty.Register(
            "LabelStyle",
            typeof(LabelStyles),
            typeof(Indicator),
            new PropertyMetadata(LabelStyles.Outside, new PropertyChangedCallback(OnLabelStylePropertyChanged)));

        public bool ShadowEnabled
        {
            get
            {
                return (bool)GetValue(ShadowEnabledProperty);
            }
            set
            {
                SetValue(ShadowEnabledProperty, value);
            }
        }
        public static readonly DependencyProperty ShadowEnabledProperty =
            DependencyProperty.Register("ShadowEnabled",
            typeof(bool),
            typeof(Indicator),
            new PropertyMetadata(true, new PropertyChangedCallback(OnShadowEnabledPropertyChanged)));

        #endregion

        /// <summary>
        /// Reparses only when attached to a gauge and a parsed tooltip already exists, so the first
        /// parse happens elsewhere; it parses the raw new value, without the "#Value" fallback the
        /// ToolTipText getter applies.
        /// </summary>
        internal override void OnToolTipTextPropertyChanged(string newValue)
        {
            if (null != Gauge && null != _parsedToolTipText) 
                _parsedToolTipText = TextParser(newValue);
        }

        /// <summary>
        /// Expands the #Value placeholder in a template into the indicator's Value and then formats
        /// the result for multiple lines. Example: "Val: #Value" with Value 42.5 and
        /// ValueFormatString "0.0" becomes "Val: 42.5".
        /// </summary>
        public override string TextParser(string unParsed)
        {
            string parsedText = null;

            // Every type except StateIndicator needs a Scale, since the scale formats the value;
            // without one the result is null rather than an empty string.
            if (!GetType().Equals(typeof(StateIndicator)))
            {
                if (null == Scale)
                    return null;

                if (string.IsNullOrEmpty(unParsed))
                    return "";

                parsedText = new string(unParsed.ToCharArray());

                // "##Value" escapes the placeholder: it is turned into the literal text "#Value"
                // and, because of the else, no substitution happens anywhere in that string.
                if (parsedText.Contains("##Value"))
                    parsedText = parsedText.Replace("##Value", "#Value");
                else if (parsedText.Contains("#Value"))
                {
                    // With no format string the scale's own number formatting is used; Value is
                    // formatted as set, not the clamped InternalValue.
                    if (string.IsNullOrEmpty(ValueFormatString))
                        parsedText = parsedText.Replace("#Value", Scale.GetFormattedString(Value));
                    else
                        parsedText = parsedText.Replace("#Value", Value.ToString(ValueFormatString));
                }
            }
            else
            {
                // StateIndicator has no scale, so the same rules apply but the value is formatted
                // with plain ToString when no format string is given.
                if (string.IsNullOrEmpty(unParsed))
                    return "";

                parsedText = new string(unParsed.ToCharArray());

                if (parsedText.Contains("##Value"))
                    parsedText = parsedText.Replace("##Value", "#Value");
                else if (parsedText.Contains("#Value"))
                {
                    if (string.IsNullOrEmpty(ValueFormatString))
                        parsedText = parsedText.Replace("#Value", Value.ToString());
                    else
                        parsedText = parsedText.Replace("#Value", Value.ToString(ValueFormatString));
                }
            }
            
            return Helper.GetFormattedMultilineText(parsedText);
        }

        /// <summary>
        /// Ignores its argument and returns the cached result of the last TextParser run on the
        /// tooltip, which can be null if none has run yet.
        /// </summary>
        public override string ParseToolTipText(string unParsed)
        {
            return _parsedToolTipText;
        }

        internal Storyboard Storyboard { get; set; }
        internal bool _isNotificationEnabled = true;

        /// <summary>
        /// Converts an indicator thickness given as a fraction into pixels for the gauge area width
        /// × height; a NaN indicatorWidth means "derive it from the scale's ScaleThickness", which
        /// then must have a value because .Value is read.
        /// </summary>
        internal double GetValueInPixel(double indicatorWidth, Scale scale, double width, double height)
        {
            double indWidth = indicatorWidth;               // Indicator Thickness in Percent
            double indWidthInPixel = 0.0;
            
            // For circular gauges the base length is the scale radius in pixels: half the smaller
            // dimension times the scale's Radius fraction.
            if (GaugeTypes.Circular == scale.Gauge.Type)
            {
                double minDim = Math.Min(width, height);                        // Minimum dimension for circular gauge
                double minRadius = minDim / 2.0;

                indWidthInPixel = minRadius * (((CircularScale)scale).Radius.Value);

                // Derived thickness is 80% of ScaleThickness, or a fixed 8% when ScaleThickness is
                // below 0.1. Example: 400×300 area gives minRadius 150; Radius 0.8 gives 120 px;
                // ScaleThickness 0.2 gives 0.16 × 120 = 19.2 px.
                if (double.IsNaN(indWidth))
                    if (scale.ScaleThickness.GetValueOrDefault() < 0.1 && scale.ScaleThickness.HasValue)
                    {
                        return ((0.08) * indWidthInPixel);          //0.08 => 8%
                    }
                    else
                    {
                        return ((double)scale.ScaleThickness.Value * 80) / 100.0 * indWidthInPixel;
                    }
                else
                    return indWidth * indWidthInPixel;
            }

            // Any non-circular gauge is treated as linear, and scale is cast to LinearScale below;
            // here the derived fraction is 30% of ScaleThickness, or 0.03 when ScaleThickness is
            // below 0.1.
            double percentage;
            if (double.IsNaN(indWidth))
                if (scale.ScaleThickness.GetValueOrDefault() < 0.1 && scale.ScaleThickness.HasValue)
                    percentage = 0.03;
                else
                    percentage = ((double)(scale.ScaleThickness.Value * 30) / 100.0);
            else
                percentage = indWidth;

            // The fraction applies across the scale: width when horizontal (its values run down
            // the height, as in LinearScale), height otherwise.
            if (Orientation.Horizontal == ((LinearScale)scale).Orientation)
                indWidthInPixel = percentage * width;
            else
                indWidthInPixel = percentage * height;            

            // Example: horizontal scale, ScaleThickness 0.1, width 200 gives 0.1 × 30 / 100 =
            // 0.03, so 0.03 × 200 = 6 px.
            return indWidthInPixel;
        }

        /// <summary>
        /// Empty in the base class; subclasses override it with their own animation handling.
        /// </summary>
        internal virtual void StopCurrentAnimation()
        {
        }

        /// <summary>
        /// Called whenever Value, Placement or DistanceFromScale changes; the base class does
        /// nothing.
        /// </summary>
        internal virtual void SetIndicatorPosition()
        {
        }

        /// <summary>
        /// Called after ScaleName changes and Scale has been re-resolved; the base class does
        /// nothing.
        /// </summary>
        internal virtual void UpdateIndicatorLayout()
        {
        }

        /// <summary>
        /// Both start as NaN and are not read in this class.
        /// </summary>
        internal double _oldScaleMinimumUsed4Animation = double.NaN;
        internal double _oldScaleMaximumUsed4Animation = double.NaN;

        /// <summary>
        /// Shared refresh hook for every label-related property change; the base class does
        /// nothing.
        /// </summary>
        internal virtual void UpdateLabelPosition()
        {
        }

        /// <summary>
        /// Each callback casts with as and uses the result directly; since the properties are
        /// registered on Indicator, the object is always an Indicator.
        /// </summary>
        private static void OnDistanceFromScalePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Indicator indicator = d as Indicator;
            indicator.SetIndicatorPosition();
        }

        /// <summary>
        /// Reparses through the ToolTipText getter, so the empty-string "#Value" fallback and the
        /// gauge-tooltip override both apply, then redraws the label with the new format.
        /// </summary>
        private static void OnValueFormatStringPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Indicator indicator = d as Indicator;
            indicator._parsedToolTipText = indicator.TextParser(indicator.ToolTipText);
            indicator.UpdateLabelPosition();
        }

        private static void OnPlacementPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Indicator indicator = d as Indicator;
            indicator.SetIndicatorPosition();
        }

        /// <summary>
        /// Scale is reassigned before UpdateIndicatorLayout so an override laying out the indicator
        /// sees the newly named scale.
        /// </summary>
        private static void OnScaleNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Indicator indicator = d as Indicator;
            indicator.Scale = indicator.GetReferringScale();
            indicator.UpdateIndicatorLayout();
        }

        /// <summary>
        /// Calls DetachHref and then AttachHref with the current Href and the new target, so the
        /// link is rebuilt from the latest pair of values.
        /// </summary>
        private static void OnHrefTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Indicator indicator = d as Indicator;

            indicator.DetachHref(indicator, indicator.Href, (HrefTargets)e.NewValue);

            indicator.AttachHref(indicator, indicator.Href, (HrefTargets)e.NewValue);
        }

        /// <summary>
        /// Same detach-then-attach order as the target callback, here with the new Href and the
        /// current HrefTarget.
        /// </summary>
        private static void OnHrefChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Indicator indicator = d as Indicator;

            indicator.DetachHref(indicator, (string)e.NewValue, indicator.HrefTarget);

            indicator.AttachHref(indicator, (string)e.NewValue, indicator.HrefTarget);
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Indicator indicator = d as Indicator;

            indicator.SetIndicatorPosition();
        }

        private static void OnLabelStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Indicator indicator = d as Indicator;
            indicator.UpdateLabelPosition();
        }

        /// <summary>
        /// A null or 0 size clears _isFontSizeSet so GetDefaultFontSize goes back to computing a
        /// size from the layout; both paths then refresh the label.
        /// </summary>
        private static void OnLabelFontSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Indicator indicator = d as Indicator;
            if (null != e.NewValue && ((double)e.NewValue) != 0)
                indicator.UpdateLabelPosition();
            else
            {
                indicator._isFontSizeSet = false;
                indicator.UpdateLabelPosition();
            }
        }

        /// <summary>
        /// Passes the new brush, which may be null, straight to the subclass hook.
        /// </summary>
        private static void OnLabelFontColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Indicator indicator = d as Indicator;
            indicator.UpdateLabelFontColor((Brush)e.NewValue);
        }

        internal virtual void UpdateLabelFontColor(Brush newValue)
        {
        }

        private static void OnLabelEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Indicator indicator = d as Indicator;
            indicator.UpdateLabelPosition();
        }

        private static void OnLabelTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Indicator indicator = d as Indicator;
            indicator.UpdateLabelPosition();
        }

        private static void OnShadowEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Indicator indicator = d as Indicator;
            indicator.ApplyOrRemoveShadow();
        }

        internal virtual void ApplyOrRemoveShadow()
        {
        }

        /// <summary>
        /// True once LabelFontSize is assigned through its setter and false again after it is set
        /// to 0; decides whether GetDefaultFontSize uses LabelFontSize or a computed size.
        /// </summary>
        private bool _isFontSizeSet = false;
        internal bool _isDefault = false;
        protected GaugeTypes _oldGaugeType;
        protected DefaultTemplates _oldDefaultTemplate;
        /// <summary>
        /// Cache of the expanded tooltip, filled by TextParser calls in the property callbacks and
        /// returned by ParseToolTipText.
        /// </summary>
        internal string _parsedToolTipText;

        /// <summary>
        /// An explicit fontColor always wins; otherwise the colour is chosen from the label
        /// background when it is set and not transparent, else from the gauge background, and a
        /// null or transparent gauge background gives black.
        /// </summary>
        internal static Brush GetAutoFontColor(Brush gaugeBackground, Brush background, Brush fontColor)
        {
            Brush fontBrush = fontColor;
            if (null == fontColor)
            {
                //check if background is set
                if (null == background || Graphics.AreBrushesEqual(background, new SolidColorBrush(Colors.Transparent)))
                {
                    if (Graphics.AreBrushesEqual(gaugeBackground, Graphics.TRANSPARENT_BRUSH) || null == gaugeBackground)
                        fontBrush = Graphics.BLACK_BRUSH;
                    else
                    {
                        // Takes the brush intensity and lets Graphics map it to a default font
                        // colour, so text stays readable against the gauge background.
                        double bgIntensity = Graphics.GetBrushIntensity(gaugeBackground);
                        fontBrush = Graphics.GetDefaultFontColor(bgIntensity);
                    }
                }
                else
                {
                    double bgIntensity = Graphics.GetBrushIntensity(background);
                    fontBrush = Graphics.GetDefaultFontColor(bgIntensity);
                }
            }

            return fontBrush;
        }

        /// <summary>
        /// Keeps the shape's StrokeThickness tied to this indicator's BorderThickness through the
        /// converter; a null shape is ignored.
        /// </summary>
        protected void Bind(Shape shape)
        {
            if (null != shape)
            {
                Binding bd = new Binding("BorderThickness");
                bd.Source = this;

                Visifire.Commons.Converters.BorderThicknessConverter cd = new Visifire.Commons.Converters.BorderThicknessConverter();
                cd.Convert(BorderThickness, null, null, System.Globalization.CultureInfo.InvariantCulture);

                bd.Converter = cd;
                // TwoWay mode means a change to the shape's StrokeThickness can also flow back
                // into BorderThickness through the converter.
                bd.Mode = BindingMode.TwoWay;
                shape.SetBinding(Shape.StrokeThicknessProperty, bd);
            }
        }

        /// <summary>
        /// Uses LabelFontSize when it was set explicitly; otherwise it derives a size from the
        /// rendered size, returning 2 while that size is still zero.
        /// </summary>
        protected double GetDefaultFontSize()
        {
            double defaultFontSize = 0;

            if (GetType().Equals(typeof(StateIndicator)))
            {
                if (!_isFontSizeSet)
                {
                    if (ActualWidth == 0 || ActualHeight == 0)
                        return 2;

                    // StateIndicator: the average side divided by 12, then halved. A 120×120
                    // indicator gives 120 / 12 = 10, then 5.
                    defaultFontSize = (ActualWidth + ActualHeight) / 2.0 / 12;
                    defaultFontSize = defaultFontSize / 2;
                }
                else
                    defaultFontSize = LabelFontSize;
            }
            else
            {
                if (null != Scale)
                {
                    if (Scale.GetType() == typeof(CircularScale))
                    {
                        if (!_isFontSizeSet)
                        {
                            if (Scale.ActualWidth == 0 || Scale.ActualHeight == 0)
                                return 2;

                            // Circular scale: the smaller side times the Radius fraction divided
                            // by 10, then halved. A 300×400 scale with Radius 0.8 gives 300 × 0.8
                            // / 10 = 24, then 12.
                            defaultFontSize = Math.Min(Scale.ActualWidth, Scale.ActualHeight) * ((CircularScale)this.Scale).Radius.Value / 10;
                            defaultFontSize = defaultFontSize / 2;
                        }
                        else
                            defaultFontSize = LabelFontSize;
                    }
                    else
                    {
                        if (!_isFontSizeSet)
                        {
                            if (Scale.ActualWidth == 0 || Scale.ActualHeight == 0)
                                return 2;

                            // Linear scale: the average side divided by 10, then halved. A 200×600
                            // scale gives 400 / 10 = 40, then 20.
                            defaultFontSize = (Scale.ActualWidth + Scale.ActualHeight) / 2.0 / 10;
                            defaultFontSize = defaultFontSize / 2;
                        }
                        else
                            defaultFontSize = LabelFontSize;
                    }
                }
                else
                    defaultFontSize = LabelFontSize;
            }

            return defaultFontSize;
        }
        
        /// <summary>
        /// Finds this indicator's scale in the gauge's collection for its type (circular gauges
        /// search CircularScales, all others LinearScales); returns null with no gauge or no match.
        /// </summary>
        internal Scale GetReferringScale()
        {
            Scale referScale = null;

            if (null == Gauge)
                return null;

            referScale = null;

            if (GaugeTypes.Circular == Gauge.Type)
            {
                // An empty ScaleName picks the first unnamed scale in collection order; a named
                // scale is never chosen as the default.
                if (string.IsNullOrEmpty(ScaleName))
                {
                    List<CircularScale> circularScaleList = Gauge.CircularScales.Where(cs => string.IsNullOrEmpty(cs.Name)).ToList();

                    if (circularScaleList.Count > 0)
                        referScale = circularScaleList.First();
                }
                else
                {
                    // With duplicate names the first matching scale in collection order wins.
                    IEnumerable<CircularScale> tempAxis = Gauge.CircularScales.Where(cs => cs.Name == ScaleName);

                    if (tempAxis.Count() > 0)
                        referScale = tempAxis.First();
                }
            }
            else
            {
                if (string.IsNullOrEmpty(ScaleName))
                {
                    List<LinearScale> linearScaleList = Gauge.LinearScales.Where(ls => string.IsNullOrEmpty(ls.Name)).ToList();

                    if (linearScaleList.Count > 0)
                        referScale = linearScaleList.First();
                }
                else
                {
                    IEnumerable<LinearScale> tempAxis = Gauge.LinearScales.Where(ls => ls.Name == ScaleName);

                    if (tempAxis.Count() > 0)
                        referScale = tempAxis.First();
                }
            }
            return referScale;
        }
    }
}
