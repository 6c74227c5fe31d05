using System.Windows.Controls.DataVisualization.Charting;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>A remembered marker shape, changed in place.</summary>
    internal class ShapeWrapper
    {
        internal ShapeWrapper(TMarkerType AMarker) { Marker = AMarker; }

        public TMarkerType Marker { get; set; }
    }
}
