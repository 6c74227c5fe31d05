/*
 * Code-behind for a financial chart page that feeds the first series seven OHLC points and lets
 * two check boxes change its labels. FillData runs once from the constructor after
 * InitializeComponent, because it reaches the series declared in markup. One handler turns the
 * labels on or off. The other switches the first two label definitions between a shared base style
 * and separate high and low template selectors taken from the page resources.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Telerik.Charting;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Chart.Features
{
    public partial class Labels : UserControl
    {
        public Labels()
        {
            InitializeComponent();
            this.FillData();
        }

        private void FillData()
        {
            var list = FinancialDataModel.DailyData;
            // The capacity of 16 is only a size hint; the loop below adds seven items.
            var ohlcCollection = new List<OhlcModel>(16);
            // Copies entries 0 through 6 of DailyData, so that list must hold at least seven items
            // or the indexing throws.
            for (int i = 0; i < 7; i++)
            {
                var item = list[i];
                ohlcCollection.Add(new OhlcModel(item, 0d));
            }

            this.financialChart.Series[0].ItemsSource = ohlcCollection;
        }

        private void OnShowLabelsClick(object sender, RoutedEventArgs e)
        {
            // A null IsChecked counts as false, so the labels are hidden.
            this.financialChart.Series[0].ShowLabels = (sender as CheckBox).IsChecked.GetValueOrDefault();
        }

        private void OnCustomAppearanceClick(object sender, RoutedEventArgs e)
        {
            bool useCustomAppearance = (sender as CheckBox).IsChecked.GetValueOrDefault();

            // Definitions 0 and 1 are used as the high and low labels, so the series needs at
            // least two. Each branch sets the selector and the style as an opposite pair, so only
            // one of them is set on a label at a time.
            if (useCustomAppearance == false)
            {
                var highLabel = this.financialChart.Series[0].LabelDefinitions[0];
                highLabel.TemplateSelector = null;
                highLabel.DefaultVisualStyle = this.Resources["baseLabelStyle"] as Style;
                // The edited definition is assigned back into the same slot through the
                // collection's indexer.
                this.financialChart.Series[0].LabelDefinitions[0] = highLabel;

                var lowLabel = this.financialChart.Series[0].LabelDefinitions[1];
                lowLabel.TemplateSelector = null;
                lowLabel.DefaultVisualStyle = this.Resources["baseLabelStyle"] as Style;
                this.financialChart.Series[0].LabelDefinitions[1] = lowLabel;
            }
            else
            {
                var highLabel = this.financialChart.Series[0].LabelDefinitions[0];
                // An as-cast yields null if the resource is missing or of another type, which
                // would leave the label with neither a selector nor a style.
                highLabel.TemplateSelector = this.Resources["highTemplateSelector"] as SeriesLabelTemplateSelector;
                highLabel.DefaultVisualStyle = null;
                this.financialChart.Series[0].LabelDefinitions[0] = highLabel;

                var lowLabel = this.financialChart.Series[0].LabelDefinitions[1];
                lowLabel.TemplateSelector = this.Resources["lowTemplateSelector"] as SeriesLabelTemplateSelector;
                lowLabel.DefaultVisualStyle = null;
                this.financialChart.Series[0].LabelDefinitions[1] = lowLabel;
            }
        }
    }
}
