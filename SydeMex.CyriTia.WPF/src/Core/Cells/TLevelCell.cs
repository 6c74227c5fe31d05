/*
 * A level's caption cell stores its corner position and spans as given. It reads its level,
 * caption, description and indent from the wrapped cell-set level, falling back to null, an empty
 * string or zero when that level is null. Paged positions are mapped through the cell set, and
 * expanding all nodes is passed to the cell set for this cell's level.
 */
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>The caption cell of a level of the row or column axis, in the cell set's fixed corner.</summary>
    public class TLevelCell : ILevelCell
    {
        internal TCellSet FCellSet;
        internal TCellsetLevel FLevel;
        private int fCol, fRow, fColSpan, fRowSpan;

        /// <summary>A level's caption, spanning ARowSpan rows of the corner.</summary>
        internal TLevelCell(TCellSet ACellSet, TCellsetLevel ALevel, int ACol, int ARow, int AColSpan, int ARowSpan)
        {
            FCellSet = ACellSet;
            FLevel = ALevel;
            fCol = ACol;
            fRow = ARow;
            fColSpan = AColSpan;
            fRowSpan = ARowSpan;
        }

        public TCellType CellType { get { return TCellType.ctLevel; } }
        public TCellSet CellSet { get { return FCellSet; } }
        public int StartColumn { get { return fCol; } }
        public int StartRow { get { return fRow; } }
        public int ColSpan { get { return fColSpan; } }
        public int RowSpan { get { return fRowSpan; } }
        public int PagedStartColumn { get { return FCellSet.PagedColumn(fCol); } }
        public int PagedStartRow { get { return FCellSet.PagedRow(fRow); } }
        public TLevel Level { get { return FLevel == null ? null : FLevel.FLevel; } }
        /// <summary>
        /// The indent is the level's depth, narrowed to a byte.
        /// </summary>
        public byte Indent { get { return FLevel == null ? (byte)0 : (byte)FLevel.FDepth; } }
        public string Value { get { return Level == null ? "" : Level.DisplayName; } }
        public string Description { get { return Level == null ? "" : Level.Description; } }

        public void ExpandAllNodes(TPossibleDrillActions Mode)
        {
            // A cell without a level does nothing.
            if (Level != null) FCellSet.ExpandAllNodes(Mode, Level);
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
