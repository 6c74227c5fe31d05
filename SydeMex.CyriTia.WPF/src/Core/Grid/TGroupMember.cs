/*
 * Defines a custom member whose children are the members grouped under it. AddGrouped moves
 * members in, and renaming the group asks the grid to rebuild its nodes.
 */
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A member that stands for the members moved into it: its values aggregate theirs.</summary>
    public class TGroupMember : TCustomMember
    {
        /// <summary>The members moved into the group: its Children.</summary>
        internal TMembers FGroupedMembers { get { return FChildren; } }
        internal bool FDeleteableByUser;

        internal TGroupMember(TLevel ALevel, TMember AParent, string ADisplayName, string ADescription, TCustomMemberPosition APosition, bool ADeleteableByUser)
            : base(ALevel, AParent, null)
        {
            FDisplayName = ADisplayName;
            FDescription = ADescription ?? "";
            // For level "[Geo].[City]" and name "North" this gives "[Geo].[City].[North]"; the
            // DisplayName setter later changes only the display name.
            FUniqueName = ALevel.UniqueName + ".[" + ADisplayName + "]";
            fPosition = APosition;
            FDeleteableByUser = ADeleteableByUser;
        }

        public override string DisplayName
        {
            get { return base.DisplayName; }
            set
            {
                FDisplayName = value;
                TCustomOLAPGrid g = FLevel.Grid;
                if (g != null) g.EndChange(TGridEventType.geRebuildNodes);
            }
        }

        public bool DeleteableByUser { get { return FDeleteableByUser; } }

        public override TMemberType MemberType
        {
            get { return TMemberType.mtGroup; }
        }

        internal void AddGrouped(TMember m)
        {
            // Groups never nest, hold themselves or take a member twice. A member still in another
            // group is removed from it first, so it sits in one group at a time.
            if (m == this || m is TGroupMember || FGroupedMembers.Contains(m)) return;
            if (m.FGroup != null) m.FGroup.FGroupedMembers.Remove(m);
            m.FGroup = this;
            FGroupedMembers.Add(m);
        }
    }
}
