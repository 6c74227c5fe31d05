/*
 * Splits the export grid into page-sized pieces. Compose converts the padding to dots, takes it
 * and any repeated caption area from the paper size, and greedily packs columns and rows into
 * ranges, storing each range's last index in ColBreak and RowBreak. InitPages then builds one page
 * for each pair of ranges through AddNewPage, which maps the range to grid coordinates and builds
 * a mini grid for it. Each page's cell sizes and offsets are then recomputed.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF
{
	internal class TCompPagesInLine : TCompOncePage
	{
		/// <summary>
		/// Last column index of each page-wide range, in ascending order; RowBreak holds the same
		/// for rows.
		/// </summary>
		protected TIntArray ColBreak;
		protected TIntArray RowBreak;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TCompPagesInLine(TComposition cp)
            : base(cp)
		{
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void Compose()
		{
            // The base step adds one whole-grid page, which InitPages later clears away.
            base.Compose();

			TExportOptions po = ExportMain.Options;
			TFormatOptionsPDF lOpt = ExportMain.OLAPExport.OptionsPDF;

			System.Windows.Forms.Padding paddingunit = (ExportMain.Options.PagePadding);
            System.Drawing.Size paperunit = ExportMain.Options.SizePageInPixels;
			System.Windows.Forms.Padding pagepadding = new System.Windows.Forms.Padding(
				System.Convert.ToInt32 (TExportCommon.UnitsToDot(paddingunit.Left, ExportMain.Options.Unit)),
				System.Convert.ToInt32 (TExportCommon.UnitsToDot(paddingunit.Top, ExportMain.Options.Unit)),
				System.Convert.ToInt32 (TExportCommon.UnitsToDot(paddingunit.Right, ExportMain.Options.Unit)),
				System.Convert.ToInt32 (TExportCommon.UnitsToDot(paddingunit.Bottom, ExportMain.Options.Unit))
				);
			
			// Width of the fixed caption columns, read from the cumulative offset at the first
			// non-fixed column; it is zero when row captions are not printed.
			int   rowcaption_heigth = (ExportMain.Options.PrintRowCaptions ? ExportMain.Cells2Dim.ColCumul[ExportMain.CellSet.FixedColumns]: 0);
			int   colcaption_with = (ExportMain.Options.PrintColCaptions ? ExportMain.Cells2Dim.RowCumul[ExportMain.CellSet.FixedRows]: 0);

            System.Drawing.Size papersize = new Size(paperunit.Width - pagepadding.Horizontal, paperunit.Height - pagepadding.Vertical);


		    // Captions repeat on each page, so their size is taken from the usable area, clamped
		    // at zero.
		    if (po.PrintRowCaptions)
				papersize.Width = System.Math.Max(papersize.Width - rowcaption_heigth,0);

            if (po.PrintColCaptions)
				papersize.Height = System.Math.Max(papersize.Height - colcaption_with,0);
			
			ColBreak = new TIntArray(0);
			RowBreak = new TIntArray(0);

            int i;
            i = po.PrintRowCaptions ? ExportMain.CellSet.FixedColumns : 0;
            // Greedy packing: each range always takes its first column, then adds the next column
            // while its width fits in what remains. Example: width 100 and column widths 40, 30,
            // 50 give ranges ending at 1 and 2.
            while (i < this.ExportMain.Cells2Dim.ColCount)
			{
                int c = papersize.Width - this.ExportMain.Cells2Dim.ColWidths[i];
				while (c > 0)
				{
					if (i > this.ExportMain.Cells2Dim.ColWidths.Count - 1)
						break;
					if (c < 0)
						break;
					if (i >= this.ExportMain.Cells2Dim.ColCount - 1)
						break;
					if (c < this.ExportMain.Cells2Dim.ColWidths[i + 1])
						break;
					else
						c -= this.ExportMain.Cells2Dim.ColWidths[++i];
				}
				// Stores the range end and moves i to the next range's first column.
				ColBreak.Add(i++);
			}
            i = po.PrintColCaptions ? ExportMain.CellSet.FixedRows : 0;
            while (i < this.ExportMain.Cells2Dim.RowCount)
			{
                int c = papersize.Height - this.ExportMain.Cells2Dim.RowHeights[i];
				while (c > 0)
				{
					if (i > this.ExportMain.Cells2Dim.RowHeights.Count - 1)
						break;
					if (c < 0)
						break;
					if (i >= this.ExportMain.Cells2Dim.RowCount - 1)
						break;
					if (c < this.ExportMain.Cells2Dim.RowHeights[i + 1])
						break;
					else
						c -= this.ExportMain.Cells2Dim.RowHeights[++i];
				}
				RowBreak.Add(i++);
			}

			this.InitPages();
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void InitPages()
		{
			Point last;
			last = new System.Drawing.Point();
			this.Composition.Clear();
			Point start = new Point(
                ExportMain.Options.PrintRowCaptions ? ExportMain.CellSet.FixedColumns : 0,
                ExportMain.Options.PrintColCaptions ? ExportMain.CellSet.FixedRows : 0);

			int pagenumber = 0;
			last.Y = start.Y;
			// Rows are the outer loop and columns the inner, so pages are numbered across before
			// down.
			for (int i = 0; i < RowBreak.Count; i++)
			{
				int rowto = RowBreak[i];

				last.X = start.X;
				for (int j = 0; j < ColBreak.Count; j++)
				{
                    int colto = ColBreak[j];
					TPage page = AddNewPage(ref last,ref start, ref pagenumber, rowto, colto);
					last.X = colto + 1;
					Composition.Add(page);
				}
				last.Y = rowto + 1;
			}
			this.MaximazeCellsByPages();
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void MaximazeCellsByPages()
		{
			foreach (TPage lp in this.Composition)
			{
                ExportMain.MaximazeCellsSize(lp.Cells2Dim.LocationMain, lp.Cells2Dim, true);
                ExportMain.InitCumulData(lp.Cells2Dim);
                lp.Cells2Dim.MaximazeCellsSize();
			}
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected TPage AddNewPage(ref Point last, ref Point start, ref int pagenumber, int rowto, int colto)
		{

			// The range is inclusive at both ends, hence the plus one: last.X 3 and colto 5 give X
			// 3 and width 3.
			Rectangle PageRect = new Rectangle(last.X, last.Y, colto - last.X, rowto - last.Y);
			PageRect.Width += 1;
			PageRect.Height += 1;
			
			if (ExportMain.Options.PrintRowCaptions == false)
				PageRect.X += ExportMain.CellSet.FixedColumns;
			if (ExportMain.Options.PrintColCaptions == false)
				PageRect.Y += ExportMain.CellSet.FixedRows;

			Rectangle cs = ExportMain.Options.Selection;
			
			// A non-empty selection shifts the rectangle by the selection's offset from the fixed
			// area.
			if (cs != Rectangle.Empty)
			{
				PageRect.X += cs.X - ExportMain.CellSet.FixedColumns;
				PageRect.Y += cs.Y - ExportMain.CellSet.FixedRows;
			}
			
			Point l1 = last;
			// l1 is the page origin relative to start.
			l1.Offset(-start.X, -start.Y);

			TCells2Dim cell = ExportMain.InitMiniGrid(ExportMain.Options, PageRect, l1, start);

			TPage result = CreatePage(cell);
			result.Index = pagenumber++;
			return result;
		}
	}
}
