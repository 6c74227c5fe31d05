/*
 * Column flags; Hidden is bit 0 and Collapsed is bit 12, so both can be combined.
 */
using System;

namespace SydeMex.CyriTia.WPF {
	[Flags]
	internal enum ColumnInfoOptions : ushort {
		Collapsed = 0x1000,
		Hidden = 1,
	}
}
