using System.Collections.Specialized;
using System.Windows;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>
    /// A pivot area of the chart: rows and details hold hierarchies as in the grid; the color,
    /// size and shape areas hold the one hierarchy or measure marking the points, and take either.
    /// </summary>
    public class ChartPivotArea : PivotArea, IDragDropReceiver
    {
        private bool IsModificator
        {
            get { return Area == TLayoutArea.laColor || Area == TLayoutArea.laSize || Area == TLayoutArea.laShape; }
        }

        private IDescriptionable ModificatorItem
        {
            get
            {
                if (Grid == null) return null;
                switch (Area)
                {
                    case TLayoutArea.laColor: return Grid.AxesLayout.fColorAxisItem;
                    case TLayoutArea.laSize: return Grid.AxesLayout.fSizeAxisItem;
                    case TLayoutArea.laShape: return Grid.AxesLayout.fShapeAxisItem;
                    default: return null;
                }
            }
        }

        /// <summary>After the base empties a color, size or shape area, it gets the panel of its item back.</summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (e.Action == NotifyCollectionChangedAction.Reset && IsModificator && Items.Count == 0 && ModificatorItem != null)
                Items.Add(new PivotPanel(Grid, ModificatorItem, Area));
        }

        Rect IDragDropReceiver.AllowDrop(IDraggableObject draggedControl)
        {
            bool fits = IsModificator ? draggedControl.Item is TMeasure || draggedControl.Item is THierarchy : draggedControl.Item is THierarchy;
            if (!fits || !IsVisible || draggedControl.Area == Area) return Rect.Empty;
            return new Rect(this.GetCoord(Grid), this.GetActualSize());
        }

        void IDragDropReceiver.Drop(IDraggableObject draggedControl)
        {
            if (draggedControl.Item is TMeasure)
                Grid.PivotingP((TMeasure)draggedControl.Item, Area, null, draggedControl.Area);
            else if (draggedControl.Item is THierarchy)
                Grid.PivotingLast((THierarchy)draggedControl.Item, Area);
        }
    }
}
