/*
 * Chart-specific factory that the shared grid code calls to get the chart cell set, chart export
 * cells, the exporter for each output type and the print exporter. For PDF export it hooks a
 * prefix handler that adds the chart legend as a page in the export composition. The suffix,
 * cell-change and cell-insertion hooks do nothing for charts.
 */
using SydeMex.CyriTia.WPF.Common;
using pdfLib;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Chart
{
    internal class TInstanceFabricaChart : TInstanceFabrica<TOLAPChart>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TInstanceFabricaChart(TOLAPChart AGrid)
            : base(AGrid)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void PrepareExportToPDF(TExportToPDF ATExportToPDF)
        {
            // Events are cleared first, then the prefix handler, which adds the legend page, and
            // the empty suffix handler are attached.
            ATExportToPDF.ClearEvents();
            ATExportToPDF.OnExportPrefix += export_OnExportPrefix;
            ATExportToPDF.OnExportSuffix += export_OnExportSuffix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override TCellSet CreateCellset()
        {
            return new TChartCellSet(Grid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override TCell GetCell(TCells2Dim ACells2Dim, TExportBase A, ICell ACell, int ACol, int ARow, int ADeltaX, int ADeltaY)
        {
            return new TCellExportChart(ACells2Dim, A, ACell, ACol, ARow, ADeltaX, ADeltaY);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override TCell GetCell(TCells2Dim ACells2Dim, TExportBase A, ICell ACell, int ACol, int ARow, int ADeltaX, int ADeltaY, Rectangle ARect)
        {
            return new TCellExportChart(ACells2Dim, A, ACell, ACol, ARow, ADeltaX, ADeltaY, ARect);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override TExportBase GetExporter(TConvertType AConvertType, TOLAPGridGeneric AGrid, TOLAPExportBase OE)
        {
            // HTML is tested before the image check. Any type that is not HTML, an image, PDF or
            // XLS throws.
            if (AConvertType == TConvertType.ctHTML)
                return new TExportToHTMLChart(AGrid, OE);

            if (AConvertType.ItsImage)
                return new TExportToImageChart(Grid as TOLAPChart, OE);

            if (AConvertType == TConvertType.ctPDF)
            {
                // The fully qualified name selects the TExportToPDF in the SydeMex.CyriTia.WPF
                // namespace.
                return new SydeMex.CyriTia.WPF.TExportToPDF(Grid, OE);
            }

            if (AConvertType == TConvertType.ctXLS)
                return new TExportToXLS(Grid, OE);

            throw new Exception("Unexpected TConvertType value!");
        }

        /// <summary>
        /// Leaves PDF cells as they are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void ChangeCell(TExportToPDF AExportToPDFBase, TCell ACell, pdfPage pdfpage, rectangleElement pdfrect)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override TExportToPrintBase GetExportToPrint(TOLAPExportBase AOLAPExport)
        {
            return new TExportToPrintBase(Grid, AOLAPExport);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void export_OnExportPrefix(object sender, EventArgs e)
        {
            // Only a TExportBase sender is handled; any other sender is ignored.
            TExportBase EB = sender as TExportBase;
            if (EB != null)
            {
                TPage P = new TPage(EB, EB.Cells2Dim);
                TRow R = new TRow(EB);

                // The legend is wrapped in a row and a page, and the page joins the composition
                // only when the legend has positive height, so an empty legend adds no blank page.
                var pdfLegend = new TPDFLegent(Grid, EB, new T_Legend(Grid, EB.Options));
                if (pdfLegend.Height > 0)
                {
                    R.Add(pdfLegend);
                    P.Add(R);
                    EB.Composition.Add(P);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void export_OnExportSuffix(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Adds no extra cells for charts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void InsertAddingCells(TCells2Dim ACells2Dim)
        {
        }
    }
}
