/*
 * Tests the TrueType and font collection readers, and the PDF document's font loading, against
 * DejaVu font files on disk. Collection builds a font collection in memory from separate .ttf
 * files. The collection reader can then be asked for a face by family name, and shown to reject a
 * family it lacks.
 */
using System.IO;
using System.Linq;
using System.Text;
using pdfLib;
using SydeMex.CyriTia.WPF;
using Xunit;

namespace Tests.Export
{
    public class FontReaderTests
    {
        const string Dir = "/usr/share/fonts/truetype/dejavu/";

        /// <summary>
        /// Big-endian read and write, the byte order of the font file fields patched below.
        /// </summary>
        static uint BE(byte[] b, int p) { return (uint)(b[p] << 24 | b[p + 1] << 16 | b[p + 2] << 8 | b[p + 3]); }

        static void PutBE(BinaryWriter w, uint v) { w.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }

        // A font collection of the given fonts; each font's table offsets count from the start of
        // the file, so they move by where the font now starts.
        static MemoryStream Collection(params string[] files)
        {
            byte[][] fonts = files.Select(f => File.ReadAllBytes(Dir + f)).ToArray();
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("ttcf"));
            PutBE(w, 0x10000);
            PutBE(w, (uint)fonts.Length);
            // The header is the tag, version and count (12 bytes) plus one 4-byte offset per font.
            // With two fonts, the first starts at byte 20 and the second at 20 plus the first
            // font's length.
            uint offset = (uint)(12 + 4 * fonts.Length);
            foreach (byte[] f in fonts)
            {
                PutBE(w, offset);
                // Bytes 4–5 of a font give its table count. Each 16-byte table record starts at
                // byte 12 and holds the table offset at +8, so record 0's offset is at byte 20 and
                // record 1's at byte 36.
                for (int i = 0; i < (f[4] << 8 | f[5]); i++)
                {
                    int p = 12 + 16 * i + 8;
                    uint v = BE(f, p) + offset;
                    f[p] = (byte)(v >> 24); f[p + 1] = (byte)(v >> 16); f[p + 2] = (byte)(v >> 8); f[p + 3] = (byte)v;
                }
                offset += (uint)f.Length;
            }
            foreach (byte[] f in fonts)
                w.Write(f);
            ms.Position = 0;
            return ms;
        }

        [Fact]
        public void ReadsNameAndMetricsOfATrueTypeFont()
        {
            using (Stream s = File.OpenRead(Dir + "DejaVuSans.ttf"))
            {
                ttfFontReader reader = new ttfFontReader(s, "DejaVu Sans");
                pdfFontDefinition def = reader.getFontDefinition();

                Assert.Equal("DejaVu Sans", reader.NamesTable.FamilyName);
                // hhea gives 1901 and -483 units of 2048; OS/2 version 1 has no cap height.
                Assert.Equal(928, def.ascender);
                // 1901 × 1000 / 2048 is 928.2 and −483 × 1000 / 2048 is −235.8. The metrics are
                // therefore scaled to 1000 units and cut toward zero, and the cap height falls
                // back to the ascender.
                Assert.Equal(-235, def.descender);
                Assert.Equal(928, def.capHeight);
                Assert.False(ttcFontReader.ItsTTC(s));
            }
        }

        [Fact]
        public void CollectionReaderPicksTheFontByFamilyName()
        {
            MemoryStream s = Collection("DejaVuSans.ttf", "DejaVuSansMono.ttf");
            // The reader must find the second font of the collection by its family name rather
            // than take the first.
            ttcFontReader reader = new ttcFontReader(s, "DejaVu Sans Mono");

            Assert.True(ttcFontReader.ItsTTC(s));
            Assert.Equal(928, reader.getFontDefinition().ascender);
            Assert.Equal("DejaVu Sans Mono", reader.NamesTable.FamilyName);
        }

        [Fact]
        public void PdfDocumentTakesTheAskedFaceOutOfACollection()
        {
            pdfDocument doc = new pdfDocument("Cube", "Tests");
            doc.addTrueTypeFont1(Collection("DejaVuSans.ttf", "DejaVuSansMono.ttf"), "DejaVu Sans Mono");
            pdfAbstractFont font = doc.getFontReference("DejaVu Sans Mono");

            // The monospaced face, not the first one of the collection.
            Assert.Equal(font.getWordWidth("WWWW", 100), font.getWordWidth("iiii", 100));
        }

        [Fact]
        public void CollectionWithoutTheFamilyThrows()
        {
            ttcFontReader reader = new ttcFontReader(Collection("DejaVuSans.ttf"), "DejaVu Serif");

            // The missing family is reported when the definition is asked for, not when the reader
            // is built.
            Assert.Throws<pdfException>(() => reader.getFontDefinition());
        }
    }
}
