/*
 * Gauge page with one radial range spanning -45 to 225 degrees and three indicators, each moved to
 * a random value on every timer tick.
 */
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Gauge
{
    public partial class RadialPage1 : RadGaugeExample
    {
        public RadialPage1()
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
        }
    }
}
