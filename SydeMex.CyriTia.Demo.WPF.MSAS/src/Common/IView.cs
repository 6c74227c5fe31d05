/*
 * Declares a layout-mode enumeration and a view contract that shows an Example and brackets
 * lengthy processing with begin and end calls.
 */
using System.Windows.Controls;
using System.Windows;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
  internal enum LayoutMode
  {
      None,
      ExampleOnly,
      DescriptionOnly,
      VerticalSplit,
      HorizontalSplit,
      DefaultVerticalSplit
  }

   interface IView
   {
       void ShowExample(Example example);
       void BeginLongProcessing();
       void EndLongProcessing();
   }
}
