/*
 * A data cell that swaps its content for a TextBox on a double click and restores the old content
 * when editing ends. The grid's editedCell field holds the one cell in edit, so no second editor
 * opens while it is set. CancelEdit has to clear that field before another cell can be edited.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A data cell: shows the value (or a KPI image in imKPI); a double click edits it and Enter writes the value back.</summary>
    public class GridCell : SelectableCell
    {
        static GridCell()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GridCell), new FrameworkPropertyMetadata(typeof(GridCell)));
        }

        internal Image imKPI;
        private object fShownContent;

        internal GridCell(TOLAPGridGeneric grid, ICell cell)
            : base(grid, cell)
        {
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            imKPI = (Image)GetTemplateChild("imKPI");
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // No editor opens while a cursor is set on the cell, while any cell is in edit, or for
            // a cell that is not a value cell.
            if (Cursor != null || Grid.iGrid.editedCell != null || !(OLAPCell is IDataCell)) return;
            var tb = new TextBox { Text = OLAPCell.Value ?? "" };
            tb.KeyDown += (s, a) =>
            {
                if (a.Key != Key.Enter) return;
                string v = tb.Text;
                // Restores the content and clears editedCell before the write-back, so the grid is
                // out of edit mode when Writeback runs.
                CancelEdit();
                Grid.Writeback(OLAPCell, v);
            };
            fShownContent = Content;
            Content = tb;
            Grid.iGrid.editedCell = this;
            tb.Focus();
            tb.SelectAll();
        }

        /// <summary>Leaves the editor and shows the value again.</summary>
        internal void CancelEdit()
        {
            // Nothing happens unless this cell is the one in edit, so calling it on another cell
            // changes nothing.
            if (Grid.iGrid.editedCell != this) return;
            Content = fShownContent;
            Grid.iGrid.editedCell = null;
        }
    }
}
