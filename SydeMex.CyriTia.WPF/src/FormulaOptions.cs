/*
 * Formula flags; each named option is one bit in a ushort.
 */
using System;

namespace SydeMex.CyriTia.WPF {
	[Flags]
	internal enum FormulaOptions : ushort {
		/// <summary>
		/// All is 11, the OR of RecalculateAlways 1, CalculateOnLoad 2 and SharedFormula 8.
		/// </summary>
		All = 11,
		CalculateOnLoad = 2,
		RecalculateAlways = 1,
		SharedFormula = 8,
	}
}
