/*
 * Code-behind for a chart with three series over the same five years, where the second and third
 * series carry their own axes and check boxes remove or restore them. The constructor fills all
 * three series, then stores the second and third series together with the axes they were given in
 * markup. The unchecked handlers take a series out of the chart and clear its axes. The checked
 * handlers put the saved axes back before re-adding the series, so the stored fields keep those
 * axes while a series is hidden.
 */
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Chart.Features
{
    public partial class MultiAxes : UserControl
    {
        /// <summary>
        /// Set in the constructor, so the series and its own axes can be restored after removal.
        /// </summary>
        private CartesianSeries investment;
        private CartesianAxis investmentHorizontalAxis;
        private CartesianAxis investmentVerticalAxis;

        private CartesianSeries gross;
        private CartesianAxis grossHorizontalAxis;
        private CartesianAxis grossVerticalAxis;

        public MultiAxes()
        {
            InitializeComponent();

            // This first series holds values from 380 to 520, about ten times the values of the
            // other two series, which range from 15 to 48.
            this.chart.Series[0].ItemsSource = new GdpValue[]
            {
                new GdpValue()
                {
                    Year = "2010",
                    Value = 380
                },
                new GdpValue()
                {
                    Year = "2009",
                    Value = 440
                },
                new GdpValue()
                {
                    Year = "2008",
                    Value = 380
                },
                new GdpValue()
                {
                    Year = "2007",
                    Value = 410
                },
                new GdpValue()
                {
                    Year = "2006",
                    Value = 520
                }
            };

            this.chart.Series[1].ItemsSource = new GdpValue[]
            {
                new GdpValue()
                {
                    Year = "2010",
                    Value = 40
                },
                new GdpValue()
                {
                    Year = "2009",
                    Value = 34
                },
                new GdpValue()
                {
                    Year = "2008",
                    Value = 32
                },
                new GdpValue()
                {
                    Year = "2007",
                    Value = 34
                },
                new GdpValue()
                {
                    Year = "2006",
                    Value = 15
                }
            };

            this.chart.Series[2].ItemsSource = new GdpValue[]
            {
                new GdpValue()
                {
                    Year = "2010",
                    Value = 44
                },
                new GdpValue()
                {
                    Year = "2009",
                    Value = 46
                },
                new GdpValue()
                {
                    Year = "2008",
                    Value = 44
                },
                new GdpValue()
                {
                    Year = "2007",
                    Value = 48
                },
                new GdpValue()
                {
                    Year = "2006",
                    Value = 42
                }
            };

            // Read right after the items are set, so these fields hold the axes from markup. They
            // depend on investment being series 1 and gross being series 2.
            this.investment = this.chart.Series[1];
            this.gross = this.chart.Series[2];
            this.investmentHorizontalAxis = this.investment.HorizontalAxis;
            this.investmentVerticalAxis = this.investment.VerticalAxis;
            this.grossHorizontalAxis = this.gross.HorizontalAxis;
            this.grossVerticalAxis = this.gross.VerticalAxis;
        }

        private void InvestmentUnchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Check box events can be raised while the page is still being built, so this guard
            // skips them until the chart field is set.
            if (this.chart == null)
                return;
            // The axes are cleared only after removal; the saved fields still reference them for
            // InvestmentChecked.
            this.chart.Series.Remove(this.investment);
            this.investment.HorizontalAxis = null;
            this.investment.VerticalAxis = null;
        }

        private void InvestmentChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.chart == null)
                return;
            // The axes are restored before the series goes back into the chart. Insert at index 1
            // puts investment back in its slot after the first series, which is never removed.
            this.investment.HorizontalAxis = this.investmentHorizontalAxis;
            this.investment.VerticalAxis = this.investmentVerticalAxis;
            this.chart.Series.Insert(1, this.investment);
        }

        private void GrossUnchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.chart == null)
                return;
            this.chart.Series.Remove(this.gross);
            this.gross.VerticalAxis = null;
            this.gross.HorizontalAxis = null;
        }

        private void GrossChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.chart == null)
                return;
            // As with investment, the axes are reattached before the series rejoins the chart.
            this.gross.HorizontalAxis = grossHorizontalAxis;
            this.gross.VerticalAxis = grossVerticalAxis;
            // Add appends gross at the end, matching its original last position whether or not
            // investment is currently shown.
            this.chart.Series.Add(this.gross);
        }
    }
}
