using System;
using System.Globalization;
using SydeMex.Common.Excel;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>One cell on its way to the XML spreadsheet: its own copy of the style, its type ("String" or "Number") and its text.</summary>
    internal class ExportToExcelArgs : EventArgs
    {
        public ExportToExcelArgs(ICell cell, string cellType, ExcelStyle style, TOLAPGridGeneric grid)
        {
            Cell = cell;
            CellType = cellType;
            CellStyle = style.Clone();
            var dc = cell as IDataCell;
            Text = cellType == "Number" && dc != null ? Convert.ToString(dc.Data, CultureInfo.InvariantCulture) : TCell.GetText(cell, grid);
        }

        public ICell Cell { get; private set; }
        public string CellType { get; private set; }
        public ExcelStyle CellStyle { get; private set; }
        public string Text { get; set; }
    }
}
