// Stand-in for the Stimulsoft reporting library: exports each rendered page as a PNG image
// (the first to the chosen file, page N to "<name>N.png").
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Stimulsoft.Report.Export
{
    internal class StiPngExportService : StiExportService
    {
        public override string GroupCategory => "Image";
        public override string ExportNameInMenu => "PNG Image...";
        internal override int Position => 2;
        protected override string Filter => "PNG images (*.png)|*.png";

        protected override void ExportTo(StiReport report, string fileName)
        {
            for (int index = 0; index < report.RenderedPages.Count; index++)
            {
                var page = report.RenderedPages[index];
                var visual = page.CreateVisual(false);
                visual.Measure(new Size(page.PageWidth, page.PageHeight));
                visual.Arrange(new Rect(0, 0, page.PageWidth, page.PageHeight));
                var bitmap = new RenderTargetBitmap((int)page.PageWidth, (int)page.PageHeight, 96, 96, PixelFormats.Pbgra32);
                bitmap.Render(visual);
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                var path = index == 0 ? fileName : Path.ChangeExtension(fileName, null) + (index + 1) + ".png";
                using (var file = File.Create(path)) encoder.Save(file);
            }
        }
    }
}
