/*
 * Wraps the markup's chart element as an IOLAPControl, handing it out as the generic grid and the
 * control itself as Self.
 */
using System.Windows;
using System.Windows.Controls;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
  public partial class OLAPChartControl : UserControl, IOLAPControl
  {
      public OLAPChartControl()
      {
          InitializeComponent();
      }


      public Control Self { get { return this; } }

      public SydeMex.CyriTia.WPF.TOLAPGridGeneric GridGeneric
      {
          get { return chart; }
      }
  }
}
