/*
 * Chooses a label template for an OHLC data point, using one template for falling points and
 * another for all the rest.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Examples.WP;

namespace Telerik.Examples.WP.Chart.Features
{
    public class SeriesLabelTemplateSelector : Telerik.Windows.Controls.DataTemplateSelector
    {
        #region Public properties

        public DataTemplate FallingTemplate { get; set; }

        public DataTemplate RisingTemplate { get; set; }

        #endregion

        #region Base implementation

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The item is expected to be an OhlcDataPoint.
            Telerik.Charting.OhlcDataPoint dataPoint = item as Telerik.Charting.OhlcDataPoint;
            if (dataPoint.IsFalling)
            {
                return this.FallingTemplate;
            }

            // Points that are not falling get the rising template.
            return this.RisingTemplate;
        }

        #endregion
    }
}
