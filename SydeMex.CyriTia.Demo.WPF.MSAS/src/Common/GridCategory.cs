/*
 * Tree category for the grid samples, giving fixed display text and an icon taken from application
 * resources.
 */
using System.Windows.Media.Imaging;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
  internal class GridCategory : TreeCategory
  {
      public override string DisplayName
    {
      get
      {
        return "Grid samples";
      }
    }

    public override BitmapImage Icon
    {
      get
      {
        // A missing key yields null, and a resource of another type makes this cast throw.
        return (BitmapImage)System.Windows.Application.Current.Resources["GridCategoryIcon"];
      }
    }
  }
}
