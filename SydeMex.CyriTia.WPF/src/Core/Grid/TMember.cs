using System.Collections.Generic;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// A member as the grid shows it: a cube member (or a calculated/group member without one) on
    /// a grid level, with its visibility (filter) state. Parent is the member above it: the
    /// member of the previous level, or of the same level in a parent-child hierarchy; while the
    /// member is moved into a group, the group.
    /// </summary>
    public class TMember
    {
        internal TLevel FLevel;
        internal TCubeMember FCubeMember;
        internal TMember FParent;
        internal TMembers FChildren = new TMembers();
        internal TMembers FNextLevelChildren = new TMembers();
        internal bool FVisible = true;
        internal string FUniqueName;
        internal string FDisplayName;
        internal string FDescription = "";
        internal int FID;
        internal int FDepth;
        /// <summary>The group the member was moved into; it then shows under that group.</summary>
        internal TGroupMember FGroup;

        internal TMember(TLevel AParentLevel, TMember AParentMember, TCubeMember ACubeMember)
        {
            FLevel = AParentLevel;
            FParent = AParentMember;
            FCubeMember = ACubeMember;
            if (ACubeMember != null)
            {
                FUniqueName = ACubeMember.UniqueName;
                FDisplayName = ACubeMember.DisplayName;
            }
            if (AParentMember != null)
            {
                if (AParentMember.FLevel == AParentLevel)
                {
                    FDepth = AParentMember.FDepth + 1;
                    AParentMember.FChildren.Add(this);
                }
                else
                    AParentMember.FNextLevelChildren.Add(this);
            }
        }

        internal TMember(TLevel AParentLevel) : this(AParentLevel, null, null) { }

        public TLevel Level { get { return FLevel; } }
        public TCubeMember CubeMember { get { return FCubeMember; } }
        public TMember Parent { get { return (TMember)FGroup ?? FParent; } }
        /// <summary>Members one step down on the same level (parent-child hierarchies).</summary>
        public TMembers Children { get { return FChildren; } }
        /// <summary>Members of the next level whose parent this member is.</summary>
        public TMembers NextLevelChildren { get { return FNextLevelChildren; } }
        /// <summary>Index of the member in its level's Members.</summary>
        public int ID { get { return FID; } }

        public virtual string DisplayName
        {
            get { return FDisplayName ?? ""; }
            set { FDisplayName = value; }
        }

        public string UniqueName
        {
            get { return FUniqueName; }
        }

        public string Description
        {
            get { return FDescription; }
            set { FDescription = value ?? ""; }
        }

        internal TMemberType FMemberType = TMemberType.mtCommon;

        public virtual TMemberType MemberType
        {
            get { return FMemberType; }
        }

        /// <summary>Hiding a member filters its hierarchy.</summary>
        public bool Visible
        {
            get { return FVisible; }
            set
            {
                if (FVisible == value) return;
                FVisible = value;
                if (FLevel != null && FLevel.FHierarchy != null)
                    FLevel.FHierarchy.UpdateFilterState(true);
            }
        }

        /// <summary>True when some member below this one is hidden.</summary>
        public bool Filtered
        {
            get
            {
                foreach (TMember m in AllChildren())
                    if (!m.FVisible || m.Filtered) return true;
                return false;
            }
        }

        public bool IsLeaf
        {
            get { return FChildren.Count == 0 && FNextLevelChildren.Count == 0; }
        }

        internal IEnumerable<TMember> AllChildren()
        {
            foreach (TMember m in FChildren) yield return m;
            foreach (TMember m in FNextLevelChildren) yield return m;
        }

        /// <summary>True when this member is AMember or one of its ancestors.</summary>
        public bool IsAncestorFor(TMember AMember)
        {
            for (TMember m = AMember; m != null; m = m.FParent)
                if (m == this) return true;
            return false;
        }

        /// <summary>The ancestor on this member's level at the given parent-child depth (this member when deeper is asked).</summary>
        public TMember GetParentMember(int Depth)
        {
            TMember m = this;
            while (m != null && m.FLevel == FLevel && m.FDepth > Depth) m = m.FParent;
            return m != null && m.FLevel == FLevel ? m : null;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
