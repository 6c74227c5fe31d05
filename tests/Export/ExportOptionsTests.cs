using System.Drawing;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Export;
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
            TExportOptions copy = new TExportOptions();
            copy.Assign(o);
            Assert.Equal(new Size(841, 595), copy.SizePageInPixels);
        }

        // A copied cell view (each exported cell gets one) keeps the alignment of the view it copies.
        [Fact]
        public void CellViewCopyKeepsTextAlignment()
        {
            TCellView v = new TCellView();
            v.AlignText = StringAlignment.Far;
            Assert.Equal(StringAlignment.Far, v.Clone().AlignText);
        }

        // ... and its corner radii.
        [Fact]
        public void CellViewCopyKeepsRadii()
        {
            TCellView v = new TCellView();
            ((ISettingsSizing)v).Radiuses = new TRadiuses(5);
            Assert.Equal(5, ((ISettingsSizing)v.Clone()).Radiuses.LeftTop);
        }

        // Drawing rounded corners in a cell too small for them leaves the radii set for later cells.
        [Fact]
        public void RoundedPathKeepsTheRadii()
        {
            TRadiuses r = new TRadiuses(5);
            TDrawRouting.GetRoundedGraphicsPath(new Rectangle(0, 0, 8, 8), r);
            Assert.Equal(5, r.LeftTop);
        }

        [Fact]
        public void LegendFlagIsKept()
        {
            TExportOptions o = new TExportOptions();
            Assert.True(o.ShowLegend);
            o.ShowLegend = false;
            Assert.False(o.ShowLegend);
        }
    }
}
