using System.Drawing;
using pdfLib;

namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>A text line of a printed page: besides the PDF text it keeps the top-down GDI rectangle it is printed in.</summary>
    internal class TPDFText : textElement
    {
        private readonly pdfColor fColor;

        public TPDFText(string text, int fontSize, pdfAbstractFont font, int x, int y, pdfColor color, ISettingsText[] textSettings)
            : base(text, fontSize, font, x, y, color, textSettings)
        {
            Text = text;
            fColor = color;
        }

        public string Text { get; private set; }
        public Rectangle RectangleGDI;
        public int asc;
        public int dec;
        public int height;

        /// <summary>Prints the line at RectangleGDI in the font of its text settings (Tag).</summary>
        public override void drawTo(Graphics g, int pageHeight)
        {
            var ts = Tag as ISettingsText;
            if (ts == null || string.IsNullOrEmpty(Text)) return;
            using (var brush = new SolidBrush(fColor.gdiColor))
                g.DrawString(Text, ts.Font, brush, RectangleGDI.Location);
        }
    }
}
