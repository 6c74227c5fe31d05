// Stand-in for pdfLib's colour: a GDI+ colour, alpha included, as PDFsharp draws it.
using System.Drawing;
using PdfSharp.Drawing;

namespace pdfLib
{
    public class pdfColor
    {
        internal readonly XColor color;

        public Color gdiColor { get; }

        public pdfColor(Color color)
        {
            this.color = XColor.FromArgb(color.A, color.R, color.G, color.B);
            gdiColor = color;
        }
    }
}
