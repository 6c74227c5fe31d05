using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>The caption cell of a level of the row or column axis, in the cell set's fixed corner.</summary>
    public class TLevelCell : ILevelCell
    {
        internal TCellSet FCellSet;
        internal TCellsetLevel FLevel;
        private int fCol, fRow;

        internal TLevelCell(TCellSet ACellSet, TCellsetLevel ALevel, int ACol, int ARow)
        {
            FCellSet = ACellSet;
            FLevel = ALevel;
            fCol = ACol;
            fRow = ARow;
        }

        public TCellType CellType { get { return TCellType.ctLevel; } }
        public TCellSet CellSet { get { return FCellSet; } }
        public int StartColumn { get { return fCol; } }
        public int StartRow { get { return fRow; } }
        public int ColSpan { get { return 1; } }
        public int RowSpan { get { return 1; } }
        public int PagedStartColumn { get { return FCellSet.PagedColumn(fCol); } }
        public int PagedStartRow { get { return FCellSet.PagedRow(fRow); } }
        public TLevel Level { get { return FLevel.FLevel; } }
        public byte Indent { get { return (byte)FLevel.FDepth; } }
        public string Value { get { return FLevel.FLevel.DisplayName; } }
        public string Description { get { return FLevel.FLevel.Description; } }

        public void ExpandAllNodes(TPossibleDrillActions Mode)
        {
            FCellSet.ExpandAllNodes(Mode, FLevel.FLevel);
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
