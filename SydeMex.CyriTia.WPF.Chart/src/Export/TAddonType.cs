/*
 * Numbers the four chart add-on areas from 0 to 3.
 */
namespace SydeMex.CyriTia.WPF.Chart.Export
{
  public enum TAddonType
  {
    Color = 0,
    Size = 1,
    Shape = 2,
    Details = 3
  }
}
