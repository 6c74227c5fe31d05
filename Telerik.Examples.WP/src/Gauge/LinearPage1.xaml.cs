/*
 * Gauge demo page that refreshes six indicators on each timer tick: four are passed to the
 * inherited UpdateIndicator, and two copy indicator3's value.
 */
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Gauge
{
    public partial class LinearPage1 : RadGaugeExample
    {
        public LinearPage1()
        {
            InitializeComponent();
        }

        protected override void OnTimerTick()
        {
            base.OnTimerTick();

            LinearPage1.UpdateIndicator(this.indicator1);
            LinearPage1.UpdateIndicator(this.indicator2);
            LinearPage1.UpdateIndicator(this.indicator3);

            // Runs after indicator3 is updated, so indicators 4 and 5 show its new value for this
            // tick.
            this.indicator4.Value = this.indicator3.Value;

            this.indicator5.Value = this.indicator3.Value;

            LinearPage1.UpdateIndicator(this.indicator6);
        }
    }
}
