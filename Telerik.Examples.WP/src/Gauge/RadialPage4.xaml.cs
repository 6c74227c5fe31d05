/*
 * Gauge page whose first range sweeps from 180 to 360 degrees and whose second range sweeps from
 * -45 to 225 degrees. Each timer tick gives its four indicators random values within their scales.
 */
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Gauge
{
    public partial class RadialPage4 : RadGaugeExample
    {
        public RadialPage4()
        {
            this.InitializeComponent();

            this.radialRange1.MinAngle = 180;
            this.radialRange1.MaxAngle = 360;
            this.radialRange2.MinAngle = -45;
            this.radialRange2.MaxAngle = 225;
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
