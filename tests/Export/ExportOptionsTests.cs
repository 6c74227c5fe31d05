using System.Drawing;
using SydeMex.CyriTia.WPF;
using Xunit;

namespace Tests.Export
{
    public class ExportOptionsTests
    {
        // The page the exports lay out on: the paper size in dots, turned for landscape.
        [Fact]
        public void LandscapePageIsThePaperTurned()
        {
            TExportOptions o = new TExportOptions();
            o.PageSize = TPredefinedPageSize.csA4Page;
            Assert.Equal(new Size(595, 841), o.SizePageInPixels);
            o.PageOrientation = TPageOrientation.poLandscape;
            Assert.Equal(new Size(841, 595), o.SizePageInPixels);
        }
    }
}
