/*
 * A three-dimensional area formula token whose reference is an error, so its text is "#REF"
 * instead of a range; all other behaviour comes from Area3dFormulaToken.
 */
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF
{
    internal class AreaErr3dFormulaToken : Area3dFormulaToken
    {
        [MethodImpl( MethodImplOptions.NoInlining )]
        public AreaErr3dFormulaToken(FormulaTokenCode code)
            : base(code)
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public override string ToString()
        {
            return "#REF";
        }
    }
}
