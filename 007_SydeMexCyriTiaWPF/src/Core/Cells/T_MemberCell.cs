using System.Collections.Generic;
using System.Linq;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A header cell of the cell set, over one node of the row or column tree.</summary>
    public class T_MemberCell : IMemberCell, ICommentable
    {
        internal TCellSet FCellSet;
        internal TCellsetMember fM;

        internal T_MemberCell(TCellSet ACellSet, TCellsetMember ANode)
        {
            FCellSet = ACellSet;
            fM = ANode;
        }

        public TCellType CellType { get { return TCellType.ctMember; } }
        public TCellSet CellSet { get { return FCellSet; } }
        public int StartColumn { get { return fM.FStartColumn; } }
        public int StartRow { get { return fM.FStartRow; } }
        public int ColSpan { get { return fM.FColSpan; } }
        public int RowSpan { get { return fM.FRowSpan; } }
        public int PagedStartColumn { get { return FCellSet.PagedColumn(StartColumn); } }
        public int PagedStartRow { get { return FCellSet.PagedRow(StartRow); } }
        public TMember Member { get { return fM.FMember; } }
        public TCellsetLevel Level { get { return fM.FLevel; } }

        public IMemberCell HierarchyMemberCell
        {
            get
            {
                TCellsetMember n = fM;
                while (n != null && (n.FIsPager || n.FMember == null)) n = n.FParent;
                return n == null ? null : n == fM ? this : FCellSet.Cells(n.FStartColumn, n.FStartRow) as IMemberCell;
            }
        }
        public bool IsTotal { get { return fM.FIsTotal; } }
        public bool IsGroup { get { return fM.FMember is TGroupMember && !fM.FIsTotal; } }
        public bool IsPager { get { return fM.FIsPager; } }
        public byte Indent { get { return fM.FIndent; } }

        public string Value
        {
            get
            {
                if (fM.FIsPager) return FCellSet.CurrentPage(fM.FLevel.FLevel, fM.FMember).ToString();
                if (fM.FIsTotal && fM.FMember != null) return fM.FMember.DisplayName + " " + RadarUtils.GetResStr("rsTotal");
                if (fM.FIsTotal && fM.FParent == null) return RadarUtils.GetResStr("rsGrandTotal");
                return fM.DisplayName;
            }
        }

        public string Description
        {
            get { return fM.FMember != null && !string.IsNullOrEmpty(fM.FMember.Description) ? fM.FMember.Description : Value; }
        }

        public ICubeAddress Address { get { return fM.GetAddress(); } }

        private List<TCellsetMember> SiblingNodes()
        {
            return fM.GetList().Where(x => !x.FIsTotal && !x.FIsPager).ToList();
        }

        /// <summary>The siblings shown; on a pager the members of all its pages (FSiblingsCount), which its page count comes from.</summary>
        public int SiblingsCount { get { return fM.FIsPager ? fM.GetList().FSiblingsCount : SiblingNodes().Count; } }
        public int SiblingsOrder { get { return SiblingNodes().IndexOf(fM); } }

        public IMemberCell Siblings(int Index)
        {
            List<TCellsetMember> s = SiblingNodes();
            return Index < 0 || Index >= s.Count ? null : (IMemberCell)FCellSet.Cells(s[Index].FStartColumn, s[Index].FStartRow);
        }

        public IMemberCell NextMember { get { int i = SiblingsOrder; return i < 0 ? null : Siblings(i + 1); } }
        public IMemberCell PrevMember { get { int i = SiblingsOrder; return i < 0 ? null : Siblings(i - 1); } }

        public int CurrentPage { get { return FCellSet.CurrentPage(fM.FLevel.FLevel, fM.FIsPager ? fM.FMember : (fM.FParent == null ? null : fM.FParent.FMember)); } }

        /// <summary>On a pager cell: shows the given page of its members.</summary>
        public void PageTo(int Page)
        {
            fM.PageTo(Page);
        }

        public TPossibleDrillActions PossibleDrillActions
        {
            get
            {
                TMember m = fM.FMember;
                if (m == null || fM.FIsTotal || fM.FIsPager || m.MemberType == TMemberType.mtMeasure || m.MemberType == TMemberType.mtMeasureMode)
                    return TPossibleDrillActions.esNone;
                TPossibleDrillActions s = fM.FExpandStatus, r = TPossibleDrillActions.esNone;
                if (s != TPossibleDrillActions.esCollapsed) r |= TPossibleDrillActions.esCollapsed;
                bool hasNextLevel = m.FLevel.FHierarchy.Levels != null && m.FLevel.FIndex + 1 < m.FLevel.FHierarchy.Levels.Count && m.FNextLevelChildren.Count > 0;
                if (s != TPossibleDrillActions.esNextLevel && (hasNextLevel || (m is TGroupMember && ((TGroupMember)m).FGroupedMembers.Count > 0)))
                    r |= TPossibleDrillActions.esNextLevel;
                if (s != TPossibleDrillActions.esParentChild && m.FChildren.Count > 0 && !(m is TGroupMember))
                    r |= TPossibleDrillActions.esParentChild;
                if (s != TPossibleDrillActions.esNextHierarchy && FCellSet.FHasNextStage.Contains(fM))
                    r |= TPossibleDrillActions.esNextHierarchy;
                return r;
            }
        }

        /// <summary>Drills the member: down a level, on to the next hierarchy, or back (esCollapsed, MemberUp).</summary>
        public void DrillAction(TPossibleDrillActions Mode)
        {
            if (fM.FMember == null) return;
            if (Mode == TPossibleDrillActions.MemberUp) Mode = TPossibleDrillActions.esCollapsed;
            FCellSet.SetState(fM, Mode);
            FCellSet.FGrid.EndChange(TGridEventType.geDrillAction, this);
        }

        private string CommentKey
        {
            get { return "M|" + (fM.FIsRow ? "R|" : "C|") + Address + (fM.FIsTotal ? "|T" : ""); }
        }

        public string Comment
        {
            get { string c; return FCellSet.FComments.TryGetValue(CommentKey, out c) ? c : null; }
            set { if (string.IsNullOrEmpty(value)) FCellSet.FComments.Remove(CommentKey); else FCellSet.FComments[CommentKey] = value; }
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
