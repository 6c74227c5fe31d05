/*
 * A corner caption cell for an axis level that can be dragged through the grid's StartDrag. As an
 * IDraggableObject it offers the level's hierarchy as the dragged item and reports which axis that
 * hierarchy is on, so drop targets can tell where the drag started.
 */
using System.Windows;
using SydeMex.CyriTia.WPF.Common;
using System.Windows.Controls;
using System.Windows.Input;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A level caption in the grid's corner; dragging it moves the level's hierarchy to another area (or off the grid).</summary>
    public class LevelCell : Cell, IDraggableObject
    {
        static LevelCell()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LevelCell), new FrameworkPropertyMetadata(typeof(LevelCell)));
        }

        internal LevelCell(TOLAPGridGeneric grid, ICell cell)
            : base(grid, cell)
        {
        }

        private TLevel Level { get { var lc = OLAPCell as ILevelCell; return lc != null ? lc.Level : null; } }

        public IDescriptionable Item { get { return Level != null ? Level.Hierarchy : null; } }

        public TLayoutArea Area
        {
            get
            {
                var h = Level != null ? Level.Hierarchy : null;
                if (h == null) return TLayoutArea.laNone;
                // The row axis is checked first; a hierarchy on neither axis reports laNone, and
                // so does a cell without a level.
                return Grid.AxesLayout.RowAxis.Contains(h) ? TLayoutArea.laRow : Grid.AxesLayout.ColumnAxis.Contains(h) ? TLayoutArea.laColumn : TLayoutArea.laNone;
            }
        }

        public UIElement CloneForDrag()
        {
            return new TextBlock { Text = Item.DisplayName, Background = System.Windows.Media.Brushes.White };
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // A drag starts only with the left button down, no cursor set on the cell, and a
            // hierarchy to carry; Handled is set only when the grid took the drag.
            if (Cursor == null && e.LeftButton == MouseButtonState.Pressed && Item != null && Grid.StartDrag(this, e)) e.Handled = true;
        }
    }
}
