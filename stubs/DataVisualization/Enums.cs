// Stand-in for the charting library's enums used by SydeMex.CyriTia.WPF.Chart.
namespace System.Windows.Controls.DataVisualization.Charting
{
    public enum AxisOrientation { X, Y }

    /// <summary>Kind of axis a chart asks its axis factory for.</summary>
    public enum AxisType { Axis, Categorical, Category }

    /// <summary>Marker shapes of scatter points; callers cycle through the 11 values 0..10.</summary>
    public enum TMarkerType { Ellipse, Rectangle, Diamond, Triangle, TriangleDown, TriangleLeft, TriangleRight, Cross, Plus, Star, Hexagon }
}
