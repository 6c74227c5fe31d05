/*
 * Marks objects that carry an assignable TMember through a read-write property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using SydeMex.CyriTia;


namespace SydeMex.CyriTia.WPF.Chart
{
  internal interface IMembered
  {
    TMember Member { get; set; }
  }
}
