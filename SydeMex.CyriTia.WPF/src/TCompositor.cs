/*
 * Base for page layout strategies. The constructor takes the composition to fill and caches its
 * export and that export's grid, which subclasses read through ExportMain, Cells2Dim and
 * Composition. Compose does nothing here; subclasses override it to add pages to the composition.
 */
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF
{
	internal class TCompositor
	{
		private TExportBase _Export;
        private TCells2Dim _Cells2Dim;
        private TComposition _Composition;

        public TExportBase ExportMain
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return this._Export; }
        }

        internal TCells2Dim Cells2Dim
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return this._Cells2Dim; }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TCompositor(TComposition cp)
		{
			this._Composition = cp;
			this._Export = cp.ExportMain;
            _Cells2Dim = cp.ExportMain.Cells2Dim;
		}

		public TComposition Composition
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return this._Composition; }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void Compose()
		{
		}
	}
}
