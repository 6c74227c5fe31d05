/*
 * Fill patterns numbered from None at zero through the gray, stripe and crosshatch styles.
 */
namespace SydeMex.CyriTia.WPF {
	internal enum FillPatternStyle {
		None = 0,
		Solid = 1,
		/// <summary>
		/// Gray50 is 2 and Gray75 is 3 here, the reverse of XlPattern, so convert by name rather
		/// than by cast.
		/// </summary>
		Gray50 = 2,
		Gray75 = 3,
		Gray25 = 4,
		HorizontalStripe = 5,
		VerticalStripe = 6,
		ReverseDiagonalStripe = 7,
		DiagonalStripe = 8,
		DiagonalCrosshatch = 9,
		ThickDiagonalCrosshatch = 10,
		ThinHorizontalStripe = 11,
		ThinVerticalStripe = 12,
		ThinReverseDiagonalStripe = 13,
		ThinDiagonalStripe = 14,
		ThinHorizontalCrosshatch = 15,
		ThinDiagonalCrosshatch = 16,
		Gray12 = 17,
		Gray6 = 18,
	}
}
