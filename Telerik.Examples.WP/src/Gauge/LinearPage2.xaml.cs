/*
 * Gauge demo page that, on each timer tick, passes indicators 1 and 4 through 7 to the inherited
 * UpdateIndicator, while indicators 2 and 3 copy indicator1's value.
 */
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Gauge
{
    public partial class LinearPage2 : RadGaugeExample
    {
        public LinearPage2()
        {
            InitializeComponent();
        }

        protected override void OnTimerTick()
        {
            base.OnTimerTick();

            LinearPage2.UpdateIndicator(this.indicator1);

            // Copies only after indicator1 is updated, so both mirrors show this tick's value.
            this.indicator2.Value = this.indicator1.Value;

            this.indicator3.Value = this.indicator1.Value;

            LinearPage2.UpdateIndicator(this.indicator4);
            LinearPage2.UpdateIndicator(this.indicator5);
            LinearPage2.UpdateIndicator(this.indicator6);
            LinearPage2.UpdateIndicator(this.indicator7);
        }
    }
}
