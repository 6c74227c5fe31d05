/*
 * Lists the substream kinds a BOF record may name, as ushort codes.
 */
namespace SydeMex.CyriTia.WPF {
	internal enum BOFSubstreamType : ushort {
		Chart = 0x20,
		MacroSheet = 0x40,
		VisualBasic = 6,
		WorkbookGlobals = 5,
		WorksheetDialogSheet = 0x10,
		WorkspaceFile = 0x100,
	}
}
