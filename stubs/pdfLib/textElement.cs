// Stand-in for pdfLib's text element: one line of text whose baseline starts at (x, y), PDF y growing upward.
using System.Drawing;
using PdfSharp.Drawing;

namespace pdfLib
{
    public class textElement : pdfElement
    {
        private readonly string _Text;
        private readonly int _FontSize;
        private readonly pdfAbstractFont _Font;
        private readonly int _X;
        private readonly int _Y;
        private readonly pdfColor _Color;

        /// <summary>
        /// textSettings are the caller's own text settings; drawing needs only font, size and colour.
        /// </summary>
        public textElement(string text, int fontSize, pdfAbstractFont font, int x, int y, pdfColor color, object[] textSettings)
        {
            _Text = text;
            _FontSize = fontSize;
            _Font = font;
            _X = x;
            _Y = y;
            _Color = color;
        }

        public override void drawTo(Graphics g, int pageHeight)
        {
            if (string.IsNullOrEmpty(_Text) || _FontSize <= 0)
                return;
            using (Font f = new Font(_Font.name, _FontSize, GraphicsUnit.Point))
            using (SolidBrush b = new SolidBrush(_Color.gdiColor))
                g.DrawString(_Text, f, b, _X, pageHeight - _Y - f.SizeInPoints);
        }

        internal override void draw(XGraphics g, double pageHeight)
        {
            if (string.IsNullOrEmpty(_Text) || _FontSize <= 0)
                return;
            g.DrawString(_Text, _Font.getFont(_FontSize), new XSolidBrush(_Color.color), _X, pageHeight - _Y, XStringFormats.BaseLineLeft);
        }
    }
}
