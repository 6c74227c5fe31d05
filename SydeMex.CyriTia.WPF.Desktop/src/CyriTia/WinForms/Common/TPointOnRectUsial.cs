/*
 * Flags for eight points on a rectangle's edge: corners use 1, 4, 16 and 64, and side midpoints
 * use 2, 8, 32 and 128.
 */
namespace SydeMex.CyriTia.WinForms.Common
{
    enum TPointOnRectUsial
    {
        poNone = 0,
        poLeftTop = 1,
        poTopCenter = 2,
        poRightTop = 4,
        poRightCenter = 8,
        poRightBottom = 16,
        poBottomCenter = 32,
        poLeftBottom = 64,
        poLeftCenter = 128,
        poAllCorners = poLeftTop | poRightTop | poRightBottom | poLeftBottom, //85
        poAllWidthSide = poLeftCenter | poRightCenter, //136
        poAllHeightSide = poTopCenter | poBottomCenter, //34
        /// <summary>
        /// 136 | 34 gives 170, all four midpoints and no corners.
        /// </summary>
        poAllSide = poAllWidthSide | poAllHeightSide
    }
}
