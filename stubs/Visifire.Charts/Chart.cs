// Stand-in for the Visifire chart library (Visifire.Charts): a WPF ItemsControl that holds and
// lists the data series it is given; the chart renderer is not rebuilt.
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Visifire.Charts
{
    public partial class Chart : ItemsControl
    {
        public Chart()
        {
            ItemsSource = Series;
        }

        public ObservableCollection<DataSeries> Series { get; } = new ObservableCollection<DataSeries>();
    }
}
