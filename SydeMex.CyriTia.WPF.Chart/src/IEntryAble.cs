/*
 * Marks objects that carry an assignable FrameworkElement entry.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using SydeMex.CyriTia;


namespace SydeMex.CyriTia.WPF.Chart
{
  internal interface IEntryAble
  {
    FrameworkElement Entry { get; set; }
  }
}
