/*
 * Sort order states; sdNone, value 0, is the default.
 */
namespace SydeMex.CyriTia.WinForms.Common
{
    internal enum TSortingDirection
    {
        sdNone,
        sdAscending,
        sdDescending
    }
}
