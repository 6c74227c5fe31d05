using System;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using SydeMex.CyriTia.WPF.Common;

using Microsoft.VisualBasic;
using System.Data.SqlClient;

namespace SydeMex.CyriTia.WPF
{
	public class TGridEventArgs : EventArgs
	{
		
		
		private SydeMex.CyriTia.WPF.TCustomOLAPGrid fGrid;
		
		private SydeMex.CyriTia.WPF.Common.TGridEventType fEventType;
		
		/// <summary>
		/// How many elements this holds, and what they mean, depend on EventType.
		/// </summary>
		private object[] fData;

		private System.Windows.Controls.Control grid;

		private SydeMex.CyriTia.WPF.Common.TGridEventType AEventType;

		private object[] p;

		/// <summary>
		/// Grid reference.
		/// </summary>
		/// <remarks>The Grid parameter returns a reference to the pivot grid control associated with the event.</remarks>
		public TCustomOLAPGrid Grid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				
				return fGrid;
			}
		}

		/// <summary>
		/// Event type.
		/// </summary>
		/// <remarks>The EventType parameter defines which event has been raised. Depending on the EventType parameter value, the Data array could contain different number of elements.</remarks>
		public TGridEventType EventType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				
				return fEventType;
			}
		}

		/// <summary>
		/// Event arguments.
		/// </summary>
		/// <remarks>
		/// Depending on the EventType parameter value, the Data array could contain different number of elements.
		/// Data[0] - column index
		/// Data[1] - cell content
		/// </remarks>
		public object[] Data
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				
				return fData;
			}
		}

		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TGridEventArgs(TCustomOLAPGrid AGrid, TGridEventType AEventType, params object[] AData)
		{
			
			fGrid = AGrid;
			fEventType = AEventType;
			// The caller's array is stored by reference, not copied, so later changes to it show
			// through Data.
			fData = AData;
		}
		#endregion

		/// <summary>
		/// Grid is never assigned here, so it returns null for arguments built with this
		/// constructor. Only EventType and Data come from the values passed in.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TGridEventArgs(System.Windows.Controls.Control grid, TGridEventType AEventType, object[] p)
		{
			this.grid = grid;
			this.AEventType = AEventType;
			this.p = p;
			fEventType = AEventType;
			fData = p;

		}
	}
}
