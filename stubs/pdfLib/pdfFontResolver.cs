// Stand-in helper for pdfLib: hands PDFsharp the TrueType files added to pdfDocuments, by font name.
using System.Collections.Generic;
using PdfSharp.Fonts;

namespace pdfLib
{
    internal class pdfFontResolver : IFontResolver
    {
        internal static readonly pdfFontResolver Instance = new pdfFontResolver();
        private readonly Dictionary<string, byte[]> _Fonts = new Dictionary<string, byte[]>();

        internal void add(string name, byte[] data)
        {
            lock (_Fonts)
                _Fonts[name] = data;
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            lock (_Fonts)
                return _Fonts.ContainsKey(familyName) ? new FontResolverInfo(familyName) : null;
        }

        public byte[] GetFont(string faceName)
        {
            lock (_Fonts)
                return _Fonts[faceName];
        }
    }
}
