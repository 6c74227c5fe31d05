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
    }
}
