/*
 * Renders a WPF element into an encoded image: SetJpgImage works out the element's size, draws it
 * over white into a bitmap and encodes it in the chosen format. GetJpgImage collects that output
 * as bytes, and UIElementToJpegFile writes those bytes to a file through BytyArrayToJpeg at scale
 * 1 and quality 100.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Export
{
  static class UIelement2Jpg
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte[] GetJpgImage(this UIElement source, double scale, int quality, ExportFormat ef)
    {
      // If SetJpgImage writes nothing because the size comes out as zero, the result is an empty
      // array, not null.
      byte[] tmp = null;
      using (MemoryStream ms = new MemoryStream())
      {
        SetJpgImage(source, ms, scale, quality, ef);
        tmp = ms.ToArray();
      }
      return tmp;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetJpgImage(this UIElement source, System.IO.Stream AStream, double scale, int quality, ExportFormat ef)
    {
      // Size is taken from DesiredSize, falling back to the explicit Height or Width of a
      // FrameworkElement when it is 0; NaN (an unset Width or Height) counts as 0, and RenderSize
      // wins when larger. Example: DesiredSize 0, Width NaN and RenderSize.Width 200 give 200.
      double actualHeight = source.DesiredSize.Height;
      double actualWidth = source.DesiredSize.Width;

      if (actualHeight == 0 && source is FrameworkElement)
        actualHeight = ((FrameworkElement)source).Height;

      if (actualWidth == 0 && source is FrameworkElement)
        actualWidth = ((FrameworkElement)source).Width;

      actualWidth = Math.Max(double.IsNaN(actualWidth) ? 0 : actualWidth, source.RenderSize.Width);
      actualHeight = Math.Max(double.IsNaN(actualHeight) ? 0 : actualHeight, source.RenderSize.Height);

      // Scale sets the pixel size: 200 x 100 at scale 2 gives a 400 x 200 bitmap; the int casts
      // below drop any fraction, so 100.7 becomes 100.
      double renderHeight = actualHeight * scale;
      double renderWidth = actualWidth * scale;

      // An element with no size, or a scale of 0 or less, writes nothing to the stream.
      if (renderHeight <= 0 || renderWidth <= 0)
        return;

      RenderTargetBitmap renderTarget = new RenderTargetBitmap((Int32)renderWidth, (Int32)renderHeight, 96, 96, PixelFormats.Pbgra32);
      VisualBrush sourceBrush = new VisualBrush(source);

      DrawingVisual drawingVisual = new DrawingVisual();
      DrawingContext drawingContext = drawingVisual.RenderOpen();

      using (drawingContext)
      {
        // The transform scales the drawing by the same factor as the bitmap, so the element fills
        // it at 96 DPI.
        drawingContext.PushTransform(new ScaleTransform(scale, scale));
        var brush1 = new SolidColorBrush(Colors.White);
        // White is painted first so transparent parts of the element come out white instead of
        // transparent.
        drawingContext.DrawRectangle(brush1, null, new Rect(new System.Windows.Point(0, 0), new System.Windows.Point(actualWidth, actualHeight)));
        drawingContext.DrawRectangle(sourceBrush, null, new Rect(new System.Windows.Point(0, 0), new System.Windows.Point(actualWidth, actualHeight)));
      }
      renderTarget.Render(drawingVisual);

      BitmapEncoder encoder = null;
      // Only the jpg encoder uses quality; TIFF is written uncompressed.
      switch (ef)
      {
        case ExportFormat.bmp:
          encoder = new BmpBitmapEncoder() { Frames = { BitmapFrame.Create(renderTarget) }, };
          break;
        case ExportFormat.tiff:
          encoder = new TiffBitmapEncoder() { Compression = TiffCompressOption.None, Frames = { BitmapFrame.Create(renderTarget) }, };
          break;
        case ExportFormat.png:
          encoder = new PngBitmapEncoder() { Frames = { BitmapFrame.Create(renderTarget) }, };
          break;
        case ExportFormat.gif:
          encoder = new GifBitmapEncoder() { Frames = { BitmapFrame.Create(renderTarget) }, };
          break;
        case ExportFormat.jpg:
          encoder = new JpegBitmapEncoder() { QualityLevel = quality, Frames = { BitmapFrame.Create(renderTarget) }, };
          break;
      }
      encoder.Save(AStream);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void BytyArrayToJpeg(byte[] ABinaryReportImage, string AFileName)
    {
      if (ABinaryReportImage != null)
      {
        try
        {
          // An existing file is deleted first because FileMode.CreateNew fails when the file
          // already exists; a null array leaves the file untouched.
          if (File.Exists(AFileName))
            File.Delete(AFileName);

          using (Stream S = new FileStream(AFileName, FileMode.CreateNew))
          {
            S.Write(ABinaryReportImage, 0, ABinaryReportImage.Length);
          }
        }
        catch (Exception ex)
        {
          throw ex;
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void UIElementToJpegFile(UIElement ABinaryReportImage, String AFileName, ExportFormat ef)
    {
      byte[] bytes = ABinaryReportImage.GetJpgImage(1, 100, ef);
      BytyArrayToJpeg(bytes, AFileName);
    }
  }
}
