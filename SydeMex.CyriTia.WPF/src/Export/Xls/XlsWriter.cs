/*
 * Turns an ExcelWorksheet into the ordered BIFF8 records that XlsCompoundFile stores. GetRecords
 * builds the sheet substream first; while doing so, CellRecord and CellXF register strings,
 * styles, fonts and number formats in lists that are deduplicated through the one _Index map. The
 * globals are then emitted from those lists. Every record gets its stream address, and the values
 * that depend on addresses, namely the sheet's position and the EXTSST bucket positions, are
 * patched into record bodies afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Builds the BIFF8 records of a one-sheet workbook: the globals (fonts, formats, XF styles,
    /// sheet list, shared strings) followed by the sheet's substream.
    /// </summary>
    internal class XlsWriter
    {
        /// <summary>
        /// The 16 built-in style XFs come before the cell XFs: index 15 is the default cell XF, and
        /// cell style i is written as XF i + 16.
        /// </summary>
        private const int StyleXFCount = 16;
        private const int DefaultFontCount = 4;

        /// <summary>
        /// The standard colours of palette indexes 8 to 63.
        /// </summary>
        private static readonly int[] Palette =
        {
            0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
            0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
            0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
            0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
            0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
            0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
            0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333,
        };

        private readonly ExcelWorksheet _Sheet;
        /// <summary>
        /// A string's position in this list is its index in the shared string table.
        /// </summary>
        private readonly List<string> _Strings = new List<string>();
        private readonly List<CellStyle> _Styles = new List<CellStyle>();
        private readonly List<Font> _Fonts = new List<Font>();
        private readonly List<string> _Formats = new List<string>();
        /// <summary>
        /// One map serves all four lists because each key starts with a kind prefix ("s" text, "xf"
        /// style, "f" font, "n" format); the value is the item's index in its own list.
        /// </summary>
        private readonly Dictionary<string, int> _Index = new Dictionary<string, int>();
        /// <summary>
        /// Counts every string cell, repeats included, because the SST header needs this total as
        /// well as the number of distinct strings.
        /// </summary>
        private int _StringCount;
        /// <summary>
        /// Each bucket is {index in the SST record list, byte offset in that record's body} of its
        /// first string.
        /// </summary>
        private readonly List<int[]> _Buckets = new List<int[]>();
        private int _BucketSize;

        public XlsWriter(ExcelWorksheet ASheet)
        {
            _Sheet = ASheet;
        }

        public AbsXLSRecords GetRecords()
        {
            // The sheet and the cell XFs go first: they collect the strings, styles, fonts and
            // formats that the globals list.
            List<AbsXLSRec> sheet = SheetRecords();
            // ConvertAll runs CellXF on each style, which fills _Fonts and _Formats, so this must
            // happen before the font and format records are written below.
            List<AbsXLSRec> cellXFs = _Styles.ConvertAll(CellXF);
            AbsXLSRecords res = new AbsXLSRecords();
            res.Add(Bof(BOFSubstreamType.WorkbookGlobals));
            res.Add(Rec(0x0042, w => w.Write((ushort)1200)));
            res.Add(Rec(0x003D, w =>
            {
                foreach (ushort v in new ushort[] { 0, 0, 0x4000, 0x2000, 0x38, 0, 0, 1, 0x258 })
                    w.Write(v);
            }));
            // Four copies of the default font: Arial, 200 twentieths of a point, that is 10 pt.
            for (int i = 0; i < DefaultFontCount; i++)
                res.Add(FontRecord(null));
            foreach (Font f in _Fonts)
                res.Add(FontRecord(f));
            for (int i = 0; i < _Formats.Count; i++)
            {
                // Copies the loop index so that each lambda writes its own format; user formats
                // take indexes from 164 up, matching CellXF.
                int n = i;
                res.Add(Rec(0x041E, w =>
                {
                    w.Write((ushort)(164 + n));
                    WriteString(w, _Formats[n], false);
                }));
            }
            for (int i = 0; i < StyleXFCount; i++)
            {
                bool cell = i == StyleXFCount - 1;
                // Only the last of these, index 15, is written as a cell XF; it is the XF used by
                // default-styled cells and by the column records.
                res.Add(XFRecord(0, 0, cell ? (ushort)0x0001 : (ushort)0xFFF5, 0x20, cell || i == 0 ? (byte)0 : (byte)0xF4, 0, 0, 0x20C0));
            }
            foreach (AbsXLSRec r in cellXFs)
                res.Add(r);
            res.Add(Rec(0x0293, w =>
            {
                w.Write((ushort)0x8000);
                w.Write((byte)0);
                w.Write((byte)0xFF);
            }));
            // The sheet's stream offset is not known yet, so its first four bytes are written as 0
            // and patched after SetRecordAddresses.
            AbsXLSRec boundSheet = Rec(0x0085, w =>
            {
                w.Write(0);
                w.Write((byte)BoundSheetVisibility.Visible);
                w.Write((byte)BoundSheetSheetType.WorksheetOrDialogSheet);
                WriteString(w, _Sheet.Name, true);
            });
            res.Add(boundSheet);
            // SSTRecords fills _Buckets and _BucketSize, so it must run before the EXTSST body is
            // sized from them.
            List<AbsXLSRec> sst = SSTRecords();
            foreach (AbsXLSRec r in sst)
                res.Add(r);
            // The EXTSST body is a 2-byte bucket size followed by 8 bytes per bucket; the contents
            // are filled in once addresses exist.
            AbsXLSRec extSst = new AbsXLSRec(0x00FF, new byte[2 + 8 * _Buckets.Count]);
            res.Add(extSst);
            res.Add(new AbsXLSRec(AbsXLSRec.EOF, new byte[0]));
            foreach (AbsXLSRec r in sheet)
                res.Add(r);
            // Gives each record its stream position, which the patches below read.
            res.SetRecordAddresses();
            // The sheet list points at the sheet's BOF.
            BitConverter.GetBytes(sheet[0].Address).CopyTo(boundSheet.Body, 0);
            // EXTSST gives the stream position of every bucket's first string.
            BitConverter.GetBytes((ushort)_BucketSize).CopyTo(extSst.Body, 0);
            for (int i = 0; i < _Buckets.Count; i++)
            {
                // The 4 skips the record's code and length; a bucket at byte 8 of an SST record's
                // body lies at that record's address + 12.
                int offset = 4 + _Buckets[i][1];
                BitConverter.GetBytes(sst[_Buckets[i][0]].Address + offset).CopyTo(extSst.Body, 2 + 8 * i);
                BitConverter.GetBytes((ushort)offset).CopyTo(extSst.Body, 6 + 8 * i);
            }
            return res;
        }

        private List<AbsXLSRec> SheetRecords()
        {
            List<AbsXLSRec> res = new List<AbsXLSRec>();
            res.Add(Bof(BOFSubstreamType.WorksheetDialogSheet));
            foreach (KeyValuePair<int, int> kv in _Sheet.ColumnWidths)
                res.Add(Rec(0x007D, w =>
                {
                    w.Write((ushort)kv.Key);
                    w.Write((ushort)kv.Key);
                    // Width is stored in 1/256 of a character at 7 pixels per character, capped at
                    // 255 characters; 70 pixels gives 70*256/7 = 2560.
                    w.Write((ushort)Math.Min(255 * 256, kv.Value * 256 / 7));
                    w.Write((ushort)(StyleXFCount - 1));
                    // A width of 0 sets the hidden flag.
                    w.Write((ushort)(kv.Value == 0 ? ColumnInfoOptions.Hidden : 0));
                    w.Write((ushort)0);
                }));
            // The used range comes from the cells actually present. With no cells, maxRow and
            // maxCol stay -1, so both the first value and the last-plus-one value are written as
            // 0.
            int minRow = int.MaxValue, maxRow = -1, minCol = int.MaxValue, maxCol = -1;
            foreach (ExcelCell c in _Sheet.CellList.Values)
            {
                minRow = Math.Min(minRow, c.Row);
                maxRow = Math.Max(maxRow, c.Row);
                minCol = Math.Min(minCol, c.Column);
                maxCol = Math.Max(maxCol, c.Column);
            }
            // Row bounds are 32-bit and column bounds 16-bit; each upper bound is one past the
            // last used row or column.
            res.Add(Rec(0x0200, w =>
            {
                w.Write(maxRow < 0 ? 0 : minRow);
                w.Write(maxRow + 1);
                w.Write((ushort)(maxCol < 0 ? 0 : minCol));
                w.Write((ushort)(maxCol + 1));
                w.Write((ushort)0);
            }));
            // CellList is sorted by row*256+column, so the cell records come out in row order.
            foreach (ExcelCell c in _Sheet.CellList.Values)
            {
                AbsXLSRec r = CellRecord(c);
                if (r != null)
                    res.Add(r);
            }
            res.Add(Rec(0x023E, w =>
            {
                foreach (ushort v in new ushort[] { 0x06B6, 0, 0, 0x40, 0, 0, 0, 0, 0 })
                    w.Write(v);
            }));
            // At most 1026 merged areas fit in one record.
            for (int i = 0; i < _Sheet.MergedAreas.Count; i += 1026)
            {
                // Copies i so that each record's lambda writes its own slice of up to 1026 areas.
                int first = i;
                res.Add(Rec(0x00E5, w =>
                {
                    int n = Math.Min(1026, _Sheet.MergedAreas.Count - first);
                    w.Write((ushort)n);
                    for (int j = first; j < first + n; j++)
                    {
                        Rectangle a = _Sheet.MergedAreas[j];
                        // Rectangle keeps the column as X and the row as Y, and Bottom and Right
                        // are exclusive. MergeCells(4, 1, 2, 3) is written as rows 4 to 5 and
                        // columns 1 to 3.
                        foreach (int v in new int[] { a.Top, a.Bottom - 1, a.Left, a.Right - 1 })
                            w.Write((ushort)v);
                    }
                }));
            }
            res.Add(new AbsXLSRec(AbsXLSRec.EOF, new byte[0]));
            return res;
        }

        /// <summary>
        /// Strings go to the shared string table, numbers are stored as doubles, and an empty cell
        /// is written only when it has its own style.
        /// </summary>
        private AbsXLSRec CellRecord(ExcelCell c)
        {
            object v = c.Value;
            // A default-styled cell uses XF 15; any other style is deduplicated by its Key and
            // offset past the 16 style XFs.
            int xf = c.IsStyleDefault ? StyleXFCount - 1 : IndexOf(_Styles, c.Style, "xf" + c.Style.Key) + StyleXFCount;
            Action<BinaryWriter> head = w =>
            {
                w.Write((ushort)c.Row);
                w.Write((ushort)c.Column);
                w.Write((ushort)xf);
            };
            // A null value gives a blank record only for a styled cell; for an unstyled cell it
            // returns null, and SheetRecords drops it.
            if (v == null)
                return c.IsStyleDefault ? null : Rec(0x0201, head);
            if (v is bool)
                return Rec(0x0205, w =>
                {
                    head(w);
                    w.Write((byte)((bool)v ? 1 : 0));
                    w.Write((byte)0);
                });
            TypeCode tc = Type.GetTypeCode(v.GetType());
            // Every type code from SByte to Decimal is stored as a double, and so is DateTime, as
            // an OLE Automation date.
            if (tc >= TypeCode.SByte && tc <= TypeCode.Decimal || v is DateTime)
            {
                double d = v is DateTime ? ((DateTime)v).ToOADate() : Convert.ToDouble(v);
                return Rec(0x0203, w =>
                {
                    head(w);
                    w.Write(d);
                });
            }
            string s = v.ToString();
            if (s.Length > 32767)
                s = s.Substring(0, 32767);
            // The count is taken before deduplication, so repeated strings add to the total but
            // share one SST entry.
            _StringCount++;
            int isst = IndexOf(_Strings, s, "s" + s);
            return Rec(0x00FD, w =>
            {
                head(w);
                w.Write(isst);
            });
        }

        /// <summary>
        /// Returns the stored index for AKey, or appends AItem and records its index; two items
        /// with equal keys count as the same, even when they are different objects.
        /// </summary>
        private int IndexOf<T>(List<T> AList, T AItem, string AKey)
        {
            int res;
            if (!_Index.TryGetValue(AKey, out res))
            {
                res = AList.Count;
                AList.Add(AItem);
                _Index.Add(AKey, res);
            }
            return res;
        }

        /// <summary>
        /// The SST record holds at most 8224 bytes; the rest goes to CONTINUE records. A string
        /// cut there goes on after a new option byte. Every bucket of strings (8, or more when
        /// there are over 1024 strings, as EXTSST lists at most 128) notes where it starts.
        /// </summary>
        private List<AbsXLSRec> SSTRecords()
        {
            List<AbsXLSRec> res = new List<AbsXLSRec>();
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            // The first chunk is written under the SST code; Flush switches to the CONTINUE code
            // for every later chunk.
            ushort code = 0x00FC;
            // The total number of string references, then the number of distinct strings.
            w.Write(_StringCount);
            w.Write(_Strings.Count);
            // Keeps the number of buckets at 128 or fewer: 2000 strings give max(8, 2127/128) =
            // 16.
            _BucketSize = Math.Max(8, (_Strings.Count + 127) / 128);
            for (int k = 0; k < _Strings.Count; k++)
            {
                string s = _Strings[k];
                // A string's 3-byte header plus one 2-byte character must fit, so the header never
                // splits across records.
                if (ms.Length + 5 > AbsXLSRec.MaxBodySize)
                    Flush(res, ref code, ref ms, ref w);
                // Taken after any flush, so the entry points at this string's header.
                if (k % _BucketSize == 0)
                    _Buckets.Add(new[] { res.Count, (int)ms.Length });
                w.Write((ushort)s.Length);
                w.Write((byte)ExcelStringOptions.Uncompressed);
                for (int i = 0; i < s.Length; )
                {
                    // Room is counted in 2-byte characters left in the current body.
                    int room = (AbsXLSRec.MaxBodySize - (int)ms.Length) / 2;
                    if (room == 0)
                    {
                        Flush(res, ref code, ref ms, ref w);
                        w.Write((byte)ExcelStringOptions.Uncompressed);
                        // A continuation spends its first byte on the option byte, leaving
                        // (8224-1)/2 = 4111 characters.
                        room = (AbsXLSRec.MaxBodySize - 1) / 2;
                    }
                    int n = Math.Min(room, s.Length - i);
                    w.Write(Encoding.Unicode.GetBytes(s.Substring(i, n)));
                    i += n;
                }
            }
            // Stores the last chunk, which may be partly filled.
            Flush(res, ref code, ref ms, ref w);
            return res;
        }

        /// <summary>
        /// Saves the finished body, then replaces the stream and writer through ref so the caller
        /// carries on in a fresh body.
        /// </summary>
        private static void Flush(List<AbsXLSRec> ARecords, ref ushort ACode, ref MemoryStream AStream, ref BinaryWriter AWriter)
        {
            ARecords.Add(new AbsXLSRec(ACode, AStream.ToArray()));
            ACode = 0x003C;
            AStream = new MemoryStream();
            AWriter = new BinaryWriter(AStream);
        }

        /// <summary>
        /// The globals and the sheet use the same BOF layout; only the substream type differs.
        /// </summary>
        private static AbsXLSRec Bof(BOFSubstreamType AType)
        {
            return Rec(AbsXLSRec.BOF, w =>
            {
                w.Write((ushort)0x0600);
                w.Write((ushort)AType);
                w.Write((ushort)0x0DBB);
                w.Write((ushort)0x07CC);
                w.Write(0);
                w.Write(6);
            });
        }

        /// <summary>
        /// A null font gives the default: Arial, 10 pt, weight 400. Height is in twentieths of a
        /// point (12 pt gives 240), and bold gives weight 700.
        /// </summary>
        private static AbsXLSRec FontRecord(Font AFont)
        {
            return Rec(0x0031, w =>
            {
                FontOptions options = 0;
                if (AFont != null && AFont.Italic)
                    options |= FontOptions.Italic;
                if (AFont != null && AFont.Strikeout)
                    options |= FontOptions.Strikeout;
                w.Write((ushort)(AFont == null ? 200 : Math.Round(AFont.SizeInPoints * 20)));
                w.Write((ushort)options);
                w.Write((ushort)0x7FFF);
                w.Write((ushort)(AFont != null && AFont.Bold ? 700 : 400));
                w.Write((ushort)0);
                w.Write((byte)(AFont != null && AFont.Underline ? 1 : 0));
                w.Write((byte)0);
                w.Write((byte)0);
                w.Write((byte)0);
                WriteString(w, AFont == null ? "Arial" : AFont.Name, true);
            });
        }

        private AbsXLSRec CellXF(CellStyle cs)
        {
            // Font index 4 does not exist in BIFF, so the fonts added after the four defaults
            // start at 5.
            int font = cs.Font == null ? 0 : IndexOf(_Fonts, cs.Font, "f" + cs.FontKey) + DefaultFontCount + 1;
            // Empty means format 0 (General); otherwise 164 plus the position in _Formats,
            // matching the format records.
            int format = string.IsNullOrEmpty(cs.NumberFormat) ? 0 : IndexOf(_Formats, cs.NumberFormat, "n" + cs.NumberFormat) + 164;
            int alc = cs.HorizontalAlignment == null ? 0 : (int)cs.HorizontalAlignment + 1;
            // Horizontal alignment sits in bits 0-2, wrap in bit 3 and vertical alignment from bit
            // 4.
            int align = alc | (cs.WrapText ? 8 : 0) | ((int)cs.VerticalAlignment << 4);
            int[] icv = new int[4];
            for (int i = 0; i < 4; i++)
                icv[i] = cs.BorderStyles[i] == LineStyle.None ? 0 : ColorIndex(cs.BorderColors[i]);
            // Four 4-bit line styles, then the colour indexes of sides 0 and 1, 7 bits each from
            // bit 16; border2 holds the colours of sides 2 and 3 and the fill pattern from bit 26.
            uint border1 = (uint)cs.BorderStyles[0] | (uint)cs.BorderStyles[1] << 4 | (uint)cs.BorderStyles[2] << 8
                | (uint)cs.BorderStyles[3] << 12 | (uint)icv[0] << 16 | (uint)icv[1] << 23;
            uint border2 = (uint)icv[2] | (uint)icv[3] << 7 | (uint)cs.FillPattern << 26;
            int fore = cs.FillPattern == FillPatternStyle.None ? 0x40 : ColorIndex(cs.FillColor);
            return XFRecord(font, format, 0x0001, align, 0xFC, border1, border2, (ushort)(fore | 0x41 << 7));
        }

        private static AbsXLSRec XFRecord(int AFont, int AFormat, ushort AFlags, int AAlign, byte AUsed, uint ABorder1, uint ABorder2, ushort AColors)
        {
            // The 20-byte XF body; the two bytes after the alignment byte are written as 0.
            return Rec(0x00E0, w =>
            {
                w.Write((ushort)AFont);
                w.Write((ushort)AFormat);
                w.Write(AFlags);
                w.Write((byte)AAlign);
                w.Write((byte)0);
                w.Write((byte)0);
                w.Write(AUsed);
                w.Write(ABorder1);
                w.Write(ABorder2);
                w.Write(AColors);
            });
        }

        /// <summary>
        /// The palette index of the nearest standard colour.
        /// </summary>
        private static int ColorIndex(Color AColor)
        {
            // Picks the palette entry with the smallest squared RGB distance, ignoring alpha; on a
            // tie the first entry wins. Pure red matches entry 2 exactly, which returns index 10.
            int best = 0;
            long bestDist = long.MaxValue;
            for (int i = 0; i < Palette.Length; i++)
            {
                long dr = AColor.R - (Palette[i] >> 16), dg = AColor.G - ((Palette[i] >> 8) & 0xFF), db = AColor.B - (Palette[i] & 0xFF);
                long dist = dr * dr + dg * dg + db * db;
                if (dist < bestDist)
                {
                    bestDist = dist;
                    best = i;
                }
            }
            return best + 8;
        }

        /// <summary>
        /// A UTF-16 string with its length (one byte for short strings, else two) and option byte.
        /// </summary>
        private static void WriteString(BinaryWriter w, string s, bool AShort)
        {
            // The short form caps the length byte at 255 and cuts the text to match; the long form
            // has a 16-bit length and no cut.
            if (AShort)
                w.Write((byte)Math.Min(s.Length, 255));
            else
                w.Write((ushort)s.Length);
            w.Write((byte)ExcelStringOptions.Uncompressed);
            w.Write(Encoding.Unicode.GetBytes(AShort && s.Length > 255 ? s.Substring(0, 255) : s));
        }

        private static AbsXLSRec Rec(ushort ACode, Action<BinaryWriter> AFill)
        {
            // AFill runs at once, so anything it reads must be ready when Rec is called; later
            // values are patched into Body instead.
            MemoryStream ms = new MemoryStream();
            AFill(new BinaryWriter(ms));
            return new AbsXLSRec(ACode, ms.ToArray());
        }
    }
}
