/*
 * Base class for the gauge demo pages. A one-second DispatcherTimer calls the overridable
 * OnTimerTick, and each page overrides it to move its indicators with UpdateIndicator. The hosting
 * example calls Start and Stop, and unloading the control also stops the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Gauge
{
    public class RadGaugeExample : UserControl
    {
        static Random random = new Random();
        private DispatcherTimer timer;

        public RadGaugeExample()
        {
            this.timer = new DispatcherTimer();
            this.timer.Interval = TimeSpan.FromSeconds(1);
            this.timer.Tick += timer_Tick;
            this.Unloaded += (sender, args) => this.timer.Stop();
        }

        public void Start()
        {
            this.timer.Start();
        }

        public void Stop()
        {
            this.timer.Stop();
        }

        protected virtual void OnTimerTick()
        {
        }

        /// <summary>
        /// Sets the value to a random point between the owner's MinValue and MaxValue: for a scale
        /// of 0 to 100 and NextDouble 0.25, the value becomes 25. A null indicator, or one without
        /// an owner, is left unchanged.
        /// </summary>
        public static void UpdateIndicator(GaugeIndicator indicator)
        {
            if (indicator == null)
            {
                return;
            }

            if (indicator.Owner == null)
            {
                return;
            }

            var diff = indicator.Owner.MaxValue - indicator.Owner.MinValue;

            indicator.Value = indicator.Owner.MinValue + (random.NextDouble() * diff);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            this.OnTimerTick();
        }
    }
}
