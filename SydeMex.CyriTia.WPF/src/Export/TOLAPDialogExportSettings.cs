/*
 * Shows the options of an export object in a property grid with OK and Cancel buttons. The grid
 * edits those options directly on the object, so Cancel does not undo changes. When the dialog is
 * built for printing, OK opens a print dialog over Document and prints before closing; otherwise
 * OK just closes with DialogResult.OK.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// The export settings dialog: a property grid over the export options. Opened for printing,
    /// OK then prints Document on the printer chosen in the print dialog.
    /// </summary>
    public class TOLAPDialogExportSettings : Form
    {
        private readonly bool fPrint;
        /// <summary>
        /// A page count of zero means the print dialog offers no page range.
        /// </summary>
        private readonly int fCurrentPage, fCountPage;
        private PrintDocument fDocument;

        public TOLAPDialogExportSettings(TOLAPExportBase AOLAPExport)
            : this(AOLAPExport, false)
        {
        }

        public TOLAPDialogExportSettings(TOLAPExportBase AOLAPExport, bool APrint)
            : this(AOLAPExport, APrint, 0, 0)
        {
        }

        internal TOLAPDialogExportSettings(TOLAPExportBase AOLAPExport, bool APrint, int ACurrentPage, int ACountPage)
        {
            OLAPExport = AOLAPExport;
            fPrint = APrint;
            fCurrentPage = ACurrentPage;
            fCountPage = ACountPage;
            Text = RadarUtils.GetResStr(APrint ? "exprt_PrintCurrent" : "exprt_ExportSettings");
            Width = 420;
            Height = 520;
            StartPosition = FormStartPosition.CenterParent;
            var pg = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = AOLAPExport.Options };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            // Cancel closes the form through its DialogResult. OK has none, so its click handler
            // decides whether the form closes.
            var btCancel = new Button { Text = RadarUtils.GetResStr("rsCancel"), DialogResult = DialogResult.Cancel };
            var btOk = new Button { Text = RadarUtils.GetResStr("rsOk") };
            btOk.Click += btOk_Click;
            buttons.Controls.Add(btCancel);
            buttons.Controls.Add(btOk);
            Controls.Add(pg);
            Controls.Add(buttons);
            // Enter runs btOk_Click as well, including the print dialog.
            AcceptButton = btOk;
            CancelButton = btCancel;
        }

        public TOLAPExportBase OLAPExport { get; private set; }

        /// <summary>What is printed: the pages on a printer, or (after SetPrintToFile(true)) into streams.</summary>
        public PrintDocument Document
        {
            get
            {
                // Created on first read as a printer document unless SetPrintToFile has already
                // chosen one.
                if (fDocument == null) SetPrintToFile(false);
                return fDocument;
            }
        }

        protected void SetPrintToFile(bool AToFile)
        {
            // Each call replaces the previous document, so a reference taken earlier from Document
            // no longer matches.
            fDocument = AToFile ? new TPrintDocumentToStream(OLAPExport) : new TPrintDocumentOnly(OLAPExport);
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            if (fPrint)
            {
                var pd = new PrintDialog { Document = Document, AllowSomePages = fCountPage > 0, UseEXDialog = true };
                // Preselects just the current page: page 3 of 5 gives the range 3 to 3 with 5 as
                // the maximum.
                if (fCountPage > 0)
                {
                    pd.PrinterSettings.FromPage = fCurrentPage;
                    pd.PrinterSettings.ToPage = fCurrentPage;
                    pd.PrinterSettings.MaximumPage = fCountPage;
                    pd.PrinterSettings.PrintRange = PrintRange.SomePages;
                }
                // Cancelling the print dialog leaves the settings dialog open.
                if (pd.ShowDialog(this) != DialogResult.OK) return;
                Document.Print();
            }
            // Setting DialogResult closes the modal form.
            DialogResult = DialogResult.OK;
        }
    }
}
