// Stand-in for pdfLib's page: its size in points and the elements drawn on it, in the order added (PDF y grows upward).
using System.Collections.Generic;
using System.Drawing;
using PdfSharp.Drawing;

namespace pdfLib
{
    public class pdfPage
    {
        private readonly List<pdfElement> _Elements = new List<pdfElement>();

        internal pdfPage(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }

        public int height { get; }

        public void addText(textElement text)
        {
            _Elements.Add(text);
        }

        public void addElement(pdfElement element)
        {
            _Elements.Add(element);
        }

        /// <summary>
        /// Places the image in rect, whose Y is its bottom edge.
        /// </summary>
        public imageElement addImage(pdfImageReference image, Rectangle rect)
        {
            imageElement res = new imageElement(image, rect);
            _Elements.Add(res);
            return res;
        }

        /// <summary>
        /// Draws the page on a GDI+ surface whose unit is the point.
        /// </summary>
        public void drawTo(System.Drawing.Graphics g)
        {
            foreach (pdfElement e in _Elements)
                e.drawTo(g, height);
        }

        internal void draw(XGraphics g)
        {
            foreach (pdfElement e in _Elements)
                e.draw(g, height);
        }
    }
}
