/*
 * A chart marker control. Setting MarkerType replaces Data with the geometry that
 * ScatterDataPoint.GetGeometry returns. Data is a dependency property, so bindings see the new
 * shape.
 */
using System.Windows;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;

namespace SydeMex.CyriTia.WPF.Chart
{
    public class ShapedMarker : TCSSItem
    {
        private TMarkerType fMarkerType;
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data",
           typeof(Geometry), typeof(ShapedMarker));

        public ShapedMarker()
        {
            DefaultStyleKey = typeof(ShapedMarker);
        }

        public Geometry Data
        {
            get { return (Geometry)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public TMarkerType MarkerType
        {
            get
            {
                return fMarkerType;
            }
            set
            {
                fMarkerType = value;
                // Data can also be set on its own, and that does not update MarkerType.
                Data = ScatterDataPoint.GetGeometry(fMarkerType);
            }
        }
    }
}
