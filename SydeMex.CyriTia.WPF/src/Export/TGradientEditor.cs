using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters;
using System.Security.Permissions;

using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

using SydeMex.CyriTia.WPF.Export;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// The editor that TMarker keeps a reference to, so it can check the end stops before moving a
    /// marker.
    /// </summary>
    internal class TGradientEditor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TGradientEditor()
        {
        }

        /// <summary>The markers the editor shows.</summary>
        internal readonly System.Collections.Generic.List<TMarker> Markers = new System.Collections.Generic.List<TMarker>();

        /// <summary>How many markers stand at the given position (0 and 1 are the ends).</summary>
        internal int GetCountMarkerWithPos(float position)
        {
            return Markers.FindAll(m => m.Position == position).Count;
        }
    }
}
