/*
 * Fill patterns numbered from None at zero up to ThinDiagCross at 18.
 */
namespace SydeMex.Common.Excel {
	public enum XlPattern {
		None = 0,
		Solid = 1,
		/// <summary>
		/// Gray75 comes before Gray50 here, unlike FillPatternStyle, so the two enums' numbers do
		/// not line up.
		/// </summary>
		Gray75 = 2,
		Gray50 = 3,
		Gray25 = 4,
		Gray125 = 5,
		Gray0625 = 6,
		HorzStripe = 7,
		VertStripe = 8,
		ReverseDiagStripe = 9,
		DiagStripe = 10,
		DiagCross = 11,
		ThickDiagCross = 12,
		ThinHorzStripe = 13,
		ThinVertStripe = 14,
		ThinReverseDiagStripe = 15,
		ThinDiagStripe = 16,
		ThinHorzCross = 17,
		ThinDiagCross = 18,
	}
}
