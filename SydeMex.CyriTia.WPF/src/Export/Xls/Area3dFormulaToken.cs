using System;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// A cell area on another sheet: the code, the sheet reference index and the area's first and
    /// last rows and columns, 11 bytes in all.
    /// </summary>
    internal class Area3dFormulaToken : FormulaToken
    {
        public ushort SheetIndex;
        public ushort FirstRow;
        public ushort LastRow;
        public ushort FirstColumn;
        public ushort LastColumn;

        public Area3dFormulaToken(FormulaTokenCode code)
            : base(code, 11, FormulaTokenType.Operand)
        {
        }

        public override byte[] ConvertToBytes()
        {
            byte[] buffer = base.ConvertToBytes();
            ushort[] fields = { SheetIndex, FirstRow, LastRow, FirstColumn, LastColumn };
            for (int i = 0; i < fields.Length; i++)
                BitConverter.GetBytes(fields[i]).CopyTo(buffer, 1 + i * 2);
            return buffer;
        }

        public override void Read(byte[] rpnBytes, int startIndex)
        {
            SheetIndex = BitConverter.ToUInt16(rpnBytes, startIndex + 1);
            FirstRow = BitConverter.ToUInt16(rpnBytes, startIndex + 3);
            LastRow = BitConverter.ToUInt16(rpnBytes, startIndex + 5);
            FirstColumn = BitConverter.ToUInt16(rpnBytes, startIndex + 7);
            LastColumn = BitConverter.ToUInt16(rpnBytes, startIndex + 9);
        }

        /// <summary>
        /// The area in A1 notation; the high bits of a column hold the relative-reference flags.
        /// </summary>
        public override string ToString()
        {
            return ExcelWorksheet.CellName(FirstRow, FirstColumn & 0x3FFF) + ":" + ExcelWorksheet.CellName(LastRow, LastColumn & 0x3FFF);
        }
    }
}
