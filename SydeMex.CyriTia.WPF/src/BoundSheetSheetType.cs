/*
 * Sheet kinds a bound sheet entry can carry, stored in one byte.
 */
namespace SydeMex.CyriTia.WPF {
	internal enum BoundSheetSheetType : byte {
		Chart = 2,
		MSExcel40MacroSheet = 1,
		VisualBasicModule = 6,
		WorksheetOrDialogSheet = 0,
	}
}
