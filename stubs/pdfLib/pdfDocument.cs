// Stand-in for pdfLib's document, as 007's TExportToPDF uses it: fonts, pages and images are collected, createPDF writes them with PDFsharp.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace pdfLib
{
    public class pdfDocument
    {
        private readonly string _Title;
        private readonly string _Author;
        private readonly List<pdfPage> _Pages = new List<pdfPage>();
        private readonly Dictionary<string, pdfAbstractFont> _Fonts = new Dictionary<string, pdfAbstractFont>();
        private readonly Dictionary<string, pdfImageReference> _Images = new Dictionary<string, pdfImageReference>();

        static pdfDocument()
        {
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = pdfFontResolver.Instance;
        }

        public pdfDocument(string title, string author)
        {
            _Title = title;
            _Author = author;
        }

        /// <summary>
        /// Embeds a TrueType font file under the given name; a name already added keeps its first font.
        /// </summary>
        public void addTrueTypeFont1(Stream fontStream, string fontName)
        {
            if (_Fonts.ContainsKey(fontName))
                return;
            MemoryStream ms = new MemoryStream();
            fontStream.CopyTo(ms);
            byte[] data = ms.ToArray();
            if (data.Length >= 4 && data[0] == 't' && data[1] == 't' && data[2] == 'c' && data[3] == 'f')
                throw new pdfException("Font " + fontName + " is a font collection, which is not supported", null);
            pdfFontResolver.Instance.add(fontName, data);
            try
            {
                _Fonts.Add(fontName, new pdfAbstractFont(fontName));
            }
            catch (System.Exception e)
            {
                throw new pdfException("Font " + fontName + " can't be read", e);
            }
        }

        public pdfAbstractFont getFontReference(string fontName)
        {
            pdfAbstractFont res;
            if (!_Fonts.TryGetValue(fontName, out res))
                throw new pdfException("Font " + fontName + " is not added to the document", null);
            return res;
        }

        /// <summary>
        /// Adds a page of the given portrait size in points, turned when landscape.
        /// </summary>
        public pdfPage addPage(Size pageSize, bool landscape)
        {
            pdfPage res = landscape ? new pdfPage(pageSize.Height, pageSize.Width) : new pdfPage(pageSize.Width, pageSize.Height);
            _Pages.Add(res);
            return res;
        }

        /// <summary>
        /// Registers an image under a name that must be unique in the document.
        /// </summary>
        public void addImageReference(pdfImageReference image, string name)
        {
            _Images.Add(name, image);
        }

        public void createPDF(Stream stream)
        {
            if (_Pages.Count == 0)
                throw new pdfException("The document has no pages", null);
            using (PdfDocument doc = new PdfDocument())
            {
                doc.Info.Title = _Title ?? "";
                doc.Info.Author = _Author ?? "";
                foreach (pdfPage p in _Pages)
                {
                    PdfPage page = doc.AddPage();
                    page.Width = XUnit.FromPoint(p.width);
                    page.Height = XUnit.FromPoint(p.height);
                    using (XGraphics g = XGraphics.FromPdfPage(page))
                        p.draw(g);
                }
                doc.Save(stream, false);
            }
        }
    }
}
