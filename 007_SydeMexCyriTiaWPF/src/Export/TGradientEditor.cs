using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters;
using System.Security.Permissions;

using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

using SydeMex.CyriTia.WPF.Export;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Grid;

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
    }
}
