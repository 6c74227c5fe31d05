/*
 * Row height flags, each on its own bit, so any mix can be ORed.
 */
using System;

namespace SydeMex.CyriTia.WPF {
	[Flags]
	internal enum DefaultRowHeightOptions : ushort {
		AllZeroHeight = 2,
		SpaceAbove = 4,
		SpaceBelow = 8,
		Unsynced = 1,
	}
}
