namespace SydeMex.WinForms.Desktop
{
    /// <summary>
    /// тип, показывающий, где находится мышь в элементе
    /// </summary>
    internal enum TMousePlace
    {
        /// <summary>
        /// mpNone (0) is the default. The other members name four sides, then four corners.
        /// </summary>
        mpNone,
        mpLeftSide,
        mpTopSide,
        mpRightSide,
        mpBottomSide,
        mpLeftTop,
        mpLeftBottom,
        mpRightTop,
        mpRightBottom,
    }
}
