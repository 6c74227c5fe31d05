using System.Windows.Controls;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>The header of a cube structure tree node: the item it shows and its kind; it puts its node under the parent node or the root tree.</summary>
    public class StructureTreeItem
    {
        public enum TNodeType { Dimension, Folder, Measure, CalculatedMeasure, KPI, MultilevelHierarchy, FlatHierarchy, ParentChildHierarchy, NamedSet }

        public StructureTreeItem(IDescriptionable item, TNodeType nodeType, StructureTreeItem parent)
            : this(item, nodeType, parent, null)
        {
        }

        public StructureTreeItem(IDescriptionable item, TNodeType nodeType, StructureTreeItem parent, ItemsControl root)
        {
            Item = item;
            NodeType = nodeType;
            Node = new RadarTreeViewItem { Item = item, Header = this };
            if (parent != null) parent.Node.Items.Add(Node);
            else if (root != null) root.Items.Add(Node);
        }

        public IDescriptionable Item { get; private set; }
        public TNodeType NodeType { get; private set; }
        public RadarTreeViewItem Node { get; private set; }
        public string DisplayName { get { return Item.DisplayName; } }

        /// <summary>The node's text (also the key that keeps its expanded state across rebuilds).</summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
