/*
 * A bordered label for one hierarchy or measure in a pivot area, built in code: a filter icon
 * followed by the item's name, with the item's description as tooltip. ChangeFiltered shows the
 * icon only for a filtered hierarchy or a measure with a filter. The constructor calls it once, so
 * a later filter change needs another call. A left-button drag is handed to the grid's StartDrag,
 * which is told the area the panel was made for.
 */
using System;
using System.Windows;
using SydeMex.CyriTia.WPF.Common;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A hierarchy or measure shown in a pivot area: its name and a filter mark; dragged to move it to another area.</summary>
    public class PivotPanel : ContentControl, IDraggableObject
    {
        private readonly TOLAPGridGeneric fGrid;
        private readonly Image imFilter;

        public PivotPanel(TOLAPGridGeneric grid, IDescriptionable item, TLayoutArea area)
        {
            fGrid = grid;
            Item = item;
            LayoutArea = area;
            // The icon is loaded from this assembly's resources by a relative pack path.
            imFilter = new Image { Width = 16, Height = 16, Source = new BitmapImage(new Uri("/SydeMex.CyriTia.WPF;component/images/filtr_sel.png", UriKind.Relative)) };
            var sp = new StackPanel { Orientation = Orientation.Horizontal };
            sp.Children.Add(imFilter);
            sp.Children.Add(new TextBlock { Text = item.DisplayName, Margin = new Thickness(2, 0, 2, 0) });
            Content = new Border { Child = sp, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Margin = new Thickness(1), Background = Brushes.WhiteSmoke };
            ToolTip = item.Description;
            ChangeFiltered();
        }

        public IDescriptionable Item { get; private set; }
        public TLayoutArea LayoutArea { get; private set; }

        /// <summary>Shows the filter mark when the hierarchy or measure is filtered.</summary>
        public void ChangeFiltered()
        {
            // For any other kind of item neither test holds, so the icon stays hidden.
            bool filtered = Item is THierarchy ? ((THierarchy)Item).Filtered : Item is TMeasure && ((TMeasure)Item).Filter != null;
            imFilter.SetVisible(filtered);
        }

        TLayoutArea IDraggableObject.Area { get { return LayoutArea; } }

        UIElement IDraggableObject.CloneForDrag()
        {
            return new TextBlock { Text = Item.DisplayName, Background = Brushes.White };
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // No drag starts without a grid; the event is marked handled only when the grid
            // started the drag.
            if (e.LeftButton == MouseButtonState.Pressed && fGrid != null && fGrid.StartDrag(this, e)) e.Handled = true;
        }
    }
}
