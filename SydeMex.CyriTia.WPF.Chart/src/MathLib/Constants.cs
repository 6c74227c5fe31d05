/*
 * Named double-precision mathematical constants for the chart math code, given to the full
 * precision a double holds. They are const, so every use is compiled in as a literal value. The
 * conversion factors work by multiplying: an angle in degrees times Degree gives radians, and an
 * angle in grads times Grad gives radians.
 */
using System;

namespace SydeMex.CyriTia.WPF.Chart.MathLib
{
  internal static class Constants
  {
    public const Double E = 2.718281828459045;
    public const Double Log2E = 1.4426950408889634;
    public const Double Log10E = 0.4342944819032518;
    public const Double Ln2 = 0.6931471805599453;
    public const Double Ln10 = 2.302585092994046;
    public const Double LnPi = 1.1447298858494002;
    public const Double InvE = 0.36787944117144233;
    public const Double SqrtE = 1.6487212707001282;
    public const Double Sqrt2 = 1.4142135623730951;
    public const Double Sqrt1_2 = 0.7071067811865476;
    public const Double HalfSqrt3 = 0.8660254037844386;
    public const Double Pi = 3.141592653589793;
    public const Double Pi_2 = 1.5707963267948966;
    public const Double Pi_4 = 0.7853981633974483;
    public const Double SqrtPi = 1.772453850905516;
    public const Double Sqrt2Pi = 2.5066282746310007;
    public const Double InvPi = 0.3183098861837907;
    public const Double TwoInvPi = 0.6366197723675814;
    public const Double InvSqrtPi = 0.5641895835477563;
    public const Double InvSqrt2Pi = 0.3989422804014327;
    public const Double TwoInvSqrtPi = 1.1283791670955126;
    /// <summary>
    /// Equals Pi / 180, so 180 * Degree equals Pi and 90 * Degree equals Pi_2.
    /// </summary>
    public const Double Degree = 0.017453292519943295;
    /// <summary>
    /// Equals Pi / 200, so 100 grads times Grad gives Pi_2.
    /// </summary>
    public const Double Grad = 0.015707963267948967;
    public const Double PowerDecibel = 0.11512925464970228;
    public const Double NeutralDecibel = 0.23025850929940456;
    public const Double Catalan = 0.915965594177219;
    public const Double EulerGamma = 0.5772156649015329;
    public const Double GoldenRatio = 1.618033988749895;
    public const Double Glaisher = 1.2824271291006226;
    public const Double Khinchin = 2.6854520010653062;
  }

}
