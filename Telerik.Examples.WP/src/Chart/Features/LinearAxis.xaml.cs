/*
 * Code-behind for a linear-axis demo. The constructor binds eight sample values and starts with
 * the auto-range box checked. Two buttons each flip their axis's label interval between 1 and 2,
 * using the button's Tag as the toggle state. A check box switches the vertical axis between a
 * fixed range and unbounded limits.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Charting;

namespace Telerik.Examples.WP.Chart.Features
{
    public partial class LinearAxis : UserControl
    {
        public LinearAxis()
        {
            InitializeComponent();

            this.radChart1.Series[0].ItemsSource = new double[] { 53, 69, 20, 5, 47, 14, 21, 74 };
            this.btnAutoRange.IsChecked = true;
        }

        private void btnChangeToX_Click(object sender, RoutedEventArgs e)
        {
            // A null Tag means interval 1 is active and any non-null object means interval 2. The
            // button's Content always names the interval the next click will set.
            if (this.btnChangeX.Tag == null)
            {
                this.btnChangeX.Tag = new object();
                this.btnChangeX.Content = "Change to 1";
                this.radChart1.HorizontalAxis.LabelInterval = 2;
            }
            else
            {
                this.btnChangeX.Tag = null;
                this.btnChangeX.Content = "Change to 2";
                this.radChart1.HorizontalAxis.LabelInterval = 1;
            }
        }

        private void btnChangeToY_Click(object sender, RoutedEventArgs e)
        {
            if (this.btnChangeY.Tag == null)
            {
                this.btnChangeY.Tag = new object();
                this.btnChangeY.Content = "Change to 1";
                this.radChart1.VerticalAxis.LabelInterval = 2;
            }
            else
            {
                this.btnChangeY.Tag = null;
                this.btnChangeY.Content = "Change to 2";
                this.radChart1.VerticalAxis.LabelInterval = 1;
            }
        }

        private void btnAutoRange_Click(object sender, RoutedEventArgs e)
        {
            var range = this.btnAutoRange.IsChecked;
            // IsChecked is a nullable bool, so only an explicit false fixes the range at -20 to
            // 20, which leaves most sample values, such as 53 and 74, above the top. True and null
            // both restore the infinite bounds.
            if (range == false)
            {
                (this.radChart1.VerticalAxis as Telerik.Windows.Controls.LinearAxis).Minimum = -20;
                (this.radChart1.VerticalAxis as Telerik.Windows.Controls.LinearAxis).Maximum = 20;
            }
            else
            {
                (this.radChart1.VerticalAxis as Telerik.Windows.Controls.LinearAxis).Minimum = double.NegativeInfinity;
                (this.radChart1.VerticalAxis as Telerik.Windows.Controls.LinearAxis).Maximum = double.PositiveInfinity;
            }
        }
    }
}
