namespace SydeMex.CyriTia.WPF {
	/// <summary>
	/// Represents a method that handles the export to Excel event.
	/// </summary>
	internal delegate void ExportToExcelHandler(TOLAPGridGeneric sender, ExportToExcelArgs e);
}
