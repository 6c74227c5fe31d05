using System;
using System.Drawing;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Serves for conversion of data to the XLS (Excel 97-2003 workbook) format: one worksheet
    /// with the grid's texts, data numbers in the XLS options' formats, merged spans and the
    /// cells' fonts, alignment, fill and borders.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    internal class TExportToXLS : TExportBase
    {
        private ExcelWorksheet _Sheet;

        public TExportToXLS(TOLAPGridGeneric AGrid, TOLAPExportBase OE)
            : base(AGrid, OE)
        {
        }

        public override void ExportTo(string AFileName)
        {
            using (FileStream fs = new FileStream(AFileName, FileMode.Create))
                ExportTo(fs);
        }

        /// <summary>
        /// The sheet is written once all pages are in. In multi-page mode it goes to a new
        /// MemoryStream added to the returned list.
        /// </summary>
        internal override void Export(TComposition AComposition)
        {
            base.Export(AComposition);
            string name = OLAPExport.OptionsXLS.WorkSheetNameFormat;
            _Sheet = new ExcelWorksheet(String.IsNullOrEmpty(name) ? RadarUtils.GetResStr("exprt_Worksheet") : name);
            if (Cells2Dim != null)
                for (int i = 0; i < Cells2Dim.ColWidths.Count; i++)
                    _Sheet.SetColumnWidth(i, Cells2Dim.ColWidths[i]);
            foreach (TPage APage in AComposition)
                ExportPage(APage);
            if (ItsMultiPageExport)
            {
                _stream = new MemoryStream();
                _ListStreams.Add(_stream);
            }
            _Sheet.Save(_stream);
        }

        internal override void ExportPage(TPage APage)
        {
            foreach (TRow ARow in APage)
                ExportRow(ARow);
        }

        internal override void ExportRow(TRow ARow)
        {
            foreach (TCell ACell in ARow)
                ExportCell(ACell);
        }

        /// <summary>
        /// Numeric data go out as numbers, in the percent format when their text ends with the
        /// percent symbol, else in the number format (FormatData when that is empty). A white or
        /// transparent background is left unfilled so the sheet's grid lines stay visible.
        /// </summary>
        internal override void ExportCell(TCell ACell)
        {
            if (ACell.Empty)
                return;
            ExcelCell ec = _Sheet[ACell.Row, ACell.Col];
            CellStyle cs = ec.Style;
            IDataCell dataCell = ACell.Cell as IDataCell;
            if (dataCell != null && RadarUtils.IsNumeric(dataCell.Data))
            {
                TFormatOptionsXLS options = OLAPExport.OptionsXLS;
                ec.Value = Convert.ToDouble(dataCell.Data);
                string format = ACell.Text.TrimEnd().EndsWith(OLAPExport.CultureInfo.NumberFormat.PercentSymbol)
                    ? options.PercentFormat : options.NumberFormat;
                cs.NumberFormat = String.IsNullOrEmpty(format) ? options.FormatData : format;
            }
            else
                ec.Value = ACell.Text;
            TCellView view = ACell.View;
            cs.Font = view.Font;
            cs.HorizontalAlignment = view.AlignText;
            cs.VerticalAlignment = view.AlignLine;
            if (view.Background.A != 0 && view.Background.ToArgb() != Color.White.ToArgb())
            {
                cs.FillPattern = FillPatternStyle.Solid;
                cs.FillColor = view.Background;
            }
            if (view.BorderColor.A != 0)
                ec.SetBorders(MultipleBorders.Outside, view.BorderColor, LineStyle.Thin);
            if (OLAPExport.OptionsXLS.MergeCell && (ACell.RowSpan > 1 || ACell.ColSpan > 1))
                _Sheet.MergeCells(ACell.Row, ACell.Col, ACell.RowSpan, ACell.ColSpan);
            OLAPExport.ChangeExcelCellFormat(ACell, cs, ec);
        }
    }
}
