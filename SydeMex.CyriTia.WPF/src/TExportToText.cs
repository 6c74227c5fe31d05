/*
 * Writes the composed grid as delimited text. Each page's rows go out one per line, with cells
 * joined by BreakingSymbol, and a newline follows each page. Strings are encoded with the
 * exporter's Encoding and written to _stream. In multi-page mode each page goes instead to its own
 * MemoryStream, framed by the title and page number and collected in the stream list.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.IO;

namespace SydeMex.CyriTia.WPF
{
	/// <summary>
	/// Serves for conversion of data to the text format
	/// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    internal class TExportToText : TExportBase
    {
        // Value stored/returned when the "BreakingSymbol" altered/needed.
        private String _BreakingSymbol = "\t";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TExportToText(TOLAPGridGeneric AGrid, TOLAPExportBase OE) : base(AGrid, OE)
        { }

        public String BreakingSymbol
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _BreakingSymbol; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _BreakingSymbol = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ExportTo(Stream AStream)
        {
            base.ExportTo(AStream);
        }

        /// <summary>
        /// FileMode.Create creates or truncates the file, and the finally block closes it even when
        /// the export throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ExportTo(string AFileName)
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(AFileName, System.IO.FileMode.Create);
                ExportTo(fs);
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }

        /// <summary>
        /// Encodes with Encoding, which is UTF-8 when no owner is set, and skips the write when the
        /// result is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Write(string Text)
        {
            var AByteArray = Encoding.GetBytes(Text);
            if (AByteArray.Length > 0)
                _stream.Write(AByteArray, 0, AByteArray.Length);
        }

        /// <summary>
        /// In multi-page mode the newline after a page lands in that page's MemoryStream, because
        /// _stream still points to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void Export(TComposition AComposition)
        {
            base.Export(AComposition);
            foreach (TPage APage in AComposition)
            {
                ExportPage(APage);
                Write(Environment.NewLine);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void ExportPage(TPage APage)
        {
            if (this.ItsMultiPageExport)
            {
                _stream = new MemoryStream();
                Write(TextPageTitle());
                Write(Environment.NewLine);
            }

            foreach (TRow ARow in APage)
            {
                ExportRow(ARow);
                Write(Environment.NewLine);
            }
            if (this.ItsMultiPageExport)
            {
                Write(TextPageNumber(APage));
                _ListStreams.Add(_stream);
            }
        }

        /// <summary>
        /// The counter starts at ItemsCount and is tested before each decrement, so a separator
        /// follows a cell while it is still positive; with 3 items it reads 3, 2 and 1 for the
        /// three cells.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void ExportRow(TRow ARow)
        {
            int groups = ARow.ItemsCount;
            foreach (TCell ACell in ARow)
            {
                ExportCell(ACell);
                if (groups-- > 0)
                    Write(this._BreakingSymbol);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void ExportCell(TCell ACell)
        {
            Write(ACell.Text);
        }
    }
}
