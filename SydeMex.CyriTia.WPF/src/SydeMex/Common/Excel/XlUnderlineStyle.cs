/*
 * Underline styles; None is -4142, the same code as XlLineStyle.None.
 */
namespace SydeMex.Common.Excel {
	public enum XlUnderlineStyle {
		Double = -4119,
		DoubleAccounting = 5,
		None = -4142,
		Single = 2,
		SingleAccounting = 4,
	}
}
