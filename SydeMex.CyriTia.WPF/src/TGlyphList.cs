/*
 * A glyph that is also an ordered list of child items of type T, backed by a List<T>; pages hold
 * rows and rows hold cells this way. Add appends in order, the indexer and IndexOf work by
 * position, and both enumerators walk the same list, so foreach sees items in insertion order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WPF
{
	internal class TGlyphList<T> : TGlyph, IEnumerable<T>
	{
		private List<T> _Items;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TGlyphList(TExportBase AExportBase)
            : base(AExportBase)
        {
            this._Items = new System.Collections.Generic.List<T>();
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException for an index outside 0 to ItemsCount minus one, as
        /// List&lt;T&gt; does.
        /// </summary>
        public T this[int index]
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return this._Items[index]; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { this._Items[index] = value; }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Add(T AGlyph)
		{
			this._Items.Add(AGlyph);
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public int IndexOf(T AItems)
		{
			return this._Items.IndexOf(AItems);
		}

		public int ItemsCount
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				return this._Items.Count;
			}
		}


        /// <summary>
        /// Removes only the items; the glyph's bounds keep their values.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Clear()
		{
			_Items.Clear();
		}
		#region	IEnumerable<T> Members

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public IEnumerator<T> GetEnumerator()
		{
			return _Items.GetEnumerator();
		}
		#endregion
		#region	IEnumerable Members

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _Items.GetEnumerator();
		}
		#endregion
	}
}
