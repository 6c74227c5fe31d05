/*
 * Extends TTableEventArgs with one settable integer, EventFrequency, stored in an internal field
 * that starts at 1; the constructor adds nothing else.
 */
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Desktop
{
	public class TBeforeReadFactTableArgs : TTableEventArgs
	{
		internal int fEventFrequency = 1;
		public int EventFrequency
		{
            [MethodImpl(MethodImplOptions.NoInlining)] get { return this.fEventFrequency; }
            [MethodImpl(MethodImplOptions.NoInlining)] set { this.fEventFrequency = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)] 
		public TBeforeReadFactTableArgs()
		{
		}
	}
}
