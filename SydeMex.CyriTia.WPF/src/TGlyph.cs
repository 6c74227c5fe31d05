/*
 * Base for the layout elements of an export. Each element holds its export, an optional parent, an
 * arbitrary Tag and a mutable bounds rectangle exposed as Top, Left, Width and Height. BeginUpdate
 * and EndUpdate nest by counting, and OnChanged fires only when the outermost EndUpdate brings the
 * count back to zero.
 */
using System.Runtime.CompilerServices;
using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WPF
{
	internal abstract class TGlyph
	{
		private int _ChangeCount;
		private TExportBase _Export;
		private TGlyph _Parent;
		
		/// <summary>
		/// The position and size properties write straight into this rectangle and raise no change
		/// event.
		/// </summary>
		public TRectangle _Bounds;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TGlyph(TExportBase AExport)
		{
			this._Export = AExport;
			this._ChangeCount = 0;
			this._Bounds = new TRectangle();
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void BeginUpdate()
		{
			this._ChangeCount++;
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void EndUpdate()
		{
			// Each EndUpdate must pair with a BeginUpdate; only the call that returns the count to
			// zero raises OnChanged, so two BeginUpdate calls followed by two EndUpdate calls fire
			// it once.
			if (--this._ChangeCount == 0)
			{
				this.Changed(this, new TEventGlyphChangedArgs());
			}
		}

		public System.Drawing.Rectangle Bounds
		{
			
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				// A new System.Drawing.Rectangle is built on each read, so changing the returned
				// value does not move the glyph.
				return new System.Drawing.Rectangle(this.Left,this.Top,this.Width,this.Height);
			}
		}

		public int Top
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return this._Bounds.Y; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this._Bounds.Y = value;
            }
        }

		public int Left
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this._Bounds.X;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this._Bounds.X = value;
            }
        }

		/// <summary>
		/// Virtual: subclasses may override how the width is stored or computed.
		/// </summary>
		public virtual int Width
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return this._Bounds.Width; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this._Bounds.Width = value;
            }
        }

		public virtual int Height
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return this._Bounds.Height; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this._Bounds.Height = value;
            }
        }

        /// <summary>
        /// Zeroes position and size; layout code calls it before summing child sizes into Width and
        /// Height.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void ResetBounds()
		{
			this.Top = 0;
			this.Left = 0;
			this.Width = 0;
			this.Height = 0;
		}

		public TGlyph Parent
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this._Parent;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this._Parent = value;
            }
        }

        public event TEventGlyphChanged OnChanged;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void Changed(object sender, TEventGlyphChangedArgs e)
		{
            // The null check keeps a glyph with no subscribers from throwing when it changes.
            if (OnChanged != null)
			{
                OnChanged(sender, e);
			}
		}

		public object Tag;

		public TExportBase ExportMain
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return this._Export; }
        }
	}
}
