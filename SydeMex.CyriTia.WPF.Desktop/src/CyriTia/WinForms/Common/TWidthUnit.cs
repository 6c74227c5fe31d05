/*
 * Width unit selector; Percent is 0, so it is the default.
 */
namespace SydeMex.CyriTia.WinForms.Common
{
    public enum TWidthUnit
    {
        Percent = 0,
        Pixel = 1
    }
}
