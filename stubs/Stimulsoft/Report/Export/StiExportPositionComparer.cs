// Stand-in for the Stimulsoft reporting library: orders export services by their menu position.
using System.Collections.Generic;

namespace Stimulsoft.Report.Export
{
    public class StiExportPositionComparer : IComparer<StiExportService>
    {
        public static readonly StiExportPositionComparer Comparer = new StiExportPositionComparer();

        public int Compare(StiExportService x, StiExportService y)
        {
            return x.Position.CompareTo(y.Position);
        }
    }
}
