/*
 * Exposes a trellis header of the chart grid. A header tells from its column whether it heads rows
 * or columns, finds its siblings by scanning its whole header column or row, and rejects any
 * paging or drilling other than the no-op values. Its comment is kept in the cell set, keyed by
 * the member's unique name.
 */
using System;
using System.Linq;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>A header of a chart cell set: the member of a trellis row or column. It does not drill or page.</summary>
    public class TChartMemberCell : IMemberCell
    {
        private readonly TChartCellSet fCellSet;
        private readonly TMember fMember;
        private readonly ICubeAddress fAddress;
        private readonly int fColumn, fRow, fColSpan, fRowSpan;

        internal TChartMemberCell(TChartCellSet ACellSet, TMember AMember, ICubeAddress AAddress, int AColumn, int ARow, int AColSpan, int ARowSpan)
        {
            fCellSet = ACellSet;
            fMember = AMember;
            fAddress = AAddress;
            fColumn = AColumn;
            fRow = ARow;
            fColSpan = AColSpan;
            fRowSpan = ARowSpan;
        }

        public TCellType CellType { get { return TCellType.ctMember; } }
        public TCellSet CellSet { get { return fCellSet; } }
        public int StartColumn { get { return fColumn; } }
        public int StartRow { get { return fRow; } }
        public int ColSpan { get { return fColSpan; } }
        public int RowSpan { get { return fRowSpan; } }
        public int PagedStartColumn { get { return fColumn; } }
        public int PagedStartRow { get { return fRow; } }
        public string Value { get { return fMember.DisplayName; } }
        public string Description { get { return fMember.Level.Hierarchy.DisplayName + ": " + fMember.DisplayName; } }
        public TMember Member { get { return fMember; } }
        /// <summary>Chart headers are never pagers, so a header is its own hierarchy member cell.</summary>
        public IMemberCell HierarchyMemberCell { get { return this; } }
        /// <summary>
        /// Chart headers have no cell-set level.
        /// </summary>
        public TCellsetLevel Level { get { return null; } }
        public ICubeAddress Address { get { return fAddress; } }
        public bool IsTotal { get { return false; } }
        public bool IsGroup { get { return false; } }
        public bool IsPager { get { return false; } }
        public byte Indent { get { return 0; } }

        /// <summary>
        /// Row headers occupy the fixed columns, so a column left of FixedColumns marks a row
        /// header.
        /// </summary>
        private bool IsRow { get { return fColumn < fCellSet.FixedColumns; } }

        private IMemberCell[] SiblingCells()
        {
            int n = IsRow ? fCellSet.RowCount : fCellSet.ColumnCount;
            // A spanning header is stored in several slots, so Distinct keeps it once, and corner
            // and chart cells are filtered out. The scan covers the whole line, so siblings
            // include headers under other outer members, in order of position: for A spanning two
            // rows and B one, the siblings are A and B.
            return Enumerable.Range(0, n).Select(i => IsRow ? fCellSet.Cells(fColumn, i) : fCellSet.Cells(i, fRow))
                .OfType<TChartMemberCell>().Distinct().Cast<IMemberCell>().ToArray();
        }

        /// <summary>
        /// Each of these members repeats the full scan.
        /// </summary>
        public int SiblingsCount { get { return SiblingCells().Length; } }
        public int SiblingsOrder { get { return Array.IndexOf(SiblingCells(), this); } }
        /// <summary>
        /// An index outside the sibling list throws.
        /// </summary>
        public IMemberCell Siblings(int Index) { return SiblingCells()[Index]; }

        public IMemberCell NextMember
        {
            get { IMemberCell[] s = SiblingCells(); int i = Array.IndexOf(s, this); return i + 1 < s.Length ? s[i + 1] : null; }
        }

        public IMemberCell PrevMember
        {
            get { IMemberCell[] s = SiblingCells(); int i = Array.IndexOf(s, this); return i > 0 ? s[i - 1] : null; }
        }

        public int CurrentPage { get { return 0; } }

        public void PageTo(int Page)
        {
            // Only page 0 exists.
            if (Page != 0) throw new ArgumentOutOfRangeException("Page", "A chart header has one page.");
        }

        public TPossibleDrillActions PossibleDrillActions { get { return TPossibleDrillActions.esNone; } }

        public void DrillAction(TPossibleDrillActions Mode)
        {
            // Only the no-drill mode is accepted; any other mode throws.
            if (Mode != TPossibleDrillActions.esNone) throw new InvalidOperationException("Chart headers cannot be drilled.");
        }

        public string Comment
        {
            // Headers of the same member share one comment; null when none is set.
            get { string s; return fCellSet.FComments.TryGetValue(fMember.UniqueName, out s) ? s : null; }
            set { fCellSet.FComments[fMember.UniqueName] = value; }
        }
    }
}
