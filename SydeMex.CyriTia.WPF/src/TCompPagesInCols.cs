/*
 * A paged layout that numbers pages down before across. InitPages uses the ColBreak and RowBreak
 * ranges that the inherited Compose computed, walks every row range inside each column range, and
 * moves last to the cell after each finished range. Afterwards each page's cell sizes are
 * recomputed.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF
{
	internal sealed class TCompPagesInCols : TCompPagesInLine
	{

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TCompPagesInCols(TComposition cp) : base(cp)
		{
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void InitPages()
		{
			Point last; last = new Point();
			this.Composition.Clear();
            Point start = new Point(
                ExportMain.Options.PrintRowCaptions ? ExportMain.CellSet.FixedColumns : 0,
                ExportMain.Options.PrintColCaptions ? ExportMain.CellSet.FixedRows : 0);

			int pagenumber = 0;
            last.X = start.X;
			for (int i = 0; i < ColBreak.Count; i++)
			{
				int colto = ColBreak[i];

				last.Y = start.Y;
				for (int j = 0; j < RowBreak.Count; j++)
				{
					int rowto = RowBreak[j];
					TPage page = this.AddNewPage(ref last,ref start, ref pagenumber, rowto, colto);
					last.Y = rowto + 1;
					Composition.Add(page);
				}
				last.X = colto + 1;
			}
            MaximazeCellsByPages();
		}
	}
}
