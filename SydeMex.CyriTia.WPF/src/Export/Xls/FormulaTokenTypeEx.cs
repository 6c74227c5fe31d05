namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// The kind of a formula token.
    /// </summary>
    internal class FormulaTokenTypeEx
    {
        public readonly FormulaTokenType Type;

        public FormulaTokenTypeEx(FormulaTokenType type)
        {
            Type = type;
        }
    }
}
