using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// One sheet of cells, merged areas and column widths, saved as an XLS (BIFF8) workbook.
    /// </summary>
    internal class ExcelWorksheet
    {
        internal const int MaxRows = 65536;
        internal const int MaxColumns = 256;

        /// <summary>
        /// Keyed by row * 256 + column, so the cells come in the row-by-row order the file needs.
        /// </summary>
        internal readonly SortedDictionary<int, ExcelCell> CellList = new SortedDictionary<int, ExcelCell>();
        internal readonly List<Rectangle> MergedAreas = new List<Rectangle>();
        internal readonly SortedDictionary<int, int> ColumnWidths = new SortedDictionary<int, int>();

        public ExcelWorksheet(string AName)
        {
            // Sheet names are at most 31 characters and can't hold []:*?/\
            foreach (char c in "[]:*?/\\")
                AName = AName.Replace(c, '_');
            Name = AName.Length > 31 ? AName.Substring(0, 31) : AName;
        }

        public string Name { get; private set; }

        /// <summary>
        /// The cell at a zero-based row and column; it is added on first use.
        /// </summary>
        public ExcelCell this[int ARow, int AColumn]
        {
            get
            {
                if (ARow < 0 || ARow >= MaxRows || AColumn < 0 || AColumn >= MaxColumns)
                    throw new ArgumentOutOfRangeException("An XLS sheet has " + MaxRows + " rows and " + MaxColumns + " columns.");
                ExcelCell res;
                int key = ARow * MaxColumns + AColumn;
                if (!CellList.TryGetValue(key, out res))
                {
                    res = new ExcelCell(this, ARow, AColumn);
                    CellList.Add(key, res);
                }
                return res;
            }
        }

        public void MergeCells(int ARow, int AColumn, int ARowCount, int AColumnCount)
        {
            MergedAreas.Add(new Rectangle(AColumn, ARow, AColumnCount, ARowCount));
        }

        /// <summary>
        /// Width in screen pixels; 0 hides the column.
        /// </summary>
        public void SetColumnWidth(int AColumn, int APixels)
        {
            ColumnWidths[AColumn] = Math.Max(0, APixels);
        }

        public void Save(Stream AStream)
        {
            XlsCompoundFile.Write(AStream, new XlsWriter(this).GetRecords());
        }

        internal static string CellName(int ARow, int AColumn)
        {
            string col = "";
            for (int c = AColumn + 1; c > 0; c = (c - 1) / 26)
                col = (char)('A' + (c - 1) % 26) + col;
            return col + (ARow + 1);
        }
    }
}
