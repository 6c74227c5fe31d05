/*
 * Assigns marker types to names in the grid's state shapes dictionary, with null or empty names
 * sharing one key.
 */
using System;
using System.Windows.Controls.DataVisualization.Charting;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Chart
{
    internal class ShapeManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TMarkerType GetMarkerType(String s, InternalGridChart iGrid)
        {
            if (String.IsNullOrEmpty(s)) s = "__EMPTYNAME_MANAGER";
            ShapeWrapper sw;
            if (iGrid.States.shapes.TryGetValue(s, out sw))
            {
                return sw.Marker;
            }

            // New names cycle by entry count: count 0 gives marker value 0, and count 11 wraps
            // back to 0.
            int v = iGrid.States.shapes.Count % 11;
            TMarkerType tm = (TMarkerType)(v);
            iGrid.States.shapes.Add(s, new ShapeWrapper(tm));
            return tm;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangeShape(String s, TMarkerType c, InternalGridChart iGrid)
        {
            if (String.IsNullOrEmpty(s)) s = "__EMPTYNAME_MANAGER";
            ShapeWrapper sw;
            // Only an existing entry is changed; a name with no entry stays absent until
            // GetMarkerType adds it.
            if (iGrid.States.shapes.TryGetValue(s, out sw))
            {
                sw.Marker = c;
            }
        }
    }
}
