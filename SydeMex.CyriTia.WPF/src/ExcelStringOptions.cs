/*
 * String flags in one byte; each member sits on its own bit, so they combine.
 */
using System;

namespace SydeMex.CyriTia.WPF {
	[Flags]
	internal enum ExcelStringOptions : byte {
		AsianPhonetic = 4,
		RichText = 8,
		Uncompressed = 1,
	}
}
