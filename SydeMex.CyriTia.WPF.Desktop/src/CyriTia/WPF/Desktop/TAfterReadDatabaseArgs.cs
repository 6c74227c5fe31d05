/*
 * Subclass of TDatabaseEventArgs that adds no data: its only member is an empty constructor.
 */
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Desktop
{
	public class TAfterReadDatabaseArgs : TDatabaseEventArgs
	{
		[MethodImpl(MethodImplOptions.NoInlining)] 
		public TAfterReadDatabaseArgs()
		{
		}
	}
}
