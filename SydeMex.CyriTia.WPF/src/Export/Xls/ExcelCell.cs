using System;
using System.Drawing;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// One cell of a worksheet: its value and style. Formulas and comments are not written to XLS
    /// by this writer, so they can't be set.
    /// </summary>
    internal class ExcelCell : AbstractRange
    {
        private static readonly string DefaultStyleKey = new CellStyle().Key;
        private object _Value;
        private CellStyle _Style;

        public ExcelCell(ExcelWorksheet parent, int row, int column)
            : base(parent)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; private set; }
        public int Column { get; private set; }

        public override object Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                CheckMultiline(value);
            }
        }

        /// <summary>
        /// Created on first use, so a handler can change the style of any cell.
        /// </summary>
        public override CellStyle Style
        {
            get
            {
                if (_Style == null)
                    _Style = new CellStyle();
                return _Style;
            }
            set { _Style = value; }
        }

        public override bool IsStyleDefault
        {
            get { return _Style == null || _Style.Key == DefaultStyleKey; }
        }

        public override string Formula
        {
            get { return null; }
            set { throw new NotSupportedException("Formulas are not written to XLS files."); }
        }

        public override ExcelComment Comment
        {
            get { return null; }
            set { throw new NotSupportedException("Comments are not written to XLS files."); }
        }

        public override void SetBorders(MultipleBorders multipleBorders, Color lineColor, LineStyle lineStyle)
        {
            Style.SetBorders(multipleBorders, lineColor, lineStyle);
        }
    }
}
