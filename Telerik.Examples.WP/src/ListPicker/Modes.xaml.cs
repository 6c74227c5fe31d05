/*
 * Fills two list pickers with the same six colors, each wrapped in a ColorItem that pairs a color
 * value with its display name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using System.Windows.Media;

namespace Telerik.Examples.WP.ListPicker
{
    public partial class Modes : UserControl
    {
        public Modes()
        {
            // Must run before the pickers are used, because it creates the listPicker1 and
            // listPicker2 fields from the markup.
            InitializeComponent();
            this.listPicker1.ItemsSource = new ColorItem[]
            {
                new ColorItem(Colors.Blue, "blue"),
                new ColorItem(Colors.Red, "red"),
                new ColorItem(Colors.Green, "green"),
                new ColorItem(Colors.Orange, "orange"),
                new ColorItem(Colors.Purple, "purple"),
                new ColorItem(Colors.Magenta, "magenta"),
            };

            // Gets its own array and ColorItem instances, so changing an item here leaves
            // listPicker1's items as they were.
            this.listPicker2.ItemsSource = new ColorItem[]
            {
                new ColorItem(Colors.Blue, "blue"),
                new ColorItem(Colors.Red, "red"),
                new ColorItem(Colors.Green, "green"),
                new ColorItem(Colors.Orange, "orange"),
                new ColorItem(Colors.Purple, "purple"),
                new ColorItem(Colors.Magenta, "magenta"),
            };
        }
    }

    public class ColorItem
    {
        /// <summary>
        /// Stores both arguments as given, with no checks.
        /// </summary>
        public ColorItem(Color color, string name)
        {
            this.Color = color;
            this.ColorName = name;
        }

        public Color Color { get; set; }

        public string ColorName { get; set; }
    }
}
