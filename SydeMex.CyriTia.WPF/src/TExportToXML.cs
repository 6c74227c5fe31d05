/*
 * Writes an OLAP grid's cell set as a SpreadsheetML workbook with one worksheet. The stream, file
 * and cells overloads of ExportTo all lead to ExportToXMLSpreadsheet, which builds an XmlDocument.
 * It first adds a Styles block from optional base styles, then one Row per grid row, and a Cell
 * only where a grid cell starts, reading cells from OLAPExport.ICells. For data cells, and for
 * every cell when an export-cell event is present, GetFromEvent lets OLAPExport.ExportCell adjust
 * text, font and alignment. The adjusted styles are deduplicated into numbered styles that inherit
 * from the base ones. Nothing is written to the stream until the whole document is saved at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Runtime.CompilerServices;
using SydeMex.Common.Excel;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "")]
    internal class TExportToXML: TExportBase
    {
        /// <summary>
        /// Keeps no state of its own; the grid and export settings go to TExportBase, and
        /// everything read below is reached through Grid, OLAPExport and OLAPGrid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TExportToXML(TOLAPGridGeneric AGrid, TOLAPExportBase OE): base(AGrid, OE)
        {
        }

        /// <summary>
        /// The caller's stream is closed in finally, even when writing throws, so callers must not
        /// expect to keep using it after this returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ExportTo(Stream AStream)
        {
            try
            {
                ExportToXMLSpreadsheet(AStream);
            }
            finally
            {
                AStream.Close();
            }
        }

        /// <summary>
        /// FileMode.Create replaces any existing file. ExportTo(Stream) has already closed the
        /// stream by the time finally runs, and closing a FileStream a second time has no effect.
        /// The null check covers the case where opening the file throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ExportTo(string AFileName)
        {
            FileStream stream = null;
            try
            {
                stream = new FileStream(AFileName, FileMode.Create);
                ExportTo(stream);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// Replaces _ListStreams and _stream on every call and runs ExportOnReadyData with the
        /// given cells and composition before writing. The list returned holds one MemoryStream
        /// that is still open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "_stream is kept in List after loosing scope")]
        public override List<System.IO.Stream> ExportTo(TCells2Dim ACells2Dim, TComposition AComposition)
        {
            _ListStreams = new List<Stream>();
            ExportOnReadyData(ACells2Dim, AComposition);
            // The stream is left unclosed because the caller receives it in the list. After Save
            // its position is at the end, so a reader must seek to 0 first.
            _stream = new MemoryStream();
            ExportToXMLSpreadsheet(_stream);
            _ListStreams.Add(_stream);
            // Warning: _stream could not be disposed here, so before place here disposing_ call, make the deep analysis
            return _ListStreams;
        }

        /// <summary>
        /// Uses the defaults: the sheet is named "Cube", only the Default style is predefined, and
        /// the other base styles are left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExportToXMLSpreadsheet(Stream stream)
        {
            ExportToXMLSpreadsheet(stream, "", null, null, null, null, null, null);
        }

        /// <summary>
        /// A null style argument means that base style (Caption, Member, Group, Total or Data) is
        /// not emitted. Cells of that type then fall back to Default or to numbered Default styles.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public void ExportToXMLSpreadsheet(Stream stream, string sheetName, ExcelStyle defaultStyle, ExcelStyle captionStyle, ExcelStyle memberStyle, 
                                            ExcelStyle groupStyle, ExcelStyle totalStyle, ExcelStyle dataStyle)
        {
            // With no cell set, nothing at all is written, so the stream stays empty.
            if (Grid.CellSetInterface == null)
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            // The utf-8 declaration is what doc.Save uses to pick the encoding when it writes to
            // the stream.
            XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", String.Empty);
            doc.AppendChild(dec);

            /* <ss:Workbook> */
            XmlElement workbook = doc.CreateElement("ss:Workbook", "urn:schemas-microsoft-com:office:spreadsheet");
            // Declares the default namespace and the o, x, ss and html prefixes on the root. Both
            // the default namespace and ss map to the spreadsheet namespace, so ss-prefixed names
            // and plain names refer to the same schema.
            workbook.SetAttribute("xmlns", "urn:schemas-microsoft-com:office:spreadsheet");
            workbook.SetAttribute("xmlns:o", "urn:schemas-microsoft-com:office:office");
            workbook.SetAttribute("xmlns:x", "urn:schemas-microsoft-com:office:excel");
            workbook.SetAttribute("xmlns:ss", "urn:schemas-microsoft-com:office:spreadsheet");
            workbook.SetAttribute("xmlns:html", "http://www.w3.org/TR/REC-html40");
            doc.AppendChild(workbook);

            /* <ss:Styles> */
            XmlElement styles = doc.CreateElement("ss:Styles", "urn:schemas-microsoft-com:office:spreadsheet");
            workbook.AppendChild(styles);

            /* <ss:Style Default> */
            if (defaultStyle == null)
            {
                // A Default style is always emitted; without an argument it is filled from a new
                // ExcelStyle.
                defaultStyle = new ExcelStyle();
            }
            XmlElement style = doc.CreateElement("ss:Style", "urn:schemas-microsoft-com:office:spreadsheet");
            styles.AppendChild(style);
            // ID is set as a namespaced attribute, written as ss:ID. The IDs Default, Caption,
            // Member, Group, Total and Data are what cells name in StyleID and what numbered
            // styles name as Parent.
            style.SetAttribute("ID", "urn:schemas-microsoft-com:office:spreadsheet", "Default");
            defaultStyle.FillXMLAttribute(style, doc);
            /* </ss:Style> */
            /* <ss:Style Caption> */
            if (captionStyle != null)
            {
                style = doc.CreateElement("ss:Style", "urn:schemas-microsoft-com:office:spreadsheet");
                styles.AppendChild(style);
                style.SetAttribute("ID", "urn:schemas-microsoft-com:office:spreadsheet", "Caption");
                captionStyle.FillXMLAttribute(style, doc);
            }
            /* </ss:Style> */
            /* <ss:Style Member> */
            if (memberStyle != null)
            {
                style = doc.CreateElement("ss:Style", "urn:schemas-microsoft-com:office:spreadsheet");
                styles.AppendChild(style);
                style.SetAttribute("ID", "urn:schemas-microsoft-com:office:spreadsheet", "Member");
                memberStyle.FillXMLAttribute(style, doc);
            }
            /* </ss:Style> */
            /* <ss:Style Group> */
            if (groupStyle != null)
            {
                // Group inherits from Member through Parent only when memberStyle was given;
                // otherwise it stands alone.
                style = doc.CreateElement("ss:Style", "urn:schemas-microsoft-com:office:spreadsheet");
                styles.AppendChild(style);
                style.SetAttribute("ID", "urn:schemas-microsoft-com:office:spreadsheet", "Group");
                if (memberStyle != null)
                    style.SetAttribute("Parent", "urn:schemas-microsoft-com:office:spreadsheet", "Member");
                groupStyle.FillXMLAttribute(style, doc);
            }
            /* </ss:Style> */
            /* <ss:Style Total> */
            if (totalStyle != null)
            {
                // Total inherits from Member under the same rule as Group.
                style = doc.CreateElement("ss:Style", "urn:schemas-microsoft-com:office:spreadsheet");
                styles.AppendChild(style);
                style.SetAttribute("ID", "urn:schemas-microsoft-com:office:spreadsheet", "Total");
                if (memberStyle != null)
                    style.SetAttribute("Parent", "urn:schemas-microsoft-com:office:spreadsheet", "Member");
                totalStyle.FillXMLAttribute(style, doc);
            }
            /* </ss:Style> */
            /* <ss:Style Data> */
            if (dataStyle != null)
            {
                style = doc.CreateElement("ss:Style", "urn:schemas-microsoft-com:office:spreadsheet");
                styles.AppendChild(style);
                style.SetAttribute("ID", "urn:schemas-microsoft-com:office:spreadsheet", "Data");
                dataStyle.FillXMLAttribute(style, doc);
            }
            /* </ss:Styles> */

            /* <ss:Worksheet> */      
            XmlElement worksheet = doc.CreateElement("ss:Worksheet", "urn:schemas-microsoft-com:office:spreadsheet");
            workbook.AppendChild(worksheet);
            // A null or empty sheetName becomes "Cube".
            worksheet.SetAttribute("Name", "urn:schemas-microsoft-com:office:spreadsheet", String.IsNullOrEmpty(sheetName) ? "Cube" : sheetName);
            /* </ss:Worksheet> */

            /* <ss:Table> */
            XmlElement table = doc.CreateElement("ss:Table", "urn:schemas-microsoft-com:office:spreadsheet");
            worksheet.AppendChild(table);
            // Declares the full grid size. Merged cells do not change these counts, because spans
            // only cover positions that are already counted.
            table.SetAttribute("ExpandedColumnCount", "urn:schemas-microsoft-com:office:spreadsheet", Grid.CellSetInterface.ColumnCount.ToString());
            table.SetAttribute("ExpandedRowCount", "urn:schemas-microsoft-com:office:spreadsheet", Grid.CellSetInterface.RowCount.ToString());
            // Emits one Column per grid column with a 1-based Index, the same numbering the Cell
            // Index attributes use below.
            for (int c = 1; c <= Grid.CellSetInterface.ColumnCount; c++)
            {
                XmlElement column = doc.CreateElement("ss:Column", "urn:schemas-microsoft-com:office:spreadsheet");
                table.AppendChild(column);
                column.SetAttribute("Index", "urn:schemas-microsoft-com:office:spreadsheet", c.ToString());
            }
            /* </ss:Table> */
            
            ExcelStyle defStyle = new ExcelStyle();
            // Each list caches the distinct styles already emitted under one base name, and a
            // style's position k in its list gives its ID. For example, the first distinct member
            // style becomes Member0 and the next different one Member1. definedDefault is shared
            // by every cell type whose base style is null, so equal styles from data and caption
            // cells both reuse the same DefaultN.
            List<ExcelStyle> definedDefault = new List<ExcelStyle>();
            List<ExcelStyle> definedCaption = new List<ExcelStyle>();
            List<ExcelStyle> definedMember = new List<ExcelStyle>();
            List<ExcelStyle> definedGroup = new List<ExcelStyle>();
            List<ExcelStyle> definedTotal = new List<ExcelStyle>();
            List<ExcelStyle> definedData = new List<ExcelStyle>();
            // Every grid row gets a Row element, even one fully covered by spans from above. Rows
            // carry no Index, so this keeps the row numbering aligned.
            for (int i = 0; i < Grid.CellSetInterface.RowCount; i++)
            {
                /* <ss:Row> */
                XmlElement row = doc.CreateElement("ss:Row", "urn:schemas-microsoft-com:office:spreadsheet");
                table.AppendChild(row);
                /* </ss:Row> */
                for (int j = 0; j < Grid.CellSetInterface.ColumnCount; j++)
                {
                    // ICells is indexed by column first, then row. A Cell is written only at the
                    // top-left position of a cell. For example, a member starting at (0,0) with
                    // RowSpan 2 is written in row 0 with MergeDown 1 and skipped in row 1.
                    ICell cell = OLAPExport.ICells[j, i];
                    if (cell.StartColumn == j && cell.StartRow == i)
                    {
                        /* <ss:Cell Index=""> */
                        XmlElement xmlCell = doc.CreateElement("ss:Cell", "urn:schemas-microsoft-com:office:spreadsheet");
                        ExportToExcelArgs e = null;
                        // The full styling path always runs for data cells. Other cells take it
                        // only when an export-cell event is present; otherwise e stays null and
                        // only base StyleIDs are applied.
                        if (OLAPExport.PresentEventExportCell || cell.CellType == TCellType.ctData)
                        {
                            // Only data cells whose value RadarUtils.IsNumeric accepts become
                            // Number; every other cell is String.
                            string cellType = "String";
                            if (cell.CellType == TCellType.ctData)
                            {
                                IDataCell dataCell = cell as IDataCell;
                                if (RadarUtils.IsNumeric(dataCell.Data))
                                {
                                    cellType = "Number";
                                }
                            }
                            // Later checks override earlier ones, so a member cell that is both a
                            // group and a total ends up with totalStyle when one is given.
                            ExcelStyle currStyle = defaultStyle;
                            if (dataStyle != null && cell.CellType == TCellType.ctData)
                            {
                                currStyle = dataStyle;
                            }
                            if (captionStyle != null && cell.CellType == TCellType.ctLevel)
                            {
                                currStyle = captionStyle;
                            }
                            if (cell.CellType == TCellType.ctMember)
                            {
                                IMemberCell memberCell = cell as IMemberCell;
                                if (memberStyle != null)
                                {
                                    currStyle = memberStyle;
                                }
                                if (memberCell.IsGroup && groupStyle != null)
                                {
                                    currStyle = groupStyle;
                                }
                                if (memberCell.IsTotal && totalStyle != null)
                                {
                                    currStyle = totalStyle;
                                }
                            }
                            // The steps below, up to the style lookup, write their changes into
                            // e.CellStyle.
                            e = new ExportToExcelArgs(cell, cellType, currStyle, OLAPGrid);
                            if (cell.CellType == TCellType.ctData)
                            {
                                // A data cell takes its measure's DefaultFormat as the number
                                // format; a null measure leaves the format unchanged.
                                TMeasure measure = (cell as IDataCell).Address.Measure;
                                if (measure != null)
                                {
                                    e.CellStyle.NumberFormat = measure.DefaultFormat;
                                }
                            }
                            // The returned args carry the text, font and alignment after the
                            // export-cell event, and these override what was set so far.
                            TEventExportCellArgs cp = GetFromEvent(cell, e);
                            // Near, Center and Far map to Left, Center and Right horizontally; the
                            // next switch maps them to Top, Center and Bottom vertically.
                            switch (cp.AlignText)
                            {
                                case System.Drawing.StringAlignment.Center: { e.CellStyle.Alignment.Horizontal = XlHAlign.Center; break; }
                                case System.Drawing.StringAlignment.Far: { e.CellStyle.Alignment.Horizontal = XlHAlign.Right; break; }
                                case System.Drawing.StringAlignment.Near: { e.CellStyle.Alignment.Horizontal = XlHAlign.Left; break; }
                            }
                            switch (cp.AlingLine)
                            {
                                case System.Drawing.StringAlignment.Center: { e.CellStyle.Alignment.Vertical = XlVAlign.Center; break; }
                                case System.Drawing.StringAlignment.Far: { e.CellStyle.Alignment.Vertical = XlVAlign.Bottom; break; }
                                case System.Drawing.StringAlignment.Near: { e.CellStyle.Alignment.Vertical = XlVAlign.Top; break; }
                            }
                            // Size, name, bold, italic and strikeout are always copied from the
                            // event font. Underline is only ever set to Single here and is never
                            // reset.
                            e.CellStyle.Font.Size = cp.Font.Size;
                            e.CellStyle.Font.FontName = cp.Font.Name;
                            e.CellStyle.Font.Bold = (cp.Font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold;
                            e.CellStyle.Font.Italic = (cp.Font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic;
                            e.CellStyle.Font.StrikeThrough = (cp.Font.Style & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout;
                            if ((cp.Font.Style & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline)
                            {
                                e.CellStyle.Font.Underline = XlUnderlineStyle.Single;
                            }
                            // cp.Text was seeded from e.Text before the event, so an event that
                            // leaves Text alone keeps the original text.
                            e.Text = cp.Text;
                            // A style that differs from a plain ExcelStyle gets a numbered style
                            // for its cell type. One that matches only references the base style.
                            if (!defStyle.IsEqual(e.CellStyle))
                            {
                                if (cell.CellType == TCellType.ctData)
                                {
                                    // Searches the list for an equal style and reuses its index;
                                    // otherwise it emits StyleName plus the list count and appends
                                    // the style. With dataStyle set, the name comes from the
                                    // exprt_Data resource string and the list is definedData. With
                                    // dataStyle null, it is "Default" with definedDefault and no
                                    // Parent.
                                    bool defined = false;
                                    string StyleName = dataStyle == null ? "Default" : RadarUtils.GetResStr("exprt_Data");
                                    List<ExcelStyle> dl = dataStyle == null ? definedDefault : definedData;
                                    for (int k = 0; k < dl.Count; k++)
                                    {
                                        if (dl[k].IsEqual(e.CellStyle))
                                        {
                                            xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", StyleName + k.ToString());
                                            defined = true;
                                            break;
                                        }
                                    }
                                    if (!defined)
                                    {
                                        // Appending to the Styles element created earlier keeps
                                        // new styles ahead of the Worksheet in the output, even
                                        // though they are made while rows are written.
                                        style = doc.CreateElement("ss:Style", "urn:schemas-microsoft-com:office:spreadsheet");
                                        styles.AppendChild(style);
                                        style.SetAttribute("ID", "urn:schemas-microsoft-com:office:spreadsheet", StyleName + dl.Count.ToString());
                                        // Numbered styles in definedDefault get no Parent; all
                                        // others name their base style as Parent.
                                        if (dl != definedDefault)
                                        {
                                            style.SetAttribute("Parent", "urn:schemas-microsoft-com:office:spreadsheet", StyleName);
                                        }
                                        e.CellStyle.FillXMLAttribute(style, doc);
                                        xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", StyleName + dl.Count.ToString());
                                        dl.Add(e.CellStyle);
                                    }
                                }
                                if (cell.CellType == TCellType.ctLevel)
                                {
                                    bool defined = false;
                                    // Caption cells deduplicate the same way, under "Caption" when
                                    // captionStyle is given, else under the shared Default list.
                                    string StyleName = captionStyle == null ? "Default" : "Caption";
                                    List<ExcelStyle> dl = captionStyle == null ? definedDefault : definedCaption;
                                    for (int k = 0; k < dl.Count; k++)
                                    {
                                        if (dl[k].IsEqual(e.CellStyle))
                                        {
                                            xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", StyleName + k.ToString());
                                            defined = true;
                                            break;
                                        }
                                    }
                                    if (!defined)
                                    {
                                        style = doc.CreateElement("ss:Style", "urn:schemas-microsoft-com:office:spreadsheet");
                                        styles.AppendChild(style);
                                        style.SetAttribute("ID", "urn:schemas-microsoft-com:office:spreadsheet", StyleName + dl.Count.ToString());
                                        if (dl != definedDefault)
                                        {
                                            style.SetAttribute("Parent", "urn:schemas-microsoft-com:office:spreadsheet", StyleName);
                                        }
                                        e.CellStyle.FillXMLAttribute(style, doc);
                                        xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", StyleName + dl.Count.ToString());
                                        dl.Add(e.CellStyle);
                                    }
                                }
                                if (cell.CellType == TCellType.ctMember)
                                {
                                    bool defined = false;
                                    IMemberCell memberCell = cell as IMemberCell;
                                    string StyleName = memberStyle == null ? "Default" : "Member";
                                    List<ExcelStyle> dl = memberStyle == null ? definedDefault : definedMember;
                                    // Total is checked after Group, so a member that is both uses
                                    // the Total name and list.
                                    if (memberCell.IsGroup && groupStyle != null)
                                    {
                                        StyleName = "Group";
                                        dl = definedGroup;
                                    }
                                    if (memberCell.IsTotal && totalStyle != null)
                                    {
                                        StyleName = "Total";
                                        dl = definedTotal;
                                    }
                                    for (int k = 0; k < dl.Count; k++)
                                    {
                                        if (dl[k].IsEqual(e.CellStyle))
                                        {
                                            xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", StyleName + k.ToString());
                                            defined = true;
                                            break;
                                        }
                                    }
                                    if (!defined)
                                    {
                                        style = doc.CreateElement("ss:Style", "urn:schemas-microsoft-com:office:spreadsheet");
                                        styles.AppendChild(style);
                                        style.SetAttribute("ID", "urn:schemas-microsoft-com:office:spreadsheet", StyleName + dl.Count.ToString());
                                        if (dl != definedDefault)
                                        {
                                            style.SetAttribute("Parent", "urn:schemas-microsoft-com:office:spreadsheet", StyleName);
                                        }
                                        e.CellStyle.FillXMLAttribute(style, doc);
                                        xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", StyleName + dl.Count.ToString());
                                        dl.Add(e.CellStyle);
                                    }
                                }
                            }
                            else
                            {
                                // For an unstyled cell, only the base StyleID is written. If its
                                // type has no base style, no StyleID is written. Here Group is
                                // checked before Total, so a member that is both gets Group.
                                if (dataStyle != null && cell.CellType == TCellType.ctData)
                                {
                                    xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", "Data");
                                }
                                if (captionStyle != null && cell.CellType == TCellType.ctLevel)
                                {
                                    xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", "Caption");
                                }
                                if (cell.CellType == TCellType.ctMember)
                                {
                                    IMemberCell memberCell = cell as IMemberCell;
                                    if (memberCell.IsGroup && groupStyle != null)
                                    {
                                        xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", "Group");
                                    }
                                    else
                                        if (memberCell.IsTotal && totalStyle != null)
                                        {
                                            xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", "Total");
                                        }
                                        else
                                            if (memberStyle != null)
                                            {
                                                xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", "Member");
                                            }
                                }
                            }
                        }
                        else
                        {
                            // This path is reached only by non-data cells when no event is
                            // present. It applies the same base StyleIDs with Group checked before
                            // Total, and writes no StyleID when the type has no base style.
                            if (dataStyle != null && cell.CellType == TCellType.ctData)
                            {
                                xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", "Data");
                            }
                            if (captionStyle != null && cell.CellType == TCellType.ctLevel)
                            {
                                xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", "Caption");
                            }
                            if (cell.CellType == TCellType.ctMember)
                            {
                                IMemberCell memberCell = cell as IMemberCell;
                                if (memberCell.IsGroup && groupStyle != null)
                                {
                                    xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", "Group");
                                }
                                else if (memberCell.IsTotal && totalStyle != null)
                                {
                                    xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", "Total");
                                }
                                else if (memberStyle != null)
                                {
                                    xmlCell.SetAttribute("StyleID", "urn:schemas-microsoft-com:office:spreadsheet", "Member");
                                }
                            }
                        }
                        row.AppendChild(xmlCell);
                        // Spans become extra cells to merge. For example, RowSpan 3 gives
                        // MergeDown 2 and ColSpan 2 gives MergeAcross 1.
                        if (cell.RowSpan > 1)
                        {
                            xmlCell.SetAttribute("MergeDown", "urn:schemas-microsoft-com:office:spreadsheet", (cell.RowSpan - 1).ToString());
                        }
                        if (cell.ColSpan > 1)
                        {
                            xmlCell.SetAttribute("MergeAcross", "urn:schemas-microsoft-com:office:spreadsheet", (cell.ColSpan - 1).ToString());
                        }
                        // Index is always written, 1-based, because covered positions are skipped.
                        // Without it, later cells in the row would shift left; for example, if
                        // column 0 is covered by a span from above, the cell at j=1 still gets
                        // Index 2.
                        xmlCell.SetAttribute("Index", "urn:schemas-microsoft-com:office:spreadsheet", (cell.StartColumn + 1).ToString());
                        /* </ss:Cell> */
                        
                        XmlElement xmlData = doc.CreateElement("ss:Data", "urn:schemas-microsoft-com:office:spreadsheet");
                        xmlCell.AppendChild(xmlData);
                        // With no args, the cell text falls back to cell.Value and the Type
                        // attribute is String.
                        if (e == null)
                        {
                            String strdata = null;
                            if (cell.CellType != TCellType.ctData)
                            {
                                xmlData.SetAttribute("Type", "urn:schemas-microsoft-com:office:spreadsheet", "String");
                            }
                            else
                            {
                                IDataCell dataCell = cell as IDataCell;
                                if (RadarUtils.IsNumeric(dataCell.Data))
                                {
                                    xmlData.SetAttribute("Type", "urn:schemas-microsoft-com:office:spreadsheet", "String");
                                    strdata = Convert.ToDouble(dataCell.Data).ToString(NumberFormatInfo.InvariantInfo);
                                }
                                else
                                {
                                    xmlData.SetAttribute("Type", "urn:schemas-microsoft-com:office:spreadsheet", "String");
                                }
                            }
                            if (strdata == null)
                            {
                                strdata = cell.Value;
                            }
                            XmlText textData = doc.CreateTextNode(strdata);
                            xmlData.AppendChild(textData);
                        }
                        else
                        {
                            // Type is the Number or String chosen earlier, and the text is the
                            // event-adjusted e.Text.
                            xmlData.SetAttribute("Type", "urn:schemas-microsoft-com:office:spreadsheet", e.CellType);
                            XmlText textData = doc.CreateTextNode(e.Text);
                            xmlData.AppendChild(textData);
                        }
                    }
                }
            }
            // The whole document is written in one Save. An exception before this point leaves the
            // stream untouched.
            doc.Save(stream);
        }

        /// <summary>
        /// Picks a clone of the export options' view for the cell type. For members, group is
        /// checked before total, then the plain member view; data cells use the total or plain data
        /// view; level cells use the caption view; any other type uses the member view. It then
        /// builds the event args, seeds their Text from e.Text, hands them to OLAPExport.ExportCell
        /// and returns them so the caller can read the text, font and alignment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TEventExportCellArgs GetFromEvent(ICell c, ExportToExcelArgs e)
        {
            TCellView cv = null;
            IMemberCell memberCell = c as IMemberCell;
            switch (c.CellType)
            {
                case TCellType.ctMember:
                    {
                        if (memberCell.IsGroup)
                        {
                            cv = OLAPExport.Options.CellGroupView.Clone();
                        }
                        else
                        {
                            if (memberCell.IsTotal)
                            {
                                cv = OLAPExport.Options.CellMemberTotalView.Clone();
                            }
                            else
                            {
                                cv = OLAPExport.Options.CellMemberView.Clone();
                            }
                        }
                        break;
                    }
                case TCellType.ctData:
                    {
                        IDataCell dataCell = c as IDataCell;
                        if (dataCell.IsTotal)
                        {
                            cv = OLAPExport.Options.CellDataTotalView.Clone();
                        }
                        else
                        {
                            cv = OLAPExport.Options.CellDataView.Clone();
                        }
                        break;
                    }
                case TCellType.ctLevel:
                    {
                        cv = OLAPExport.Options.CellCaptionView.Clone();
                        break;
                    }
                default:
                    {
                        cv = OLAPExport.Options.CellMemberView.Clone();
                        break;
                    }
            }

            // OLAPExport.ConvertType is passed along with the view and cell, and is not read
            // anywhere else in this class.
            TEventExportCellArgs ce = new TEventExportCellArgs(cv, c, OLAPExport.ConvertType);
            ce.Text = e.Text;
            OLAPExport.ExportCell(ce);
            return ce;
        }
    }
}
