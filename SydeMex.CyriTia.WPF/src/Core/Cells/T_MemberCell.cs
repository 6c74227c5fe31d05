/*
 * A header cell wraps one node of the cell set's row or column tree and reads its position, spans,
 * indent and flags straight from that node. Its siblings are the node's list without totals and
 * pagers; the list is rebuilt on every call, and order, index lookup and next or previous all go
 * through it. Drill options come from the node's expand status and from the member's levels and
 * children. A drill action sets the new state on the cell set and then ends the grid change.
 * Comments share the cell set's dictionary with data cells under an "M|" key.
 */
using System.Collections.Generic;
using System.Linq;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A header cell of the cell set, over one node of the row or column tree.</summary>
    public class T_MemberCell : IMemberCell, ICommentable
    {
        internal TCellSet FCellSet;
        internal TCellsetMember FNode;

        internal T_MemberCell(TCellSet ACellSet, TCellsetMember ANode)
        {
            FCellSet = ACellSet;
            FNode = ANode;
        }

        public TCellType CellType { get { return TCellType.ctMember; } }
        public TCellSet CellSet { get { return FCellSet; } }
        public int StartColumn { get { return FNode.FStartColumn; } }
        public int StartRow { get { return FNode.FStartRow; } }
        public int ColSpan { get { return FNode.FColSpan; } }
        public int RowSpan { get { return FNode.FRowSpan; } }
        public int PagedStartColumn { get { return FCellSet.PagedColumn(StartColumn); } }
        public int PagedStartRow { get { return FCellSet.PagedRow(StartRow); } }
        public TMember Member { get { return FNode.FMember; } }
        public TCellsetLevel Level { get { return FNode.FLevel; } }

        public IMemberCell HierarchyMemberCell
        {
            get
            {
                // Climbs past pager nodes and nodes without a member to the nearest node that
                // carries a real member.
                TCellsetMember n = FNode;
                while (n != null && (n.FIsPager || n.FMember == null)) n = n.FParent;
                // Returns this cell when its own node qualifies, the ancestor's header cell when
                // one does, and null when none is found.
                return n == null ? null : n == FNode ? this : FCellSet.Cells(n.FStartColumn, n.FStartRow) as IMemberCell;
            }
        }
        public bool IsTotal { get { return FNode.FIsTotal; } }
        public bool IsGroup { get { return FNode.FMember is TGroupMember && !FNode.FIsTotal; } }
        public bool IsPager { get { return FNode.FIsPager; } }
        public byte Indent { get { return FNode.FIndent; } }

        public string Value
        {
            get
            {
                // A pager shows the number of its current page.
                if (FNode.FIsPager) return FCellSet.CurrentPage(FNode.FLevel.FLevel, FNode.FMember).ToString();
                // A total with a member reads as the member name followed by the localized total
                // word.
                if (FNode.FIsTotal && FNode.FMember != null) return FNode.FMember.DisplayName + " " + RadarUtils.GetResStr("rsTotal");
                // A total at the root is the grand total; a total with neither a member nor a
                // parent falls through to the node's display name.
                if (FNode.FIsTotal && FNode.FParent == null) return RadarUtils.GetResStr("rsGrandTotal");
                return FNode.DisplayName;
            }
        }

        public string Description
        {
            get { return FNode.FMember != null && !string.IsNullOrEmpty(FNode.FMember.Description) ? FNode.FMember.Description : Value; }
        }

        public ICubeAddress Address { get { return FNode.GetAddress(); } }

        private List<TCellsetMember> SiblingNodes()
        {
            // Totals and pagers are filtered out, so they never count as siblings.
            return FNode.GetList().Where(x => !x.FIsTotal && !x.FIsPager).ToList();
        }

        /// <summary>The siblings shown; on a pager the members of all its pages (FSiblingsCount), which its page count comes from.</summary>
        public int SiblingsCount { get { return FNode.FIsPager ? FNode.GetList().FSiblingsCount : SiblingNodes().Count; } }
        /// <summary>
        /// Is -1 for a total or pager, because those nodes are filtered out of the list.
        /// </summary>
        public int SiblingsOrder { get { return SiblingNodes().IndexOf(FNode); } }

        public IMemberCell Siblings(int Index)
        {
            List<TCellsetMember> s = SiblingNodes();
            // An index outside the list gives null, so the last sibling's NextMember is null.
            return Index < 0 || Index >= s.Count ? null : (IMemberCell)FCellSet.Cells(s[Index].FStartColumn, s[Index].FStartRow);
        }

        /// <summary>
        /// A total or pager has order -1, so it has no next or previous member.
        /// </summary>
        public IMemberCell NextMember { get { int i = SiblingsOrder; return i < 0 ? null : Siblings(i + 1); } }
        public IMemberCell PrevMember { get { int i = SiblingsOrder; return i < 0 ? null : Siblings(i - 1); } }

        /// <summary>
        /// A pager looks up its page by its own member; other nodes use their parent's member, or
        /// null at the root.
        /// </summary>
        public int CurrentPage { get { return FCellSet.CurrentPage(FNode.FLevel.FLevel, FNode.FIsPager ? FNode.FMember : (FNode.FParent == null ? null : FNode.FParent.FMember)); } }

        /// <summary>On a pager cell: shows the given page of its members.</summary>
        public void PageTo(int Page)
        {
            FNode.PageTo(Page);
        }

        public TPossibleDrillActions PossibleDrillActions
        {
            get
            {
                TMember m = FNode.FMember;
                // Totals, pagers, measures and show modes cannot be drilled.
                if (m == null || FNode.FIsTotal || FNode.FIsPager || m.MemberType == TMemberType.mtMeasure || m.MemberType == TMemberType.mtMeasureMode)
                    return TPossibleDrillActions.esNone;
                TPossibleDrillActions s = FNode.FExpandStatus, r = TPossibleDrillActions.esNone;
                // The current state is never offered again; any state other than collapsed allows
                // collapsing.
                if (s != TPossibleDrillActions.esCollapsed) r |= TPossibleDrillActions.esCollapsed;
                // Needs a deeper level with children there. For example, a member on level index 1
                // of a 3-level hierarchy qualifies, since 2 < 3. A group member qualifies through
                // its grouped members instead.
                bool hasNextLevel = m.FLevel.FHierarchy.Levels != null && m.FLevel.FIndex + 1 < m.FLevel.FHierarchy.Levels.Count && m.FNextLevelChildren.Count > 0;
                if (s != TPossibleDrillActions.esNextLevel && (hasNextLevel || (m is TGroupMember && ((TGroupMember)m).FGroupedMembers.Count > 0)))
                    r |= TPossibleDrillActions.esNextLevel;
                // Parent-child drilling needs direct children and is not offered for groups.
                if (s != TPossibleDrillActions.esParentChild && m.FChildren.Count > 0 && !(m is TGroupMember))
                    r |= TPossibleDrillActions.esParentChild;
                // The next hierarchy is offered only for nodes the cell set has marked as having a
                // next stage.
                if (s != TPossibleDrillActions.esNextHierarchy && FCellSet.FHasNextStage.Contains(FNode))
                    r |= TPossibleDrillActions.esNextHierarchy;
                return r;
            }
        }

        /// <summary>Drills the member: down a level, on to the next hierarchy, or back (esCollapsed, MemberUp).</summary>
        public void DrillAction(TPossibleDrillActions Mode)
        {
            if (FNode.FMember == null) return;
            // MemberUp is handled as a collapse.
            if (Mode == TPossibleDrillActions.MemberUp) Mode = TPossibleDrillActions.esCollapsed;
            FCellSet.SetState(FNode, Mode);
            FCellSet.FGrid.EndChange(TGridEventType.geDrillAction, this);
        }

        private string CommentKey
        {
            // The axis and the total suffix keep comments apart for headers with equal addresses.
            // For example, a row total header uses "M|R|" plus its address plus "|T".
            get { return "M|" + (FNode.FIsRow ? "R|" : "C|") + Address + (FNode.FIsTotal ? "|T" : ""); }
        }

        public string Comment
        {
            get { string c; return FCellSet.FComments.TryGetValue(CommentKey, out c) ? c : null; }
            // Setting null or an empty string removes the comment.
            set { if (string.IsNullOrEmpty(value)) FCellSet.FComments.Remove(CommentKey); else FCellSet.FComments[CommentKey] = value; }
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
