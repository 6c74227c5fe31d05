using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A member whose values an MDX expression gives.</summary>
    public class TCalculatedMember : TCustomMember
    {
        internal string FExpression;

        internal TCalculatedMember(TLevel ALevel, TMember AParent, string ADisplayName, string ADescription, TCustomMemberPosition APosition)
            : base(ALevel, AParent, null)
        {
            FDisplayName = ADisplayName;
            FDescription = ADescription ?? "";
            FUniqueName = ALevel.UniqueName + ".[" + ADisplayName + "]";
            fPosition = APosition;
            // The member's own cube member (not in the cube level): it shows the member was accepted.
            FCubeMember = new TCubeMember(ALevel.FCubeLevel, ALevel.FMembers.Count, ADisplayName, ADisplayName, null);
        }

        public string Expression
        {
            get { return FExpression; }
            set
            {
                FExpression = value;
                TCustomOLAPGrid g = FLevel.Grid;
                if (g != null && g.Engine != null) g.Engine.ClearLines();
            }
        }

        public override TMemberType MemberType
        {
            get { return TMemberType.mtCalculated; }
        }
    }
}
