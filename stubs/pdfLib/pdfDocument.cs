// Stand-in for pdfLib's document, as 007's TExportToPDF uses it: fonts (a font collection gives the face asked for), pages and images are collected, createPDF writes them with PDFsharp.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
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
                data = FaceOf(data, fontName);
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

        private static int BE(byte[] b, int at, int size)
        {
            int res = 0;
            for (int i = 0; i < size; i++)
                res = res << 8 | b[at + i];
            return res;
        }

        /// <summary>
        /// The first font of a font collection whose family name is the given one, as a font file of
        /// its own: its table directory, then its tables, each at a 4-byte boundary.
        /// </summary>
        private static byte[] FaceOf(byte[] ttc, string familyName)
        {
            for (int f = 0; f < BE(ttc, 8, 4); f++)
            {
                int at = BE(ttc, 12 + 4 * f, 4), count = BE(ttc, at + 4, 2);
                if (!HasFamily(ttc, at, count, familyName))
                    continue;
                MemoryStream res = new MemoryStream();
                res.Write(ttc, at, 12 + 16 * count);
                int[] offsets = new int[count];
                for (int t = 0; t < count; t++)
                {
                    int length = BE(ttc, at + 24 + 16 * t, 4);
                    offsets[t] = (int)res.Length;
                    res.Write(ttc, BE(ttc, at + 20 + 16 * t, 4), length);
                    res.Write(new byte[3], 0, -length & 3);
                }
                byte[] data = res.ToArray();
                for (int t = 0; t < count; t++)
                    for (int i = 0; i < 4; i++)
                        data[20 + 16 * t + i] = (byte)(offsets[t] >> (24 - 8 * i));
                return data;
            }
            throw new pdfException("Font " + familyName + " is not in the font collection", null);
        }

        /// <summary>True where a family name (name ID 1) of the font at the given offset is the given one.</summary>
        private static bool HasFamily(byte[] ttc, int at, int count, string familyName)
        {
            for (int t = 0; t < count; t++)
            {
                int rec = at + 12 + 16 * t;
                if (Encoding.ASCII.GetString(ttc, rec, 4) != "name")
                    continue;
                int name = BE(ttc, rec + 8, 4), strings = name + BE(ttc, name + 4, 2);
                for (int r = 0; r < BE(ttc, name + 2, 2); r++)
                {
                    int nr = name + 6 + 12 * r, platform = BE(ttc, nr, 2);
                    // Unicode and Windows names are UTF-16, Macintosh names one byte a character.
                    Encoding enc = platform == 1 ? Encoding.GetEncoding(28591) : Encoding.BigEndianUnicode;
                    if (BE(ttc, nr + 6, 2) == 1 && enc.GetString(ttc, strings + BE(ttc, nr + 10, 2), BE(ttc, nr + 8, 2)) == familyName)
                        return true;
                }
            }
            return false;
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
