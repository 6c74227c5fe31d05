/*
 * Gauge page with one range spanning -45 to 225 degrees and four indicators, each set to a random
 * value within its scale on every timer tick.
 */
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Gauge
{
    public partial class RadialPage5 : RadGaugeExample
    {
        public RadialPage5()
        {
            this.InitializeComponent();

            this.radialRange1.MinAngle = -45;
            this.radialRange1.MaxAngle = 225;
        }

        protected override void OnTimerTick()
        {
            RadGaugeExample.UpdateIndicator(this.indicator1);
            RadGaugeExample.UpdateIndicator(this.indicator2);
            RadGaugeExample.UpdateIndicator(this.indicator3);
            RadGaugeExample.UpdateIndicator(this.indicator4);
        }
    }
}
