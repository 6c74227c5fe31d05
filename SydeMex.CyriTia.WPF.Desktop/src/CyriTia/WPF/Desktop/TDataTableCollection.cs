using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Data;
using SydeMex.CyriTia.WPF.Common;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Desktop
{
	/// <summary>
	///  Represents the tables of a data source or database for a binding object published by CyriTia.
	/// </summary>
	/// <example>
	/// The following sample shows an example of using the <see cref="TDataTable">TDataTable</see> class to create a schema of a database. 
	/// <code lang="C#">
	/// using System;
	/// using SydeMex.CyriTia.WPF.Desktop;
	/// 
	///	 //Create tables:
	/// TDataTable muTable = sch.Tables.Add("Measurement_Units");
	///	TDataTable mpTable = sch.Tables.Add("Measurement_Parameters");
	///	TDataTable mhTable = sch.Tables.Add("Measurement_History");
	///	TDataTable dpTable = sch.Tables.Add("Device_Properties");
	///	TDataTable hwTable = sch.Tables.Add("Hardware");
	///
	///	//Create columns:
	///	TDataColumn encodingTypeCol = muTable.Columns.Add("Measurement_Unit", typeof(string), "Measurement Unit", 31);
	///	TDataColumn encodingUnitPidCol = muTable.Columns.Add("Units_Of_Measurement_PID", typeof(int), "Units Of Measurement PID");
	///	TDataColumn encodingUnitLabelCol = muTable.Columns.Add("Units_Of_Measurement_LABEL", typeof(string), "Units Of Measurement LABEL", 31);
	///	TDataColumn encodingUnitExtentionCol = muTable.Columns.Add("Units_Of_Measurement_EXTENTION", typeof(string), "Units Of Measurement EXTENTION", 7);
	///	TDataColumn muCol = mpTable.Columns.Add("Measurement_Unit", typeof(string), "Measurement Unit", 31);
	///	TDataColumn measurementTypePidCol = mpTable.Columns.Add("Measurement_Type_PID", typeof(Int64), "Measuring Type PID");
	///	TDataColumn measurementTypeLabelCol = mpTable.Columns.Add("Measurement_Type_LABEL", typeof(string), "Measuring LABEL", 127);
	///	TDataColumn measurementAcronimCol = mpTable.Columns.Add("Acronim", typeof(string), "Acronim" ,31);
	///	TDataColumn measurementTypeTransCol = mpTable.Columns.Add("Measurement_Type _Trans", typeof(string), "Type Trans", 127);
	///	TDataColumn measurementMrdTransCol = mpTable.Columns.Add("Measurement_MRD_Trans", typeof(string), "MRD Trans", 127);
	///	TDataColumn measurementMadTransCol = mpTable.Columns.Add("Measurement_MAD_Trans", typeof(string), "MAD Trans", 127);
	///	TDataColumn measurementValueCol = mhTable.Columns.Add("Measurement_VALUE", typeof(string), "Measuring VALUE", 255);
	///	TDataColumn measurementTimestampCol = mhTable.Columns.Add("Measurement_Timestamp", typeof(string), "Measuring Timestamp", 31);
	///	TDataColumn measurementErrorCodeCol = mhTable.Columns.Add("Measurement_ErrorCode", typeof(Int64), "Error Code");
	///	TDataColumn measuringTypePidHCol = mhTable.Columns.Add("Measurement_Type_PID", typeof(Int64), "Type PID");
	///	TDataColumn propertiesModelTypeCol = dpTable.Columns.Add("DEVICE_MODEL_TYPE_PID", typeof(Int64), "Device PID");
	///	TDataColumn propertiesNameCol = dpTable.Columns.Add("Property_Name", typeof(string), "Property Name", 30);
	///	TDataColumn propertiesUnitCol = dpTable.Columns.Add("Measurement_Unit", typeof(string), "Measurement Unit", 31);
	///	TDataColumn propertiesTransCol = dpTable.Columns.Add("Property_Description", typeof(string), "Foreign Description", 127);
	///	TDataColumn propertiesMinValueCol = dpTable.Columns.Add("Property_MIN", typeof(int), "Property MIN");
	///	TDataColumn propertiesMaxValueCol = dpTable.Columns.Add("Property_MAX", typeof(int), "Property MAX");
	///	TDataColumn propertiesPropertyCol = dpTable.Columns.Add("Property_PID", typeof(Int64), "PID");
	///	TDataColumn hwNameCol = hwTable.Columns.Add("Hardware_NAME", typeof(string), "Device Name", 31);
	///	TDataColumn hwNumberCol = hwTable.Columns.Add("Serial_NUMBER", typeof(string), "Serial Number", 31);
	///	TDataColumn hwMacCol = hwTable.Columns.Add("MAC_Address", typeof(string), "MAC Address", 31);
	///	TDataColumn hwHardwareCol = hwTable.Columns.Add("Hardware_PID", typeof(Int64), "Hardware PID");
	/// </code>
	/// </example>
	[Serializable]
	public class TDataTableCollection : List<TDataTable>, IStreamedObject
	{
		private TDataSet fDataSet;
		private int fObjectCounter;
		/// <summary>
		/// This index uses the default string comparer, which is case-sensitive. "Hardware" and
		/// "hardware" are two different tables here, while column names in a table are compared
		/// ignoring case.
		/// </summary>
		private SortedList<string, TDataTable> fTableNameIdx = new SortedList<string, TDataTable>();
		private readonly string rsDefaultTableName = "Table";

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataTableCollection(TDataSet DataSet)
		{
			// The owner is fixed at construction, and every added or read table is attached to it.
			fDataSet = DataSet;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GenerateTableName()
		{
			// The counter is shared by every unnamed table and grows by one on each call, giving
			// "Table0", then "Table1". Clear and ReadStream do not reset it, so names keep
			// counting up after a reload.
			return rsDefaultTableName + fObjectCounter++;
		}

		/// <summary>
		///  The <see cref="TDataSet">TDataSet</see> to which the collection belongs.
		/// </summary>
		public TDataSet DataSet
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fDataSet; }
		}

		/// <summary>
		///  Removes all elements from the collection. 
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public new void Clear()
		{
			// The index must be cleared together with the list, or the name lookup would keep
			// returning removed tables and Add would reject their names.
			fTableNameIdx.Clear();
			base.Clear();
		}

		/// <summary>
		///  Removes all rows in all tables.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void TruncateAllRows()
		{
			// This only empties rows. Tables, columns and name indexes are kept.
			foreach (TDataTable t in this)
				t.TruncateAllRows();
		}

		/// <summary>
		///  Appends a table to the end of the collection and if the table name is not specified automatically generates a name for it of the “TableN” format, where N is a 0-based index that increments each time the base name is used. 
		/// </summary>
		/// <param name="DataTable"> The table to add. <seealso cref="TDataTable">TDataTable</seealso>.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public new void Add(TDataTable DataTable)
		{
			// A null table is ignored. So is a table whose name is already in the index: nothing
			// is added, no exception is thrown, and that table's fDataSet and ordinal stay as they
			// were.
			if ((DataTable != null) && (string.IsNullOrEmpty(DataTable.fTableName) || !fTableNameIdx.ContainsKey(DataTable.fTableName)))
			{
				DataTable.fDataSet = fDataSet;
				if (string.IsNullOrEmpty(DataTable.fTableName))
				{
					do
						DataTable.fTableName = GenerateTableName();
					while (fTableNameIdx.ContainsKey(DataTable.fTableName));
				}
				// The ordinal is taken from Count before the append, so it equals the table's
				// 0-based position. IndexOf returns this stored value rather than searching the
				// list.
				DataTable.fOrdinal = Count;
				base.Add(DataTable);
				// This indexes by TableName after any generated name has been assigned, so an
				// unnamed table is found under its generated name.
				fTableNameIdx.Add(DataTable.TableName, DataTable);
			}
		}

		/// <summary>
		///  Appends a table to the end of the collection.  
		/// </summary>
		/// <param name="TableName"> The table name.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataTable Add(string TableName)
		{
			TDataTable res;
			// An existing table with this name is returned unchanged. A null or empty name never
			// matches, so it creates a new table that then gets a generated name.
			if ((res = this[TableName]) != null)
			{
				return res;
			}
			else
			{
				Add(res = new TDataTable(TableName));
				return res;
			}
		}

		/// <summary>
		///  Appends a table to the end of the collection with a automatically generated name.  
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataTable Add()
		{
			TDataTable res;
			Add(res = new TDataTable());
			return res;
		}

		/// <summary>
		///  Gets the table at the specified index of collection. 
		/// </summary>
		/// <param name="index"> The 0-based index of the table. </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataTable GetTable(int index)
		{
			return this[index];
		}

		/// <summary>
		///  Gets the table with the specified name.
		/// </summary>
		/// <param name="TableName">The table name.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataTable GetTable(string TableName)
		{
			return this[TableName];
		}

		/// <summary>
		///  Gets the table with the specified name.  
		/// </summary>
		/// <param name="TableName"> The table name. </param>
		public TDataTable this[string TableName]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// A null or empty name returns null instead of reaching the sorted index.
				if (string.IsNullOrEmpty(TableName))
				{
					return null;
				}
				TDataTable res;
				if (!fTableNameIdx.TryGetValue(TableName, out res))
					return null;
				return res;
			}
		}

		/// <summary>
		///  Gets the table with the specifies original table for the table.  
		/// </summary>
		/// <param name="OriginalTable"> The original table. </param>
		public TDataTable this[DataTable OriginalTable]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (OriginalTable == null)
				{
					return null;
				}
				// The match is by name only. Any DataTable whose TableName equals a table name
				// here returns that table, and an unnamed DataTable gives null.
				return this[OriginalTable.TableName];
			}
		}

		/// <summary>
		///  Gets the position of the table with the specified name in the collection, or -1 if there is no such table.  
		/// </summary>
		/// <param name="TableName"> The table name. </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int IndexOf(string TableName)
		{
			TDataTable t;
			// A null or empty name yields -1 through the indexer.
			if ((t = this[TableName]) == null)
			{
				return -1;
			}
			return t.fOrdinal;
		}

		/// <summary>
		///  Not used.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IStreamedObject.WriteStream(BinaryWriter writer, object options)
		{
			// The options are passed on when the table list is written.
			TStreamUtils.WriteList(writer, this, options);
		}

		/// <summary>
		///  Not used.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IStreamedObject.ReadStream(BinaryReader reader, object options)
		{
			// The list must start with an Array tag, and reading ends at the EOF tag.
			TStreamUtils.CheckTag(reader, Tags.Array);
			// This empties the list and the name index together, so lookups cannot return tables
			// from before the read.
			Clear();
			bool done = false;
			while (!done)
			{
				Tags tag = TStreamUtils.ReadTag(reader);
				switch (tag)
				{
					case Tags.Count:
						// The stored count is read and discarded. Items are appended one by one
						// until EOF, so the count is not used to size the list.
						TStreamUtils.ReadInt32(reader);
						break;
					case Tags.Item:
						TDataTable t = new TDataTable();
						// The owning data set is set before the table reads itself, so anything
						// read into the table can already reach fDataSet.
						t.fDataSet = fDataSet;
						TStreamUtils.ReadStreamedObject(reader, t);
						// This goes through Add, so a streamed table whose name is already present
						// is dropped, and an unnamed one gets a generated name.
						this.Add(t);
						break;
					case Tags.EOF:
						done = true;
						break;
					default:
						TStreamUtils.SkipValue(reader);
						break;
				}
			}
		}
	}

	/// <summary>
	///  Represents a column of a table for a binding object published by CyriTia.
	/// </summary>
	/// <example>
	/// The following sample shows an example of using the <see cref="TDataColumn">TDataColumn</see> class to create a schema of a database. 
	/// <code lang="C#">
	/// using System;
	/// using SydeMex.CyriTia.WPF.Desktop;
	/// 
	///	 //Create tables:
	/// TDataTable muTable = sch.Tables.Add("Measurement_Units");
	///	TDataTable mpTable = sch.Tables.Add("Measurement_Parameters");
	///	TDataTable mhTable = sch.Tables.Add("Measurement_History");
	///	TDataTable dpTable = sch.Tables.Add("Device_Properties");
	///	TDataTable hwTable = sch.Tables.Add("Hardware");
	///
	///	//Create columns:
	///	TDataColumn encodingTypeCol = muTable.Columns.Add("Measurement_Unit", typeof(string), "Measurement Unit", 31);
	///	TDataColumn encodingUnitPidCol = muTable.Columns.Add("Units_Of_Measurement_PID", typeof(int), "Units Of Measurement PID");
	///	TDataColumn encodingUnitLabelCol = muTable.Columns.Add("Units_Of_Measurement_LABEL", typeof(string), "Units Of Measurement LABEL", 31);
	///	TDataColumn encodingUnitExtentionCol = muTable.Columns.Add("Units_Of_Measurement_EXTENTION", typeof(string), "Units Of Measurement EXTENTION", 7);
	///	TDataColumn muCol = mpTable.Columns.Add("Measurement_Unit", typeof(string), "Measurement Unit", 31);
	///	TDataColumn measurementTypePidCol = mpTable.Columns.Add("Measurement_Type_PID", typeof(Int64), "Measuring Type PID");
	///	TDataColumn measurementTypeLabelCol = mpTable.Columns.Add("Measurement_Type_LABEL", typeof(string), "Measuring LABEL", 127);
	///	TDataColumn measurementAcronimCol = mpTable.Columns.Add("Acronim", typeof(string), "Acronim" ,31);
	///	TDataColumn measurementTypeTransCol = mpTable.Columns.Add("Measurement_Type _Trans", typeof(string), "Type Trans", 127);
	///	TDataColumn measurementMrdTransCol = mpTable.Columns.Add("Measurement_MRD_Trans", typeof(string), "MRD Trans", 127);
	///	TDataColumn measurementMadTransCol = mpTable.Columns.Add("Measurement_MAD_Trans", typeof(string), "MAD Trans", 127);
	///	TDataColumn measurementValueCol = mhTable.Columns.Add("Measurement_VALUE", typeof(string), "Measuring VALUE", 255);
	///	TDataColumn measurementTimestampCol = mhTable.Columns.Add("Measurement_Timestamp", typeof(string), "Measuring Timestamp", 31);
	///	TDataColumn measurementErrorCodeCol = mhTable.Columns.Add("Measurement_ErrorCode", typeof(Int64), "Error Code");
	///	TDataColumn measuringTypePidHCol = mhTable.Columns.Add("Measurement_Type_PID", typeof(Int64), "Type PID");
	///	TDataColumn propertiesModelTypeCol = dpTable.Columns.Add("DEVICE_MODEL_TYPE_PID", typeof(Int64), "Device PID");
	///	TDataColumn propertiesNameCol = dpTable.Columns.Add("Property_Name", typeof(string), "Property Name", 30);
	///	TDataColumn propertiesUnitCol = dpTable.Columns.Add("Measurement_Unit", typeof(string), "Measurement Unit", 31);
	///	TDataColumn propertiesTransCol = dpTable.Columns.Add("Property_Description", typeof(string), "Foreign Description", 127);
	///	TDataColumn propertiesMinValueCol = dpTable.Columns.Add("Property_MIN", typeof(int), "Property MIN");
	///	TDataColumn propertiesMaxValueCol = dpTable.Columns.Add("Property_MAX", typeof(int), "Property MAX");
	///	TDataColumn propertiesPropertyCol = dpTable.Columns.Add("Property_PID", typeof(Int64), "PID");
	///	TDataColumn hwNameCol = hwTable.Columns.Add("Hardware_NAME", typeof(string), "Device Name", 31);
	///	TDataColumn hwNumberCol = hwTable.Columns.Add("Serial_NUMBER", typeof(string), "Serial Number", 31);
	///	TDataColumn hwMacCol = hwTable.Columns.Add("MAC_Address", typeof(string), "MAC Address", 31);
	///	TDataColumn hwHardwareCol = hwTable.Columns.Add("Hardware_PID", typeof(Int64), "Hardware PID");
	///	</code>
	/// </example>
	/// <seealso cref="TBIInfo">TBIInfo</seealso>
	/// <seealso cref="Consts">TBIMembersType</seealso>
	/// <seealso cref="TDataTable">TDataTable</seealso>
	/// <seealso cref="TDataRelation">TDataRelation</seealso>
	[Serializable]
	public class TDataColumn : IStreamedObject
	{
		internal Type fDataType;
		internal string fColumnName;
		internal string fCaption;
		internal TDataTable fTable;
		/// <summary>
		/// The value -1 means the column has not yet been added to a column collection.
		/// </summary>
		internal int fOrdinal = -1;
		internal bool fCalculated;
		internal TBIMembersType fBIType;
		internal string fSourceColumnName;
		internal string fSourceColumnFormat;
		internal TDataColumn fSourceColumn;
		internal List<TDataRelation> fSourceTablePath;
		/// <summary>
		/// The value -1 means no size was given. With -1 a string column is never a large object.
		/// </summary>
		internal int fSize = -1;
		private bool fIsBLOB = false;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CalculateIsBLOB()
		{
			// A column is a large object when it is an array type, or a string whose size is over
			// 250. For example, a string of size 255 is flagged, one of size 127 is not, and a
			// string with the default size of -1 is not.
			fIsBLOB = (fDataType == typeof(string) && fSize > 250) || fDataType.IsArray;
		}

		/// <summary>
		/// BI items are excluded from binary serialization and are not written by WriteStream
		/// either, so they are lost on any round trip.
		/// </summary>
		[NonSerialized]
		internal List<TBIItem> fBIItems;

		[Serializable]
		internal class TBIItem
		{
			internal DateTime fBIDate;
			internal double fBIRank;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal TBIItem(DateTime BIDate, double BIRank)
			{
				fBIDate = BIDate;
				fBIRank = BIRank;
			}
		}

		/// <summary>
		///  Returns a string that represents the current <see cref="TDataColumn">TDataColumn</see>.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// A column without a name shows "(None)". Otherwise the text is the name and type, for
			// example "Hardware_PID - System.Int64".
			if (!String.IsNullOrEmpty(fColumnName))
				return string.Format("{0} - {1}", fColumnName, fDataType.ToString());
			else
				return "(None)";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataColumn() : base() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataColumn(string ColumnName, Type DataType)
		{
			fColumnName = ColumnName;
			fDataType = DataType;
			CalculateIsBLOB();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataColumn(string ColumnName, Type DataType, string Caption, int Size)
			: this(ColumnName, DataType)
		{
			fCaption = Caption;
			fSize = Size;
			// This must be recomputed here because the chained constructor already ran the check
			// while fSize was still -1.
			CalculateIsBLOB();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataColumn(string ColumnName, Type DataType, string Caption)
			: this(ColumnName, DataType)
		{
			// The size stays -1 here, so the flag set by the chained constructor is still correct
			// and needs no recomputing.
			fCaption = Caption;
		}

		/// <summary>
		///  Gets the data type of this column.  
		/// </summary>
		public Type DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fDataType; }
		}

		/// <summary>
		///  Gets the name of this column.  
		/// </summary>
		public string ColumnName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fColumnName; }
		}

		/// <summary>
		///  The Identifying text used in a visual interface somewhere other than the database itself. If Caption is not constructed manually the value of property <see cref="ColumnName"/> will be used.
		/// </summary>
		public string Caption
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// An empty caption counts as unset, so assigning "" falls back to the column name.
				if (!string.IsNullOrEmpty(fCaption))
					return fCaption;
				return fColumnName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { fCaption = value; }
		}

		/// <summary>
		///  The <see cref="TDataTable">TDataTable</see> object to which this column belongs.  
		/// </summary>
		public TDataTable Table
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fTable; }
		}

		/// <summary>
		///  The position of this column inside the <see cref="TDataTable">TDataTable</see> object to which this column belongs.  
		/// </summary>
		public int Ordinal
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fOrdinal; }
		}

		/// <summary>
		///  Gets a value indicating whether the column is calculated. The default value is <b>false</b>. 
		/// </summary>
		public bool Calculated
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fCalculated; }
		}

		/// <summary>
		///  Measure/data item to which this column corresponds if this column is not calculated (see also <see cref="Calculated">Calculated</see>)  (read-only)
		/// </summary>
		public string SourceColumnName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fSourceColumnName; }
		}

		/// <summary>
		///  A format used to display measure’s values if this column is not calculated. For valid values and formats see <see cref="Consts">Constants</see>.
		/// </summary>        
		public string SourceColumnFormat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fSourceColumnFormat; }
		}

		/// <summary> 
		///  The <see cref="TDataColumn">TDataColumn</see> object in another OLAP <see cref="Table">Table</see> (schema) data of which is meant to be a data source for this column as defined by <see cref="SourceColumnName">SourceColumnName</see>.
		/// </summary>
		public TDataColumn SourceColumn
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fSourceColumn; }
		}

		/// <summary>
		///  Indicates if the data type of this column is a string.  
		/// </summary>        
		public bool IsString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Info.IsString(fDataType); }
		}

		/// <summary>
		///  Indicates if the data type of the column is a floating point number.  
		/// </summary>
		public bool IsFloat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Info.IsFloat(fDataType); }
		}

		/// <summary>
		///  Indicates if the data type of the column is an integer number.  
		/// </summary>
		public bool IsInteger
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Info.IsInteger(fDataType); }
		}

		/// <summary>
		///  Indicates if the data type of the column is a decimal number.  
		/// </summary>
		public bool IsDecimal
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Info.IsDecimal(fDataType); }
		}

		/// <summary>
		///  Indicates if the data type of the column is a decimal number or an integer.  
		/// </summary>
		public bool IsNumeric
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Info.IsNumeric(fDataType); }
		}

		/// <summary>
		///  Indicates if the data type of the column is datetime.  
		/// </summary>
		public bool IsDateTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Info.IsDateTime(fDataType); }
		}

		public int Size
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fSize; }
		}

		public bool IsBLOB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fIsBLOB; }
		}

		/// <summary>
		///  The name of measure. This name contains of two parts: name of <see cref="TDataTable">table</see> and name of measure (column).  
		/// </summary>
		public string FullColumnName 
		{
			// The column must belong to a table, because fTable is read here. For example, this
			// gives "Hardware.Serial_NUMBER".
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fTable.TableName + "." + ColumnName; }
		}

		/// <summary>
		/// The name of measure. This name contains of two parts: name of table and name of measure (column), each enclosed in square brackets.
		/// </summary>
		public string FullyQualifiedColumnName
		{
			// The table must be set here as well. For example, this gives
			// "[Hardware].[Serial_NUMBER]".
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return string.Format("[{0}].[{1}]", fTable.TableName, ColumnName); }
		}

		/// <summary>
		///  Not used.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IStreamedObject.WriteStream(BinaryWriter writer, object options)
		{
			// The tags and values written here are the same set that ReadStream recognises. A new
			// field needs a matching case there, or it is skipped on reading.
			TStreamUtils.WriteTag(writer, Tags.BeginObject);
			TStreamUtils.WriteTag(writer, Tags.DataType);
			TStreamUtils.WriteType(writer, fDataType);

			TStreamUtils.WriteTag(writer, Tags.ColumnName);
			TStreamUtils.WriteString(writer, fColumnName);

			TStreamUtils.WriteTag(writer, Tags.Caption);
			TStreamUtils.WriteString(writer, fCaption);

			TStreamUtils.WriteTag(writer, Tags.Calculated);
			TStreamUtils.WriteBoolean(writer, fCalculated);

			TStreamUtils.WriteTag(writer, Tags.BIType);
			// The member type is stored in a single byte and cast back to TBIMembersType on
			// reading.
			TStreamUtils.WriteByte(writer, (Byte)fBIType);

			TStreamUtils.WriteTag(writer, Tags.SourceColumnName);
			TStreamUtils.WriteString(writer, fSourceColumnName);

			TStreamUtils.WriteTag(writer, Tags.SourceColumnFormat);
			TStreamUtils.WriteString(writer, fSourceColumnFormat);
			
			// The stored flag is written as computed, so a reader gets it back without recomputing
			// it from type and size.
			TStreamUtils.WriteTag(writer, Tags.IsBLOB);
			TStreamUtils.WriteBoolean(writer, fIsBLOB);

			TStreamUtils.WriteTag(writer, Tags.Size);
			TStreamUtils.WriteInt32(writer, fSize);

			TStreamUtils.WriteTag(writer, Tags.EndObject);
		}

		/// <summary>
		///  Not used.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IStreamedObject.ReadStream(BinaryReader reader, object options)
		{
			// The object must start with BeginObject, and reading stops at EndObject.
			TStreamUtils.CheckTag(reader, Tags.BeginObject);
			bool done = false;
			while (!done)
			{
				// Fields are matched by tag, not by position, so the reader does not depend on the
				// order WriteStream uses. Fields whose tags are missing keep their constructor
				// defaults.
				Tags tag = TStreamUtils.ReadTag(reader);
				switch (tag)
				{
					case Tags.DataType:
						fDataType = TStreamUtils.ReadType(reader);
						break;
					case Tags.ColumnName:
						fColumnName = TStreamUtils.ReadString(reader);
						break;
					case Tags.Caption:
						fCaption = TStreamUtils.ReadString(reader);
						break;
					case Tags.Calculated:
						fCalculated = TStreamUtils.ReadBoolean(reader);
						break;
					case Tags.BIType:
						fBIType = (TBIMembersType)TStreamUtils.ReadByte(reader);
						break;
					case Tags.SourceColumnName:
						fSourceColumnName = TStreamUtils.ReadString(reader);
						break;
					case Tags.SourceColumnFormat:
						fSourceColumnFormat = TStreamUtils.ReadString(reader);
						break;
					case Tags.IsBLOB:
						// The flag is taken from the stream as stored and not recomputed from type
						// and size, so a streamed value wins over the rule in CalculateIsBLOB.
						fIsBLOB = TStreamUtils.ReadBoolean(reader);
						break;
					case Tags.Size:
						fSize = TStreamUtils.ReadInt32(reader);
						break;
					case Tags.EndObject:
						done = true;
						break;
					// Unknown tags have their value skipped, so a stream carrying extra fields can
					// still be read.
					default:
						TStreamUtils.SkipValue(reader);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Represents a collection of <see cref="TDataColumn">TDataColumn</see> objects in a table for a binding object published by CyriTia.
	/// </summary>
	/// <example>
	/// The following sample shows an example of using the <see cref="TDataColumnCollection">TDataColumnCollection</see> class to create a schema of a database. 
	/// <code lang="C#">
	/// using System;
	/// using SydeMex.CyriTia.WPF.Desktop;
	/// 
	///	 //Create tables:
	/// TDataTable muTable = sch.Tables.Add("Measurement_Units");
	///	TDataTable mpTable = sch.Tables.Add("Measurement_Parameters");
	///	TDataTable mhTable = sch.Tables.Add("Measurement_History");
	///	TDataTable dpTable = sch.Tables.Add("Device_Properties");
	///	TDataTable hwTable = sch.Tables.Add("Hardware");
	///
	///	//Create columns:
	///	TDataColumn encodingTypeCol = muTable.Columns.Add("Measurement_Unit", typeof(string), "Measurement Unit", 31);
	///	TDataColumn encodingUnitPidCol = muTable.Columns.Add("Units_Of_Measurement_PID", typeof(int), "Units Of Measurement PID");
	///	TDataColumn encodingUnitLabelCol = muTable.Columns.Add("Units_Of_Measurement_LABEL", typeof(string), "Units Of Measurement LABEL", 31);
	///	TDataColumn encodingUnitExtentionCol = muTable.Columns.Add("Units_Of_Measurement_EXTENTION", typeof(string), "Units Of Measurement EXTENTION", 7);
	///	TDataColumn muCol = mpTable.Columns.Add("Measurement_Unit", typeof(string), "Measurement Unit", 31);
	///	TDataColumn measurementTypePidCol = mpTable.Columns.Add("Measurement_Type_PID", typeof(Int64), "Measuring Type PID");
	///	TDataColumn measurementTypeLabelCol = mpTable.Columns.Add("Measurement_Type_LABEL", typeof(string), "Measuring LABEL", 127);
	///	TDataColumn measurementAcronimCol = mpTable.Columns.Add("Acronim", typeof(string), "Acronim" ,31);
	///	TDataColumn measurementTypeTransCol = mpTable.Columns.Add("Measurement_Type _Trans", typeof(string), "Type Trans", 127);
	///	TDataColumn measurementMrdTransCol = mpTable.Columns.Add("Measurement_MRD_Trans", typeof(string), "MRD Trans", 127);
	///	TDataColumn measurementMadTransCol = mpTable.Columns.Add("Measurement_MAD_Trans", typeof(string), "MAD Trans", 127);
	///	TDataColumn measurementValueCol = mhTable.Columns.Add("Measurement_VALUE", typeof(string), "Measuring VALUE", 255);
	///	TDataColumn measurementTimestampCol = mhTable.Columns.Add("Measurement_Timestamp", typeof(string), "Measuring Timestamp", 31);
	///	TDataColumn measurementErrorCodeCol = mhTable.Columns.Add("Measurement_ErrorCode", typeof(Int64), "Error Code");
	///	TDataColumn measuringTypePidHCol = mhTable.Columns.Add("Measurement_Type_PID", typeof(Int64), "Type PID");
	///	TDataColumn propertiesModelTypeCol = dpTable.Columns.Add("DEVICE_MODEL_TYPE_PID", typeof(Int64), "Device PID");
	///	TDataColumn propertiesNameCol = dpTable.Columns.Add("Property_Name", typeof(string), "Property Name", 30);
	///	TDataColumn propertiesUnitCol = dpTable.Columns.Add("Measurement_Unit", typeof(string), "Measurement Unit", 31);
	///	TDataColumn propertiesTransCol = dpTable.Columns.Add("Property_Description", typeof(string), "Foreign Description", 127);
	///	TDataColumn propertiesMinValueCol = dpTable.Columns.Add("Property_MIN", typeof(int), "Property MIN");
	///	TDataColumn propertiesMaxValueCol = dpTable.Columns.Add("Property_MAX", typeof(int), "Property MAX");
	///	TDataColumn propertiesPropertyCol = dpTable.Columns.Add("Property_PID", typeof(Int64), "PID");
	///	TDataColumn hwNameCol = hwTable.Columns.Add("Hardware_NAME", typeof(string), "Device Name", 31);
	///	TDataColumn hwNumberCol = hwTable.Columns.Add("Serial_NUMBER", typeof(string), "Serial Number", 31);
	///	TDataColumn hwMacCol = hwTable.Columns.Add("MAC_Address", typeof(string), "MAC Address", 31);
	///	TDataColumn hwHardwareCol = hwTable.Columns.Add("Hardware_PID", typeof(Int64), "Hardware PID");
	///	</code>
	/// </example>
	/// <seealso cref="TDataColumn">TDataColumn</seealso>
	/// <seealso cref="TDataTable">TDataTable</seealso>
	/// <seealso cref="TDataSet">TDataSet</seealso>
	/// <seealso cref="CubeCore">CubeCore</seealso>
	[Serializable]
	public class TDataColumnCollection : List<TDataColumn>, IStreamedObject
	{
		private TDataTable fDataTable;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ColumnNames2Columns(string ColumnNames, List<TDataColumn> columns)
		{
			int index = 0;
			// The target list is emptied first, so it holds only the result of this call.
			columns.Clear();
			string cn;
			// Words are read until ExtractWord gives an empty word. Names that match no column are
			// skipped silently, so the result can be shorter than the list of names.
			while (!string.IsNullOrEmpty(cn = Info.ExtractWord(ColumnNames, ref index)))
			{
				TDataColumn dc;
				dc = this[cn];
				if (dc != null)
					columns.Add(dc);
			}
		}

		/// <summary>
		/// Column names are compared with the current culture, ignoring case. For example,
		/// "Serial_NUMBER" and "serial_number" name the same column, and the second Add returns the
		/// first column.
		/// </summary>
		private SortedList<string, TDataColumn> fColumnNameIdx = new SortedList<string, TDataColumn>(StringComparer.CurrentCultureIgnoreCase);

		/// <summary>
		/// Initializes a new instance of TDataColumnCollection class.
		/// </summary>
		/// <param name="DataTable">The <see cref="TDataTable">TDataTable</see> object to which the collection of columns belongs.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataColumnCollection(TDataTable DataTable)
		{
			// Every column added or read is attached to this table.
			fDataTable = DataTable;
		}

		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public new void Clear()
		{
			fColumnNameIdx.Clear();
			base.Clear();
		}

		/// <summary>
		/// Adds a <see cref="TDataColumn">TDataColumn</see> object to the collection. 
		/// </summary>
		/// <param name="Column">The <see cref="TDataColumn">column</see> object to be appended.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public new void Add(TDataColumn Column)
		{
			// A null column, or one whose name is already taken (ignoring case), is skipped
			// without an exception. Such a column keeps its former table and ordinal.
			if ((Column != null) && (!fColumnNameIdx.ContainsKey(Column.ColumnName)))
			{
				Column.fTable = fDataTable;
				// The ordinal is the 0-based position at append time, taken before the base
				// append.
				Column.fOrdinal = Count;
				base.Add(Column);
				fColumnNameIdx.Add(Column.ColumnName, Column);
			}
		}

		/// <summary>
		/// Adds a <see cref="TDataColumn">TDataColumn</see> object to the <see cref="TDataColumnCollection">TDataColumnCollection</see>.
		/// </summary>
		/// <param name="ColumnName">The column name.</param>
		/// <param name="DataType">The <see cref="System.Type">Type</see> of data stored in column.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataColumn Add(string ColumnName, Type DataType)
		{
			TDataColumn res;
			// When the name exists, the existing column is returned and the type given here is
			// ignored.
			if (fColumnNameIdx.TryGetValue(ColumnName, out res))
				return res;
			Add(res = new TDataColumn(ColumnName, DataType));
			return res;
		}

		/// <summary>
		/// Adds a <see cref="TDataColumn">TDataColumn</see> object to the <see cref="TDataColumnCollection">TDataColumnCollection</see>.
		/// </summary>
		/// <param name="ColumnName">The column name.</param>
		/// <param name="DataType">The <see cref="System.Type">Type</see> of data stored in column.</param>
		/// <param name="Caption">The Identifying text used in a visual interface somewhere other than the database itself.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataColumn Add(string ColumnName, Type DataType, string Caption)
		{
			TDataColumn res;
			// When the name exists, the existing column is returned with its own type and caption,
			// not the ones passed here.
			if (fColumnNameIdx.TryGetValue(ColumnName, out res))
				return res;
			Add(res = new TDataColumn(ColumnName, DataType, Caption));
			return res;
		}

		/// <summary>
		/// Adds a <see cref="TDataColumn">TDataColumn</see> object to the <see cref="TDataColumnCollection">TDataColumnCollection</see>.
		/// </summary>
		/// <param name="ColumnName">The column name.</param>
		/// <param name="DataType">The <see cref="System.Type">Type</see> of data stored in column.</param>
		/// <param name="Caption">The Identifying text used in a visual interface somewhere other than the database itself.</param>
		/// <param name="Size">The size of the column data.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataColumn Add(string ColumnName, Type DataType, string Caption, int Size)
		{
			TDataColumn res;
			// When the name exists, the existing column is returned and the type, caption and size
			// given here are ignored. The large-object flag is therefore not recomputed either.
			if (fColumnNameIdx.TryGetValue(ColumnName, out res))
				return res;
			Add(res = new TDataColumn(ColumnName, DataType, Caption, Size));
			return res;
		}

		/// <summary>
		/// Gets the position of a TDataColumn in a collection.
		/// </summary>
		/// <param name="ColumnName">The column name.</param>
		/// <returns>0-based position of a <see cref="TDataColumn">TDataColumn</see> in the column collection.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int IndexOf(string ColumnName)
		{
			TDataColumn c;
			if ((c = this[ColumnName]) != null)
			{
				return c.fOrdinal;
			}

			return -1;
		}

		/// <summary>
		/// Gets the <see cref="TDataColumn">TDataColumn</see> with the specified name.
		/// </summary>
		/// <param name="ColumnName">The column name.</param>
		/// <returns>A <see cref="TDataColumn">TDataColumn</see>.</returns>
		public TDataColumn this[string ColumnName]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (string.IsNullOrEmpty(ColumnName))
				{
					return null;
				}
				TDataColumn res;
				if (!fColumnNameIdx.TryGetValue(ColumnName, out res))
					return null;
				return res;
			}
		}

		/// <summary>
		/// Gets the <see cref="TDataTable">TDataTable</see> object to which the collection belongs.
		/// </summary>
		public TDataTable DataTable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fDataTable; }
		}

		/// <summary>
		///  Not used.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IStreamedObject.WriteStream(BinaryWriter writer, object options)
		{
			// The column list is written without the options passed in, unlike the table list.
			TStreamUtils.WriteList(writer, this);
		}

		/// <summary>
		///  Not used.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IStreamedObject.ReadStream(BinaryReader reader, object options)
		{
			// The list must start with an Array tag, and reading ends at the EOF tag.
			TStreamUtils.CheckTag(reader, Tags.Array);
			// The name index is reset with the list, so stale columns cannot block names being
			// read.
			Clear();
			bool done = false;
			while (!done)
			{
				Tags tag = TStreamUtils.ReadTag(reader);
				switch (tag)
				{
					case Tags.Count:
						// The stored count is read and ignored, and columns are appended until
						// EOF.
						TStreamUtils.ReadInt32(reader);
						break;
					case Tags.Item:
						TDataColumn c = new TDataColumn();
						// The owner is set before reading so the column already knows its table
						// while its fields are filled. Add then sets it again, together with the
						// ordinal.
						c.fTable = fDataTable;
						TStreamUtils.ReadStreamedObject(reader, c);
						// This goes through Add, so a streamed column whose name repeats one
						// already read (ignoring case) is dropped.
						this.Add(c);
						break;
					case Tags.EOF:
						done = true;
						break;
					default:
						TStreamUtils.SkipValue(reader);
						break;
				}
			}
		}
	}
}
