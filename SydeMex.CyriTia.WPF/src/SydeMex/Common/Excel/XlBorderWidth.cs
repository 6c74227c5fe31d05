/*
 * Border widths, rising from hairline at one up to thick at four.
 */
namespace SydeMex.Common.Excel {
	public enum XlBorderWidth {
		xlHairline = 1,
		xlThin = 2,
		xlMedium = 3,
		xlThick = 4,
	}
}
