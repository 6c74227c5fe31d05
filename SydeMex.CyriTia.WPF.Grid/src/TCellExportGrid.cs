/*
 * Defines the grid-specific cell type used when exporting a TOLAPGrid. Both constructors pass
 * every argument unchanged to the TCell base; the second also passes a drawing rectangle.
 * ChangeCell only reads the export owner and its grid.
 */
using System.Windows;
using Colors = System.Windows.Media.Colors;

namespace SydeMex.CyriTia.WPF.Grid
{
	class TCellExportGrid : TCell<TOLAPGrid>
	{
		internal override void ChangeCell(TCell ACell)
		{
			TExportBase ep = this.ExportMain;
			TOLAPGrid glp = (TOLAPGrid)ep.Grid;
		}

		public TCellExportGrid(TCells2Dim ACells2Dim, TExportBase A, ICell ACell, int ACol, int ARow, int ADeltaX, int ADeltaY)
			: base(ACells2Dim, A, ACell, ACol, ARow, ADeltaX, ADeltaY)
		{
		}

		public TCellExportGrid(TCells2Dim ACells2Dim, TExportBase A, ICell ACell, int ACol, int ARow, int ADeltaX, int ADeltaY, System.Drawing.Rectangle ARect)
			: base(ACells2Dim, A, ACell, ACol, ARow, ADeltaX, ADeltaY, ARect)
		{
		}
	}
}
