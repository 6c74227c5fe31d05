/*
 * An ordered list of cells forming one line of a page.
 */
using System.Runtime.CompilerServices;


namespace SydeMex.CyriTia.WPF
{
	internal class TRow : TGlyphList<TCell>
	{
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TRow(TExportBase AExport)
            : base(AExport)
        {
		}
	}
}
