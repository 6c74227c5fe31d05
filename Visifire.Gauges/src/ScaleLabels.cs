using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Visifire.Commons;
using Math = System.Math;
using System.Windows.Resources;

namespace Visifire.Gauges
{
    /// <summary>
    /// ScaleLabels control
    /// </summary>
    [TemplatePart(Name = ScaleLabelsCanvasName, Type = typeof(Canvas))]
    public partial class ScaleLabels : VisifireElement
    {
        #region Public properties

        /// <summary>
        /// Gets or sets whether the scale's labels are rotated
        /// </summary>
        public Boolean RotationEnabled
        {
            // Defaults to true; a change only repositions the existing labels, it does not rebuild
            // them.
            get
            {
                return (Boolean)GetValue(RotationEnabledProperty);
            }
            set
            {
                SetValue(RotationEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets scale interval
        /// </summary>
        [TypeConverter(typeof(Visifire.Commons.Converters.NullableDoubleConverter))]
        public double? Interval
        {
            // Reading never returns null once Parent supplies InternalInterval, which CreateLabels
            // relies on when it takes Interval.Value.
            get
            {
                // A locally set value wins; otherwise the interval comes from the parent scale, so
                // reading this before Parent is set throws.
                if (((double?)GetValue(IntervalProperty)).HasValue)
                    return (double?)GetValue(IntervalProperty);
                else
                    return Parent.InternalInterval;
            }
            // Setting a new value rebuilds every label, since the count of labels depends on the
            // step.
            set
            {
                SetValue(IntervalProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets place where ScaleLabels needs to be drawn - inside, outside or on scale
        /// </summary>
        public PlacementTypes Placement
        {
            // Changing placement only moves the existing labels; no labels are created or removed.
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
        /// Gets or sets the font size on the scale's labels
        /// </summary>
        public double FontSize
        {
            // A value of 0 means the size is derived from the parent scale's dimensions instead of
            // used as is.
            get
            {
                return (double)GetValue(FontSizeProperty);
            }
            set
            {
                SetValue(FontSizeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the font family on the scale's labels
        /// </summary>
        public FontFamily FontFamily
        {
            // Defaults to Verdana.
            get
            {
                return (FontFamily)GetValue(FontFamilyProperty);
            }
            set
            {
                SetValue(FontFamilyProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the font color of the scale's labels
        /// </summary>
        public Brush FontColor
        {
            // Leave null to have a colour picked from the background brightness of the scale or
            // gauge.
            get
            {
                return (Brush)GetValue(FontColorProperty);
            }
            set
            {
                SetValue(FontColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the font weight on the scale's labels
        /// </summary>
        public FontWeight FontWeight
        {
            get
            {
                return (FontWeight)GetValue(FontWeightProperty);
            }
            set
            {
                SetValue(FontWeightProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the font style in the scale's labels
        /// </summary>
        public FontStyle FontStyle
        {
            get
            {
                return (FontStyle)GetValue(FontStyleProperty);
            }
            set
            {
                SetValue(FontStyleProperty, value);
            }
        }
        #endregion Public properties

        #region Dependency Properties

        ///<summary>RotationEnabledProperty Property </summary>
        public static readonly DependencyProperty RotationEnabledProperty =
            DependencyProperty.Register(
                "RotationEnabled",
                typeof(Boolean),
                typeof(ScaleLabels),
                new PropertyMetadata(true, new PropertyChangedCallback(OnRotationEnabledPropertyChanged)));

        ///<summary>IntervalProperty Property </summary>
        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register(
                "Interval",
                typeof(double?),
                typeof(ScaleLabels),
                new PropertyMetadata(new PropertyChangedCallback(OnIntervalPropertyChanged)));

        ///<summary>PlacementProperty Property </summary>
        public static readonly DependencyProperty PlacementProperty =
            DependencyProperty.Register(
                "Placement",
                typeof(PlacementTypes),
                typeof(ScaleLabels),
                new PropertyMetadata(new PropertyChangedCallback(OnPlacementPropertyChanged)));

        ///<summary>FontSizeProperty Property </summary>
        public static readonly DependencyProperty FontSizeProperty =
            DependencyProperty.Register(
                "FontSize",
                typeof(double),
                typeof(ScaleLabels),
                new PropertyMetadata(new PropertyChangedCallback(OnFontSizePropertyChanged)));

        ///<summary>FontFamilyProperty Property </summary>
        public static readonly DependencyProperty FontFamilyProperty =
            DependencyProperty.Register(
                "FontFamily",
                typeof(FontFamily),
                typeof(ScaleLabels),
                new PropertyMetadata(new FontFamily("Verdana"), new PropertyChangedCallback(OnFontFamilyPropertyChanged)));

        ///<summary>FontColorProperty Property </summary>
        public static readonly DependencyProperty FontColorProperty =
            DependencyProperty.Register(
                "FontColor",
                typeof(Brush),
                typeof(ScaleLabels),
                new PropertyMetadata(new PropertyChangedCallback(OnFontColorPropertyChanged)));

        ///<summary>FontWeightProperty Property </summary>
        public static readonly DependencyProperty FontWeightProperty =
            DependencyProperty.Register(
                "FontWeight",
                typeof(FontWeight),
                typeof(ScaleLabels),
                new PropertyMetadata(new PropertyChangedCallback(OnFontWeightPropertyChanged)));

        ///<summary>FontStyleProperty Property </summary>
        public static readonly DependencyProperty FontStyleProperty =
            DependencyProperty.Register(
                "FontStyle",
                typeof(FontStyle),
                typeof(ScaleLabels),
                new PropertyMetadata(new PropertyChangedCallback(OnFontStylePropertyChanged)));

        #endregion Dependency Properties
    }
}
