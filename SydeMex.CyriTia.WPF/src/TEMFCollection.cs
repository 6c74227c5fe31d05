/*
 * Holds a list of images in insertion order, exposed only through Add, Count, Clear and
 * non-generic enumeration. Add forwards to List.Add, so null and duplicate images are stored as
 * given. Enumeration yields untyped objects, so callers must cast each one to Image.
 */
using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF
{
    internal class TEMFCollection: System.Collections.IEnumerable
    {
        private System.Collections.Generic.List<System.Drawing.Image> _List;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TEMFCollection()
        {
            _List = new System.Collections.Generic.List<System.Drawing.Image>();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Add(System.Drawing.Image AImage)
        {
            _List.Add(AImage);
        }

        public int Count { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get { return _List.Count;}}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Clear()
        {
            this._List.Clear();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Collections.IEnumerator GetEnumerator()
        {
            // The enumerator comes straight from the list, so calling Add or Clear during a
            // foreach makes the next MoveNext throw InvalidOperationException.
            return this._List.GetEnumerator();
        }
    }
}
