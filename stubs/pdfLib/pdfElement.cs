// Stand-in for pdfLib: the base of what a pdfPage draws; Tag holds the caller's object.
using PdfSharp.Drawing;

namespace pdfLib
{
    public abstract class pdfElement
    {
        public object Tag { get; set; }

        /// <summary>
        /// Draws on a top-down PDFsharp page; element coordinates are bottom-up.
        /// </summary>
        internal abstract void draw(XGraphics g, double pageHeight);

        /// <summary>
        /// Draws on a top-down GDI+ surface (in points) of a page pageHeight high: printing.
        /// </summary>
        public abstract void drawTo(System.Drawing.Graphics g, int pageHeight);
    }
}
