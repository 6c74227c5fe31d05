/*
 * Hosts the linear gauge demos in a paged container with two slots. The first page is built when
 * the example is first displayed, and the second is created on request through CreatePage. Showing
 * the example makes it visible and starts the current page's timer; hiding it collapses the
 * control and stops that timer.
 */
using Telerik.Examples.WP.Gauge.Linear;
namespace Telerik.Examples.WP.Gauge.Linear
{
    public partial class LinearGauges : ListExampleBase
    {
        public LinearGauges()
        {
            InitializeComponent();

            this.Visibility = System.Windows.Visibility.Collapsed;
            this.container.Pages = new RadGaugeExample[2];
            this.container.ExampleNeededCallback = this.CreatePage;
        }

        /// <summary>
        /// Returns null for every index except 1, so slot 0 stays empty until OnDisplayed fills it
        /// with LinearPage1.
        /// </summary>
        private RadGaugeExample CreatePage(int index)
        {
            if (index == 1)
            {
                return new LinearPage2();
            }

            return null;
        }

        protected override string ExampleName
        {
            get
            {
                return "Gauge.Linear.LinearGauges";
            }
        }

        protected override void OnDisplayed()
        {
            base.OnDisplayed();

            if (this.container.Pages[0] == null)
            {
                this.container.Pages[0] = new LinearPage1();
                this.container.UpdateUI();
            }

            // If the container has no current page there is nothing to start, and the control
            // stays collapsed.
            if (this.container.CurrentExample == null)
            {
                return;
            }

            this.Visibility = System.Windows.Visibility.Visible;
            this.container.CurrentExample.Start();
        }

        protected override void OnHidden()
        {
            base.OnHidden();

            if (this.container.CurrentExample == null)
            {
                return;
            }

            this.Visibility = System.Windows.Visibility.Collapsed;
            this.container.CurrentExample.Stop();
        }
    }
}
