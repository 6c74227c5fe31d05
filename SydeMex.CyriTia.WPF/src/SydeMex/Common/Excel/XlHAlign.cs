/*
 * Horizontal alignment codes; Center, Distributed and Justify share their values with XlVAlign.
 */
namespace SydeMex.Common.Excel {
	public enum XlHAlign {
		Center = -4108,
		CenterAcrossSelection = 7,
		Distributed = -4117,
		Fill = 5,
		Automatic = 1,
		Justify = -4130,
		Left = -4131,
		Right = -4152,
	}
}
