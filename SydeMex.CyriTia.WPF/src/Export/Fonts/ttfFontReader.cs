/*
 * getFontDefinition runs readFontFile, whose steps must go in order. The offset table gives the
 * table count, the directory that follows fills DirectoryTables by lower-case tag, and each later
 * step finds its table through SeekTable, which moves the one shared stream. The name, head, hhea
 * and OS/2 steps leave the family name, units per em and raw vertical metrics in fields.
 * getFontDefinition then scales those metrics to thousandths of the em.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using pdfLib;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Reads a TrueType font file: its table directory, family name and vertical metrics.
    /// </summary>
    internal class ttfFontReader
    {
        protected readonly string _FontName;
        internal readonly AdvancedFileStream FontStream;
        internal OffsetTable OffsetTable;
        /// <summary>
        /// Keys are lower-cased tags, so "OS/2" is found as "os/2"; with a duplicate tag the later
        /// entry wins.
        /// </summary>
        internal readonly Dictionary<string, DirectoryTable> DirectoryTables = new Dictionary<string, DirectoryTable>();
        internal NamesTable NamesTable;
        internal FontHeaderTable HeaderTable;
        /// <summary>
        /// These three are in font units until getFontDefinition scales them.
        /// </summary>
        private short _Ascender;
        private short _Descender;
        private short _CapHeight;

        public ttfFontReader(Stream AStream, string AFontName)
        {
            FontStream = new AdvancedFileStream(AStream);
            _FontName = AFontName;
        }

        /// <summary>
        /// Reads the font and gives its metrics in thousandths of the em.
        /// </summary>
        public virtual pdfFontDefinition getFontDefinition()
        {
            readFontFile();
            pdfFontDefinition res = new pdfFontDefinition();
            // Integer division truncates toward zero: an ascender of 1854 with 2048 units per em
            // gives 905, and a descender of -434 gives -211.
            res.ascender = _Ascender * 1000 / HeaderTable.unitsPerEm;
            res.descender = _Descender * 1000 / HeaderTable.unitsPerEm;
            res.capHeight = _CapHeight * 1000 / HeaderTable.unitsPerEm;
            return res;
        }

        internal virtual void readFontFile()
        {
            readOffsetTable();
            readNamesTableInit();
            readNamesTable();
            readHeaderTable();
            readMetrics();
        }

        internal virtual void readOffsetTable()
        {
            FontStream.SetPosition(0);
            OffsetTable = new OffsetTable();
            // The 32-bit version is fixed-point, and only its whole part is kept: 0x00010000 gives
            // 1.
            OffsetTable.Version = (int)(FontStream.readULong_BE() >> 16);
            OffsetTable.NumberOfTables = FontStream.readUShort_BE();
            OffsetTable.SearchRange = FontStream.readUShort_BE();
            OffsetTable.EntrySelector = FontStream.readUShort_BE();
            OffsetTable.RangeShift = FontStream.readUShort_BE();
        }

        /// <summary>
        /// Reads the table directory that follows the offset table and returns the 'name' entry.
        /// </summary>
        internal virtual DirectoryTable readNamesTableInit()
        {
            // Cleared so that reading the file a second time keeps no stale entries.
            DirectoryTables.Clear();
            for (int i = 0; i < OffsetTable.NumberOfTables; i++)
            {
                DirectoryTable t = readDirectoryTable();
                // No seek is done because readOffsetTable leaves the stream on the first directory
                // entry, 12 bytes in.
                DirectoryTables[t.Tag.ToLower()] = t;
            }
            // Throws if there is no 'name' table; otherwise the stream is left at that table's
            // start.
            return SeekTable("name");
        }

        internal virtual DirectoryTable readDirectoryTable()
        {
            DirectoryTable res;
            res.Tag = FontStream.readString(4);
            res.Checksum = (int)FontStream.readULong_BE();
            res.Offset = (int)FontStream.readULong_BE();
            res.Length = (int)FontStream.readULong_BE();
            return res;
        }

        private DirectoryTable SeekTable(string ATag)
        {
            DirectoryTable res;
            // Lookup is by lower-case tag, so callers must pass lower-case names.
            if (!DirectoryTables.TryGetValue(ATag, out res))
                throw new pdfException("The font has no '" + ATag + "' table!", null);
            FontStream.SetPosition(res.Offset);
            return res;
        }

        /// <summary>
        /// Takes the family name (name ID 1), preferring a Windows English record, then any Unicode
        /// record, then a Macintosh one.
        /// </summary>
        internal virtual void readNamesTable()
        {
            DirectoryTable t = SeekTable("name");
            NamesTable = new NamesTable();
            // Skips the table's format field.
            FontStream.SkipBytes(2);
            int count = FontStream.readUShort_BE();
            // The string storage offset is relative to the table start, so it is made absolute
            // here.
            int strings = t.Offset + FontStream.readUShort_BE();
            int best = 0, bestPlatform = 0, bestLength = 0, bestOffset = 0;
            for (int i = 0; i < count; i++)
            {
                int platform = FontStream.readUShort_BE();
                // Skips the encoding ID.
                FontStream.SkipBytes(2);
                int language = FontStream.readUShort_BE();
                int nameId = FontStream.readUShort_BE();
                int length = FontStream.readUShort_BE();
                int offset = FontStream.readUShort_BE();
                if (nameId != 1)
                    continue;
                // Rank 3 is Windows US English (0x409), 2 is other Windows or Unicode, 1 is
                // Macintosh, and 0 is never taken. Only a higher rank replaces the current choice,
                // so with a Macintosh record followed by two Windows English ones, the first
                // Windows English record is used.
                int rank = platform == 3 && language == 0x409 ? 3 : platform == 3 || platform == 0 ? 2 : platform == 1 ? 1 : 0;
                if (rank > best)
                {
                    best = rank;
                    bestPlatform = platform;
                    bestLength = length;
                    bestOffset = offset;
                }
            }
            if (best == 0)
                throw new pdfException("The font has no family name!", null);
            FontStream.SetPosition(strings + bestOffset);
            byte[] name = FontStream.readBytes(bestLength);
            // Macintosh names are decoded as ASCII and all others as UTF-16 big-endian.
            NamesTable.FamilyName = (bestPlatform == 1 ? Encoding.ASCII : Encoding.BigEndianUnicode).GetString(name);
        }

        private void readHeaderTable()
        {
            SeekTable("head");
            // Skips the version, font revision and checksum adjustment to reach the table's fixed
            // check value.
            FontStream.SkipBytes(12);
            if (FontStream.readULong_BE() != 0x5F0F3CF5)
                throw new pdfException("The 'head' table is damaged!", null);
            HeaderTable.flags = FontStream.readUShort_BE();
            HeaderTable.unitsPerEm = FontStream.readUShort_BE();
            // Skips the created and modified dates, 8 bytes each.
            FontStream.SkipBytes(16);
            HeaderTable.xMin = FontStream.readShort_BE();
            HeaderTable.yMin = FontStream.readShort_BE();
            HeaderTable.xMax = FontStream.readShort_BE();
            HeaderTable.yMax = FontStream.readShort_BE();
            HeaderTable.macStyle = FontStream.readUShort_BE();
            // Zero would make the scaling in getFontDefinition divide by zero.
            if (HeaderTable.unitsPerEm == 0)
                throw new pdfException("The font gives no units per em!", null);
        }

        /// <summary>
        /// Ascender and descender come from 'hhea'. The cap height comes from 'OS/2' version 2 or
        /// later; older fonts don't give it, and the ascender stands in.
        /// </summary>
        private void readMetrics()
        {
            SeekTable("hhea");
            // Skips the 'hhea' version.
            FontStream.SkipBytes(4);
            _Ascender = FontStream.readShort_BE();
            _Descender = FontStream.readShort_BE();
            _CapHeight = _Ascender;
            if (!DirectoryTables.ContainsKey("os/2"))
                return;
            DirectoryTable os2 = SeekTable("os/2");
            // The OS/2 version is read at the table start, and a length of at least 90 keeps the 2
            // bytes read at offset 88 inside the table.
            if (FontStream.readUShort_BE() >= 2 && os2.Length >= 90)
            {
                FontStream.SetPosition(os2.Offset + 88);
                _CapHeight = FontStream.readShort_BE();
            }
        }
    }
}
