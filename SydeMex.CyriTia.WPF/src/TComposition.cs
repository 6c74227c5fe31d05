/*
 * Ordered list of pages for one export, laid out by a pluggable compositor: set Compositor, then
 * call Compose, which hands control to that compositor to fill this list.
 */
using System;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF
{
	internal class TComposition : TGlyphList<TPage>
	{
		private TCompositor _Compositor;
        private TCells2Dim _Cells2Dim;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TComposition(TExportBase A)
            : base(A)
		{
            _Cells2Dim = A.Cells2Dim;
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void Compose()
		{
            // Without a compositor there is nothing to lay out, so the call fails with
            // ArgumentException.
            if (Compositor == null) throw new ArgumentException("Now Assigned compositor!");
            Compositor.Compose();
		}

		public TCompositor Compositor
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this._Compositor;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this._Compositor = value;
            }
        }
	}
}
