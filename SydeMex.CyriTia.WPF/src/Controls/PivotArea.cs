/*
 * An items control for one pivot area that holds a PivotPanel for each item the grid's layout puts
 * on that area. Init rebuilds these panels and runs each time the Grid property changes. As a drop
 * target it accepts measures on the values area and hierarchies on the other areas, and hands
 * accepted drops to the grid's pivoting methods.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SydeMex.CyriTia.WPF.Common;
using System.Windows.Controls;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A pivot area of the grid (rows, columns, pages or values): one PivotPanel per hierarchy or measure on it; takes dropped items.</summary>
    public class PivotArea : ItemsControl, IDragDropReceiver
    {
        /// <summary>
        /// Setting Grid rebuilds the panels at once through Init.
        /// </summary>
        public static readonly DependencyProperty GridProperty = DependencyProperty.Register("Grid", typeof(TOLAPGridGeneric), typeof(PivotArea),
            new FrameworkPropertyMetadata((d, e) => ((PivotArea)d).Init()));
        public static readonly DependencyProperty AreaProperty = DependencyProperty.Register("Area", typeof(TLayoutArea), typeof(PivotArea),
            new FrameworkPropertyMetadata(TLayoutArea.laRow));

        public TOLAPGridGeneric Grid { get { return (TOLAPGridGeneric)GetValue(GridProperty); } set { SetValue(GridProperty, value); } }
        public TLayoutArea Area { get { return (TLayoutArea)GetValue(AreaProperty); } set { SetValue(AreaProperty, value); } }

        private IEnumerable<IDescriptionable> Content()
        {
            // An inactive grid, or one without measures, gives an empty area.
            if (Grid == null || Grid.Measures == null || !Grid.Active) return Enumerable.Empty<IDescriptionable>();
            // The values area lists only visible measures, in the grid's measure order.
            if (Area == TLayoutArea.laValues) return Grid.Measures.Where(m => m.Visible).Cast<IDescriptionable>();
            var axis = Grid.AxesLayout.AxisOf(Area);
            return axis == null ? Enumerable.Empty<IDescriptionable>() : axis.Cast<IDescriptionable>();
        }

        /// <summary>Rebuilds the panels from the grid's layout.</summary>
        public void Init()
        {
            Items.Clear();
            foreach (var item in Content().ToList())
                Items.Add(new PivotPanel(Grid, item, Area));
        }

        Rect IDragDropReceiver.AllowDrop(IDraggableObject draggedControl)
        {
            bool fits = Area == TLayoutArea.laValues ? draggedControl.Item is TMeasure : draggedControl.Item is THierarchy;
            // An empty Rect refuses the drop: for an item of the wrong kind, a hidden area, or a
            // drag that started on this same area.
            if (!fits || !IsVisible || draggedControl.Area == Area) return Rect.Empty;
            // The drop rectangle is the area's position relative to the grid, with its rendered
            // size.
            return new Rect(this.GetCoord(Grid), this.GetActualSize());
        }

        void IDragDropReceiver.Drop(IDraggableObject draggedControl)
        {
            // Measures move with PivotingP, which also gets the area they came from; hierarchies
            // go to PivotingLast with only the target area.
            if (draggedControl.Item is TMeasure)
                Grid.PivotingP((TMeasure)draggedControl.Item, Area, null, draggedControl.Area);
            else if (draggedControl.Item is THierarchy)
                Grid.PivotingLast((THierarchy)draggedControl.Item, Area);
        }
    }
}
