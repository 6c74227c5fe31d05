// Stand-in for the Stimulsoft reporting library: menu icon of a service; a 16x16 placeholder page icon.
using System.Windows;
using System.Windows.Media;
using Stimulsoft.Report.Export;

namespace Stimulsoft.Report.Wpf
{
    public static class StiImageHelper
    {
        public static ImageSource GetImageFromBitmapService(StiExportService service)
        {
            var page = new GeometryDrawing(Brushes.White, new Pen(Brushes.Gray, 1), new RectangleGeometry(new Rect(3.5, 1.5, 9, 13)));
            var image = new DrawingImage(new DrawingGroup { Children = { new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(new Rect(0, 0, 16, 16))), page } });
            image.Freeze();
            return image;
        }
    }
}
