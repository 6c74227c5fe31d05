/*
 * Defines the export cell used for chart grids. Both constructor forms pass straight through to
 * TCell<TOLAPChart>, and the class widens the best text width so it fits an image cell.
 */
using System.Drawing;


using SydeMex.CyriTia.WPF.Export;

using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Chart {
    internal class TCellExportChart : TCell<TOLAPChart>
    {
        internal override void ChangeCell(TCell ACell)
        {
            IImagable image = ACell.Cell as IImagable;
            // Only image cells whose IImagable carries an image set BestWidthText, using the
            // image's pixel width; other cells leave it unchanged.
            if (ACell.Cell.CellType == TCellType.ctImage && image != null && image.Image != null)
            {
                BestWidthText = image.Image.Width;
            }
        }
        public TCellExportChart(TCells2Dim ACells2Dim, TExportBase A, ICell ACell, int ACol, int ARow, int ADeltaX, int ADeltaY)
            : base(ACells2Dim, A, ACell, ACol, ARow, ADeltaX, ADeltaY)
        {
        }
        public TCellExportChart(TCells2Dim ACells2Dim, TExportBase A, ICell ACell, int ACol, int ARow, int ADeltaX, int ADeltaY, Rectangle ARect)
            : base(ACells2Dim, A, ACell, ACol, ARow, ADeltaX, ADeltaY, ARect)
        {
        }
        /// <summary>
        /// Height and Width only forward to the base members and add no behaviour.
        /// </summary>
        public override int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }
        public override int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }
    }
}
