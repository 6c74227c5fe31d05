/*
 * Holds the start point, end point and two colors of a gradient. The start and end come from a
 * rectangle's corners or from two given points, or both stay at (0,0) when only colors are given.
 * The colors can be changed through the properties or the SetInner methods, and SwapColors
 * exchanges them. Because this is a struct, a change made on a copy does not reach the value it
 * was copied from.
 */
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Export;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Export
{
  internal struct TGradData
  {
    public Point From;
    public Point To;
    private Color FInner;
    private Color FInner2;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TGradData(Rectangle ARect, Color AColor, Color AColor2)
    {
      From = new Point(ARect.X, ARect.Y);
      // Right and Bottom are X+Width and Y+Height, so Rectangle(10, 20, 30, 40) gives From (10,20)
      // and To (40,60).
      To = new Point(ARect.Right, ARect.Bottom);
      FInner = AColor;
      FInner2 = AColor2;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TGradData(Point p1, Point p2, Color AColor, Color AColor2)
    {
      From = new Point();
      From.X = p1.X;
      From.Y = p1.Y;
      To = new Point();
      To.X = p2.X;
      To.Y = p2.Y;
      FInner = AColor;
      FInner2 = AColor2;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TGradData(Color AColor, Color AColor2)
    {
      // Both points start at (0,0), so the gradient has no direction until the caller sets From
      // and To.
      From = new Point();
      To = new Point();
      FInner = AColor;
      FInner2 = AColor2;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void SwapColors()
    {
      // The swap goes through the properties, so Inner takes the old Inner2 and Inner2 takes the
      // old Inner.
      Color C = Inner;
      Inner = Inner2;
      Inner2 = C;
    }

    public Color Inner
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return FInner; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { FInner = value; }
    }

    public Color Inner2
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return FInner2; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { FInner2 = value; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void SetInner(Color c)
    {
      FInner = c; 
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void SetInner2(Color c)
    {
      FInner2 = c;
    }
  }

}
