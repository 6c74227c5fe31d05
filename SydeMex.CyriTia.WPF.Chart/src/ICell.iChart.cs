/*
 * Contract for a chart cell, exposing its cube address, its row and column members, chart areas, X
 * axis and member lists.
 */
using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF.Chart
{
  public interface IChartCell : ICell
  {
    ICubeAddress Address { get; }
    IMemberCell RowMember { get; }
    IMemberCell ColumnMember { get; }
    TChartArea[] Charts { get; }
    TChartAxis AxisX { get; }
    IList<TMember> XMembers { get; }
    IList<TMember> YMembers { get; }
    IList<TCubeAction> Actions(TChartCellDetails details);
  }
}
