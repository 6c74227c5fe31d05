/*
 * Mutable integer rectangle given by its top-left corner X, Y and its Width and Height; each
 * property only reads or writes its backing field.
 */
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// No checks are made, so negative or zero sizes are stored as given, and all four values start
    /// at 0.
    /// </summary>
    internal class TRectangle
    {
        private int _Height;
        public int Height
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Height; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Height = value; }
        }

        private int _Width;
        public int Width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Width; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Width = value; }
        }

        private int _Y;
        public int Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Y; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Y = value; }
        }

        private int _X;
        public int X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _X; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _X = value; }
        }
    }
}
