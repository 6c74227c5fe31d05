/*
 * TRectUsial stores a rectangle as four edges instead of an origin plus a size. Setting Width or
 * Height moves only Right or Bottom. The point getters return corners and edge midpoints, and
 * GetPointBy picks one of them by an enum value. RectSharp and ToRectangle turn the edges back
 * into a Rectangle through TCommon.RectangleLTRB, and ToRectangle also clamps a negative size to
 * zero. TSizeConstraintsRec carries minimum and maximum width and height.
 */
using System.Drawing;
using SydeMex.CyriTia.WPF.Export;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Export {


  /// <summary>
  /// Another representation of Rectangle
  /// </summary>
  internal struct TRectUsial {
    /// <summary>
    /// When built from a Rectangle, Right and Bottom are X+Width and Y+Height.
    /// </summary>
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TRectUsial(int left, int top, int right, int bottom) {
      Left = left;
      Top = top;
      Right = right;
      Bottom = bottom;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TRectUsial(Rectangle r) {
      Left = r.Left;
      Top = r.Top;
      Right = r.Right;
      Bottom = r.Bottom;
    }

    /// <summary>
    /// There is no clamping, so Right less than Left gives a negative width.
    /// </summary>
    public Size Size {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return new Size(Right - Left, Bottom - Top); }
    }
    public int Width {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Right - Left; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set {
        // Left stays fixed. Setting Width 20 with Left 5 puts Right at 25.
        Right = Left + value;
      }
    }
    public int Height {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Bottom - Top; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set {
        Bottom = Top + value;
      }
    }
    public Point Location {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return new Point(Left, Top); }
    }

    public Point RBCorner {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return new Point(Right, Bottom); }
    }

    public Point RTCorner {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return new Point(Right, Top); }
    }

    public Point LBCorner {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return new Point(Left, Bottom); }
    }

    public Point LTCorner {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return new Point(Left, Top); }
    }

    /// <summary>
    /// The centers use integer division, which truncates toward zero: Left 0 and Right 5 give 2,
    /// while Left -5 and Right 0 give -2.
    /// </summary>
    public Point Center {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return new Point(CenterHorz, CenterVert); }
    }

    public Point TCenter {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return new Point((Right + Left) / 2, Top); }
    }

    public Point BCenter {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return new Point((Right + Left) / 2, Bottom); }
    }

    public Point LCenter {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return new Point(Left, (Bottom + Top) / 2); }
    }

    public Point RCenter {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return new Point(Right, (Bottom + Top) / 2); }
    }

    /// <summary>
    /// The eight cases run clockwise from the left-top corner. Any other enum value throws
    /// ArgumentException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Point GetPointBy(TPointOnRectUsial ADirection) {
      switch (ADirection) {
        case TPointOnRectUsial.poLeftTop:
          return LTCorner;
        case TPointOnRectUsial.poTopCenter:
          return TCenter;
        case TPointOnRectUsial.poRightTop:
          return RTCorner;
        case TPointOnRectUsial.poRightCenter:
          return RCenter;
        case TPointOnRectUsial.poRightBottom:
          return RBCorner;
        case TPointOnRectUsial.poBottomCenter:
          return BCenter;
        case TPointOnRectUsial.poLeftBottom:
          return LBCorner;
        case TPointOnRectUsial.poLeftCenter:
          return LCenter;
        default:
          throw new System.ArgumentException("Unexcepted value of ADirection");
      }
    }

    /// <summary>
    /// The edges are passed unchanged, so a reversed rectangle can come back with a negative size.
    /// </summary>
    public Rectangle RectSharp {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return TCommon.RectangleLTRB(Left, Top, Right, Bottom); }
    }

    public Rectangle ToRectangle {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get {
        Rectangle r = RectSharp;
        // A negative Width or Height from RectSharp becomes zero, and X and Y are kept as
        // RectSharp gave them.
        r.Width = System.Math.Max(r.Width, 0);
        r.Height = System.Math.Max(r.Height, 0);
        return r;
      }
    }

    public int CenterHorz {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (Right + Left) / 2; }
    }

    public int CenterVert {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (Top + Bottom) / 2; }
    }
  }


  /// <summary>
  /// The constructor takes minimum width, minimum height, maximum width and maximum height in that
  /// order. Nothing checks that each minimum is at most its maximum.
  /// </summary>
  public struct TSizeConstraintsRec
  {
    public int MinWidth;
    public int MinHeight;
    public int MaxWidth;
    public int MaxHeight;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TSizeConstraintsRec(int iw, int ih, int mw, int mh)
    {
      MinWidth = iw;
      MinHeight = ih;
      MaxWidth = mw;
      MaxHeight = mh;
    }
  }

}
