// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Chart): scatter and radar series and the polar axes,
// for chart pages declared in XAML. Scatter series turn their items into X/Y data points through their bindings.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Telerik.Charting;

namespace Telerik.Charting
{
    public class ScatterDataPoint : DataPoint
    {
        public double XValue { get; set; }
        public double YValue { get; set; }
    }
}

namespace Telerik.Windows.Controls
{
    public class ScatterPointSeries : CartesianSeries
    {
        public ScatterPointSeries()
        {
            this.DataPoints = new ObservableCollection<ScatterDataPoint>();
        }

        public ObservableCollection<ScatterDataPoint> DataPoints { get; private set; }
        public DataPointBinding XValueBinding { get; set; }
        public DataPointBinding YValueBinding { get; set; }

        protected override void BuildDataPoints()
        {
            this.DataPoints.Clear();
            int index = 0;
            foreach (object item in this.ItemsSource ?? new object[0])
            {
                this.DataPoints.Add(new ScatterDataPoint
                {
                    XValue = Convert.ToDouble(Read(this.XValueBinding, item), CultureInfo.InvariantCulture),
                    YValue = Convert.ToDouble(Read(this.YValueBinding, item), CultureInfo.InvariantCulture),
                    DataItem = item,
                    CollectionIndex = index++
                });
            }
        }
    }

    public class ScatterLineSeries : ScatterPointSeries
    {
    }

    public class ScatterAreaSeries : ScatterLineSeries
    {
    }

    public class RadarLineSeries : CategoricalSeries
    {
    }

    public class RadarAreaSeries : RadarLineSeries
    {
    }

    public class PolarAxis : Axis
    {
    }

    public class CategoricalRadialAxis : Axis
    {
    }

    public class NumericRadialAxis : Axis
    {
    }
}
