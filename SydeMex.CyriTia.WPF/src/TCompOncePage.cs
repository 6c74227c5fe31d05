/*
 * Builds one page holding a whole cell grid. CreatePage visits each cell row by row, sets its Top
 * and Left from the grid's cumulative row and column offsets, and adds it to a new row. A row's
 * width is the sum of its cells' widths and its height is that of its tallest cell, while the page
 * takes the widest row and the sum of the row heights. Compose adds that page for the export's
 * full grid.
 */
using System;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF
{
	internal class TCompOncePage : TCompositor
	{
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TCompOncePage(TComposition cp)
            : base(cp)
		{
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TPage CreatePage(TCells2Dim ACells2Dim)
		{

			TPage lPage;
			lPage = new TPage(ExportMain,ACells2Dim);
			lPage.ResetBounds();
			for (int lr = 0; lr < ACells2Dim.RowCount; lr++)
			{
				TRow lRow = new TRow(ExportMain);

				lRow.ResetBounds();
				for (int lc = 0; lc < ACells2Dim.ColCount; lc++)
				{
				    TCell lCell = ACells2Dim.Cell(lc, lr);
                    lCell.Top = ACells2Dim.RowCumul[lCell.Row];
                    lCell.Left = ACells2Dim.ColCumul[lCell.Col];

                    lCell.Width = lCell.Width;
					lCell.Height = lCell.Height;
					lRow.Width += lCell.Width;
					lRow.Height = System.Math.Max(lRow.Height, lCell.Height);
					lRow.Add(lCell);
				}
				lPage.Width = System.Math.Max(lPage.Width,lRow.Width);
				lPage.Height += (int)lRow.Height;
				lPage.Add(lRow);
			}
			return lPage;
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void Compose()
		{
            base.Compose();
            TPage page = CreatePage(ExportMain.Cells2Dim);
			Composition.Add(page);
		}
    }
}
