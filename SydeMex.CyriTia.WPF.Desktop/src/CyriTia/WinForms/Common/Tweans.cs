/*
 * Generic predicate taking two items of one type and returning bool.
 */
namespace SydeMex.CyriTia.WinForms.Common
{
    internal delegate bool TTweans<T>(T Item1, T Item2);
}
