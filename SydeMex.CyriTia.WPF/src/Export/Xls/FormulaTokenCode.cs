namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Token codes of the parsed formula bytes (reference class).
    /// </summary>
    internal enum FormulaTokenCode
    {
        Area3d = 0x3B,
        AreaErr3d = 0x3D,
    }

    internal enum FormulaTokenType
    {
        Empty,
        Operand,
    }
}
