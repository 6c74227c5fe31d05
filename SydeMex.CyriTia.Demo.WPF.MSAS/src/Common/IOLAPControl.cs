/*
 * Exposes an OLAP grid and the WPF control that hosts it.
 */
using System.Windows.Controls;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
  public interface IOLAPControl
  {
      SydeMex.CyriTia.WPF.TOLAPGridGeneric GridGeneric { get; }
      Control Self { get; }
  }
}
