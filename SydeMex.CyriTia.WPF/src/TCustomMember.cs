/*
 * Custom member that adds a settable position to TMember. Both constructors make the member
 * visible only when it has no parent member.
 */
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
	public class TCustomMember : TMember
	{
		internal SydeMex.CyriTia.WPF.Common.TCustomMemberPosition fPosition;
		public SydeMex.CyriTia.WPF.Common.TCustomMemberPosition Position
		{
			get
			{
				return fPosition;
			}
			set
			{
				fPosition = value;
			}
		}
		internal TCustomMember(TLevel AParentLevel, TMember AParentMember, TCubeMember ACubeMember)
			: base(AParentLevel, AParentMember, ACubeMember)
		{
			if (AParentMember == null)
			{
				FVisible = true;
			}
		}

		internal TCustomMember(TLevel AParentLevel)
			: base(AParentLevel)
		{
			// This tests FParent as the base constructor left it, because this overload receives
			// no parent member.
			if (FParent == null)
			{
				FVisible = true;
			}
		}
	}
}
