using System.Drawing;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// The look of a cell: number format, wrapping, alignment, font, fill and borders. Cells with
    /// equal styles share one XF record in the file.
    /// </summary>
    internal class CellStyle : ICellStyle
    {
        /// <summary>
        /// Border line and colour per side, in the order left, right, top, bottom.
        /// </summary>
        internal readonly LineStyle[] BorderStyles = new LineStyle[4];
        internal readonly Color[] BorderColors = new Color[4];

        public string NumberFormat { get; set; }
        public bool WrapText { get; set; }

        /// <summary>
        /// Null leaves the general alignment: text to the left, numbers to the right.
        /// </summary>
        public StringAlignment? HorizontalAlignment;
        public StringAlignment VerticalAlignment = StringAlignment.Far;

        /// <summary>
        /// Null means the workbook's default font.
        /// </summary>
        public Font Font;
        public FillPatternStyle FillPattern;
        public Color FillColor;

        public void SetBorders(MultipleBorders multipleBorders, Color lineColor, LineStyle lineStyle)
        {
            for (int i = 0; i < 4; i++)
                if (((int)multipleBorders & (1 << i)) != 0)
                {
                    BorderStyles[i] = lineStyle;
                    BorderColors[i] = lineColor;
                }
        }

        internal string FontKey
        {
            get { return Font == null ? "" : Font.Name + "|" + Font.SizeInPoints + "|" + Font.Style; }
        }

        internal string Key
        {
            get
            {
                string res = NumberFormat + "|" + WrapText + "|" + HorizontalAlignment + "|" + VerticalAlignment + "|" + FontKey
                    + "|" + FillPattern + "|" + FillColor.ToArgb();
                for (int i = 0; i < 4; i++)
                    res += "|" + BorderStyles[i] + "|" + BorderColors[i].ToArgb();
                return res;
            }
        }
    }
}
