/*
 * Gauge page with two radial ranges and six indicators that all jump to random values on each
 * tick. Two text labels show percent readouts for indicators 4 and 6.
 */
using System;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Gauge
{
    public partial class RadialPage2 : RadGaugeExample
    {
        double minMaxDiff1;
        public RadialPage2()
        {
            this.InitializeComponent();

            this.radialRange1.MinAngle = -45;
            this.radialRange1.MaxAngle = 225;

            this.radialRange2.MinAngle = -45;
            this.radialRange2.MaxAngle = 225;

            this.Loaded += (sender, args) =>
                {
                    // The span of indicator4's scale is read once the control has loaded; until
                    // then the field stays 0.
                    this.minMaxDiff1 = this.indicator4.Owner.MaxValue - this.indicator4.Owner.MinValue;
                };
        }

        protected override void OnTimerTick()
        {
            RadGaugeExample.UpdateIndicator(this.indicator1);
            RadGaugeExample.UpdateIndicator(this.indicator2);
            RadGaugeExample.UpdateIndicator(this.indicator3);
            RadGaugeExample.UpdateIndicator(this.indicator4);
            RadGaugeExample.UpdateIndicator(this.indicator5);
            RadGaugeExample.UpdateIndicator(this.indicator6);

            // Maps indicator4's value with 100 and the stored span, rounds the result and prefixes
            // a percent sign; indicator6's value is shown rounded as it is.
            this.percent1.Text = "%" + Math.Round(GaugeRange.MapLogicalToPhysicalValue(this.indicator4.Value, 100, this.minMaxDiff1));
            this.percent2.Text = "%" + Math.Round(this.indicator6.Value);
        }
    }
}
