/*
 * Holds three strings that pair a table name with an adapter type and a method name, set through
 * the constructor or the matching properties.
 */
using System.Runtime.CompilerServices;


namespace SydeMex.CyriTia.WPF.Desktop {
	public class TableAdapterInfo {
		private string fName;
		private string fValue;
		/// <summary>
		/// Public, so callers can change it directly as well as through MethodName.
		/// </summary>
		public string fMethodName;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TableAdapterInfo(string name, string value, string methodName) {
			fName = name;
			fValue = value;
			fMethodName = methodName;
		}

		/// <summary>
		/// Leaves all three values null until the properties are set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TableAdapterInfo() {
		}

		public string TableName {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return fName; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { fName = value; }
		}

		/// <summary>
		/// Reads and writes the field that the constructor fills from its value argument.
		/// </summary>
		public string AdapterType {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fValue; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { fValue = value; }
		}

		public string MethodName {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fMethodName; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { fMethodName = value; }
		}

	}
}
