using System.Windows;
using SydeMex.CyriTia.WPF.Common;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A node of the cube structure tree; hierarchies and measures are dragged from it onto the grid's areas.</summary>
    public class RadarTreeViewItem : TreeViewItem, IDraggableObject
    {
        /// <summary>The hierarchy, measure, dimension or folder the node shows.</summary>
        public IDescriptionable Item { get; internal set; }

        TLayoutArea IDraggableObject.Area { get { return TLayoutArea.laTree; } }

        UIElement IDraggableObject.CloneForDrag()
        {
            return new Border { Background = System.Windows.Media.Brushes.White, BorderBrush = System.Windows.Media.Brushes.Gray,
                BorderThickness = new Thickness(1), Child = new TextBlock { Text = Item.DisplayName, Margin = new Thickness(2) } };
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton != MouseButtonState.Pressed || !IsMouseDirectlyOver && !IsSelected) return;
            if (!(Item is THierarchy || Item is TMeasure)) return;
            var tree = this.WalkToParent().OfType<CubeStructureTree>().FirstOrDefault();
            if (tree != null && tree.Grid != null && tree.Grid.StartDrag(this, e)) e.Handled = true;
        }
    }
}
