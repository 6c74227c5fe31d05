using System.Windows;
using Telerik.Charting;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Chart
{
    /// <summary>Gives Template to the first and the last point of a series, no template to the others.</summary>
    public class FirstOrLastPointTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Template { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            CategoricalDataPoint point = item as CategoricalDataPoint;
            CategoricalSeries series = container as CategoricalSeries;
            if (point == null || series == null)
            {
                return null;
            }

            int index = series.DataPoints.IndexOf(point);
            return index == 0 || index == series.DataPoints.Count - 1 ? this.Template : null;
        }
    }
}
