// Stand-in for the Visifire chart library (Visifire.Charts): a series as a WPF HeaderedItemsControl
// headed by its legend text, listing its data points in the series colour.
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;

namespace Visifire.Charts
{
    public partial class DataSeries : HeaderedItemsControl
    {
        public DataSeries()
        {
            ItemsSource = DataPoints;
        }

        public ObservableCollection<DataPoint> DataPoints { get; } = new ObservableCollection<DataPoint>();

        public RenderAs RenderAs { get; set; }

        public ChartValueTypes XValueType { get; set; }

        public Brush Color
        {
            get { return Foreground; }
            set { Foreground = value; }
        }

        public string LegendText
        {
            get { return Header as string; }
            set { Header = value; }
        }

        // A Visifire tool tip template such as "#AxisXLabel, #YValue", kept as given.
        public string ToolTipText { get; set; }
    }
}
