/*
 * Two XML wrappers: TxmlColor keeps a color as its 32-bit ARGB value, and TxmlFontInfo keeps a
 * font's family name, size, style, unit, GDI charset and vertical flag and builds a new Font from
 * them.
 */
using System.ComponentModel;

namespace SydeMex.Common
{
	public class TxmlColor : TxmlWrapper<System.Drawing.Color>
	{
		public int color;

		public TxmlColor()
		{
		}

		public TxmlColor(System.Drawing.Color AData)
		{
			color = AData.ToArgb();
		}

		public override System.Drawing.Color GetBack()
		{
			// FromArgb gives an unnamed color with the same components, so Color.Red read back is
			// not == Color.Red, though its ToArgb matches.
			return System.Drawing.Color.FromArgb(color);
		}
	}

	public class TxmlFontInfo : TxmlWrapper<System.Drawing.Font>
	{
		[DefaultValue("")]
		public string fontFamilyName;
		public float fontSize;
		public System.Drawing.FontStyle fontStyle;
		public System.Drawing.GraphicsUnit fontUnit;
		public byte gdiCharSet;
		public bool gdiVerticalFont;
		public string systemFontName;

		public TxmlFontInfo()
		{
		}

		public TxmlFontInfo(System.Drawing.Font AFont)
		{
			fontFamilyName = AFont.FontFamily.Name;
			fontSize = AFont.Size;
			fontStyle = AFont.Style;
			fontUnit = AFont.Unit;
			gdiCharSet = AFont.GdiCharSet;
			gdiVerticalFont = AFont.GdiVerticalFont;
			systemFontName = AFont.SystemFontName;
		}

		public override System.Drawing.Font GetBack()
		{
			return new System.Drawing.Font(fontFamilyName, fontSize, fontStyle, fontUnit, gdiCharSet, gdiVerticalFont);
		}
	}
}
