/*
 * Sheet visibility levels in one byte; zero means Visible, the default value.
 */
namespace SydeMex.CyriTia.WPF {
	internal enum BoundSheetVisibility : byte {
		Hidden = 1,
		VeryHidden = 2,
		Visible = 0,
	}
}
