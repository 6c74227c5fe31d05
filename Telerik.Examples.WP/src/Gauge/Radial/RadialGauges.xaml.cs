/*
 * Hosts the radial gauge demos in a paged container with six slots and follows the same pattern as
 * the linear host. Slot 0 is filled with RadialPage1 on first display, and slots 1 to 5 are
 * created on request by CreatePage. Displaying and hiding the example switch its visibility and
 * start or stop the current page's timer.
 */
using System.Windows;
using Telerik.Examples.WP.Gauge.Radial;

namespace Telerik.Examples.WP.Gauge.Radial
{
    public partial class RadialGauges : ListExampleBase
    {
        public RadialGauges()
        {
            this.InitializeComponent();

            this.Visibility = Visibility.Collapsed;
            this.container.Pages = new RadGaugeExample[6];
            this.container.ExampleNeededCallback = this.CreatePage;
        }

        /// <summary>
        /// Any index outside 1 to 5, including 0, returns null; page 0 comes from OnDisplayed
        /// instead.
        /// </summary>
        private RadGaugeExample CreatePage(int index)
        {
            switch (index)
            {
                case 1:
                    return new RadialPage2();
                case 2:
                    return new RadialPage3();
                case 3:
                    return new RadialPage4();
                case 4:
                    return new RadialPage5();
                case 5:
                    return new RadialPage6();
                default:
                    return null;
            }
        }

        protected override string ExampleName
        {
            get
            {
                return "Gauge.Radial.RadialGauges";
            }
        }

        protected override void OnDisplayed()
        {
            base.OnDisplayed();

            // Runs only on the first display, because the slot stays filled afterwards and
            // UpdateUI is not called again from here.
            if (this.container.Pages[0] == null)
            {
                this.container.Pages[0] = new RadialPage1();
                this.container.UpdateUI();
            }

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

            // Without a current page, the method returns before it changes visibility or stops
            // anything.
            if (this.container.CurrentExample == null)
            {
                return;
            }

            this.Visibility = System.Windows.Visibility.Collapsed;
            this.container.CurrentExample.Stop();
        }
    }
}
