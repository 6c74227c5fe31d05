/*
 * Declares an empty internal class with only a non-inlined constructor.
 */
namespace SydeMex.WinForms
{
    class TCubeTables
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TCubeTables() { }
    }
}
