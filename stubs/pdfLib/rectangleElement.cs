// Stand-in for pdfLib's rectangle element: a frame between two corners (PDF y growing upward), filled and outlined.
using System;
using System.Drawing;
using PdfSharp.Drawing;

namespace pdfLib
{
    public class rectangleElement : pdfElement
    {
        private readonly int _X1;
        private readonly int _Y1;
        private readonly int _X2;
        private readonly int _Y2;
        private readonly pdfColor _BorderColor;
        private readonly pdfColor _FillColor;

        public rectangleElement(int x1, int y1, int x2, int y2, pdfColor borderColor, pdfColor fillColor)
        {
            _X1 = x1;
            _Y1 = y1;
            _X2 = x2;
            _Y2 = y2;
            _BorderColor = borderColor;
            _FillColor = fillColor;
        }

        public override void drawTo(Graphics g, int pageHeight)
        {
            RectangleF r = new RectangleF(Math.Min(_X1, _X2), pageHeight - Math.Max(_Y1, _Y2), Math.Abs(_X2 - _X1), Math.Abs(_Y2 - _Y1));
            using (SolidBrush b = new SolidBrush(_FillColor.gdiColor))
                g.FillRectangle(b, r);
            using (Pen p = new Pen(_BorderColor.gdiColor, 1))
                g.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);
        }

        internal override void draw(XGraphics g, double pageHeight)
        {
            g.DrawRectangle(new XPen(_BorderColor.color, 1), new XSolidBrush(_FillColor.color),
                Math.Min(_X1, _X2), pageHeight - Math.Max(_Y1, _Y2), Math.Abs(_X2 - _X1), Math.Abs(_Y2 - _Y1));
        }
    }
}
