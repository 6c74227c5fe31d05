/*
 * Font flags; Italic and Strikeout take separate bits, so both can be set at once.
 */
using System;

namespace SydeMex.CyriTia.WPF {
	[Flags]
	internal enum FontOptions : ushort {
		Italic = 2,
		Strikeout = 8,
	}
}
