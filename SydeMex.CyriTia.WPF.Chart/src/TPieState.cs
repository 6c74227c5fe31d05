/*
 * Three-valued pie state; No is 0, the default of the enum.
 */
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;

using SydeMex.CyriTia;


namespace SydeMex.CyriTia.WPF.Chart
{
  internal enum TPieState { No, IsPresentPie, IsAllPie };
}
