/*
 * Line styles; Double and None reuse the same codes as XlUnderlineStyle.
 */
namespace SydeMex.Common.Excel {
	public enum XlLineStyle {
		Continuous = 1,
		Dash = -4115,
		DashDot = 4,
		DashDotDot = 5,
		Dot = -4118,
		Double = -4119,
		None = -4142,
		SlantDashDot = 13,
	}
}
