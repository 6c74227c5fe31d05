// Stand-in for the Stimulsoft reporting library: base of the export services; the registered services are
// this stand-in's text and PNG exports.
using System.Collections.Generic;

namespace Stimulsoft.Report.Export
{
    public abstract class StiExportService
    {
        private static readonly List<StiExportService> services = new List<StiExportService>
        {
            new StiTxtExportService(),
            new StiPngExportService()
        };

        public static List<StiExportService> GetExportServices()
        {
            return services;
        }

        public abstract string GroupCategory { get; }
        public abstract string ExportNameInMenu { get; }
        internal abstract int Position { get; }
        protected abstract string Filter { get; }

        /// <summary>Exports the rendered pages to fileName (asked in a dialog of guiMode when null), then sends the file by e-mail when asked.</summary>
        public void Export(StiReport report, string fileName, bool sendEMail, StiGuiMode guiMode)
        {
            if (fileName == null)
            {
                if (guiMode == StiGuiMode.Wpf)
                {
                    var dialog = new Microsoft.Win32.SaveFileDialog { Filter = Filter, FileName = report.ReportName };
                    if (dialog.ShowDialog() != true) return;
                    fileName = dialog.FileName;
                }
                else
                {
                    using (var dialog = new System.Windows.Forms.SaveFileDialog { Filter = Filter, FileName = report.ReportName })
                    {
                        if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
                        fileName = dialog.FileName;
                    }
                }
            }
            ExportTo(report, fileName);
            if (sendEMail) StiEMail.Send(fileName);
        }

        protected abstract void ExportTo(StiReport report, string fileName);
    }
}
