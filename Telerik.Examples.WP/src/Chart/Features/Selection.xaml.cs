/*
 * Shows pie chart selection with the same palette list as the Palettes page, and pairs each
 * palette with a matching selection palette.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Charting;

namespace Telerik.Examples.WP.Chart.Features
{
    public partial class Selection : UserControl
    {
        public Selection()
        {
            InitializeComponent();

            this.paletteSelector.ItemsSource = Palettes.GetPalettesSource();
        }

        private void paletteSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cases depend on the order from GetPalettesSource. Any other index, such as -1
            // for no selection, leaves both palettes unchanged.
            switch (this.paletteSelector.SelectedIndex)
            {
                case 0:
                    this.pieChart.Palette = Windows.Controls.ChartPalettes.Contrast;
                    this.pieChart.SelectionPalette = Windows.Controls.ChartPalettes.ContrastSelected;
                    break;
                case 1:
                    this.pieChart.Palette = Windows.Controls.ChartPalettes.Warm;
                    this.pieChart.SelectionPalette = Windows.Controls.ChartPalettes.WarmSelected;
                    break;
            }
        }
    }
}
