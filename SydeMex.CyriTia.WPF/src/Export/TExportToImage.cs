using System.Drawing;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>Draws the grid's cells into one bitmap (bmp, gif, jpg, png or tiff, as ImageFormat says): background, frame, then the image or the indented text.</summary>
    internal class TExportToImage : TExportToImageBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TExportToImage(TOLAPGridGeneric AGrid, TOLAPExportBase OE)
            : base(AGrid, OE)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void ExportCell(TCell ACell)
        {
            // A spanned cell leaves placeholders with no view at the positions it covers.
            if (ACell.View == null) return;
            Rectangle r = ACell.Bounds;
            DrawBackGround(ACell.View, graphics, r);
            IImagable ii = ACell.Cell as IImagable;
            if (ii != null && ii.Image != null)
            {
                graphics.DrawImage(ii.Image, r.Location);
                return;
            }
            int indent = GetIndentFor(ACell, OLAPExport.OptionsImage.Indent);
            r.X += indent;
            r.Width -= indent;
            DrawText(graphics, ACell.Text, ACell.View.Font, ACell.View.ForeColor, r, ACell.View.StringFormat);
        }
    }
}
