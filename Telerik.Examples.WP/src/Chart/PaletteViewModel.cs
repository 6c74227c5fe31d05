using System.Windows.Media;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Chart
{
    /// <summary>A chart palette offered in the palette picker, with its pictures.</summary>
    public class PaletteViewModel
    {
        public string Name { get; set; }
        public ChartPalette Palette { get; set; }
        public ImageSource Picture { get; set; }
        public ImageSource PopupPicture { get; set; }
    }
}
