using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>Lays the grid out in pages as the PDF export does and prints each page on a GDI+ surface (a printer, the preview or a bitmap).</summary>
    internal class TExportToPrintBase : TExportToPDF
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TExportToPrintBase(TOLAPGridGeneric AGrid, TOLAPExportBase OE)
            : base(AGrid, OE)
        {
        }

        internal override bool isPrintClass { get { return true; } }

        internal override int CountPage { get { return PAGES == null ? 0 : PAGES.Count; } }

        /// <summary>Starts a new document before laying out, as the cells are measured with its fonts and the pages are made in it.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void ExportBegin()
        {
            InitPDF();
            base.ExportBegin();
        }

        /// <summary>Draws the page the document is at, in points.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void PrintPage(TPrintDocumentOnly tPrintDocumentOnly, PrintPageEventArgs ppea)
        {
            int i = tPrintDocumentOnly.PrintedPage;
            if (ppea.Graphics == null || i < 0 || i >= CountPage) return;
            ppea.Graphics.PageUnit = GraphicsUnit.Point;
            PAGES[i].drawTo(ppea.Graphics);
        }
    }
}
