/*
 * Gauge demo page that, on each timer tick, passes its four indicators to the inherited
 * UpdateIndicator without calling the base OnTimerTick.
 */
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Gauge
{
    public partial class RadialPage3 : RadGaugeExample
    {
        public RadialPage3()
        {
            InitializeComponent();
        }

        protected override void OnTimerTick()
        {
            RadialPage3.UpdateIndicator(this.indicator1);
            RadialPage3.UpdateIndicator(this.indicator2);
            RadialPage3.UpdateIndicator(this.indicator3);
            RadialPage3.UpdateIndicator(this.indicator4);
        }
    }
}
