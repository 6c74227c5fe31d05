// Stand-in for pdfLib's font definition: the vertical metrics of a font, in thousandths of the em.
namespace pdfLib
{
    public class pdfFontDefinition
    {
        public int ascender;
        public int descender;
        public int capHeight;
    }
}
