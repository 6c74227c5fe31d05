/*
 * Supplies the grid-specific objects that the generic factory base asks for: a cell set bound to
 * the grid, export cell wrappers, an exporter chosen by conversion type, and a print exporter. PDF
 * export is prepared by subscribing this factory's handlers to the exporter's three export events
 * before it runs.
 */
namespace SydeMex.CyriTia.WPF.Grid
{
  using System;
  using System.Drawing;
  using SydeMex.CyriTia;
  using pdfLib;
  using SydeMex.CyriTia.WPF.Grid.Print;

  internal class TInstanceFabricaGrid : TInstanceFabrica<TOLAPGrid>
  {
    public TInstanceFabricaGrid(TOLAPGrid AGrid)
      : base(AGrid)
    { }

    internal override TCellSet CreateCellset()
    {
      return new TCellSet(this.Grid);
    }

    /// <summary>
    /// Each call adds another subscription, so preparing the same exporter twice makes each handler
    /// run twice per event.
    /// </summary>
    internal override void PrepareExportToPDF(TExportToPDF ATExportToPDF)
    {
      ATExportToPDF.OnExportTo += new EventHandler(pdf_OnExportTo);
      ATExportToPDF.OnExportPrefix += new EventHandler(pdf_OnExportPrefix);
      ATExportToPDF.OnExportSuffix += new EventHandler(pdf_OnExportSuffix);
    }

    internal override void ChangeCell(TExportToPDF AExportToPDFBase, TCell ACell, pdfPage pdfpage, rectangleElement pdfrect)
    {
    }

    private void pdf_OnExportPrefix(object sender, EventArgs e)
    {
      TExportBase export1 = (TExportBase)sender;
    }
    
    private void pdf_OnExportSuffix(object sender, EventArgs e)
    {
    }
    
    private void pdf_OnExportTo(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Builds an export cell from the cell's column, row and offsets; the overload below differs
    /// only by passing an explicit rectangle through.
    /// </summary>
    internal override TCell GetCell(TCells2Dim ACells2Dim, TExportBase A, ICell ACell, int ACol, int ARow, int ADeltaX, int ADeltaY)
    {
        return new TCellExportGrid(ACells2Dim, A, ACell, ACol, ARow, ADeltaX, ADeltaY);
    }

    internal override TCell GetCell(TCells2Dim ACells2Dim, TExportBase A, ICell ACell, int ACol, int ARow, int ADeltaX, int ADeltaY, System.Drawing.Rectangle ARect)
    {
        return new TCellExportGrid(ACells2Dim, A, ACell, ACol, ARow, ADeltaX, ADeltaY, ARect);
    }

    /// <summary>
    /// The image flag is tested before the equality checks, so any type marked as an image goes to
    /// the image exporter. Every exporter is built on the factory's own grid rather than AGrid, and
    /// an unmatched value throws.
    /// </summary>
    internal override TExportBase GetExporter(TConvertType AConvertType, TOLAPGridGeneric AGrid, TOLAPExportBase OE)
    {
      if (AConvertType.ItsImage)
        return new Export.TExportToImage(base.Grid, OE);
      else if (AConvertType == TConvertType.ctTXT)
        return new TExportToText(base.Grid, OE);
      else if (AConvertType == TConvertType.ctCSV)
        return new TExportToCSV(base.Grid, OE);
      else if (AConvertType == TConvertType.ctHTML)
        return new TExportToHTMLBase(base.Grid, OE);
      else if (AConvertType == TConvertType.ctXML)
        return new TExportToXML(base.Grid, OE);
      else if (AConvertType == TConvertType.ctXLS)
        return new TExportToXLS(base.Grid, OE);
      else if (AConvertType == TConvertType.ctPDF)
        return new TExportToPDF(base.Grid, OE);
      else throw new Exception("Unexpected TConvertType value!");
    }

    /// <summary>
    /// The print exporter shares the export options object it is given, on this factory's grid.
    /// </summary>
    internal override TExportToPrintBase GetExportToPrint(TOLAPExportBase AOLAPExport)
    {
      return new TExportToPrintGrid((TOLAPGrid) Grid, AOLAPExport);
    }
  }
}
