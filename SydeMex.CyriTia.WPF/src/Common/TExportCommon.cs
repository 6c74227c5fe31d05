using System;
using System.Drawing;
using System.Drawing.Printing;
using SydeMex.CyriTia.WPF.Export;
using Padding = System.Windows.Forms.Padding;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>Unit conversions of export pages. A dot is 1/72 inch (a PDF point).</summary>
    internal static class TExportCommon
    {
        private const double DotsPerMM = 72 / 25.4;

        internal static double UnitsToDot(double value, TMeasureUnits unit)
        {
            return unit == TMeasureUnits.muMM ? value * DotsPerMM : value;
        }

        internal static double DotToUnits(double value, TMeasureUnits unit)
        {
            return unit == TMeasureUnits.muMM ? value / DotsPerMM : value;
        }

        internal static Padding PaddingTo(Padding padding, TMeasureUnits from, TMeasureUnits to)
        {
            Func<int, int> c = v => (int)Math.Round(DotToUnits(UnitsToDot(v, from), to));
            return new Padding(c(padding.Left), c(padding.Top), c(padding.Right), c(padding.Bottom));
        }

        /// <summary>Page margins in hundredths of an inch, as System.Drawing.Printing uses them.</summary>
        internal static Margins MarginTo100Inches(Padding padding, TMeasureUnits unit)
        {
            Func<int, int> c = v => (int)Math.Round(UnitsToDot(v, unit) * 100 / 72);
            return new Margins(c(padding.Left), c(padding.Right), c(padding.Top), c(padding.Bottom));
        }

        /// <summary>The page size in dots; landscape swaps width and height.</summary>
        internal static Size PageTypeToSize(TPredefinedPageSize pageSize, TPageOrientation orientation)
        {
            Size s = pageSize.Size;
            return orientation == TPageOrientation.poLandscape ? new Size(s.Height, s.Width) : s;
        }
    }
}
