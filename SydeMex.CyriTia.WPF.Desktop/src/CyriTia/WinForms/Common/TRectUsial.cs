using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WinForms.Common
{
    /// <summary>
    /// Rectangle stored by its four edges rather than by position and size, so Right and Bottom can
    /// be set below Left and Top, and Width and Height then come out negative. It is a mutable
    /// struct: changing a field on a copy, such as a property's return value, leaves the source
    /// untouched.
    /// </summary>
    internal struct TRectUsial
    {
        /// <summary>Left edge</summary>
        public Int32 Left;
        /// <summary>Top edge</summary>
        public Int32 Top;
        /// <summary>Right edge</summary>
        public Int32 Right;
        /// <summary>Bottom edge</summary>
        public Int32 Bottom;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TRectUsial(Int32 left, Int32 top, Int32 right, Int32 bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TRectUsial(Rectangle r)
        {
            // Right and Bottom take Rectangle's exclusive edges, so Rectangle(10, 20, 30, 40)
            // gives Left 10, Top 20, Right 40, Bottom 60, with the same Width and Height.
            Left = r.Left;
            Top = r.Top;
            Right = r.Right;
            Bottom = r.Bottom;
        }

        /// <summary> Getting size of this rectangle
        /// <para>Just Size = new Size(Right - Left, Bottom - Top)</para>
        /// </summary>
        public Size Size
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return new Size(Right - Left, Bottom - Top); }
        }

        /// <summary> Width of this rectangle aka size.Width
        /// <para>Getting Width = Right - Left</para>
        /// <para>Setting Right = Left + Width</para>
        /// </summary>
        public Int32 Width
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return Right - Left; }

            // Left stays fixed and Right moves; a negative value puts Right to the left of Left.
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { Right = Left + value; }
        }

        /// <summary> Height of this rectangle aka size.Height
        /// <para>Getting Height = Bottom - Top</para>
        /// <para>Setting Bottom = Top + Height</para>
        /// </summary>
        public Int32 Height
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return Bottom - Top; }

            // Top stays fixed and Bottom moves.
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { Bottom = Top + value; }
        }

        /// <summary> Getting LTCorner of this rectangle
        /// </summary>
        public Point Location
        {
            // Same point as LTCorner.
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return new Point(Left, Top); }
        }

        /// <summary> Right bottom corner of this rectangle
        /// </summary>
        public Point RBCorner
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return new Point(Right, Bottom); }
        }

        /// <summary> Right top corner of this rectangle
        /// </summary>
        public Point RTCorner
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return new Point(Right, Top); }
        }

        /// <summary> Left bottom corner of this rectangle
        /// </summary>
        public Point LBCorner
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return new Point(Left, Bottom); }
        }

        /// <summary> Left top corner of this rectangle
        /// </summary>
        public Point LTCorner
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return new Point(Left, Top); }
        }

        /// <summary> Center of this rectangle as p.
        /// <para>p = new Point(CenterHorz, CenterVert)</para>
        /// </summary>
        public Point Center
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return new Point(CenterHorz, CenterVert); }
        }

        /// <summary> Top center of this rectangle
        /// </summary>
        public Point TCenter
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return new Point((Right + Left) / 2, Top); }
        }

        /// <summary> Bottom center of this rectangle
        /// </summary>
        public Point BCenter
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return new Point((Right + Left) / 2, Bottom); }
        }

        /// <summary> Left center of this rectangle
        /// </summary>
        public Point LCenter
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return new Point(Left, (Bottom + Top) / 2); }
        }

        /// <summary> Right center of this rectangle
        /// </summary>
        public Point RCenter
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return new Point(Right, (Bottom + Top) / 2); }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public Point GetPointBy(TPointOnRectUsial ADirection)
        {
            switch (ADirection)
            {
                case TPointOnRectUsial.poLeftTop: return LTCorner;
                case TPointOnRectUsial.poTopCenter: return TCenter;
                case TPointOnRectUsial.poRightTop: return RTCorner;
                case TPointOnRectUsial.poRightCenter: return RCenter;
                case TPointOnRectUsial.poRightBottom: return RBCorner;
                case TPointOnRectUsial.poBottomCenter: return BCenter;
                case TPointOnRectUsial.poLeftBottom: return LBCorner;
                case TPointOnRectUsial.poLeftCenter: return LCenter;
                // Any value without a case above, including an undefined cast, throws rather than
                // falling back to a corner.
                default:
                    throw new ArgumentException("Unexcepted value of ADirection");
            }
        }

        /// <summary>
        /// Edges are passed through unclamped; use ToRectangle where a non-negative size is needed.
        /// </summary>
        public Rectangle RectSharp
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return TCommon.RectangleLTRB(Left, Top, Right, Bottom); }
        }

        /// <summary>To convert Rect to Rectangle
        /// <para>Returned r when Width or Height is negative, property ToRectangle fixes it
        /// in order both R'th dimensions are non-negative because Rectangle can not have its
        /// width and height less then 0.</para>
        /// </summary>
        public Rectangle ToRectangle
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                Rectangle r = RectSharp;
                // Only the size is clamped. X and Y stay, so an inverted rectangle becomes an
                // empty one at its location; a width of -20 becomes 0.
                r.Width = Math.Max(r.Width, 0);
                r.Height = Math.Max(r.Height, 0);
                return r;
            }
        }

        /// <summary>
        /// Integer division truncates toward zero: Left 3 and Right 6 give 4, while Left -3 and
        /// Right 0 give -1. TCenter, BCenter, LCenter and RCenter round the same way.
        /// </summary>
        public Int32 CenterHorz
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return (Right + Left) / 2; }
        }

        public Int32 CenterVert
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return (Top + Bottom) / 2; }
        }
    }

}
