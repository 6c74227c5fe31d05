/*
 * A control with two slider thumbs for LowerValue and UpperValue over a Minimum to Maximum range.
 * Each value's coerce callback clamps it against the other, and each change callback re-coerces
 * the other, so the pair stays ordered whichever side is set. The two thumb sliders come from the
 * template and are fetched lazily by the LowerSlider and UpperSlider properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>Two sliders over one range (template parts PART_LowerSlider, PART_UpperSlider); the lower value never passes the upper one.</summary>
    public class RangeSlider : Control
    {
        static RangeSlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RangeSlider), new FrameworkPropertyMetadata(typeof(RangeSlider)));
        }

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(RangeSlider), new FrameworkPropertyMetadata(0d));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(RangeSlider), new FrameworkPropertyMetadata(1000d));
        /// <summary>
        /// Setting LowerValue above UpperValue stores UpperValue instead: with Upper at 600,
        /// setting Lower to 800 gives 600. Both values bind two-way by default.
        /// </summary>
        public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register("LowerValue", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => d.CoerceValue(UpperValueProperty), (d, v) => Math.Min((double)v, ((RangeSlider)d).UpperValue)));
        /// <summary>
        /// This mirrors LowerValue: with Lower at 200, setting UpperValue to 100 gives 200. Neither
        /// value is clamped to Minimum or Maximum here.
        /// </summary>
        public static readonly DependencyProperty UpperValueProperty = DependencyProperty.Register("UpperValue", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(1000d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => d.CoerceValue(LowerValueProperty), (d, v) => Math.Max((double)v, ((RangeSlider)d).LowerValue)));

        public double Minimum { get { return (double)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double Maximum { get { return (double)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        public double LowerValue { get { return (double)GetValue(LowerValueProperty); } set { SetValue(LowerValueProperty, value); } }
        public double UpperValue { get { return (double)GetValue(UpperValueProperty); } set { SetValue(UpperValueProperty, value); } }

        private Slider fLower, fUpper;

        /// <summary>The thumb of the lower value (the template is applied on first use).</summary>
        public Slider LowerSlider { get { if (fLower == null) ApplyTemplate(); return fLower; } }
        /// <summary>
        /// ApplyTemplate runs only while the field is null; if the template has no such part, the
        /// property still returns null.
        /// </summary>
        public Slider UpperSlider { get { if (fUpper == null) ApplyTemplate(); return fUpper; } }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The cast throws if the part is not a Slider; a missing part leaves the field null.
            fLower = (Slider)GetTemplateChild("PART_LowerSlider");
            fUpper = (Slider)GetTemplateChild("PART_UpperSlider");
        }
    }
}
