/*
 * Sixteen marker shapes numbered from 0 in declaration order; None is 0, so an unset field holds
 * None.
 */
namespace SydeMex.CyriTia.WinForms.Common
{
    public enum TMarkerType
    {
        None,
        Bagel,
        SquareBorder,
        DiamondBorder,
        Cross,
        CrossBuck,
        UpTriangle,
        DownTriangle,
        LeftTriangle,
        RightTriangle,
        UpTriangle90,
        DownTriangle90,
        Arc,
        Bubble,
        Diamond,
        Square
    }
}
