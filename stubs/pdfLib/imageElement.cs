// Stand-in for pdfLib's image element: an image placed in a rectangle whose Y is its bottom edge.
using System.Drawing;
using PdfSharp.Drawing;

namespace pdfLib
{
    public class imageElement : pdfElement
    {
        private readonly pdfImageReference _Image;
        private readonly Rectangle _Rect;

        internal imageElement(pdfImageReference image, Rectangle rect)
        {
            _Image = image;
            _Rect = rect;
        }

        public override void drawTo(Graphics g, int pageHeight)
        {
            g.DrawImage(_Image.image, _Rect.X, pageHeight - _Rect.Y - _Rect.Height, _Rect.Width, _Rect.Height);
        }

        internal override void draw(XGraphics g, double pageHeight)
        {
            g.DrawImage(_Image.getImage(), _Rect.X, pageHeight - _Rect.Y - _Rect.Height, _Rect.Width, _Rect.Height);
        }
    }
}
