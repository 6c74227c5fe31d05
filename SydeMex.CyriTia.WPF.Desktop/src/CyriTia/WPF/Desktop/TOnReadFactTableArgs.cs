#define USEEFCORE
namespace SydeMex.CyriTia.WPF.Desktop
{
	#region Global using section for WPF part

	using System.Runtime.CompilerServices;
	using System.Windows;
	using System.Data.Entity;


	#endregion
		#region Source from TableEvents.cs

		/// <summary>
        /// This class contains info about the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataTable.OnReadFactTable" /> event of the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataTable" /> class.
        /// </summary>
        public class TOnReadFactTableArgs : TTableEventArgs
        {
            /// <summary>
            /// Written only from inside this assembly, so handlers can read the count but cannot
            /// change it.
            /// </summary>
            internal int fProcessedRecords;
            /// <summary>
            /// The number of fact records processed so far.
            /// </summary>
            public int ProcessedRecords
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return fProcessedRecords;
                }
            }
            /// <summary>
            /// Stays null until it is assigned, because the constructor leaves it at its default.
            /// </summary>
            internal TDataRow fCurrentRow;
            /// <summary>
            /// The fact record being processed.
            /// </summary>
            public TDataRow CurrentRow
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return fCurrentRow;
                }
            }

            /// <summary>
            /// Leaves ProcessedRecords at 0 and CurrentRow at null; nothing in this constructor
            /// fills them.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public TOnReadFactTableArgs()
            {
            }
        }

        #endregion
}
