using System;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// The sides of a cell that a border is set on.
    /// </summary>
    [Flags]
    internal enum MultipleBorders
    {
        None = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8,
        Outside = Left | Right | Top | Bottom,
    }

    /// <summary>
    /// Border line styles; the values are the codes the XF record stores.
    /// </summary>
    internal enum LineStyle
    {
        None = 0,
        Thin = 1,
        Medium = 2,
        Dashed = 3,
        Dotted = 4,
        Thick = 5,
        Double = 6,
        Hair = 7,
    }
}
