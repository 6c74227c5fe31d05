/*
 * Renders an element into a 96-DPI premultiplied BGRA bitmap sized to the element's actual width
 * and height.
 */
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows;

namespace Telerik.QSF.WP
{
    internal static class ExportHelper
    {
        internal static Size GetImageSize(FrameworkElement element)
        {
            return new Size(element.ActualWidth, element.ActualHeight);
        }

        internal static BitmapSource GetElementImage(FrameworkElement element)
        {
            BitmapSource bmp = ExportHelper.GetBitmapSource(element);
            return bmp;
        }

        private static BitmapSource GetBitmapSource(FrameworkElement element)
		{
		    Size imageSize = ExportHelper.GetImageSize(element);
            // Actual sizes are truncated to whole pixels. For example, a 100.7 by 50.2 element
            // gives a 100 by 50 bitmap, and an element not yet laid out has zero actual size.
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)imageSize.Width, (int)imageSize.Height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            bitmap.Render(element);

		    return bitmap;
		}
    }
}
