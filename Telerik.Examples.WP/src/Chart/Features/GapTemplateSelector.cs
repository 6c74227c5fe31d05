/*
 * Chooses GapTemplate for a categorical point that sits next to an item with no Percent, so points
 * bordering missing values are marked, and returns null for all others. The container must be a
 * ChartSeries whose ItemsSource holds GdpData items.
 */
using System;
using Telerik.Charting;
using Telerik.Windows.Controls;
using System.Windows;
namespace Telerik.Examples.WP.Chart.Features
{    
    public class GapTemplateSelector : DataTemplateSelector
    {
        private DataTemplate gapTemplate;
        public DataTemplate GapTemplate
        {
            get { return this.gapTemplate; }
            set { this.gapTemplate = value; }
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            //we need the index of the DataPoint
            int index = ((CategoricalDataPoint)item).CollectionIndex;
            ChartSeries series = (ChartSeries)container;
 
            //if the point is first or last, we don't need further processing
            if (index == 0 || index == series.ItemsSource.Count() - 1)
            {
                return null;

            }

            // Excluding the first and last indexes keeps both neighbour lookups in range, e.g.
            // index 3 checks items 2 and 4.
            GdpData dataPoint = (GdpData)series.ItemsSource.ElementAt(index - 1);

            if (dataPoint.Percent == null)
            {
                return this.GapTemplate;
            }
            
            dataPoint = (GdpData)series.ItemsSource.ElementAt(index + 1);
            if (dataPoint.Percent == null)
            {
                return this.GapTemplate;
            }
            
            //in other cases - no gap
            return null;
        }
    }
}
