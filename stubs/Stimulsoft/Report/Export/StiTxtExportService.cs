// Stand-in for the Stimulsoft reporting library: exports the rendered pages as plain text, pages separated by form feeds.
using System.IO;
using System.Linq;

namespace Stimulsoft.Report.Export
{
    internal class StiTxtExportService : StiExportService
    {
        public override string GroupCategory => "Text";
        public override string ExportNameInMenu => "Text File...";
        internal override int Position => 1;
        protected override string Filter => "Text files (*.txt)|*.txt";

        protected override void ExportTo(StiReport report, string fileName)
        {
            File.WriteAllText(fileName, string.Join("\f", report.RenderedPages.Select(page => page.Text)));
        }
    }
}
