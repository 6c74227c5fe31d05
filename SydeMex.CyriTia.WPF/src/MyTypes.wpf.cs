/*
 * A list of TCellsetMember items that also holds a sibling count, which starts at -1.
 */
namespace SydeMex.CyriTia.WPF
{
    using SydeMex.CyriTia;
    using System.Collections.Generic;
    using System.Windows.Forms;
	using System.Runtime.CompilerServices;
    internal class TCellSetMembers : List<TCellsetMember>
    {
        internal int FSiblingsCount;

        [ MethodImpl ( MethodImplOptions.NoInlining ) ]
        public TCellSetMembers() : base()
        {
            // -1 cannot be a real count, so it marks a count that has not yet been assigned.
            this.FSiblingsCount = -1;
        }
    }
}
