/*
 * Internal contract exposing a UIElement through the property FE.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;

using SydeMex.CyriTia;

namespace SydeMex.CyriTia.WPF.Chart
{
  internal interface ISelfChanger
  {
    UIElement FE { get; }
  }
}
