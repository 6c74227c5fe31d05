/*
 * A page glyph: a list of rows that also keeps the cell grid it was built from and a position
 * number. Index starts at 0 and is set by the compositor, while Cells2Dim is fixed at construction
 * and is what the per-page size pass works on.
 */
using System;
using System.Runtime.CompilerServices;
using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WPF
{
	internal class TPage : TGlyphList<TRow>
	{
		private int _Index;
        private TCells2Dim _Cells2Dim;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TPage(TExportBase AExport, TCells2Dim ACells2Dim)
            : base(AExport)
		{
            this._Index = 0;
            _Cells2Dim = ACells2Dim;
		}

		public int Index
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				return this._Index;
			}
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this._Index = value;
            }
        }

        public TCells2Dim Cells2Dim
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return _Cells2Dim;
            }
        }
	}
}
