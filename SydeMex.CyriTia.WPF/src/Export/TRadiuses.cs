/*
 * Stores the four corner radii of a cell. CornersRound derives a flag set from the radii above
 * zero, and AsPadding and the Padding constructor map the radii onto the four Padding fields. The
 * Max properties give the larger radius on each edge. Equals and GetHashCode compare the four
 * radii by value. The Description and DefaultValue attributes describe the properties for designer
 * tools.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Export {
  [Description("Determines the round radiuses for cell corners")]
  public class TRadiuses {

    /// <summary>
    /// The radii are never clamped. Zero or negative values leave that corner out of CornersRound.
    /// </summary>
    int FLeftBottom;
    int FLeftTop;
    int FRightBottom;
    int FRightTop;
    /// <summary>
    /// This cache is rebuilt on every read of CornersRound. It is not part of Equals, GetHashCode
    /// or the copy constructor.
    /// </summary>
    TCornersRound FCornersRound;

    [Description("Left bottom corner radius")]
    [DefaultValue(0)]
    public int LeftBottom {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return FLeftBottom; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { FLeftBottom = value; }
    }

    [Description("Left top corner radius")]
    [DefaultValue(0)]
    public int LeftTop {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return FLeftTop; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { FLeftTop = value; }
    }

    [Description("Right bottom corner radius")]
    [DefaultValue(0)]
    public int RightBottom {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return FRightBottom; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { FRightBottom = value; }
    }

    [Description("Right top corner radius")]
    [DefaultValue(0)]
    public int RightTop {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return FRightTop; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { FRightTop = value; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TRadiuses() {
      FCornersRound = TCornersRound.crNone;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TRadiuses(int All) {
      FLeftTop = All;
      FLeftBottom = All;
      FRightTop = All;
      FRightBottom = All;
      FCornersRound = TCornersRound.crNone;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TRadiuses(int ALeftBottom, int ALeftUp, int ARightBottom, int ARightUp) {
      FLeftTop = ALeftUp;
      FLeftBottom = ALeftBottom;
      FRightTop = ARightUp;
      FRightBottom = ARightBottom;
      FCornersRound = TCornersRound.crNone;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TRadiuses(Padding APadding) {
      // The mapping is Left→LeftBottom, Top→LeftTop, Right→RightTop, Bottom→RightBottom, and
      // AsPadding reverses it exactly.
      FLeftBottom = APadding.Left;
      FLeftTop = APadding.Top;
      FRightTop = APadding.Right;
      FRightBottom = APadding.Bottom;
      FCornersRound = TCornersRound.crNone;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TRadiuses(TRadiuses ARadiuses) {
      FLeftBottom = ARadiuses.FLeftBottom;
      FLeftTop = ARadiuses.FLeftTop;
      FRightTop = ARadiuses.FRightTop;
      FRightBottom = ARadiuses.FRightBottom;
      FCornersRound = TCornersRound.crNone;
    }

    internal TCornersRound CornersRound {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get {
        // The flags are reset first so flags from an earlier read cannot survive. LeftTop 5 with
        // the other radii 0 yields crLeftTop only.
        FCornersRound = TCornersRound.crNone;
        if (LeftTop > 0) {
          FCornersRound |= TCornersRound.crLeftTop;
        }
        if (LeftBottom > 0) {
          FCornersRound |= TCornersRound.crLeftBottom;
        }
        if (RightBottom > 0) {
          FCornersRound |= TCornersRound.crRightBottom;
        }
        if (RightTop > 0) {
          FCornersRound |= TCornersRound.crRightTop;
        }
        return FCornersRound;
      }
    }

    internal Padding AsPadding {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get {
        // Padding takes (left, top, right, bottom), so this matches the Padding constructor's
        // mapping and a round trip keeps all four radii.
        return new Padding(FLeftBottom, FLeftTop, FRightTop, FRightBottom);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool Equals(Object obj) {
      if (obj == null) {
        return false;
      }
      if (GetType() != obj.GetType()) {
        return false;
      }
      TRadiuses p = (TRadiuses)obj;
      // Object.Equals boxes both ints and compares their values. FCornersRound takes no part in
      // the comparison.
      if (!Object.Equals(FLeftBottom, p.FLeftBottom)) {
        return false;
      }
      if (!Object.Equals(FLeftTop, p.FLeftTop)) {
        return false;
      }
      if (!Object.Equals(FRightBottom, p.FRightBottom)) {
        return false;
      }
      if (!Object.Equals(FRightTop, p.FRightTop)) {
        return false;
      }
      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int GetHashCode() {
      // The constants 16, 17, 18 and 19 XOR to 0, so the hash equals the XOR of the four radii.
      // TRadiuses(5) hashes to 5^5^5^5 = 0, and so does an all-zero instance.
      int i = 16;
      return i++ ^ FLeftBottom ^ (i++ ^ FLeftTop) ^ (i++ ^ FRightBottom) ^ (i++ ^ FRightTop);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString() {
      // Numbers are formatted with the current culture, so the text can differ between machines.
      return "{LeftBottom=" + LeftBottom.ToString(CultureInfo.CurrentCulture) +
             ",LeftTop=" + LeftTop.ToString(CultureInfo.CurrentCulture) +
             ",RightBottom=" + RightBottom.ToString(CultureInfo.CurrentCulture) +
             ",RightTop=" + RightTop.ToString(CultureInfo.CurrentCulture) + "}";
    }

    /// <summary>
    /// Each Max property takes the larger of the two corners touching that edge. TRadiuses(2, 7, 0,
    /// 0) gives MaxLeft 7 and MaxBottom 2.
    /// </summary>
    internal int MaxLeft {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Math.Max(LeftBottom, LeftTop); }
    }

    internal int MaxTop {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Math.Max(RightTop, LeftTop); }
    }

    internal int MaxRight {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Math.Max(RightTop, RightBottom); }
    }

    internal int MaxBottom {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Math.Max(LeftBottom, RightBottom); }
    }

  }

}
