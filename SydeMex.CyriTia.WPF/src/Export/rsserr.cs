/*
 * Declares value sets for cell fill, image placement, marker shapes, pivot elements, rectangle
 * anchor points, skins, sorting, text direction, width units and gradients, plus a generic
 * two-value predicate delegate; none holds state or behavior.
 */
using System.ComponentModel;
using System.Windows;

namespace SydeMex.CyriTia.WPF.Export
{
    [Description("Cell background filling type")]
    public enum TFillType
    {
        gtUsual,
        gtToBottom,
        gtToRight,
        gtCenterToEdge,
        /// <summary>
        /// Color is an alias sharing value 0 with gtUsual, so the two compare equal and converting
        /// the value to text may yield either name.
        /// </summary>
        Color = gtUsual
    }

    /// <summary>
    /// Description texts are attributes, read only through reflection.
    /// </summary>
    [Description("The position of the image in the cell")]
    public enum TImagePosition
    {
        [Description("Left on text")]
        ipLeftOnText,
        [Description("Right on text")]
        ipRightOnText,
        [Description("Top on text")]
        ipTopOnText,
        [Description("Bottom on text")]
        ipBottomOnText,
        [Description("Under on text")]
        ipUnderText
    }

    public enum TMarkerType
    {
        UpTriangle,
        Circle,
        /// <summary>
        /// None has value 2, so default(TMarkerType) is UpTriangle, not None.
        /// </summary>
        None,
        Bubble,
        Diamond,
        Square,
        Cross,
        CrossBuck,
        DiamondBorder,
        DownTriangle,
        LeftTriangle,
        SquareBorder,
        UpTriangle90,
        DownTriangle90,
        Arc,
        Bagel,
        RightTriangle
    }

    public enum TPivotElement
    {
        ModificatorContainer,
        ModificatorItem,
        ModificatorSeparator,
        PivotHierarchyItem,
        PivotMeasureItem,
        ModificatorCustom
    }

    public enum TPointOnRectUsial
    {
        /// <summary>
        /// Values 0 to 7 run clockwise from the top-left corner.
        /// </summary>
        poLeftTop,
        poTopCenter,
        poRightTop,
        poRightCenter,
        poRightBottom,
        poBottomCenter,
        poLeftBottom,
        poLeftCenter
    }

    public enum TSkinType
    {
        Blue,
        Office,
        Blend,
        DarkBlue,
        Gray,
        ExtraRounded
    }

    /// <summary>
    /// No access modifier, so internal; default is sdNone (0).
    /// </summary>
    enum TSortingDirection
    {
        sdNone,
        sdAscending,
        sdDescending
    }

    public enum TTextDirection
    {
        Horizontal,
        ToBottom,
        ToTop,
        /// <summary>
        /// Alias of Horizontal (value 0).
        /// </summary>
        ToHorizontal = Horizontal
    }

    public enum TWidthUnit
    {
        Percent,
        Pixel
    }

    public enum TGradientType
    {
        Continuous,
        Discrete,
        /// <summary>
        /// Alias of Continuous (value 0).
        /// </summary>
        gtLinear = Continuous
    }

    /// <summary>
    /// Internal; takes two values of one type and returns a bool.
    /// </summary>
    delegate bool TTweans<T>(T Item1, T Item2);

}
