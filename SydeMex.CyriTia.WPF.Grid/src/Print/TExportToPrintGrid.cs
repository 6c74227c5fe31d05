namespace SydeMex.CyriTia.WPF.Grid.Print
{
    /// <summary>The print exporter of a TOLAPGrid (print and preview of the grid's pages).</summary>
    internal class TExportToPrintGrid : TExportToPrintBase
    {
        public TExportToPrintGrid(TOLAPGrid AGrid, TOLAPExportBase AOLAPExport)
            : base(AGrid, AOLAPExport)
        {
        }
    }
}
