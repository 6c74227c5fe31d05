/*
 * Token classes; Reference is zero, so an unset value reads as Reference.
 */
using System;

namespace SydeMex.CyriTia.WPF {
	internal enum FormulaTokenClass {
		Reference = 0,
		Variable = 1,
		Array = 2,
	}
}
