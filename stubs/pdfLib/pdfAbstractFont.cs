// Stand-in for pdfLib's font reference: a TrueType font added to a pdfDocument, its metrics and text widths.
using System;
using System.Collections.Generic;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace pdfLib
{
    public class pdfAbstractFont
    {
        private readonly string _Name;
        private readonly Dictionary<int, XFont> _Sizes = new Dictionary<int, XFont>();
        private XGraphics _Measure;

        internal pdfAbstractFont(string name)
        {
            _Name = name;
            XFontMetrics m = getFont(1000).Metrics;
            // In thousandths of the em; the descender is negative.
            fontDefinition = new pdfFontDefinition();
            fontDefinition.ascender = m.Ascent * 1000 / m.UnitsPerEm;
            fontDefinition.descender = -Math.Abs(m.Descent) * 1000 / m.UnitsPerEm;
            fontDefinition.capHeight = m.CapHeight * 1000 / m.UnitsPerEm;
        }

        public pdfFontDefinition fontDefinition { get; }

        internal string name { get { return _Name; } }

        internal XFont getFont(int size)
        {
            XFont res;
            if (!_Sizes.TryGetValue(size, out res))
            {
                res = new XFont(_Name, size, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
                _Sizes.Add(size, res);
            }
            return res;
        }

        /// <summary>
        /// Width in points of the text at the given font size.
        /// </summary>
        public int getWordWidth(string text, int size)
        {
            if (_Measure == null)
                _Measure = XGraphics.CreateMeasureContext(new XSize(1, 1), XGraphicsUnit.Point, XPageDirection.Downwards);
            return Convert.ToInt32(_Measure.MeasureString(text, getFont(size)).Width);
        }
    }
}
