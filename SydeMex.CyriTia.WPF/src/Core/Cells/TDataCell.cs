/*
 * A value cell keeps its row and column header nodes and its grid position. It resolves its cube
 * address once, at construction, through the cell set. It asks the grid's engine for the raw and
 * formatted value lazily, on the first read of Data or Value. Value uses the engine's formatted
 * text when there is one; otherwise it gives percent show modes as P2, ranks as plain text, and
 * anything else through the measure's format. Comments live in the cell set's shared dictionary
 * under "D|" plus the address, so cells with equal addresses share one comment. Writeback and both
 * drillthroughs do nothing when the address is null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A value cell of the cell set: the engine's value at its row and column headers' address.</summary>
    public class TDataCell : IDataCell, ICommentable
    {
        internal TCellSet FCellSet;
        internal TCellsetMember FRow;
        internal TCellsetMember FColumn;
        private int fCol, fRowIdx;
        private ICubeAddress fAddress;
        private bool fCalculated;
        private object fData;
        private string fFormatted;

        internal TDataCell(TCellSet ACellSet, TCellsetMember ARow, TCellsetMember AColumn, int ACol, int ARowIdx)
        {
            FCellSet = ACellSet;
            FRow = ARow;
            FColumn = AColumn;
            fCol = ACol;
            fRowIdx = ARowIdx;
            // A null address leaves the cell with no value, description, actions or comment; the
            // members that use the address check for it.
            fAddress = ACellSet.DataAddress(ARow, AColumn);
        }

        public TCellType CellType { get { return TCellType.ctData; } }
        public TCellSet CellSet { get { return FCellSet; } }
        public int StartColumn { get { return fCol; } }
        public int StartRow { get { return fRowIdx; } }
        public int ColSpan { get { return 1; } }
        public int RowSpan { get { return 1; } }
        public int PagedStartColumn { get { return FCellSet.PagedColumn(fCol); } }
        public int PagedStartRow { get { return FCellSet.PagedRow(fRowIdx); } }
        public ICubeAddress Address { get { return fAddress; } }
        public bool IsTotal { get { return UnderTotal(FRow) || UnderTotal(FColumn); } }

        /// <summary>True for a total header or a measure or show mode header under one.</summary>
        private static bool UnderTotal(TCellsetMember n)
        {
            // Walks up the parent chain, so a measure or show-mode node under a total header
            // counts as a total even when its own flag is false.
            for (; n != null; n = n.FParent) if (n.FIsTotal) return true;
            return false;
        }

        private void Calculate()
        {
            if (fCalculated) return;
            // The flag is set before the engine call, so the engine is asked at most once per
            // cell, even if the call leaves both values null or throws.
            fCalculated = true;
            if (fAddress != null) FCellSet.FGrid.Engine.GetCellValue(fAddress, out fData, out fFormatted);
        }

        public object Data { get { Calculate(); return fData; } }

        /// <summary>The value formatted: percents for the percent show modes, the measure's format otherwise.</summary>
        public string Value
        {
            get
            {
                Calculate();
                // Text the engine already formatted takes priority over every rule below.
                if (fFormatted != null) return fFormatted;
                if (fData == null) return "";
                TMeasureShowMode m = fAddress.MeasureMode;
                // The range test relies on the enum order from smPercentRowTotal to
                // smPercentParentColItem; smPercentGrandTotal lies outside that range and is
                // tested on its own.
                if (m != null && m.FMode >= TMeasureShowModeType.smPercentRowTotal && m.FMode <= TMeasureShowModeType.smPercentParentColItem
                    || m != null && m.FMode == TMeasureShowModeType.smPercentGrandTotal)
                {
                    double? d = TCubeEngine.ToDouble(fData);
                    // With P2, a value of 0.125 gives 12.50% under an English culture; a value
                    // that doesn't convert to a number falls through to the checks below.
                    if (d != null) return d.Value.ToString("P2");
                }
                // Ranks are shown as bare numbers rather than in the measure's own format.
                if (m != null && (m.FMode == TMeasureShowModeType.smRowRank || m.FMode == TMeasureShowModeType.smColumnRank)) return fData.ToString();
                return fAddress.Measure.FormatValue(fData, null);
            }
        }

        public string Description { get { return fAddress == null ? "" : fAddress.ToString(); } }

        public IMemberCell RowMember { get { return MemberCellOf(FRow); } }
        public IMemberCell ColumnMember { get { return MemberCellOf(FColumn); } }

        private IMemberCell MemberCellOf(TCellsetMember n)
        {
            // A node without a level has no header cell, so null is returned.
            if (n.FLevel == null) return null;
            // The header cell is found at the node's top-left grid position; the result is null if
            // the cell there is not a member cell.
            return FCellSet.Cells(n.FStartColumn, n.FStartRow) as IMemberCell;
        }

        public List<TCubeAction> CubeActions
        {
            get { return fAddress == null ? new List<TCubeAction>() : FCellSet.FGrid.Cube.GetCubeActions(fAddress); }
        }

        /// <summary>
        /// The "D|" prefix keeps data-cell keys apart from member-cell keys, which start with "M|",
        /// in the shared dictionary.
        /// </summary>
        private string CommentKey { get { return "D|" + fAddress; } }

        public string Comment
        {
            get { string c; return fAddress != null && FCellSet.FComments.TryGetValue(CommentKey, out c) ? c : null; }
            set
            {
                if (fAddress == null) return;
                // Setting null or an empty string removes the comment rather than storing an empty
                // entry.
                if (string.IsNullOrEmpty(value)) FCellSet.FComments.Remove(CommentKey); else FCellSet.FComments[CommentKey] = value;
            }
        }

        /// <summary>Writes the value into the cube through the engine and shows the new values.</summary>
        public void Writeback(object NewValue, TWritebackMethod Method)
        {
            if (fAddress == null) return;
            TCustomOLAPGrid g = FCellSet.FGrid;
            g.Engine.Writeback(fAddress, NewValue, Method);
            // Clears the engine's lines, then ends the grid change with a node rebuild, so the
            // cells are made again after the write.
            g.Engine.ClearLines();
            g.EndChange(TGridEventType.geRebuildNodes);
        }

        /// <summary>The fact rows behind the cell (Statement is the server's drillthrough statement; the desktop cube reads by names).</summary>
        public void Drillthrough(DataTable dataTable, string Statement)
        {
            if (fAddress == null) return;
            FCellSet.FGrid.Engine.Drillthrough(fAddress, dataTable, Statement);
        }

        public void Drillthrough(DataTable dataTable, int RowsToFetch, TDrillThroughMethod Method)
        {
            if (fAddress == null) return;
            FCellSet.FGrid.Engine.Drillthrough(fAddress, dataTable, RowsToFetch, null, Method);
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
