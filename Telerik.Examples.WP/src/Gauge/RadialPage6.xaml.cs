/*
 * Gauge page with two ranges, the second ending at 115 degrees and drawn counterclockwise. Each
 * tick randomizes two indicators and shows a percentage derived from the second one.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Gauge
{
    public partial class RadialPage6 : RadGaugeExample
    {
        const double specialValue = 26;
        double profitDiff;
        double expenseDiff;

        public RadialPage6()
        {
            this.InitializeComponent();
            this.range2.MaxAngle = 115;
            this.range2.SweepDirection = SweepDirection.Counterclockwise;

            // Both spans are read once, right after InitializeComponent, from whatever values the
            // ranges hold at that point.
            this.expenseDiff = specialValue - this.range1.MinValue;
            this.profitDiff = this.range2.MaxValue - this.range2.MinValue;
        }

        protected override void OnTimerTick()
        {
            RadGaugeExample.UpdateIndicator(this.indicator1);
            RadGaugeExample.UpdateIndicator(this.indicator2);
            
            double percent = 0;
            // When indicator2 is at or above specialValue, percent stays 0 and the text shows %0.
            if (this.indicator2.Value < specialValue)
            {
                percent = this.range2.MaxValue - GaugeRange.MapLogicalToPhysicalValue(this.indicator2.Value, this.profitDiff, this.expenseDiff);
            }

            this.percentText.Text = "%" + Math.Round(percent);
        }
    }
}
