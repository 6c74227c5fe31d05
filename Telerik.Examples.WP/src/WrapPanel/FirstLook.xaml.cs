/*
 * Fills a wrap panel with removable items whose rectangles alternate between teal and blue, each
 * colour's width bound to the Value of its own source control. Five items are added at load, an
 * add button appends one up to fifty, each item's close button removes it, and another button
 * swaps the panel between vertical and horizontal flow. The constructor must create the brushes
 * and bindings before filling the panel, since every item takes them from fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Telerik.Examples.WP.WrapPanel
{
    public partial class FirstLook : UserControl
    {
        private Binding tealBinding;
        private Binding blueBinding;
        private Brush tealBrush;
        private Brush blueBrush;
        /// <summary>
        /// Items are created when the page loads; the add button stops once the panel holds
        /// maxItemCount children.
        /// </summary>
        private readonly int initialItemsCount = 5;
        private readonly int maxItemCount = 50;

        public FirstLook()
        {
            this.InitializeComponent();

            this.CreateBrushes();
            this.CreateBindings();
            this.FillPanel();
        }

        private void CreateBrushes()
        {
            this.tealBrush = new SolidColorBrush(Color.FromArgb(255, 0, 190, 190));
            // Unlike teal, the blue brush comes from the page resources; if that entry is not a
            // Brush, blue rectangles get a null fill.
            this.blueBrush = this.Resources["BlueBrush"] as Brush;
        }

        private void CreateBindings()
        {
            // One path and one Binding per colour are shared by every rectangle of that colour, so
            // a change to a source's Value resizes all of them at once.
            PropertyPath path = new PropertyPath("Value");

            this.tealBinding = new Binding();
            this.tealBinding.Source = this.tealWidth;
            this.tealBinding.Path = path;

            this.blueBinding = new Binding();
            this.blueBinding.Source = this.blueWidth;
            this.blueBinding.Path = path;
        }

        private void SetItemBindingAndFill(int itemNumber, Grid item)
        {
            // The rectangle is read back from Tag, where CreateItem stores it.
            Rectangle rect = item.Tag as Rectangle;
            // Even numbers get teal and odd ones blue, so the first five items run teal, blue,
            // teal, blue, teal.
            if (itemNumber % 2 == 0)
            {
                rect.SetBinding(Rectangle.WidthProperty, this.tealBinding);
                rect.Fill = this.tealBrush;
            }
            else
            {
                rect.SetBinding(Rectangle.WidthProperty, this.blueBinding);
                rect.Fill = this.blueBrush;
            }
        }

        private void FillPanel()
        {
            for (int i = 0; i < this.initialItemsCount; i++)
            {
                Grid item    = this.CreateItem();
                this.SetItemBindingAndFill(i, item);
                this.panel.Children.Add(item);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.panel.Children.Count >= this.maxItemCount)
                return;

            Grid item = this.CreateItem();
            // The colour follows the current child count, not a running counter: with five items
            // the new one is number 5 and blue, but after a removal the count drops and two
            // neighbours can share a colour.
            this.SetItemBindingAndFill(this.panel.Children.Count, item);
            this.panel.Children.Add(item);
        }

        /// this method creates a Grid instance. 
        /// the grid will represent a panel item. 
        /// inside the grid there will be two controls - a rectangle and a button.
        /// the rectangle will be the visual representation of the item.
        /// the button's purpose is to remove the item from the RadWrapPanel instance.
        /// the remove logic is written in an anonymous delegate.
        /// after instantiating the grid and the rectangle, there is a reference saved in the Tag property of the grid
        /// hence, setting bindings and the fill of the rectangle is easier.
        private Grid CreateItem()
        {
            Grid result = new Grid();
            result.HorizontalAlignment = HorizontalAlignment.Left;
            result.VerticalAlignment = VerticalAlignment.Top;

            #region rectangle
            Rectangle rect = new Rectangle();
            rect.Style = this.Resources["RectangleStyle"] as Style;

            #endregion rectangle

            #region close button
            Button close = new Button();
            close.Template = this.Resources["CloseButtonTemplate"] as ControlTemplate;
            close.Width = 37;
            close.Height = 36;
            close.Click += delegate(object s, RoutedEventArgs args)
            {
                // The handler captures this item's grid, so each close button removes only its own
                // item.
                this.panel.Children.Remove(result);
            };
            #endregion close button

            result.Children.Add(rect);
            result.Children.Add(close);

            close.HorizontalAlignment = HorizontalAlignment.Right;
            close.VerticalAlignment = VerticalAlignment.Top;
            close.Margin = new Thickness(11);

            result.Tag = rect;

            return result;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Each switch enables scrolling along the new orientation's axis and disables the
            // other axis.
            if (this.panel.Orientation == System.Windows.Controls.Orientation.Vertical)
            {
                this.scroller.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                this.scroller.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                this.panel.Orientation = System.Windows.Controls.Orientation.Horizontal;
            }
            else if (this.panel.Orientation == System.Windows.Controls.Orientation.Horizontal)
            {
                this.scroller.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                this.scroller.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                this.panel.Orientation = System.Windows.Controls.Orientation.Vertical;
            }
        }
    }
}
