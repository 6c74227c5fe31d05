/*
 * Two trend-type enums with the same values and Description keys.
 */
using System.ComponentModel;

namespace SydeMex.CyriTia.WPF.Chart
{
  public enum TrendType
  {
    [Description("rsTrendLine")]
    Line = 0,
    [Description("rsTrendQuadratic")]
    Quadre = 1,
    [Description("rsTrendCubic")]
    Cubic = 2
  }

  /// <summary>
  /// Its numbers match TrendType, so an integer cast maps each member to the member of the same
  /// name.
  /// </summary>
  public enum TTrendType
  {
    [Description("rsTrendLine")]
    Line = 0,
    [Description("rsTrendQuadratic")]
    Quadre = 1,
    [Description("rsTrendCubic")]
    Cubic = 2
  }
}
