// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Chart): data points and enums of the Telerik.Charting
// namespace, and the gesture type of the pan-and-zoom behaviour.
using System.Windows;

namespace Telerik.Charting
{
    public enum AxisLabelFitMode { None, MultiLine, Rotate }

    public abstract class DataPoint
    {
        public object DataItem { get; internal set; }
        public int CollectionIndex { get; internal set; }
        public object Label { get; set; }
    }

    public class CategoricalDataPoint : DataPoint
    {
        public object Category { get; set; }
        public double? Value { get; set; }
    }

    public class OhlcDataPoint : DataPoint
    {
        public object Category { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Close { get; set; }

        public bool IsFalling
        {
            get { return this.Close < this.Open; }
        }

        public bool IsRising
        {
            get { return this.Close > this.Open; }
        }
    }
}

namespace Telerik.Windows.Controls.Gestures
{
    /// <summary>A pinch or drag on the chart: a zoom factor and a pan translation.</summary>
    public class Gesture
    {
        public Gesture(double scale, Vector translation)
        {
            this.Scale = scale;
            this.Translation = translation;
        }

        public double Scale { get; private set; }
        public Vector Translation { get; private set; }
    }
}
