/*
 * Base class for gauge scales: it holds the range, label-format and tick settings as dependency
 * properties, keeps the tick and label elements in ScaleChildren, and mirrors that collection into
 * the template's grid. Almost every property callback funnels into
 * UpdateElementsWithRespectToScale. That method redraws only once the template grid exists and a
 * gauge is attached, and only if the scale's representation matches the gauge type. When asked to
 * recalculate, it first rebuilds the ScaleManager in two passes (the main range, then the
 * minor-tick interval). It then redraws the scale, major ticks, minor ticks and labels, and
 * finally lays out the indicators and ranges bound to this scale. A scaling-set string is parsed
 * into cumulative multipliers and unit suffixes, which GetFormattedString uses to shorten label
 * values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Visifire.Commons;

namespace Visifire.Gauges
{
    /// <summary>
    /// Base class for a Scale.
    /// </summary>
    [TemplatePart(Name = ScaleGridName, Type = typeof(Grid))]
    [TemplatePart(Name = PathName, Type = typeof(Path))]
    public abstract class Scale : VisifireElement
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the geometry of the path for the scale.
        /// </summary>
        public Geometry Geometry
        {
            get
            {
                return (Geometry)GetValue(GeometryProperty);
            }
            set
            {
                SetValue(GeometryProperty, value);
            }
        }

        /// <summary>
        /// Gets or set the suffix.
        /// </summary>
        public string Suffix
        {
            get
            {
                return (string)GetValue(SuffixProperty);
            }
            set
            {
                SetValue(SuffixProperty, value);
            }
        }

        /// <summary>
        /// Gets or set the prefix.
        /// </summary>
        public string Prefix
        {
            get
            {
                return (string)GetValue(PrefixProperty);
            }
            set
            {
                SetValue(PrefixProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the format string for top scale label and scale units.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the minimum for the scale.
        /// </summary>
        [TypeConverter(typeof(Visifire.Commons.Converters.NullableDoubleConverter))]
        public double? Minimum
        {
            get
            {
                // An unset minimum falls back to 1 on a logarithmic scale, since a logarithm of
                // zero is undefined, and to 0 otherwise. Setting null restores this default, so
                // Minimum.Value is safe to read.
                if( GetValue( MinimumProperty ) == null )
                {
                    if( Logarithmic )
                        return 1;

                    return 0;
                }
                return (double?)GetValue(MinimumProperty);
            }
            set
            {
                SetValue(MinimumProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum for the scale.
        /// </summary>
        [TypeConverter(typeof(Visifire.Commons.Converters.NullableDoubleConverter))]
        public double? Maximum
        {
            get
            {
                // An unset maximum reads as 100, so Maximum.Value never fails on a null.
                if( GetValue( MaximumProperty ) == null )
                    return 100;

                return (double?)GetValue(MaximumProperty);
            }
            set
            {
                SetValue(MaximumProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the axis interval for the scale. An axis interval is the interval for a scale. This value can be overridden by axis range grouping settings.
        /// </summary>
        [TypeConverter(typeof(Visifire.Commons.Converters.NullableDoubleConverter))]
        public double? Interval
        {
            get
            {
                // An unset interval reads as NaN, not null, so callers must test with double.IsNaN
                // rather than HasValue.
                if ((double?)GetValue(IntervalProperty) == null)
                    return double.NaN;

                return (double?)GetValue(IntervalProperty);
            }
            set
            {
                SetValue(IntervalProperty, value);
                _axisIntervalOverride = value.HasValue ? (double)value : double.NaN;
            }
        }

        /// <summary>
        /// Gets or sets the thickness of the scale relative to the skin size.
        /// </summary>
        [TypeConverter(typeof(Visifire.Commons.Converters.NullableDoubleConverter))]
        public double? ScaleThickness
        {
            get
            {
                // The default thickness is 0.10 on a radial gauge or when no gauge is attached,
                // and 0.40 on any other gauge type. It is read on every access, so it follows the
                // gauge type without being stored.
                if ((double?)GetValue(ScaleThicknessProperty) == null)
                {
                    if (Gauge != null)
                    {
                        if (Gauge.Type == GaugeType.Radial)
                            return 0.10;
                        else
                            return 0.40;
                    }
                    else
                        return 0.10;
                }
                else
                    return (double?)GetValue(ScaleThicknessProperty);
            }
            set
            {
                SetValue(ScaleThicknessProperty, value);
            }
        }

        /// <summary>
        /// Enables/disables scale shadow.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the hyperlink target. It specifies where to load the Hyperlinked document into.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the hyperlink of the Scale.
        /// </summary>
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

        /// <summary>
        /// Enables/disables logarithmic scale.
        /// </summary>
        public bool Logarithmic
        {
            get
            {
                return (bool)GetValue(LogarithmicProperty);
            }
            set
            {
                SetValue(LogarithmicProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the logarithm base.
        /// </summary>
        public double LogarithmBase
        {
            get
            {
                return (double)GetValue(LogarithmBaseProperty);
            }
            set
            {
                SetValue(LogarithmBaseProperty, value);
            }
        }

        /// <summary>
        /// A scaling-set is used whenever we need to discretize our number domain. The value shall contain semicolon seperated values for a scaling set. Each individual set is a pair of a number (excluding zero) prefixed by a unit, seperated by a comma.
        /// </summary>
        public string ScalingSet
        {
            get
            {
                return (string)GetValue(ScalingSetProperty);
            }
            set
            {
                SetValue(ScalingSetProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the thickness of the scale border.
        /// </summary>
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

        /// <summary>
        /// Represents the Major ticks in scale. It represents the ticks those present on major tick values .
        /// </summary>
        public MajorTicks MajorTicks
        {
            get
            {
                return (MajorTicks)GetValue(MajorTicksProperty);
            }
            set
            {
                SetValue(MajorTicksProperty, value);
            }
        }

        /// <summary>
        /// Represents the Minor Ticks in scale. It represents ticks those present in between two major ticks in scale .
        /// </summary>
        public MinorTicks MinorTicks
        {
            get
            {
                return (MinorTicks)GetValue(MinorTicksProperty);
            }
            set
            {
                SetValue(MinorTicksProperty, value);
            }
        }

        /// <summary>
        /// Represents the labels in scale.
        /// </summary>
        public ScaleLabels ScaleLabels
        {
            get
            {
                return (ScaleLabels)GetValue(ScaleLabelsProperty);
            }
            set
            {
                SetValue(ScaleLabelsProperty, value);
            }
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Holds the cumulative multipliers from ParseScalingSets. It stays null until a non-empty
        /// ScalingSet is parsed, and GetFormattedString uses that null to skip unit scaling.
        /// </summary>
        internal List<double> ScaleValues
        {
            get
            {
                return _scaleValues;
            }
        }

        /// <summary>
        /// Unit suffixes parallel to ScaleValues, matched by index.
        /// </summary>
        internal List<string> ScaleUnits
        {
            get
            {
                return _scaleUnits;
            }
        }

        internal Grid ScaleElementsGrid
        {
            get;
            set;
        }

        internal ScaleManager ScaleManager
        {
            get;
            set;
        }

        internal ScaleRepresentations ScaleRepresentation
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the minimum that the ScaleManager settled on after Calculate, which may differ
        /// from Minimum.
        /// </summary>
        internal double InternalScaleMinimum
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds the maximum that the ScaleManager settled on after Calculate, which may differ
        /// from Maximum.
        /// </summary>
        internal double InternalScaleMaximum
        {
            get;
            private set;
        }

        /// <summary>
        /// Major interval as computed by the first ScaleManager pass in UpdateScaleManager.
        /// </summary>
        internal double InternalInterval
        {
            get;
            set;
        }

        /// <summary>
        /// Minor-tick interval, taken from a second ScaleManager pass over the span of a single
        /// major interval.
        /// </summary>
        internal double InternalInterval4MinorTicks
        {
            get;
            set;
        }

        /// <summary>
        /// Grid from the control template. It is null until OnApplyTemplate, and while it is null
        /// UpdateElementsWithRespectToScale does nothing.
        /// </summary>
        internal Grid _ScaleGrid;

        internal bool _isDefault;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Logical list of tick and label elements. OnApplyTemplate and the CollectionChanged
        /// handler copy its contents into _ScaleGrid, so adding or removing items here also changes
        /// what is drawn.
        /// </summary>
        protected ObservableCollection<UIElement> ScaleChildren
        {
            get;
            set;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Swaps the label element in ScaleChildren. The first existing ScaleLabels is removed and
        /// the new one is parented to this scale and added. A null value is replaced by a fresh
        /// ScaleLabels with default settings.
        /// </summary>
        private static void OnScaleLabelsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            ScaleLabels scaleLabels = (ScaleLabels)e.NewValue;

            if (scaleLabels != null)
            {
                scaleLabels.Parent = scale;

                if (scale.ScaleChildren != null)
                {
                    ScaleLabels scaleLabel = null;
                    // Only the first ScaleLabels found is taken. When none is found, scaleLabel
                    // stays null and Remove(null) finds nothing, so the collection is left
                    // unchanged.
                    if (scale.ScaleChildren.Count > 0 && scale.ScaleChildren.OfType<UIElement>().OfType<ScaleLabels>().Any())
                        scaleLabel = scale.ScaleChildren.OfType<UIElement>().OfType<ScaleLabels>().First();

                    scale.ScaleChildren.Remove(scaleLabel);
                    if (!scale.ScaleChildren.Contains(scaleLabels))
                        scale.ScaleChildren.Add(scaleLabels);
                }
            }
            else 
            {
                ScaleLabels scaleLabel = null;
                if (scale.ScaleChildren.Count > 0 && scale.ScaleChildren.OfType<UIElement>().OfType<ScaleLabels>().Any())
                    scaleLabel = scale.ScaleChildren.OfType<UIElement>().OfType<ScaleLabels>().First();

                scale.ScaleChildren.Remove(scaleLabel);

                // In this branch the fresh instance goes into ScaleChildren only; it is not
                // written back to the ScaleLabels property.
                scaleLabels = new ScaleLabels();
                scaleLabels.Parent = scale;

                if (!scale.ScaleChildren.Contains(scaleLabels))
                    scale.ScaleChildren.Add(scaleLabels);
            }
        }

        /// <summary>
        /// Swaps the major-tick element in ScaleChildren the same way the label callback does, then
        /// repositions the existing labels without recreating them.
        /// </summary>
        private static void OnMajorTicksPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            MajorTicks majorTicks = (MajorTicks)e.NewValue;

            if (majorTicks != null)
            {
                majorTicks.Parent = scale;
                if (scale.ScaleChildren != null)
                {
                    MajorTicks majorTick = null;

                    if (scale.ScaleChildren.Count > 0 && scale.ScaleChildren.OfType<UIElement>().OfType<MajorTicks>().Any())
                        majorTick = scale.ScaleChildren.OfType<UIElement>().OfType<MajorTicks>().First();

                    scale.ScaleChildren.Remove(majorTick);
                    
                    if (!scale.ScaleChildren.Contains(majorTicks))
                        scale.ScaleChildren.Add(majorTicks);

                    // Assigning the value the property already holds raises no change
                    // notification, so this line does not re-enter the callback.
                    scale.MajorTicks = majorTicks;
                }
            }
            else
            {
                MajorTicks majorTick = null;

                if (scale.ScaleChildren.Count > 0 && scale.ScaleChildren.OfType<UIElement>().OfType<MajorTicks>().Any())
                    majorTick = scale.ScaleChildren.OfType<UIElement>().OfType<MajorTicks>().First();

                scale.ScaleChildren.Remove(majorTick);

                majorTicks = new MajorTicks();
                majorTicks.Parent = scale;

                if (!scale.ScaleChildren.Contains(majorTicks))
                    scale.ScaleChildren.Add(majorTicks);

                // Here the value changes from null to the new instance, so this callback runs
                // again with a non-null value. That run removes the instance and adds it back,
                // leaving it exactly once in ScaleChildren.
                scale.MajorTicks = majorTicks;
            }

            scale.UpdateScaleLabelsVisual(false);
        }

        /// <summary>
        /// Mirrors the major-tick callback for minor ticks: it replaces the first MinorTicks in
        /// ScaleChildren, and a null value gets a default instance that is also stored back into
        /// the property.
        /// </summary>
        private static void OnMinorTicksPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            MinorTicks minorTicks = (MinorTicks)e.NewValue;

            if (minorTicks != null)
            {
                minorTicks.Parent = scale;
                if (scale.ScaleChildren != null)
                {
                    MinorTicks minorTick = null;

                    if (scale.ScaleChildren.Count > 0 && scale.ScaleChildren.OfType<UIElement>().OfType<MinorTicks>().Any())
                        minorTick = scale.ScaleChildren.OfType<UIElement>().OfType<MinorTicks>().First();

                    scale.ScaleChildren.Remove(minorTick);

                    if (!scale.ScaleChildren.Contains(minorTicks))
                        scale.ScaleChildren.Add(minorTicks);

                    scale.MinorTicks = minorTicks;
                }
            }
            else
            {
                MinorTicks minorTick = null;

                if (scale.ScaleChildren.Count > 0 && scale.ScaleChildren.OfType<UIElement>().OfType<MinorTicks>().Any())
                    minorTick = scale.ScaleChildren.OfType<UIElement>().OfType<MinorTicks>().First();

                scale.ScaleChildren.Remove(minorTick);

                minorTicks = new MinorTicks();
                minorTicks.Parent = scale;

                if (!scale.ScaleChildren.Contains(minorTicks))
                    scale.ScaleChildren.Add(minorTicks);

                scale.MinorTicks = minorTicks;
            }

            scale.UpdateScaleLabelsVisual(false);
        }
        protected void ApplyOrRemoveShadow()
        {
        }

        /// <summary>
        /// Each assignment passes through its property-changed callback, which parents the new
        /// element and adds it to ScaleChildren when that collection exists. ScaleChildren
        /// therefore needs to be created before this is called. Elements that are already set are
        /// kept.
        /// </summary>
        protected void AddScaleElements(ObservableCollection<UIElement> scaleChildren)
        {
            if (ScaleLabels == null)
                ScaleLabels = new ScaleLabels();
            if (MajorTicks == null)
                MajorTicks = new MajorTicks();
            if (MinorTicks == null)
                MinorTicks = new MinorTicks();
        }

        /// <summary>
        /// Builds cumulative multipliers: each entry's value is multiplied by the product of all
        /// earlier values. For "1000,K;1000,M" the values become 1000 and 1000000 and the units K
        /// and M. Null or empty input returns at once and leaves the existing lists as they are.
        /// </summary>
        private void ParseScalingSets(string scalingSets)
        {
            if ( string.IsNullOrEmpty( scalingSets) )
                return;

            string[] scaleSets = scalingSets.Split(';');
            double v = 1;

            _scaleUnits = new System.Collections.Generic.List<string>();
            _scaleValues = new System.Collections.Generic.List<double>();

            for (int i = 0; i < scaleSets.Length; ++i)
            {
                string[] scaleSet = scaleSets[i].Split(',');

                // Every entry must split into exactly two parts. A trailing semicolon yields an
                // empty entry with one part, so it also throws.
                if (scaleSet.Length != 2)
                    throw new System.Exception("Invalid scaling set parameters. should be of the form value,unit;value,unit;...");

                // Invariant culture makes '.' the decimal separator whatever the user's locale is.
                // A non-numeric value makes double.Parse throw.
                double val = double.Parse(scaleSet[0], System.Globalization.CultureInfo.InvariantCulture);
                v *= val;

                _scaleValues.Add(v);
                _scaleUnits.Add(scaleSet[1]);
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Divides the value by the largest multiplier that does not exceed its magnitude and
        /// appends that unit. With multipliers 1000 (K) and 1000000 (M), 2500000 passes both tests
        /// and yields "2.5M". Because the starting values are the first entry, 500 still uses K and
        /// yields "0.5K". Without a scaling set, the value is formatted directly with
        /// ValueFormatString. Prefix and suffix are applied in both cases.
        /// </summary>
        internal string GetFormattedString(double value)
        {
            string str = value.ToString();

            if (ScaleValues != null && ScaleUnits != null)
            {
                string strUnit = ScaleUnits[0];
                double base_Renamed = ScaleValues[0];

                for (int i = 0; i < ScaleValues.Count; ++i)
                {
                    // The loop stops at the first multiplier larger than |value|. This relies on
                    // the multipliers increasing, which holds when every entry's value is above 1.
                    if ((Math.Abs(value) / ScaleValues[i]) < 1)
                        break;

                    base_Renamed = ScaleValues[i];
                    strUnit = ScaleUnits[i];
                }

                str = (value / base_Renamed).ToString(ValueFormatString) + strUnit;
            }
            else
            {
                str = value.ToString(ValueFormatString);
            }

            str = AddPrefixAndSuffix(str);
            return str;
        }

        /// <summary>
        /// Null Prefix or Suffix concatenates as an empty string.
        /// </summary>
        internal string AddPrefixAndSuffix( string str )
        {
            return Prefix + str + Suffix;
        }

        internal virtual void UpdateScaleVisual()
        {
        }

        internal virtual void UpdateMajorTicksVisual()
        {
            if (MajorTicks != null)
                MajorTicks.UpdateTicksVisual();
        }

        internal virtual void UpdateMinorTicksVisual()
        {
            if (MinorTicks != null)
                MinorTicks.UpdateTicksVisual();
        }

        /// <summary>
        /// Passing true rebuilds the label elements, for example after the range or text format
        /// changes. Passing false keeps them and only recomputes their positions.
        /// </summary>
        internal virtual void UpdateScaleLabelsVisual(bool creatNewLabels)
        {
            if (ScaleLabels == null)
                return;

            if (creatNewLabels)
                ScaleLabels.CreateLabels();

            ScaleLabels.UpdateLabelPosition();
        }

        /// <summary>
        /// Lays out ranges in two groups. Ranges whose ScaleName equals this scale's Name are bound
        /// here and sized to the scale's actual size. Ranges with no ScaleName are handled only
        /// when this scale itself has no name. Each of those resolves its own scale through
        /// GetReferringScale, which may not be this one.
        /// </summary>
        internal void UpdateRanges()
        {
            if (Gauge == null)
                return;

            List<Range> ranges = Gauge.Ranges.Where(r =>
            {
                return !string.IsNullOrEmpty(r.ScaleName) && r.ScaleName == this.Name;
            }

            ).ToList();

            foreach (Range range in ranges)
            {
                range.Scale = this;
                range.Width = ActualWidth;
                range.Height = ActualHeight;
                range.MaxWidth = ActualWidth;
                range.MaxHeight = ActualHeight;
                range.UpdateRangeLayout();
            }

            List<Range> rangeList = Gauge.Ranges.Where(r => string.IsNullOrEmpty(r.ScaleName)).ToList();

            if (rangeList.Count > 0 && string.IsNullOrEmpty(this.Name))
            {
                foreach (Range range in rangeList)
                {
                    range.Scale = range.GetReferringScale();
                    range.Width = ActualWidth;
                    range.Height = ActualHeight;
                    range.MaxWidth = ActualWidth;
                    range.MaxHeight = ActualHeight;
                    range.UpdateRangeLayout();
                }
            }
        }

        /// <summary>
        /// Hides rather than removes the ranges and non-state indicators bound to this scale, so
        /// they can be shown again later. Gauge is dereferenced without a check, so it must be
        /// attached.
        /// </summary>
        internal void RemoveReferringIndicatorsAndRanges()
        {
            List<Indicator> indicatorList = Gauge.Indicators.Where(ind => ind.Scale == this && !ind.GetType().Equals(typeof(StateIndicator))).ToList();

            foreach (Indicator ind in indicatorList)
                ind.Visibility = Visibility.Collapsed;

            List<Range> rangeList = Gauge.Ranges.Where(range => range.Scale == this).ToList();

            foreach (Range range in rangeList)
                range.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Binds and sizes indicators the same way UpdateRanges handles ranges, skipping
        /// StateIndicator in both groups.
        /// </summary>
        internal void UpdateIndicators()
        {
            if (Gauge == null)
                return;

            List<Indicator> indicatorList = Gauge.Indicators.Where(ind => !string.IsNullOrEmpty(ind.ScaleName) && ind.ScaleName == this.Name && !ind.GetType().Equals(typeof(StateIndicator))).ToList();

            foreach (Indicator indicator in indicatorList)
            {
                indicator.Scale = this;
                indicator.Width = ActualWidth;
                indicator.Height = ActualHeight;
                indicator.MaxWidth = ActualWidth;
                indicator.MaxHeight = ActualHeight;
                indicator.UpdateIndicatorLayout();
            }

            List<Indicator> indicators = Gauge.Indicators.Where(ind => string.IsNullOrEmpty(ind.ScaleName) && !ind.GetType().Equals(typeof(StateIndicator))).ToList();

            if (indicators.Count > 0 && string.IsNullOrEmpty(this.Name))
            {
                foreach (Indicator indicator in indicators)
                {
                    indicator.Scale = indicator.GetReferringScale();
                    indicator.Width = ActualWidth;
                    indicator.Height = ActualHeight;
                    indicator.MaxWidth = ActualWidth;
                    indicator.MaxHeight = ActualHeight;
                    indicator.UpdateIndicatorLayout();
                }
            }

            // In design mode, default indicators in GaugeChildren are re-resolved to their scale.
            // This pass includes StateIndicators, which the two passes above exclude.
            if ( Gauge.IsInDesignMode )
            {
                List<Indicator> stateIndicators = Gauge.GaugeChildren.OfType<UIElement>().OfType<Indicator>().ToList();
                foreach (Indicator stateIndicator in stateIndicators)
                {
                    if (stateIndicator._isDefault)
                    {
                        stateIndicator.Scale = stateIndicator.GetReferringScale();
                        stateIndicator.UpdateIndicatorLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the subclass path by gauge type: CircularScale for a radial gauge, LinearScale
        /// for anything else. When recalculation is requested, the ScaleManager is rebuilt before
        /// anything is drawn and the labels are recreated rather than only moved. Indicators and
        /// ranges are laid out last, after the scale and its ticks.
        /// </summary>
        internal void UpdateElementsWithRespectToScale(bool reCalculateScaleManagerAndScaleLabels)
        {
            if (_ScaleGrid != null && Gauge != null)
            {
                if (Gauge.Type == GaugeType.Radial)
                {
                    // A scale whose representation does not match the gauge type is left undrawn.
                    if (!ValidateParent())
                        return;

                    CircularScale circularScale = this as CircularScale;

                    if (reCalculateScaleManagerAndScaleLabels)
                        circularScale.UpdateScaleManager();

                    circularScale.UpdateScaleVisual();
                    circularScale.UpdateMajorTicksVisual();
                    circularScale.UpdateMinorTicksVisual();

                    if (reCalculateScaleManagerAndScaleLabels)
                        circularScale.UpdateScaleLabelsVisual(true);
                    else
                        circularScale.UpdateScaleLabelsVisual(false);

                    circularScale.UpdateIndicators();
                    circularScale.UpdateRanges();
                }
                else
                {
                    if (!ValidateParent())
                        return;

                    LinearScale linearScale = this as LinearScale;

                    if (reCalculateScaleManagerAndScaleLabels)
                        linearScale.UpdateScaleManager();

                    linearScale.UpdateScaleVisual();
                    linearScale.UpdateMajorTicksVisual();
                    linearScale.UpdateMinorTicksVisual();

                    if (reCalculateScaleManagerAndScaleLabels)
                        linearScale.UpdateScaleLabelsVisual(true);
                    else
                        linearScale.UpdateScaleLabelsVisual(false);

                    linearScale.UpdateIndicators();
                    linearScale.UpdateRanges();
                }
            }
        }

        /// <summary>
        /// Compares enum member names, so GaugeType and ScaleRepresentations must use identical
        /// names for matching kinds, e.g. Circular (GaugeType.Radial is GaugeTypes.Circular).
        /// </summary>
        internal bool ValidateParent()
        {
            // With no gauge attached there is nothing to match, so the scale is reported as
            // invalid.
            if (Gauge == null)
                return false;

            string gaugeType = Enum.GetName(Gauge.Type.GetType(), Gauge.Type);
            string scaleType = Enum.GetName(ScaleRepresentation.GetType(), ScaleRepresentation);

            if (gaugeType == scaleType)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Runs two passes. The first passes Minimum, Maximum and Interval to a ScaleManager and
        /// copies back the values it calculates. The second measures a single major interval, from
        /// 0 to the interval or, on a log scale, from 1 to base^interval, and stores that manager's
        /// interval for minor ticks. Example: base 10 with a major interval of 1 gives a second
        /// range from 1 to 10.
        /// </summary>
        internal void UpdateScaleManager()
        {
            ScaleManager = new ScaleManager(Minimum.Value, Maximum.Value, ScaleRepresentation, Logarithmic, LogarithmBase, true);

            // An explicit Interval overrides the manager's own choice. When Interval is unset its
            // getter yields NaN, and the choice is left to the manager.
            if (Interval != null && (double)Interval > 0 || !Double.IsNaN((double)Interval))
            {
                ScaleManager.Interval = (double)Interval;
                InternalInterval = (double)Interval;
            }

            if (!Double.IsNaN(Maximum.Value))
            {
                ScaleManager.ScaleMaximumValue = (double)Maximum;
                InternalScaleMaximum = (double)Maximum;
            }

            if (!Double.IsNaN(Minimum.Value))
            {
                ScaleManager.ScaleMinimumValue = (double)Minimum;
                InternalScaleMinimum = (double)Minimum;
            }

            ScaleManager.Calculate();
            
            // These copies taken after Calculate replace the values stored above, so the Internal
            // properties hold what the manager actually settled on.
            InternalScaleMaximum = ScaleManager.ScaleMaximumValue;
            InternalScaleMinimum = ScaleManager.ScaleMinimumValue;
            InternalInterval = ScaleManager.Interval;

            double range = 0;

            // On a log scale the interval is an exponent step, so the span of one interval is
            // base^interval.
            if (Logarithmic)
                range = Math.Pow(LogarithmBase, InternalInterval);
            else
                range = InternalInterval;


            // This replaces the main manager, so after this method ScaleManager holds the
            // minor-tick pass, not the main range.
            ScaleManager = new ScaleManager(0, range, ScaleRepresentation, Logarithmic, LogarithmBase, false);

            if (!Double.IsNaN(Maximum.Value))
                ScaleManager.ScaleMaximumValue = range;
            if (!Double.IsNaN(Minimum.Value))
            {
                if (Logarithmic)
                    ScaleManager.ScaleMinimumValue = 1;
                else
                    ScaleManager.ScaleMinimumValue = 0;
            }

            ScaleManager.Calculate();

            InternalInterval4MinorTicks = ScaleManager.Interval;
        }

        /// <summary>
        /// Normalizes negative angles before converting to radians: -90 becomes 270, then 270 ×
        /// π/180 ≈ 4.712.
        /// </summary>
        internal static double GetRadians(double angle)
        {
            return ((Math.PI / 180) * GetAngle(angle));
        }

        /// <summary>
        /// Converts radians to degrees, for example π to 180. Negative inputs are not normalized.
        /// </summary>
        internal static double GetAngleFromRadian(double radianAngle)
        {
            return (180 / Math.PI) * radianAngle;
        }

        /// <summary>
        /// Adds 360 only once, so -90 becomes 270 but -450 becomes -90. Non-negative angles pass
        /// through, even those above 360.
        /// </summary>
        internal static double GetAngle(double angle)
        {
            if (angle >= 0)
                return angle;
            else
                return 360 + angle;
        }

        #endregion

        #region private static Methods

        /// <summary>
        /// Thickness only changes geometry, so the scale is redrawn without recalculating the range
        /// or recreating labels.
        /// </summary>
        private static void OnScaleThicknessPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(false);
        }

        private static void OnLogarithmicPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        private static void OnLogarithmBasePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        private static void OnScalingSetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            // The sets are parsed before the redraw so that the recreated labels use the new
            // units.
            scale.ParseScalingSets((string)e.NewValue);
            scale.UpdateElementsWithRespectToScale(true);
        }

        /// <summary>
        /// Prefix, suffix and format change label text, so labels must be recreated (true), not
        /// just moved.
        /// </summary>
        private static void OnPrefixPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        private static void OnSuffixPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        private static void OnShadowEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.ApplyOrRemoveShadow();
        }

        private static void OnHrefTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            // The link is detached and then reattached, using the current Href and the new target.
            scale.DetachHref(scale, scale.Href, (HrefTargets)e.NewValue);
            scale.AttachHref(scale, scale.Href, (HrefTargets)e.NewValue);
        }

        private static void OnHrefChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            // The new Href is read from the event arguments, and the link is detached and
            // reattached with it.
            scale.DetachHref(scale, (string)e.NewValue, scale.HrefTarget);
            scale.AttachHref(scale, (string)e.NewValue, scale.HrefTarget);
        }

        static void OnValueFormatStringPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        static void OnMinimumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        static void OnMaximumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        private static void OnIntervalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        static void OnBorderThicknessPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;

            if (scale._path != null)
                scale._path.StrokeThickness = (double)e.NewValue;
        }
        #endregion

        #region Public Static Variables

        public static readonly DependencyProperty GeometryProperty = DependencyProperty.Register("Geometry", typeof(Geometry), typeof(Scale), null);

        public static readonly DependencyProperty SuffixProperty = DependencyProperty.Register("Suffix", typeof(string), typeof(Scale), new PropertyMetadata(OnSuffixPropertyChanged));

        public static readonly DependencyProperty PrefixProperty = DependencyProperty.Register("Prefix", typeof(string), typeof(Scale), new PropertyMetadata(OnPrefixPropertyChanged));

        public static readonly DependencyProperty ValueFormatStringProperty = DependencyProperty.Register("ValueFormatString", typeof(string), typeof(Scale), new PropertyMetadata(OnValueFormatStringPropertyChanged));

        /// <summary>
        /// Minimum, Maximum and Interval register no default, so they hold null until set. Their
        /// getters supply the effective defaults.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double?), typeof(Scale), new PropertyMetadata(OnMinimumPropertyChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double?), typeof(Scale), new PropertyMetadata(OnMaximumPropertyChanged));

        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register("Interval", typeof(double?), typeof(Scale), new PropertyMetadata(OnIntervalPropertyChanged));

        public static readonly DependencyProperty ScaleThicknessProperty = DependencyProperty.Register("ScaleThickness", typeof(double?), typeof(Scale), new PropertyMetadata(OnScaleThicknessPropertyChanged));

        public static readonly DependencyProperty ShadowEnabledProperty = DependencyProperty.Register("ShadowEnabled", typeof(bool), typeof(Scale), new PropertyMetadata(false, OnShadowEnabledPropertyChanged));

        public static readonly DependencyProperty HrefTargetProperty = DependencyProperty.Register("HrefTarget", typeof(HrefTargets), typeof(Scale), new PropertyMetadata(OnHrefTargetChanged));

        public static readonly DependencyProperty HrefProperty = DependencyProperty.Register("Href", typeof(string), typeof(Scale), new PropertyMetadata(OnHrefChanged));

        public static readonly DependencyProperty LogarithmicProperty = DependencyProperty.Register("Logarithmic", typeof(bool), typeof(Scale), new PropertyMetadata(OnLogarithmicPropertyChanged));

        /// <summary>
        /// Base 10 applies unless a different logarithm base is set.
        /// </summary>
        public static readonly DependencyProperty LogarithmBaseProperty = DependencyProperty.Register("LogarithmBase", typeof(double), typeof(Scale), new PropertyMetadata(10.0, OnLogarithmBasePropertyChanged));

        public static readonly DependencyProperty ScalingSetProperty = DependencyProperty.Register("ScalingSet", typeof(string), typeof(Scale), new PropertyMetadata(OnScalingSetPropertyChanged));

        public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.Register("BorderThickness", typeof(Thickness), typeof(Scale), new PropertyMetadata((new Thickness(0.5)), null));

        public static readonly DependencyProperty MajorTicksProperty = DependencyProperty.Register("MajorTicks", typeof(MajorTicks), typeof(Scale), new PropertyMetadata(OnMajorTicksPropertyChanged));

        public static readonly DependencyProperty MinorTicksProperty = DependencyProperty.Register("MinorTicks", typeof(MinorTicks), typeof(Scale), new PropertyMetadata(OnMinorTicksPropertyChanged));

        public static readonly DependencyProperty ScaleLabelsProperty = DependencyProperty.Register("ScaleLabels", typeof(ScaleLabels), typeof(Scale), new PropertyMetadata(OnScaleLabelsPropertyChanged));

        #endregion Public Static Variables

        #region Template

        /// <summary>
        /// Fetches the grid and path parts, moves every child in ScaleChildren into the grid, and
        /// starts mirroring later changes to the collection. A UIElement can have only one visual
        /// parent, so each child is first removed from any panel that holds it, for instance a grid
        /// from an earlier template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _ScaleGrid = GetTemplateChild(ScaleGridName) as Grid;
            _path = GetTemplateChild(PathName) as Path;
            AttachToolTip(Gauge, this);

            if (_ScaleGrid != null)
            {
                foreach (UIElement child in ScaleChildren)
                {
                    Panel oldGrid = VisualTreeHelper.GetParent(child) as Panel;
                    if (oldGrid != null)
                        oldGrid.Children.Remove(child);
                    _ScaleGrid.Children.Add(child);
                }

                // Removing the handler before adding it keeps a reapplied template from
                // subscribing it twice.
                ScaleChildren.CollectionChanged -= ScaleChildren_CollectionChanged;
                ScaleChildren.CollectionChanged += ScaleChildren_CollectionChanged;
            }

            // Ticks and labels draw as soon as their own templates apply, so the intervals must fit the current bounds by then.
            UpdateScaleManager();
        }

        /// <summary>
        /// Keeps _ScaleGrid's children in step with ScaleChildren. A Replace action supplies both
        /// old and new items, so it is handled by the two loops.
        /// </summary>
        private void ScaleChildren_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (UIElement child in e.OldItems)
                    _ScaleGrid.Children.Remove(child);

            if (e.NewItems != null)
                foreach (UIElement child in e.NewItems)
                    _ScaleGrid.Children.Add(child);
        }

        /// <summary>
        /// Shared callback for properties that affect only layout: it redraws without recalculating
        /// the range or recreating labels.
        /// </summary>
        protected static void OnLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Scale)d).UpdateElementsWithRespectToScale(false);
        }

        #endregion Template

        #region Protected Static Variables

        /// <summary>
        /// These names must match the parts in the control template and the TemplatePart attributes
        /// on the class.
        /// </summary>
        protected const string ScaleGridName = "ScaleGrid";

        protected const string PathName = "Path";

        #endregion Protected Static Variables

        #region Protected fields
        /// <summary>
        /// The scale outline path from the template. It is null before OnApplyTemplate or when the
        /// template has no part with that name.
        /// </summary>
        protected Path _path;
        #endregion Protected fields

        #region Private Variables

        /// <summary>
        /// Both lists are created together by ParseScalingSets and indexed in parallel.
        /// </summary>
        private List<string> _scaleUnits;

        private List<double> _scaleValues;

        private double _axisIntervalOverride;

        #endregion Private Variables
    }
}
