/*
 * Builds and places the text labels of a gauge scale. CreateLabels turns the parent scale's
 * minimum, maximum and interval into ScaleLabel elements on the template canvas, storing each
 * label's scale position in LabelValues at the same index as the label in LabelList.
 * UpdateLabelPosition then styles and measures each label and places it with linear or circular
 * geometry, chosen by the gauge type. Applying the template builds the labels, and each size
 * change positions them. Property callbacks push one font setting onto existing labels, reposition
 * them, or rebuild them when the interval changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Visifire.Commons;

namespace Visifire.Gauges
{
	public partial class ScaleLabels : VisifireElement
	{
		#region Private fields

		// Name of the canvas in the template for ScaleLabels
		private const string ScaleLabelsCanvasName = "ScaleLabelsCanvas";
		/// <summary>
		/// Becomes true the first time FontSize changes and never resets. After that
		/// GetDefaultFontSize returns FontSize as given, except when FontSize is 0, which still
		/// gets the computed default.
		/// </summary>
		private bool _isFontSizeSet;

		#endregion Private fields
		
		#region Public methods
		/// <summary>
		/// Default constructor of ScaleLabels class
		/// </summary>
		public ScaleLabels()
		{
			// This style will be used to render this component
			this.DefaultStyleKey = typeof(ScaleLabels);
		}

		#endregion Public methods
		
		#region Protected methods

		/// <summary>
		/// Code that runs when the Control template is applied
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// If the template has no canvas of this name, the as cast gives null and CreateLabels
			// returns at once, so no labels appear.
			_scaleLabelsCanvas = GetTemplateChild(ScaleLabelsCanvasName) as Canvas;

            // Positions depend on ActualWidth and ActualHeight, which layout only supplies later,
            // so positioning is driven from the size-change handler.
            SizeChanged+=new SizeChangedEventHandler(ScaleLabels_SizeChanged);

			// This only builds the labels; they stay unplaced until UpdateLabelPosition runs,
			// normally from the first size change.
			CreateLabels();
		}
		#endregion Protected methods

        #region Internal methods

        /// <summary>
        /// Creates the labels of the scale
        /// </summary>
        internal void CreateLabels()
        {
            // Both the template canvas and the owning scale are needed; without either nothing is
            // built and the previous lists are kept.
            if (_scaleLabelsCanvas == null || Parent == null)
                return;

            // Clearing comes before the parent check, so an invalid parent leaves the canvas empty
            // rather than showing stale labels.
            _scaleLabelsCanvas.Children.Clear();

            if (!Parent.ValidateParent())
                return;

            // Interval falls back to Parent.InternalInterval when no local value is set. Each
            // label value is computed in decimal as minimum + index * step rather than by adding
            // up doubles, so steps such as 0.1 land on exact values. Converting a double outside
            // decimal's range to decimal throws OverflowException, so the scale bounds and
            // interval must fit in decimal.
            double interval = (double)Interval.Value;
            decimal labelValue = 0;
            decimal minValue = (decimal)Parent.InternalScaleMinimum;
            decimal maxValue = (decimal)Parent.InternalScaleMaximum;
            decimal step = (decimal)interval;
            int index = 0;

            // An empty range gives nothing to space labels across, so the method returns with the
            // canvas already cleared.
            if (minValue == maxValue)
                return;

            // New lists on every rebuild. LabelValues[i] is the scale position of LabelList[i],
            // and both positioning methods read LabelValues by the label's index.
            LabelList = new List<ScaleLabel>();
            LabelValues = new List<double>();

            ScaleLabel label;

            if (!Parent.Logarithmic)
            {
                // The minimum always gets a label, even when the step is zero or negative.
                label = CreateLabel();
                label.Text = Parent.GetFormattedString(Parent.InternalScaleMinimum);
                LabelList.Add(label);
                LabelValues.Add(Parent.InternalScaleMinimum);
                _scaleLabelsCanvas.Children.Add(label);

                // A step of zero or less would never move past the maximum, so only the minimum
                // label is kept.
                if (step <= 0)
                    return;

                // The loop stops half an interval short of the maximum. The check after the loop
                // then decides whether the next value is still within range.
                maxValue = (decimal)(Parent.InternalScaleMaximum - interval / 2);

                labelValue = minValue + (++index) * step;

                // Example: minimum 0, maximum 100, interval 30 gives a threshold of 85. The loop
                // adds 30 and 60, and stops at 90.
                while (labelValue <= maxValue)
                {
                    label = CreateLabel();
                    label.Text = Parent.GetFormattedString((double)labelValue);
                    LabelValues.Add((double)labelValue);
                    LabelList.Add(label);
                    _scaleLabelsCanvas.Children.Add(label);

                    labelValue = minValue + (++index) * step;
                }

                // labelValue is now the first value past the threshold. It is added only if it
                // does not exceed the maximum. In the example, 90 ≤ 100 is added, giving labels 0,
                // 30, 60 and 90; with interval 25, 100 is added the same way.
                double lastValue = (double)labelValue;

                if (lastValue <= Parent.InternalScaleMaximum)
                {
                    label = CreateLabel();
                    label.Text = Parent.GetFormattedString((double)labelValue);
                    LabelList.Add(label);
                    LabelValues.Add(lastValue);
                    _scaleLabelsCanvas.Children.Add(label);
                }
            }
            else
            {
                // On a logarithmic scale the internal minimum and maximum are exponents. The text
                // shows base raised to that exponent, while LabelValues stores the exponent
                // itself, so positioning stays linear in exponent space.
                label = CreateLabel();
                label.Text = Parent.GetFormattedString(Math.Pow(Parent.LogarithmBase, Parent.InternalScaleMinimum));
                LabelList.Add(label);
                LabelValues.Add(Parent.InternalScaleMinimum);
                _scaleLabelsCanvas.Children.Add(label);

                if (step <= 0)
                    return;

                // Example with base 10, minimum 0, maximum 3 and interval 1: the threshold
                // exponent is 2.5, about 316 in real values. The loop adds 10 and 100 and stops at
                // 1000, and the final check adds 1000 because it does not exceed 10^3.
                maxValue = (decimal)(Parent.InternalScaleMaximum - interval / 2);

                // Unlike the linear branch, the candidate is held as a real value (base^exponent),
                // so large exponents must still fit in decimal.
                labelValue = (decimal)Math.Pow(Parent.LogarithmBase, (double)(minValue + (++index) * step));

                while (labelValue < (decimal)Math.Pow(Parent.LogarithmBase, (double)maxValue))
                {
                    label = CreateLabel();
                    label.Text = Parent.GetFormattedString((double)labelValue);
                    LabelList.Add(label);
                    // Converts the real value back to an exponent so this label sits at the same
                    // kind of position as the first one, which stores the exponent directly.
                    LabelValues.Add(Math.Log((double)labelValue, Parent.LogarithmBase));
                    _scaleLabelsCanvas.Children.Add(label);

                    labelValue = (decimal)Math.Pow(Parent.LogarithmBase, (double)(minValue + (++index) * step));
                }

                double lastValue = (double)labelValue;

                if (lastValue <= Math.Pow(Parent.LogarithmBase, Parent.InternalScaleMaximum))
                {
                    label = CreateLabel();
                    label.Text = Parent.GetFormattedString(lastValue);
                    LabelList.Add(label);
                    LabelValues.Add(Math.Log(lastValue, Parent.LogarithmBase));
                    _scaleLabelsCanvas.Children.Add(label);
                }
            }
        }

        /// <summary>
        /// Returns the font color to use when no font color is set
        /// </summary>
        internal static Brush GetAutoFontColor(Gauge gauge, Brush backgroundColor, Brush fontColor, PlacementTypes placement)
        {
            // An explicit font color is returned unchanged; only a null color is replaced by one
            // derived from a background.
            Brush autoFontColor = fontColor;

            if (fontColor == null)
            {
                double intensity;

                // For labels not centered on the scale, or centered on a scale with no visible
                // background, the contrast is taken from the gauge background. Only centered
                // labels on a non-transparent scale background use that background instead.
                if ((placement == PlacementTypes.Center && (backgroundColor == null || Graphics.AreBrushesEqual(backgroundColor, new SolidColorBrush(Colors.Transparent))))
                    || placement != PlacementTypes.Center)
                {
                    // With no gauge, this branch leaves the result null.
                    if (gauge != null)
                    {
                        // A missing or transparent gauge background falls back to black text;
                        // otherwise the text color comes from the background's brightness.
                        if (Graphics.AreBrushesEqual(gauge.Background, Graphics.TRANSPARENT_BRUSH) || gauge.Background == null)
                            autoFontColor = Graphics.BLACK_BRUSH;
                        else
                        {
                            intensity = Graphics.GetBrushIntensity(gauge.Background);
                            autoFontColor = Graphics.GetDefaultFontColor(intensity);
                        }
                    }
                }
                else
                {
                    // Centered labels sit on the scale band itself, so the band's brightness
                    // decides the text color.
                    intensity = Graphics.GetBrushIntensity(backgroundColor);
                    autoFontColor = Graphics.GetDefaultFontColor(intensity);
                }
            }

            return autoFontColor;
        }

        #endregion Internal methods

		#region Private methods

        /// <summary>
        /// The first size change can come before any labels exist, for example when the parent was
        /// not yet set at template time, so they are built on demand before being placed.
        /// </summary>
        void ScaleLabels_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (LabelList == null)
                CreateLabels();

            UpdateLabelPosition();
        }

        /// <summary>
        /// Used when the set of labels changes. Building clears the canvas, so positions must be
        /// computed again right after.
        /// </summary>
        void ReCreateScaleLabels()
        {
            CreateLabels();
            UpdateLabelPosition();
        }

        /// <summary>
        /// Like the other font callbacks, this updates only labels that already exist. Labels built
        /// later get the value through ApplyTextBlockProperties during UpdateLabelPosition.
        /// </summary>
        static void OnFontWeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScaleLabels scaleLabels = d as ScaleLabels;

            if (scaleLabels.LabelList != null)
                foreach (ScaleLabel sl in scaleLabels.LabelList)
                {
                    sl.FontWeight = (FontWeight)e.NewValue;
                    sl.UpdateLayout();
                }
        }

        static void OnFontColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScaleLabels scaleLabels = d as ScaleLabels;

            if (scaleLabels.LabelList != null)
                foreach (ScaleLabel sl in scaleLabels.LabelList)
                {
                    // A cleared color is replaced by the automatic contrast color; the current
                    // FontColor passed here is null at that point.
                    if (e.NewValue == null)
                        sl.Foreground = GetAutoFontColor(scaleLabels.Parent.Gauge, scaleLabels.Parent.Background, scaleLabels.FontColor, scaleLabels.Placement);
                    else
                        sl.Foreground = (Brush)e.NewValue;

                    sl.UpdateLayout();
                }
        }

        static void OnFontStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScaleLabels scaleLabels = d as ScaleLabels;

            if (scaleLabels.LabelList != null)
                foreach (ScaleLabel sl in scaleLabels.LabelList)
                {
                    sl.FontStyle = (FontStyle)e.NewValue;
                    sl.UpdateLayout();
                }
        }

        static void OnFontFamilyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScaleLabels scaleLabels = d as ScaleLabels;

            if (scaleLabels.LabelList != null)
                foreach (ScaleLabel sl in scaleLabels.LabelList)
                {
                    sl.FontFamily = (FontFamily)e.NewValue;
                    sl.UpdateLayout();
                }
        }

        /// <summary>
        /// Marks the size as chosen by the user before anything else, so GetDefaultFontSize uses
        /// FontSize from now on unless it is 0.
        /// </summary>
        static void OnFontSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScaleLabels scaleLabels = d as ScaleLabels;
            scaleLabels._isFontSizeSet = true;

            double fontSize = 0;

            // A value of 0 means automatic, so the size is derived from the scale dimensions.
            if ((double)e.NewValue == 0)
                fontSize = scaleLabels.GetDefaultFontSize();
            else
                fontSize = (double)e.NewValue;

            if (scaleLabels.LabelList != null)
            foreach (ScaleLabel sl in scaleLabels.LabelList)
            {
                sl.FontSize = fontSize;
                sl.UpdateLayout();
            }

            // A new font size changes each label's measured size, so every position has to be
            // recomputed.
            scaleLabels.UpdateLabelPosition();
        }

        /// <summary>
        /// Placement changes only radii and offsets, not the label set, so repositioning is enough.
        /// </summary>
        static void OnPlacementPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScaleLabels scaleLabels = d as ScaleLabels;
            scaleLabels.UpdateLabelPosition();
        }

        /// <summary>
        /// A new interval changes how many labels exist and their values, so the labels are rebuilt
        /// rather than moved.
        /// </summary>
        static void OnIntervalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScaleLabels scaleLabels = d as ScaleLabels;
            scaleLabels.ReCreateScaleLabels();
        }

        /// <summary>
        /// Rotation changes both the radial offset used and the RotateTransform angle, which the
        /// circular layout sets, so a reposition covers it.
        /// </summary>
        static void OnRotationEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScaleLabels scaleLabels = d as ScaleLabels;
            scaleLabels.UpdateLabelPosition();
        }

        /// <summary>
        /// Restyles and places every label. It returns while Parent or LabelList is missing, and
        /// only styles and measures when the gauge is not yet set.
        /// </summary>
        internal void UpdateLabelPosition()
        {
            if (Parent == null || LabelList == null)
                return;
           
            for (int i = 0; i < LabelList.Count; i++)
            {
                ScaleLabel label = LabelList[i];

                // Reapplies all font settings on each pass, so labels built after a font property
                // changed still pick it up.
                ApplyTextBlockProperties(label);

                // Overrides the foreground set just above with the explicit or automatic color.
                if (Parent.Gauge != null)
                    label.Foreground = GetAutoFontColor(Parent.Gauge, Parent.Background, FontColor, Placement);

                label.UpdateLayout();
                // Measuring with no size limit fills DesiredSize with the text's natural size.
                // Both layout methods use that size to center or offset the label.
                label.Measure(new Size(Double.MaxValue , Double.MaxValue));

                // Positioning needs the gauge, so it waits until Parent.Gauge is set.
                if (Parent.Gauge == null)
                    continue;

                // Any non-circular gauge type is treated as linear, and Parent is cast to the
                // matching scale type.
                if (Parent.Gauge.Type == GaugeTypes.Circular)
                {
                    CircularScale scale = Parent as CircularScale;
                    SetLabelPosition4CircularScale(scale, label, i);
                }
                else
                {
                    LinearScale scale = Parent as LinearScale;
                    SetLabelPosition4LinearScale(scale, label, i);
                }
            }
        }

        /// <summary>
        /// Places one label beside a linear scale. One coordinate is fixed by Position, thickness,
        /// tick length and Placement, and the other comes from mapping LabelValues[index] between
        /// the scale's start and end pixels.
        /// </summary>
        void SetLabelPosition4LinearScale(LinearScale scale, ScaleLabel label, int index)
        {
            // Get tick length
            double tickLength = 0;

            // Labels are pushed clear of the longest visible ticks: major tick length, or minor
            // tick length when major ticks are collapsed and minor ticks are visible. With no
            // MajorTicks object the length stays 0.
            if (scale.MajorTicks != null)
            {
                if (scale.MajorTicks.Visibility == Visibility.Collapsed)
                {
                    if (scale.MinorTicks != null && scale.MinorTicks.Visibility == Visibility.Visible)
                    {
                        tickLength = Ticks.GetTickLengthInPixel((double)scale.MinorTicks.TickLength, scale);
                    }
                }
                else
                {
                    tickLength = Ticks.GetTickLengthInPixel((double)scale.MajorTicks.TickLength, scale);
                }
            }

            double pixelX = 0;
            double pixelY = 0;    
      
            // Position is a fraction of the scale's size. For example, X of 0.5 on a
            // 200-pixel-wide scale puts the scale line at x = 100.
            double scaleX = scale.ActualWidth * (double)scale.Position.Value.X;
            double scaleY = scale.ActualHeight * (double)scale.Position.Value.Y;

            double offSet = 0;

            double labelActualWidth = label.DesiredSize.Width;
            double labelActualHeight = label.DesiredSize.Height;
            
            // For this orientation, values run along Y and labels sit to the left or right of the
            // line at a fixed X.
            if (scale.Orientation == Orientation.Horizontal)
            {
                offSet = 2;
                
                // The start margin is added to the scale's offset. When the offset is 0, the
                // margin alone, as a fraction of the scale's height, gives the start.
                if (scaleY != 0)
                    scaleY = scaleY + ActualHeight * scale.StartMargin;
                else
                    scaleY = scale.ActualHeight * scale.StartMargin;

                // The end margin is cut from the bottom of the scale's height.
                double endY = scale.ActualHeight - (scale.ActualHeight * scale.EndMargin);

                // On a thermometer, the bulb's diameter and its offset are also cut from the far
                // end, so labels stop before the bulb.
                if (scale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    double thermometerBulbRadius = (scale.ActualWidth / 2) * (double)scale.ThermometerBulbSize.Value;
                    endY = endY - (thermometerBulbRadius * 2);

                    double thermometerOffset = ((ActualHeight / 2) * scale.ThermometerBulbOffset);
                    endY = endY - thermometerOffset;
                }

                // ScaleThickness is a fraction of half the scale's width. For example, 0.2 on a
                // 200-pixel width gives 20 pixels.
                double scaleThicknessInPixel = (scale.ActualWidth / 2) * (double)scale.ScaleThickness.Value;

                if (Placement == PlacementTypes.Inside)
                {
                    // Scales of thickness 0.05 or less are treated as a bare line: labels clear
                    // only half of a centered tick. Thicker scales clear half the band plus any
                    // inside ticks. Example: x 100, thickness 20 px, offset 2, inside ticks of 8
                    // px gives 100 + 10 + 2 + 8 = 120.
                    if (scale.ScaleThickness <= 0.05 && scale.ScaleThickness != null)
                        scaleX = scaleX + offSet + (scale.MajorTicks != null && scale.MajorTicks.Placement == PlacementTypes.Center ? tickLength / 2 : 0);
                    else
                    {
                        scaleX += scaleThicknessInPixel / 2;

                        scaleX = scaleX + offSet + ((scale.MajorTicks != null && scale.MajorTicks.Placement == PlacementTypes.Inside) ? tickLength : 0);
                    }                    
                }
                else if (Placement == PlacementTypes.Outside)
                {
                    if (scale.ScaleThickness <= 0.05 && scale.ScaleThickness != null)
                        scaleX = scaleX - offSet - (scale.MajorTicks != null && scale.MajorTicks.Placement == PlacementTypes.Center ? tickLength / 2 : 0);
                    else
                    {
                        scaleX -= scaleThicknessInPixel / 2;
                        
                        scaleX = scaleX - offSet - ((scale.MajorTicks != null && scale.MajorTicks.Placement == PlacementTypes.Outside) ? tickLength : 0);
                    }

                    // Outside labels grow away from the scale, so their right edge, not their
                    // left, is placed at the computed X.
                    scaleX = scaleX - labelActualWidth;
                }
                else
                    scaleX = scaleX - labelActualWidth / 2;


                pixelX = scaleX;

                // The value is mapped between endY and scaleY, which are passed in that order;
                // this is the same order the circular layout uses for its start and end angles.
                pixelY = Graphics.ValueToPixelPosition(endY, scaleY, scale.InternalScaleMinimum, scale.InternalScaleMaximum, (double)LabelValues[index]);

                label.SetValue(Canvas.LeftProperty, pixelX);
                // Canvas.Top is shifted by half the label's height so the label's vertical middle
                // lines up with the value's pixel.
                label.SetValue(Canvas.TopProperty, pixelY - labelActualHeight / 2);
            }
            else
            {
                // For this orientation, values run along X and labels sit above or below the line.
                // The gap here is 1 pixel, not 2, and there is no separate thin-scale branch.
                offSet = 1;
                if (scaleX != 0)
                    scaleX = scaleX + ActualWidth * scale.StartMargin;
                else
                    scaleX = scale.ActualWidth * scale.StartMargin;

                double endX = scale.ActualWidth - (scale.ActualWidth * scale.EndMargin);
                
                // On a thermometer, the start is pushed right by the bulb's diameter and offset,
                // so the first label clears the bulb.
                if (scale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    double thermometerBulbRadius = (scale.ActualHeight / 2) * (double)scale.ThermometerBulbSize.Value;
                    scaleX = scaleX + (thermometerBulbRadius * 2);

                    double thermometerOffset = ((ActualWidth / 2) * scale.ThermometerBulbOffset);
                    scaleX = scaleX + thermometerOffset;
                }

                double scaleThicknessInPixel = (scale.ActualHeight / 2) * (double)scale.ScaleThickness.Value;
                
                if (Placement == PlacementTypes.Inside)
                {                    
                    scaleY += scaleThicknessInPixel / 2;
                    
                    scaleY = scaleY + offSet + ((scale.MajorTicks != null && scale.MajorTicks.Placement == PlacementTypes.Inside) ? tickLength : 0);
                }
                else if (Placement == PlacementTypes.Outside)
                {
                    scaleY -= scaleThicknessInPixel / 2;
                    
                    scaleY = scaleY - offSet - ((scale.MajorTicks != null && scale.MajorTicks.Placement == PlacementTypes.Outside) ? tickLength : 0);

                    // Outside labels sit above the line, so the label's own height is subtracted
                    // to put its bottom edge at the computed Y.
                    scaleY = scaleY - labelActualHeight;
                }
                else
                    scaleY = scaleY - labelActualHeight / 2;

                pixelX = Graphics.ValueToPixelPosition(scaleX, endX, scale.InternalScaleMinimum, scale.InternalScaleMaximum, (double)LabelValues[index]);

                pixelY = scaleY;

                // The label is centered horizontally on the value's pixel.
                label.SetValue(Canvas.LeftProperty, pixelX - labelActualWidth / 2);
                label.SetValue(Canvas.TopProperty, pixelY);
            }
        }

		/// <summary>
		/// Places one label around a circular scale. It works out a radius from Placement, ring
		/// thickness, ticks and label size, and an angle from the label's value within the start
		/// and sweep angles. It then sets the label's position and rotation, and may nudge
		/// unrotated labels along the radius.
		/// </summary>
		private void SetLabelPosition4CircularScale(CircularScale scale, ScaleLabel label, int index)
		{
			// Center is a fractional point within the scale's actual size, and the base radius is
			// half the smaller dimension, so the ring fits non-square scales.
			Point center = new Point(scale.ActualWidth * scale.Center.Value.X, scale.ActualHeight * scale.Center.Value.Y);

			double radius = Math.Min(scale.ActualWidth, scale.ActualHeight) / 2;

			double tickLength = 0;

			if (scale.MajorTicks != null)
			{
                if (scale.MajorTicks.Visibility == Visibility.Collapsed)
                {
                    if (scale.MinorTicks != null && scale.MinorTicks.Visibility == Visibility.Visible)
                    tickLength = Ticks.GetTickLengthInPixel((double)scale.MinorTicks.TickLength, scale);
                }
                else
                tickLength = Ticks.GetTickLengthInPixel((double)scale.MajorTicks.TickLength, scale);
			}

			double labelLengthFromCentre = 0;

			// An unrotated label can meet the ring at any corner, so half its diagonal is kept
			// clear. A rotated label has its height along the radius, so half its height is
			// enough. Example: a 30×10 label gives about 15.8 unrotated and 5 rotated.
			if (!RotationEnabled)
			labelLengthFromCentre = Math.Sqrt(Math.Pow(label.DesiredSize.Width, 2) + Math.Pow(label.DesiredSize.Height, 2))/2;
            else
            labelLengthFromCentre = label.DesiredSize.Height / 2;
				
			double labelPlacementOffSet = 0;

			// Inside: shrink to the scale radius, remove the ring thickness and any inside ticks,
			// and remember that edge in labelPlacementOffSet. Then move the label's center further
			// in by its clearance.
			if (Placement == PlacementTypes.Inside)
			{
				radius = radius * (double)scale.Radius.Value;
				
				radius -= radius * (double)scale.ScaleThickness.Value;

				radius -= (scale.MajorTicks != null && scale.MajorTicks.Placement == PlacementTypes.Inside) ? tickLength : 0;

				labelPlacementOffSet = radius ;

				radius -= labelLengthFromCentre;
			}
			else if (Placement == PlacementTypes.Outside)
			{
				// Outside: start from the scale radius without subtracting thickness, add any
				// outside ticks, remember that edge, and move out by the label's clearance.
				radius *= (double)scale.Radius;

				radius += (scale.MajorTicks != null && scale.MajorTicks.Placement == PlacementTypes.Outside) ? tickLength : 0;

				labelPlacementOffSet = radius;

				radius += labelLengthFromCentre;
			}
			else
			{
				// Center: the label sits on the middle of the ring band, half the thickness in
				// from the scale radius.
				radius *= (double)scale.Radius;

				radius -= (radius * (double)scale.ScaleThickness.Value) / 2;
			}

			double start = Scale.GetRadians((double)scale.StartAngle.Value);
            double end = Scale.GetRadians((double)scale.StartAngle.Value) + Scale.GetRadians((double)scale.SweepAngle.Value);

			// Maps the label's value, an exponent on logarithmic scales, linearly between the
			// start and end angles in radians.
			double angle = Graphics.ValueToPixelPosition(start, end, (double)scale.InternalScaleMinimum, (double)scale.InternalScaleMaximum, (double)LabelValues[index]);

			// The canvas Y axis points down, so increasing angles turn clockwise on screen.
			double xLabelPosition = radius * Math.Cos(angle) + center.X;
			double yLabelPosition = radius * Math.Sin(angle) + center.Y;

			label.SetValue(Canvas.LeftProperty, xLabelPosition - label.DesiredSize.Width / 2);
			label.SetValue(Canvas.TopProperty, yLabelPosition - label.DesiredSize.Height / 2);

            // A new transform each pass replaces any earlier one, and the origin at the label's
            // middle keeps the rotation from moving its placed center.
            RotateTransform rt = new RotateTransform();
            label.RenderTransformOrigin = new Point(0.5, 0.5);
            label.RenderTransform = rt;

            double angleDegree = GetAngleInDegree(angle);

			double labelAngle = 0;
            
            // Rotating by the angle ±90 degrees makes the text tangent to the ring. Example: at 90
            // degrees (bottom) the label gets 0 and stays horizontal. At 0 degrees (right) the
            // value is not above 0, so it gets +90.
            if (RotationEnabled)
            {
                if (angleDegree >= 360)
                    angleDegree = angleDegree - 360;

                // Quarter and half templates use one fixed direction for all labels, +90 for
                // northern shapes and -90 for southern ones. Full circles switch by half: -90
                // between 0 and 180 degrees, +90 elsewhere.
                if (scale.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle || 
                    scale.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                    scale.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfNStyle)
                    labelAngle = angleDegree + 90;
                else if (scale.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                    scale.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle ||
                    scale.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfSStyle)
                    labelAngle = angleDegree - 90;
                else if (angleDegree > 0 && angleDegree < 180)
                labelAngle = angleDegree - 90;
                else
                labelAngle = angleDegree + 90;
            }
            else if (Placement != PlacementTypes.Center)
            {
                // For unrotated labels off the ring, (labelX, labelY) is the point on the ring
                // edge at this angle. The label's distance from it is measured at eight points on
                // its box.
                double labelX = labelPlacementOffSet * Math.Cos(angle) + center.X;
                double labelY = labelPlacementOffSet * Math.Sin(angle) + center.Y;
                
                double topLeftX = (double)label.GetValue(Canvas.LeftProperty);
                double topLeftY = (double)label.GetValue(Canvas.TopProperty);

                double topRightX = (double)label.GetValue(Canvas.LeftProperty) + label.DesiredSize.Width;
                double topRightY = (double)label.GetValue(Canvas.TopProperty);

                double bottomLeftX = (double)label.GetValue(Canvas.LeftProperty);
                double bottomLeftY = (double)label.GetValue(Canvas.TopProperty) + label.DesiredSize.Height;

                double bottomRightX = (double)label.GetValue(Canvas.LeftProperty) + label.DesiredSize.Width;
                double bottomRightY = (double)label.GetValue(Canvas.TopProperty) + label.DesiredSize.Height; ;

                double topLeftDistance = Graphics.DistanceBetweenTwoPoints(new Point(topLeftX, topLeftY), new Point(labelX, labelY));
                double topRightDistance = Graphics.DistanceBetweenTwoPoints(new Point(topRightX, topRightY), new Point(labelX, labelY));
                double bottomLeftDistance = Graphics.DistanceBetweenTwoPoints(new Point(bottomLeftX, bottomLeftY), new Point(labelX, labelY));
                double bottomRightDistance = Graphics.DistanceBetweenTwoPoints(new Point(bottomRightX, bottomRightY), new Point(labelX, labelY));

                // The names of these four points do not match their coordinates; each pair is used
                // only as one more point on the label's box.
                double topCenterX = (double)label.GetValue(Canvas.LeftProperty) + label.DesiredSize.Width / 2;
                double topCenterY = (double)label.GetValue(Canvas.TopProperty);

                double leftCenterX = (double)label.GetValue(Canvas.LeftProperty);
                double leftCenterY = (double)label.GetValue(Canvas.TopProperty) + label.DesiredSize.Height / 2;

                double rightCenterX = (double)label.GetValue(Canvas.LeftProperty) + label.DesiredSize.Width / 2;
                double rightCenterY = (double)label.GetValue(Canvas.TopProperty) + label.DesiredSize.Height;

                double bottomCenterX = (double)label.GetValue(Canvas.LeftProperty) + label.DesiredSize.Width;
                double bottomCenterY = (double)label.GetValue(Canvas.TopProperty) + label.DesiredSize.Height / 2; ;

                double topCenterDistance = Graphics.DistanceBetweenTwoPoints(new Point(topCenterX, topCenterY), new Point(labelX, labelY));

                double leftCenterDistance = Graphics.DistanceBetweenTwoPoints(new Point(leftCenterX, leftCenterY), new Point(labelX, labelY));
                
                double rightCenterDistance = Graphics.DistanceBetweenTwoPoints(new Point(rightCenterX, rightCenterY), new Point(labelX, labelY));
                
                double bottomCenterDistance = Graphics.DistanceBetweenTwoPoints(new Point(bottomCenterX, bottomCenterY), new Point(labelX, labelY));

                double topMinDistance = Math.Min(topLeftDistance, topRightDistance);

                double bottomMinDistance = Math.Min(bottomLeftDistance, bottomRightDistance);

                double rightcenterCompareDistance = Math.Min(topCenterDistance, leftCenterDistance);

                double leftCenterCompareDistance = Math.Min(rightCenterDistance, bottomCenterDistance); ;

                double minTopBottomDistance = Math.Min(topMinDistance, bottomMinDistance);
                
                double minLeftRightDistance = Math.Min(rightcenterCompareDistance, leftCenterCompareDistance);

                // minDistance is how close the nearest of the eight points comes to the ring edge
                // point.
                double minDistance = Math.Min(minTopBottomDistance, minLeftRightDistance);

                {
                    double maximumDistanceFromScaleStart = 0;
                    double distanceOfLabelFromScaleCenter = 0;

                    //// For quarter shape circle
                    if (scale.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
                        scale.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                        scale.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                        scale.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                    {
                        // The gap limits are 3% and 6% of the radius, halved for quarter gauges.
                        // Example: with radius 100 on a full circle they are 3 and 6.
                        maximumDistanceFromScaleStart = radius / 2 * 0.03 ;
                        distanceOfLabelFromScaleCenter = radius / 2 * 0.06;
                    }
                    //// For all other circular gauge shapes
                    else
                    {
                        maximumDistanceFromScaleStart = radius * 0.03;
                        distanceOfLabelFromScaleCenter = radius * 0.06;
                    }

                    double previousRadius = radius;

                    // Inside labels that come closer than the lower limit move inward by the
                    // shortfall, and those farther than the upper limit move outward by the
                    // excess. Example: a distance of 1 gives radius 98, and a distance of 10 gives
                    // 104. Outside labels move the opposite way.
                    if (Placement == PlacementTypes.Inside)
                    {
                        if (minDistance < maximumDistanceFromScaleStart)
                            radius = radius - (maximumDistanceFromScaleStart - minDistance);

                        if (minDistance > distanceOfLabelFromScaleCenter)
                            radius = radius + (minDistance - distanceOfLabelFromScaleCenter);
                    }
                    else
                    {
                        if (minDistance < maximumDistanceFromScaleStart)
                            radius = radius + (maximumDistanceFromScaleStart - minDistance);

                        if (minDistance > distanceOfLabelFromScaleCenter)
                            radius = radius - (minDistance - distanceOfLabelFromScaleCenter);
                    }

                    // The label is placed again only when the radius changed, using the same
                    // centering as before.
                    if (previousRadius != radius)
                    {
                        //// If Radius value changed, then changing labels position with new radius value
                        double xCenterPosition = radius * Math.Cos(angle) + center.X;
                        double yCenterPosition = radius * Math.Sin(angle) + center.Y;

                        label.SetValue(Canvas.LeftProperty, xCenterPosition - label.DesiredSize.Width / 2);
                        label.SetValue(Canvas.TopProperty, yCenterPosition - label.DesiredSize.Height / 2);
                    }
                }
            }

            // Stays 0, so the label is unrotated, unless rotation is enabled.
            rt.Angle = labelAngle;
		}

		ScaleLabel CreateLabel()
		{
			ScaleLabel label = new ScaleLabel();
			return label;
		}

		/// <summary>
		/// Foreground may be null here; UpdateLabelPosition replaces it with the explicit or
		/// automatic color whenever the gauge is set.
		/// </summary>
		void ApplyTextBlockProperties(ScaleLabel label)
		{
			label.Foreground = FontColor;

			// Keeps the font at least 1, so a computed size of 0 or less still renders.
			label.FontSize = Math.Max(GetDefaultFontSize(), 1);

			label.FontStyle = FontStyle;

			label.FontWeight = FontWeight;

			label.FontFamily = FontFamily;
		}

		/// <summary>
		/// Returns the size to use for labels. An explicitly set, nonzero FontSize wins; otherwise
		/// the size scales with the parent's dimensions. The exact type check means subclasses of
		/// either scale type fall through to FontSize.
		/// </summary>
		double GetDefaultFontSize()
		{
			double defaultFontSize = 0;

			double defaultFontSizeComponentForCircular = 0;

			if (Parent != null && Parent.GetType() == typeof(CircularScale))
			{
				if (!_isFontSizeSet || FontSize == 0)
				{
					// Example: a 300×300 circular scale with Radius 0.8 gives 300 * 0.8 / 10 = 24.
					// Quarter templates divide by 15 instead, giving 16.
					defaultFontSizeComponentForCircular = Math.Min(Parent.ActualWidth, Parent.ActualHeight) * (double)(Parent as CircularScale).Radius.Value / 10;
					
					if (Parent.Gauge != null)
					{
						if (Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
							Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
							Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
							Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
							defaultFontSizeComponentForCircular = Math.Min(Parent.ActualWidth, Parent.ActualHeight) * (double)(Parent as CircularScale).Radius.Value / 15;
					}
					
					// Halved and raised by 1, so the example gives 13 on a full circle and 9 on a
					// quarter.
					defaultFontSize = defaultFontSizeComponentForCircular / 2 + 1;
				}
				else
				{
					defaultFontSize = FontSize;
				}
			}
			else if (Parent != null && Parent.GetType() == typeof(LinearScale))
			{
				if (!_isFontSizeSet || FontSize == 0)
				{
					// Uses the average of the parent's width and height. Example: a 100×400 scale
					// gives 250 / 10 = 25, then 12.5 after halving.
					defaultFontSizeComponentForCircular = (Parent.ActualWidth + Parent.ActualHeight) / 2 / 10;
					defaultFontSize = defaultFontSizeComponentForCircular / 2;
				}
				else
				{
					defaultFontSize = FontSize;
				}
			}
			else
			{
				defaultFontSize = FontSize;
			}

			return defaultFontSize;
		}

        /// <summary>
        /// Example: π/2 radians gives 90 degrees.
        /// </summary>
        double GetAngleInDegree(double radianAngle)
        {
            return (180 / Math.PI) * radianAngle;
        }
        #endregion Private methods
    }
}
