/*
 * Category pairs a name with a solid brush built from RGB byte components.
 */
using System.Windows.Media;

namespace Telerik.Examples.WP.ListPicker
{
    public class Category
    {
        public Category(string name, byte red, byte green, byte blue)
        {
            this.Name = name;
            // Alpha is fixed at 255, so every brush is fully opaque.
            this.Color = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, red, green, blue));
        }

        public Brush Color { get; set; }
        public string Name { get; set; }
    }
}
