/*
 * Checks the worksheet writer by saving a sheet to memory and parsing the resulting records back
 * with the library's own record reader. Save returns the records in file order. SharedStrings
 * rebuilds the shared string table from its first record and the continuation records after it.
 * The tests then find records by code and read values from their bodies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SydeMex.CyriTia.WPF;
using Xunit;

namespace Tests.Export
{
    public class XlsWriterTests
    {
        // The compound file header takes the first 512 bytes; the workbook stream follows it.
        static List<AbsXLSRec> Save(ExcelWorksheet ws)
        {
            MemoryStream ms = new MemoryStream();
            ws.Save(ms);
            byte[] file = ms.ToArray();
            AbsXLSRecords records = new AbsXLSRecords();
            // One byte per char, so PeekChar never meets a multi-byte sequence in the binary data.
            records.Read(new BinaryReader(new MemoryStream(file, 512, file.Length - 512), Encoding.GetEncoding(28591)), new IoOperationInfo());
            return records.Cast<AbsXLSRec>().ToList();
        }

        // Strings of the SST record and its CONTINUE records; a string cut at a record end goes on
        // after an option byte (this writer stores all strings as UTF-16).
        static List<string> SharedStrings(List<AbsXLSRec> records)
        {
            int first = records.FindIndex(r => r.RecordCode == 0xFC);
            // Takes the record with code 0xFC and the 0x3C records directly after it; TakeWhile
            // stops at the first record with any other code.
            List<byte[]> parts = records.Skip(first).TakeWhile((r, i) => i == 0 || r.RecordCode == 0x3C).Select(r => r.Body).ToList();
            List<string> res = new List<string>();
            // Bytes 4–7 of the first body hold the number of unique strings, and the strings begin
            // at byte 8.
            int p = 0, pos = 8;
            byte[] b = parts[0];
            while (res.Count < BitConverter.ToInt32(parts[0], 4))
            {
                if (pos == b.Length) { b = parts[++p]; pos = 0; }
                int cch = BitConverter.ToUInt16(b, pos);
                // Skips the 2-byte character count and the option byte; the characters follow as
                // UTF-16.
                pos += 3;
                StringBuilder sb = new StringBuilder();
                while (sb.Length < cch)
                {
                    // A string cut at a record end resumes after that record's option byte, hence
                    // position 1. A string that starts at the beginning of a record begins at
                    // position 0, as the check above handles.
                    if (pos == b.Length) { b = parts[++p]; pos = 1; }
                    // Takes as many whole characters as the current record has left. The
                    // 9003-character text needs 18006 bytes and so spans several records.
                    int n = Math.Min(cch - sb.Length, (b.Length - pos) / 2);
                    sb.Append(Encoding.Unicode.GetString(b, pos, n * 2));
                    pos += n * 2;
                }
                res.Add(sb.ToString());
            }
            return res;
        }

        [Fact]
        public void SavedSheetHoldsTextsAndNumbers()
        {
            string longText = new string('x', 9000) + "end";
            ExcelWorksheet ws = new ExcelWorksheet("Cube");
            ws[0, 0].Value = "Region";
            ws[0, 1].Value = "Sales";
            ws[1, 0].Value = "North";
            ws[1, 1].Value = 1234.5;
            ws[2, 0].Value = longText;
            ws[2, 1].Value = "Sales";
            List<AbsXLSRec> records = Save(ws);

            // The repeated "Sales" is stored once, giving four strings, but each of the five text
            // cells still gets its own 0xFD record.
            Assert.Equal(new[] { "Region", "Sales", "North", longText }, SharedStrings(records));
            Assert.Equal(5, records.Count(r => r.RecordCode == 0xFD));
            AbsXLSRec number = records.Single(r => r.RecordCode == 0x203);
            // The double value starts after the first six bytes of the record body.
            Assert.Equal(1234.5, BitConverter.ToDouble(number.Body, 6));
        }

        [Fact]
        public void SheetListPointsAtTheSheetsBof()
        {
            ExcelWorksheet ws = new ExcelWorksheet("Cube");
            ws[0, 0].Value = "Region";
            List<AbsXLSRec> records = Save(ws);

            AbsXLSRec boundSheet = records.Single(r => r.RecordCode == 0x85);
            // Takes the second 0x809 record; the sheet list entry's first four bytes must equal
            // that record's Address.
            AbsXLSRec sheetBof = records.Where(r => r.RecordCode == 0x809).ElementAt(1);
            Assert.Equal(sheetBof.Address, BitConverter.ToInt32(boundSheet.Body, 0));
        }

        [Fact]
        public void OnlyTextWithLineFeedTurnsWrappingOn()
        {
            ExcelWorksheet ws = new ExcelWorksheet("Cube");
            ws[0, 0].Value = "one line";
            ws[0, 1].Value = "two\nlines";

            // Text without a line feed keeps the default style.
            Assert.True(ws[0, 0].IsStyleDefault);
            Assert.True(ws[0, 1].Style.WrapText);
        }
    }
}
