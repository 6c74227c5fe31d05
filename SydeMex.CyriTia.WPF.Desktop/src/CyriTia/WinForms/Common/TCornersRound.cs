/*
 * Corner flags are powers of two and combine with |; crAll, 15, sets all four bits.
 */
namespace SydeMex.CyriTia.WinForms.Common
{
    internal enum TCornersRound
    {
        crNone = 0,
        crLeftTop = 1,
        crLeftBottom = 2,
        crRightTop = 4,
        crRightBottom = 8,
        crAll = 15 // crLeftTop | crLeftBottom | crRightTop | crRightBottom
    }
}
