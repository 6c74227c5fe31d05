/*
 * Fills a pie chart legend and an area chart from a palette the user picks, and exposes the
 * palette list for other pages. The constructor builds the list, selects its first entry, fills
 * the area chart with random points and colours the legend. After that, each selection change
 * applies the chosen palette to both charts and recolours the legend so that its dots keep
 * matching the pie slices.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Telerik.Windows.Controls;
using Telerik.Charting;
using System.Windows.Media.Imaging;

namespace Telerik.Examples.WP.Chart.Features
{
    public partial class Palettes : UserControl
    {
        private Random random = new Random();

        public Palettes()
        {
            InitializeComponent();
            var source = GetPalettesSource();
            this.paletteSelector.ItemsSource = source;
            this.paletteSelector.SelectedItem = source[0];
            this.FillArea();
            this.SetLegend();
        }

        /// <summary>
        /// Static so that the Selection page can reuse it, which ties that page's index switch to
        /// this order: Contrast at 0, Warm at 1. Each call builds new view models and bitmaps.
        /// </summary>
        public static List<PaletteViewModel> GetPalettesSource()
        {
            List<PaletteViewModel> source = new List<PaletteViewModel>();
            source.Add(new PaletteViewModel() 
            { 
                Name = "Contrast",
                Picture = new BitmapImage(new Uri("Images/Palette_Contrast.png", UriKind.Relative)),
                PopupPicture = new BitmapImage(new Uri("/Chart/Features/Images/Palette_Contrast.png", UriKind.Relative)),
                Palette = ChartPalettes.Contrast
            });
            source.Add(new PaletteViewModel() 
            { 
                Name = "Warm",
                Picture = new BitmapImage(new Uri("Images/Palette_Warm.png", UriKind.Relative)),
                PopupPicture = new BitmapImage(new Uri("/Chart/Features/Images/Palette_Warm.png", UriKind.Relative)),
                Palette = ChartPalettes.Warm
            });
            return source;
        }

       /// <summary>
       /// Casts the current selection to a PaletteViewModel, so it needs the selector to hold an
       /// item when it is read.
       /// </summary>
       private ChartPalette SelectedPalette
       {
           get
           {
               return (this.paletteSelector.SelectedItem as PaletteViewModel).Palette;
           }
       }

       /// <summary>
       /// Walks the legend's children in order and paints the i-th one with the palette entry for
       /// index i of the first pie series. Each child must be a StackPanel whose first child is an
       /// Ellipse, and the palette must return an entry for every index.
       /// </summary>
       private void SetLegend()
       {
           int count = 0;
           ChartPalette selectedPalette = SelectedPalette;
           ChartSeries pieSeries = this.pieChart.Series[0];
           foreach (StackPanel currentChild in Legend.Children)
           {
               Ellipse ellipse = currentChild.Children[0] as Ellipse;
               // For example, the third legend row asks for index 2, the same index that the
               // palette gives the pie chart's third slice.
               PaletteEntry? entry = selectedPalette.GetEntry(pieSeries, count);
               ellipse.Fill = entry.Value.Fill;      
               count++;
           }
       }

        /// <summary>
        /// Gives every area series four points, one for each quarter label, with random values from
        /// 10 to 29 because the upper bound of Random.Next is exclusive.
        /// </summary>
        private void FillArea()
        {
            string[] arr = new string[4] { "Q1 2010", "Q2 2010", "Q3 2010", "Q4 2010" };
            foreach (AreaSeries series in this.areaChart.Series)
            {
                for (int i = 0; i < 4; i++)
                {
                    CategoricalDataPoint value = new CategoricalDataPoint();
                    value.Value = random.Next(10, 30);
                    value.Category = arr[i];
                    series.DataPoints.Add(value);
                }
            }
        }

        /// <summary>
        /// Both charts take the same palette, and the legend is rebuilt afterwards so that its
        /// colours follow the pie chart's new palette.
        /// </summary>
        private void paletteSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var SelectedPalette = this.paletteSelector.SelectedItem as PaletteViewModel;
          
            this.pieChart.Palette = SelectedPalette.Palette;
            this.areaChart.Palette = SelectedPalette.Palette;

            SetLegend();
        
        }
    }
}
