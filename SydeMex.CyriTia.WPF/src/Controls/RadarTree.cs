using System.Windows.Controls;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>The cube structure tree; its items are RadarTreeViewItem nodes of StructureTreeItem headers.</summary>
    public class RadarTree : TreeView
    {
    }
}
