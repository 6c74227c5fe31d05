/*
 * Builds and keeps the in-memory set of tables and relations that an OLAP cube reads its data
 * from. Tables are registered from ADO.NET DataTables, LINQ to SQL table mappings or Entity
 * Framework entity types, and can be bound to a command, a data reader or an object collection as
 * their row source. ReadDatabase drives the full load. It takes the structure of a GenericDataSet
 * and keeps only the tables that the cube's measures, dimensions and joining relations use, then
 * reads those tables in an order gated by each table's CanBeRead. The nested UsedColumns struct
 * computes that used set as sorted arrays searched by binary search, and it is rebuilt on every
 * query. The tables and relations can also be written to and restored from a tagged binary stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SydeMex.CyriTia.WPF.Common;
using System.Collections;
using System.IO;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.Linq.Mapping;
using System.Data.Objects;
using System.Data.Metadata.Edm;
using System.Reflection;

namespace SydeMex.CyriTia.WPF.Desktop
{
	/// <summary>
	/// Only fTables and fRelations go into the tagged stream. fCube is marked NonSerialized, so the
	/// runtime serializer does not restore it.
	/// </summary>
	[Serializable]
	public class TDataSet : IStreamedObject
	{
		/// <summary>
		/// Both collections are created with this set as their owner, and ReadStream recreates
		/// either one if it is null.
		/// </summary>
		private TDataRelationCollection fRelations;
		internal TDataTableCollection fTables;
		[NonSerialized]
		internal TOLAPCube fCube;

		/// <summary>
		/// Prepared by PrepareWorkingDirectory at the start of every ReadDatabase call.
		/// </summary>
		internal TWorkingDirectory fWorkingDirectory;

		/// <summary>
		/// The cube is dereferenced later by the LINQ and Entity Framework paths of AddDataTable
		/// and throughout ReadDatabase, so those calls need a non-null Cube.
		/// </summary>
		public TDataSet(TOLAPCube Cube)
		{
			fWorkingDirectory = new TWorkingDirectory();
			fCube = Cube;
			fRelations = new TDataRelationCollection(this);
			fTables = new TDataTableCollection(this);
		}

		public TDataRelationCollection Relations
		{
			get
			{
				return fRelations;
			}
		}

		public TDataTableCollection Tables
		{
			get
			{
				return fTables;
			}
		}

		/// <summary>
		/// True keeps the table and relation definitions and only drops rows, resets indexes and
		/// closes files. False removes everything. In that branch CloseFiles must run before
		/// fTables.Clear, because it reaches the files by walking fTables, and after the clear
		/// nothing would be left to close.
		/// </summary>
		public void Clear(bool save_metadata)
		{
			if (save_metadata)
			{
				fTables.TruncateAllRows();
				ResetIndexes();
				CloseFiles();
			}
			else
			{
				CloseFiles();
				fRelations.Clear();
				fTables.Clear();
			}
		}

		internal void ResetIndexes()
		{
			foreach (TDataTable table in fTables)
				table.ResetIndexes();
		}

		/// <summary>
		/// For each table, its indexes' files are closed first and then the table itself.
		/// </summary>
		public void CloseFiles()
		{
			foreach (TDataTable table in fTables)
			{
				foreach (TDataIndex index in table.Indexes)
					index.CloseFiles();
				table.Close();
			}
		}

		/// <summary>
		/// Dispatches on the runtime type of Source: DataTable, LINQ to SQL MetaTable or EDM
		/// EntityType. Any other source throws NotImplementedException, and a null argument returns
		/// null. The two ORM paths cast the cube's data source object to DataContext or
		/// ObjectContext, so a data source of the other kind throws InvalidCastException.
		/// </summary>
		internal TDataTable AddDataTable(GenericDataTable OriginalTable)
		{
			if (OriginalTable == null)
				return null;

            if (OriginalTable.Source is DataTable)
                return this.AddDataTable((DataTable)OriginalTable.Source);

            if (OriginalTable.Source is System.Data.Linq.Mapping.MetaTable)
            {
                var metaTable = (System.Data.Linq.Mapping.MetaTable)OriginalTable.Source;
                return this.AddDataTable((System.Data.Linq.DataContext)this.fCube.fDataSource.DataSource, metaTable);
            }

            if (OriginalTable.Source is EntityType)
            {
                var entityType = (System.Data.Metadata.Edm.EntityType)OriginalTable.Source;
                return this.AddDataTable((ObjectContext)this.fCube.fDataSource.DataSource, entityType);
            }


            else
                throw new NotImplementedException();
		}


		/// <summary>
		/// Find-or-add by TableName. A new table reads its column metadata from the DataTable, and
		/// an existing one is rebound to it instead. Repeated calls with the same name therefore
		/// return the same TDataTable.
		/// </summary>
		public TDataTable AddDataTable(DataTable OriginalTable)
		{
			if (OriginalTable == null)
				return null;

			TDataTable result = fTables[OriginalTable.TableName];
			if (result == null)
			{
				result = fTables.Add(OriginalTable.TableName);
				result.ReadTableMetadata(OriginalTable);
			}
			else
				result.BindTable(OriginalTable);
			return result;
		}

		/// <summary>
		/// Registers a table by name only, without reading any metadata. An existing table with
		/// that name is returned unchanged.
		/// </summary>
		internal TDataTable AddDataTable(string TableName)
		{
			TDataTable result = fTables[TableName];
			if (result == null)
				result = fTables.Add(TableName);
			return result;
		}

		/// <summary>
		/// Both arguments are required: if either is null, nothing is registered and null is
		/// returned. Any reader left from an earlier binding is cleared so that only the command
		/// stays attached.
		/// </summary>
		public TDataTable AddDataTable(DataTable OriginalTable, IDbCommand DbCommand)
		{
			if ((OriginalTable == null) || (DbCommand == null))
				return null;

			TDataTable result = AddDataTable(OriginalTable);
			result.fDbCommand = DbCommand;
            result.fDataReader = null;
			return result;
		}

        /// <summary>
        /// Builds a schema-only DataTable from the mapped data members, skipping associations. The
        /// schema is registered through the find-or-add overload, and then the context's table for
        /// the row type becomes the row collection.
        /// </summary>
        public TDataTable AddDataTable(System.Data.Linq.DataContext dataContext, MetaTable tableMap)
        {
            
            DataTable table = new DataTable(tableMap.TableName);
            foreach (MetaDataMember member in tableMap.RowType.DataMembers)
            {
                if (!member.IsAssociation)
                {
                    Type type = member.Type;
                    // DataColumn does not accept Nullable<T> as a column type, so the generic type
                    // is unwrapped and nullability is carried by AllowDBNull instead. For example,
                    // an int? member whose type name is "Nullable`1" becomes an Int32 column, with
                    // AllowDBNull taken from CanBeNull.
                    bool nullable = type.Name.StartsWith("Nullable");
                    if (nullable)
                        type = type.GetGenericArguments()[0];

                    DataColumn dataColumn = new DataColumn(member.MappedName, type);
                    dataColumn.AllowDBNull = member.CanBeNull;
                    table.Columns.Add(dataColumn);
                }
            }
            // Command and reader are cleared after registration, so a table first bound to a
            // command or reader ends up fed only by the context collection.
            TDataTable result = AddDataTable(table);
            result.fDbCommand = null;
            result.fDataReader = null;
            result.fDataCollection = dataContext.GetTable(tableMap.RowType.Type);
            return result;
      
        }

        /// <summary>
        /// Only properties whose EdmType is a PrimitiveType become columns, so complex-typed
        /// properties are skipped. ClrEquivalentType gives the CLR column type, and the property's
        /// Nullable gives AllowDBNull.
        /// </summary>
        public TDataTable AddDataTable(ObjectContext dataContext, EntityType tableMap)
        {
          
            DataTable table = new DataTable(tableMap.Name);
            foreach (EdmProperty member in tableMap.Properties)
            {
                PrimitiveType primitiveType = member.TypeUsage.EdmType as PrimitiveType;
                if (primitiveType != null)
                {
                    DataColumn dataColumn = new DataColumn(member.Name, primitiveType.ClrEquivalentType);
                    dataColumn.AllowDBNull = member.Nullable;
                    table.Columns.Add(dataColumn);
                }
            }
            TDataTable result = AddDataTable(table);
            result.fDbCommand = null;
            result.fDataReader = null;
            // The cube's DataController takes precedence: its public GetObjectSet method is called
            // by reflection with the entity name. Without a controller, the context property named
            // exactly like the entity type is read. If the method or property does not exist, the
            // lookup returns null and the following Invoke or GetValue throws.
            if (this.fCube.DataController != null)
                result.fDataCollection = (IEnumerable)fCube.DataController.GetType().GetMethod("GetObjectSet").Invoke(fCube.DataController, new object[] { tableMap.Name });
            else
                result.fDataCollection = (IEnumerable)dataContext.GetType().GetProperty(tableMap.Name).GetValue(dataContext,new object[]{});

            return result;
 
        }




		/// <summary>
		/// Both arguments are required. The command and reader are cleared, so the supplied
		/// collection is the table's only bound source.
		/// </summary>
		public TDataTable AddDataTable(DataTable OriginalTable, IEnumerable DbCollection)
		{
			if ((OriginalTable == null) || (DbCollection == null))
				return null;

			TDataTable result = AddDataTable(OriginalTable);
			result.fDbCommand = null;
            result.fDataReader = null;
			result.fDataCollection = DbCollection;
			return result;
		}

		/// <summary>
		/// Both arguments are required. The reader replaces any command; the collection field is
		/// left as it was.
		/// </summary>
		public TDataTable AddDataTable(DataTable OriginalTable, IDataReader DataReader)
		{
			if ((OriginalTable == null) || (DataReader == null))
				return null;

			TDataTable result = AddDataTable(OriginalTable);
			result.fDataReader = DataReader;
			result.fDbCommand = null;

			return result;
		}

		/// <summary>
		/// A null database, or one with no tables, clears this set completely, including its
		/// definitions. Otherwise only the tables named by GetUsedTableNames are added, and then
		/// any relations not already present.
		/// </summary>
		internal void ReadDatabaseStructure(GenericDataSet Database)
		{
			if ((Database == null) || (Database.Tables.Count == 0))
			{
				Clear(false);
				return;
			}
			
            // The used-table list is computed once, before any table is added, from the cube and
            // the relations as they stand now.
            string[] usedTables = GetUsedTableNames();
			foreach (GenericDataTable table in System.Linq.Enumerable.Where(Database.Tables,
				item => System.Linq.Enumerable.Contains(usedTables, item.TableName)))
				AddDataTable(table);

			// Columns are matched by name on the already added tables. A table that is missing, or
			// a column not found on it, just leaves that side's list shorter.
			foreach(GenericDataRelation relation in Database.Relations)
			if (fRelations.CheckIfRelationExists(relation) == null)
			{
				List<TDataColumn> parentColumns = new List<TDataColumn>();
				TDataTable parentTable = fTables[relation.ParentTable.TableName];
				if (parentTable != null)
					foreach (GenericDataColumn parentColumn in relation.ParentColumns)
					{
						TDataColumn column = parentTable.fColumns[parentColumn.ColumnName];

						if (column != null)
							parentColumns.Add(column);
					}
				
				List<TDataColumn> childColumns = new List<TDataColumn>();
				TDataTable childTable = fTables[relation.ChildTable.TableName];
				if (childTable != null)
				foreach (GenericDataColumn childColumn in relation.ChildColumns)
				{
					TDataColumn column = childTable.fColumns[childColumn.ColumnName];

					if (column != null)
                        childColumns.Add(column);
				}

				// A relation is added only if at least one parent column and one child column
				// matched. For example, a relation whose child table was filtered out as unused is
				// skipped.
				if ((parentColumns.Count > 0) && (childColumns.Count > 0))
					fRelations.Add(parentColumns, childColumns);
			}
		}

		internal void PrepareWorkingDirectory()
		{
			fWorkingDirectory.PrepareDatasetDirectory();
		}

		/// <summary>
		/// The order matters: the structure is read first, then the cube defines and checks its
		/// hierarchy tables, and only after that are the used names computed for the read loop
		/// below.
		/// </summary>
		internal void ReadDatabase(GenericDataSet Database)
		{
			Database.InitGenericDataSet();
			
            PrepareWorkingDirectory();

			fCube.OnBeforeReadDatabase();
			ReadDatabaseStructure(Database);
			fCube.DefineHierarchyMeasureTables();
			fCube.CheckHierarchyTables();

			// Recomputed here rather than reused from ReadDatabaseStructure, so it reflects the
			// cube after the hierarchy steps above.
			string[] used = GetUsedTableNames();

			// A working copy, so removing entries does not touch fTables.
			List<TDataTable> tables = new List<TDataTable>();
			tables.AddRange(fTables);

			// Cleared before any table is read, so every relation starts this read with the flag
			// false.
			foreach (TDataRelation relation in fRelations)
				relation.fResolvedOnTableRead = false;

			// Each pass removes at most one table and then restarts the scan at index 0. A table
			// whose CanBeRead is false is therefore retried after the others have been read. For
			// example, with [A unused, B not yet readable, C readable], pass 1 drops A, pass 2
			// reads C, and B is checked again after that.
			while (tables.Count > 0)
			{
				for (int i = 0; i < tables.Count; i++)
				{
					TDataTable table = tables[i];

					if (!System.Linq.Enumerable.Contains(used, table.TableName))
					{
						tables.RemoveAt(i);
						break;
					}
					else
                        if (table.CanBeRead)
						{
							table.ReadTable(false,false);
							tables.RemoveAt(i);
							break;
						}
				}
			}


			// The event fires only if a handler is assigned, and its arguments carry this set.
			if (fCube.AfterReadDatabaseAssigned())
			{
				TAfterReadDatabaseArgs eventArgs = new TAfterReadDatabaseArgs();
				eventArgs.fDataSet = this;
				fCube.FireAfterReadDatabase(eventArgs);
				eventArgs = null;
			}

			// Runs last, after the tables are read and the after-read event has fired.
			Database.FinalizeAfterRead();
		}

		/// <summary>
		/// Returns null for a null table; otherwise the column lookup is done by the table's own
		/// column collection.
		/// </summary>
		public TDataColumn FindDataColumn(TDataTable DataTable, string ColumnName)
		{
			if (DataTable == null)
				return null;
			else
				return DataTable.fColumns[ColumnName];
		}

		/// <summary>
		/// Returns null when no table has that name.
		/// </summary>
		public TDataColumn FindDataColumn(string TableName, string ColumnName)
		{
			TDataTable table = fTables[TableName];
			if (table == null)
				return null;
			else
				return table.fColumns[ColumnName];
		}

		/// <summary>
		/// The name is split by Info.SplitFieldName. If the split fails or the table is unknown,
		/// the result is null.
		/// </summary>
		public TDataColumn FindDataColumn(string FullColumnName)
		{
			string tableName, columnName;
			if (!Info.SplitFieldName(FullColumnName, out tableName, out columnName))
				return null;
			TDataTable table = fTables[tableName];
			if (table == null)
				return null;
			else
				return table.fColumns[columnName];
		}

		/// <summary>
		/// Creates a new UsedColumns on every call, so the cube's measures, dimensions and
		/// relations are scanned again each time. ReadDatabase pays this cost twice.
		/// </summary>
		public string[] GetUsedTableNames()
		{
			return new UsedColumns(this).Tables;
		}

		internal string[] GetUsedColumnNames(string tableName)
		{
			return new UsedColumns(this).GetColumns(tableName);
		}


		/// <summary>
		/// options must be null (read as false) or a boxed bool; any other type throws
		/// InvalidCastException on the cast. Only the tables receive options. The relations are
		/// written without them, and the EndOfList tag closes the record.
		/// </summary>
		void IStreamedObject.WriteStream(BinaryWriter writer, Object options)
		{
			bool metadataOnly = (options == null) ? false : (bool)options;

			TStreamUtils.WriteTag(writer, Tags.TDataSet);
			TStreamUtils.WriteStreamedObject(writer, fTables, Tags.TDataSet_fTables, options);
			TStreamUtils.WriteStreamedObject(writer, fRelations, Tags.TDataSet_fRelations);
			TStreamUtils.WriteTag(writer, Tags.EndOfList);
		}

		/// <summary>
		/// Files of the current tables are closed before the collections are overwritten from the
		/// stream. Tags may arrive in any order, and unknown tags are skipped value by value. The
		/// loop ends only at EndOfList.
		/// </summary>
		void IStreamedObject.ReadStream(BinaryReader reader, Object options)
		{
			bool forceExLock = (options == null) ? false : (bool)options;
			Tags tag;
			TStreamUtils.CheckTag(reader, Tags.TDataSet);

			CloseFiles();

			bool finish = false;
			while (!finish)
			{
				tag = TStreamUtils.ReadTag(reader);
				switch (tag)
				{
					case Tags.TDataSet_fTables: { if (fTables == null) fTables = new TDataTableCollection(this); TStreamUtils.ReadStreamedObject(reader, fTables); break; }
					case Tags.TDataSet_fRelations: { if (fRelations == null) fRelations = new TDataRelationCollection(this); TStreamUtils.ReadStreamedObject(reader, fRelations); break; }
					case Tags.EndOfList: { finish = true; break; }
					default: { TStreamUtils.SkipValue(reader); break; }
				}
			}
		}

		/// <summary>
		/// Содержит список используемых столбцов. Порядок таблиц, полей таблиц и используемых таблиц для каждого поля таблиц определены по возрастанию.
		/// </summary>
		internal struct UsedColumns
		{
			/// <summary>
			/// Shared empty arrays, returned in place of null so callers can always iterate the
			/// result.
			/// </summary>
			internal static readonly string[] EmptyStrings = new string[0];
			internal static readonly int[] EmptyInts = new int[0];
			/// <summary>
			/// tables holds distinct table names in ascending order. columnTables and columns are
			/// parallel arrays: entry k is column columns[k] of table tables[columnTables[k]],
			/// sorted by table index and then by column name. Example: tables [Orders, Products],
			/// columnTables [0, 0, 1], columns [Date, Qty, Name].
			/// </summary>
			private string[] tables;
			private int[] columnTables;
			private string[] columns;
			/// <summary>
			/// False in a default-constructed struct, and stays false when a constructor has no
			/// cube to work from.
			/// </summary>
			private bool isOK;
			public UsedColumns(TDataSet dataSet)
			{
				// Zeroes every field first. If dataSet or its cube is null, the arrays stay null
				// and isOK stays false; the properties turn the null arrays into empty ones.
				this = new UsedColumns();

				if ((dataSet != null) && (dataSet.fCube != null))
				{
					// Формирую рабочий список.
					List<string> tables = new List<string>();
					List<int> columnTables = new List<int>();
					List<string> columns = new List<string>();
					string factTableName = string.Empty;

					isOK = true;
					// The builder call sits on the left of && so that every builder runs even
					// after an earlier one failed. isOK ends up as the AND of all their results.
					isOK = DoBuildMeasures(dataSet.fCube, tables, columnTables, columns, ref factTableName) && isOK;
					isOK = DoBuildDimensions(dataSet.fCube, tables, columnTables, columns, ref factTableName) && isOK;
					// The set's own relations are preferred. The cube's data source relations are
					// used only when the set has none, and with neither, the relation step is
					// skipped without affecting isOK.
					if (dataSet.Relations.Count > 0)
						isOK = DoBuildRelations(dataSet.Relations, tables, columnTables, columns, factTableName) && isOK;
					else if ((dataSet.fCube.fDataSource != null) && (dataSet.fCube.fDataSource.Relations != null) && (dataSet.fCube.fDataSource.Relations.Count > 0))
						isOK = DoBuildRelations(dataSet.fCube.fDataSource.Relations, tables, columnTables, columns, factTableName) && isOK;
					// Копирую рабочий список в пригодную для использования форму.
					if (tables.Count > 0)
						this.tables = tables.ToArray();
					else this.tables = EmptyStrings;
					if (columnTables.Count > 0)
						this.columnTables = columnTables.ToArray();
					else this.columnTables = EmptyInts;
					if (columns.Count > 0)
						this.columns = columns.ToArray();
					else this.columns = EmptyStrings;
				}
			}
			/// <summary>
			/// Same procedure as the TDataSet constructor, but relations come from an ADO.NET
			/// DataRelationCollection. A null collection skips the relation step.
			/// </summary>
			public UsedColumns(TOLAPCube cube, DataRelationCollection relations)
			{
				this = new UsedColumns();

				if (cube != null)
				{
					// Формирую рабочий список.
					List<string> tables = new List<string>();
					List<int> columnTables = new List<int>();
					List<string> columns = new List<string>();
					string factTableName = string.Empty;

					isOK = true;
					isOK = DoBuildMeasures(cube, tables, columnTables, columns, ref factTableName) && isOK;
					isOK = DoBuildDimensions(cube, tables, columnTables, columns, ref factTableName) && isOK;
					if (relations != null)
						isOK = DoBuildRelations(relations, tables, columnTables, columns, factTableName) && isOK;
					// Копирую рабочий список в пригодную для использования форму.
					if (tables.Count > 0)
						this.tables = tables.ToArray();
					else this.tables = EmptyStrings;
					if (columnTables.Count > 0)
						this.columnTables = columnTables.ToArray();
					else this.columnTables = EmptyInts;
					if (columns.Count > 0)
						this.columns = columns.ToArray();
					else this.columns = EmptyStrings;
				}
			}
            /// <summary>
            /// Same procedure again, with relations given as a list of GenericDataRelation.
            /// </summary>
            public UsedColumns(TOLAPCube cube, IList<GenericDataRelation> relations)
			{
				this = new UsedColumns();

				if (cube != null)
				{
					// Формирую рабочий список.
					List<string> tables = new List<string>();
					List<int> columnTables = new List<int>();
					List<string> columns = new List<string>();
					string factTableName = string.Empty;

					isOK = true;
					isOK = DoBuildMeasures(cube, tables, columnTables, columns, ref factTableName) && isOK;
					isOK = DoBuildDimensions(cube, tables, columnTables, columns, ref factTableName) && isOK;
					if (relations != null)
						isOK = DoBuildRelations(relations, tables, columnTables, columns, factTableName) && isOK;
					// Копирую рабочий список в пригодную для использования форму.
					if (tables.Count > 0)
						this.tables = tables.ToArray();
					else this.tables = EmptyStrings;
					if (columnTables.Count > 0)
						this.columnTables = columnTables.ToArray();
					else this.columnTables = EmptyInts;
					if (columns.Count > 0)
						this.columns = columns.ToArray();
					else this.columns = EmptyStrings;
				}
			}
			/// <summary>
			/// All three properties map null fields to the shared empty arrays and never return
			/// null.
			/// </summary>
			public string[] Tables
			{
				get
				{
					if (tables == null)
						return EmptyStrings;
					else
						return tables;
				}
			}
			public int[] ColumnTables
			{
				get
				{
					if (columnTables == null)
						return EmptyInts;
					else
						return columnTables;
				}
			}
			public string[] Columns
			{
				get
				{
					if (columns == null)
						return EmptyStrings;
					else
						return columns;
				}
			}
			/// <summary>
			/// Показывает, был ли скрипт формирования списка столбцов успешно построен (т.е. может ли данное структурированное множество кэшировать серверные запросы).
			/// </summary>
			/// <value>Истина если список формировался успешно и в структурированном множестве доступны все необходимые таблицы и настроено необходимое количество связей между таблицами.</value>
			public bool IsOK
			{
				get
				{
					return isOK;
				}
				internal set
				{
					isOK = value;
				}
			}
			/// <summary>
			/// Возвращает список используемых в запросах столбцов, отсортированных по имени.
			/// </summary>
			/// <param name="tableName">Имя таблицы-источника.</param>
			/// <returns>Список используемых столбцов таблицы с именем tableName.</returns>
			public string[] GetColumns(string tableName)
			{
				// All three arrays must be non-empty. A missing table or an empty list gives
				// EmptyStrings.
				if ((tables != null) && (tables.Length > 0) &&
					(columnTables != null) && (columnTables.Length > 0) &&
					(columns != null) && (columns.Length > 0))
				{
					int indexTable = TableIndexOf(tables, tableName);
					if (indexTable >= 0)
					{
						int start = 0;
						int stop = columnTables.Length - 1;
						while (start <= stop)
						{
							// Binary search on columnTables alone finds some entry of the table.
							// Because the array is sorted, all entries of that table form one
							// contiguous run around it.
							int index = (start + stop) >> 1;
							int delta = columnTables[index] - indexTable;

							if (delta == 0)
							{
								// Widens the run to the left in steps of four, then one by one.
								// Skipping four is valid because, in sorted data, equal values at
								// i and at i-4 mean everything between them is equal too.
								int i;
								for (i = index; i - 4 >= start; i -= 4)
									if (columnTables[i - 4] != indexTable)
										break;
								while ((i - 1 >= start) && (columnTables[i - 1] == indexTable))
									i--;
								int j;
								// Widens the run to the right in the same way. The ++j after it
								// makes j exclusive, so j - i is the run length.
								for (j = index; j + 4 <= stop; j += 4)
									if (columnTables[j + 4] != indexTable)
										break;
								while ((j + 1 <= stop) && (columnTables[j + 1] == indexTable))
									j++;
								// Example: columnTables [0, 0, 1, 1, 1, 2] and table index 1. The
								// search hits index 2; i stays 2 and j grows to 4, then becomes 5,
								// so columns[2..4] is returned.
								++j;

								if (i < j)
								{
									string[] resultColumns = new string[j - i];
									Array.Copy(columns, i, resultColumns, 0, j - i);
									return resultColumns;
								}
								else
									break;
							}
							else if (delta < 0)
								start = index + 1;
							else
								stop = index - 1;
						}
					}
				}

				return EmptyStrings;
			}
			/// <summary>
			/// Binary search over the sorted tables array; -1 if absent.
			/// </summary>
			public int TableIndexOf(string name)
			{
				return TableIndexOf(tables, name);
			}
			/// <summary>
			/// Finds the table by name and then the (table, column) pair. Either miss gives -1.
			/// </summary>
			public int ColumnIndexOf(string table, string column)
			{
				return ColumnIndexOf(tables, columnTables, columns, table, column);
			}
			internal int ColumnIndexOf(int table, string column)
			{
				return ColumnIndexOf(tables, columnTables, columns, table, column);
			}
			/// <summary>
			/// Arrays are copied to lists, changed by the static TableAdd and copied back. columns
			/// is left alone because adding a table only shifts indices in columnTables. Returns
			/// the table's index, existing or new.
			/// </summary>
			internal int TableAdd(string name)
			{
				List<string> tables;
				if ((this.tables != null) && (this.tables.Length > 0))
					tables = new List<string>(this.tables);
				else
					tables = new List<string>();

				List<int> columnTables;
				if ((this.columnTables != null) && (this.columnTables.Length > 0))
					columnTables = new List<int>(this.columnTables);
				else
					columnTables = new List<int>();

				int result = TableAdd(tables, columnTables, name);

				if (tables.Count > 0)
					this.tables = tables.ToArray();
				else this.tables = EmptyStrings;
				if (columnTables.Count > 0)
					this.columnTables = columnTables.ToArray();
				else this.columnTables = EmptyInts;

				return result;
			}
			/// <summary>
			/// Same copy-in and copy-out pattern. The table is added if it is missing, and the
			/// pair's index in columns is returned.
			/// </summary>
			internal int ColumnAdd(string table, string column)
			{
				List<string> tables;
				if ((this.tables != null) && (this.tables.Length > 0))
					tables = new List<string>(this.tables);
				else
					tables = new List<string>();

				List<int> columnTables;
				if ((this.columnTables != null) && (this.columnTables.Length > 0))
					columnTables = new List<int>(this.columnTables);
				else
					columnTables = new List<int>();

				List<string> columns;
				if ((this.columns != null) && (this.columns.Length > 0))
					columns = new List<string>(this.columns);
				else
					columns = new List<string>();

				int result = ColumnAdd(tables, columnTables, columns, table, column);

				if (tables.Count > 0)
					this.tables = tables.ToArray();
				else this.tables = EmptyStrings;
				if (columnTables.Count > 0)
					this.columnTables = columnTables.ToArray();
				else this.columnTables = EmptyInts;
				if (columns.Count > 0)
					this.columns = columns.ToArray();
				else this.columns = EmptyStrings;

				return result;
			}
			/// <summary>
			/// Takes a table index that must already be in range; otherwise -1 comes back and the
			/// arrays are rewritten unchanged.
			/// </summary>
			private int ColumnAdd(int table, string column)
			{
				List<string> tables;
				if ((this.tables != null) && (this.tables.Length > 0))
					tables = new List<string>(this.tables);
				else
					tables = new List<string>();

				List<int> columnTables;
				if ((this.columnTables != null) && (this.columnTables.Length > 0))
					columnTables = new List<int>(this.columnTables);
				else
					columnTables = new List<int>();

				List<string> columns;
				if ((this.columns != null) && (this.columns.Length > 0))
					columns = new List<string>(this.columns);
				else
					columns = new List<string>();

				int result = ColumnAdd(tables, columnTables, columns, table, column);

				if (tables.Count > 0)
					this.tables = tables.ToArray();
				else this.tables = EmptyStrings;
				if (columnTables.Count > 0)
					this.columnTables = columnTables.ToArray();
				else this.columnTables = EmptyInts;
				if (columns.Count > 0)
					this.columns = columns.ToArray();
				else this.columns = EmptyStrings;

				return result;
			}
			/// <summary>
			/// Leaves isOK as it was. The properties then return the empty arrays.
			/// </summary>
			internal void Clear()
			{
				tables = null;
				columnTables = null;
				columns = null;
			}
			/// <summary>
			/// Метод выполняет поиск строки name в списке tables. Список обязательно должен быть отсортированным по возрастанию.
			/// </summary>
			/// <param name="tables">Отсортированная по возрастанию коллекция.</param>
			/// <param name="name">Строка, индекс которой необходимо создать.</param>
			/// <returns>Индекс строки name в списке tables, если она найдена, или -1, если она в списке отсутствует.</returns>
			internal static int TableIndexOf(IList<string> tables, string name)
			{
				// int.MaxValue is used as the upper bound and gets clamped by TableFind to Count -
				// 1. A null name is searched as the empty string.
				if ((tables != null) && (tables.Count > 0))
				{
					int index;

					if (TableFind(tables, 0, int.MaxValue, name ?? string.Empty, out index))
						return index;
					else
						return -1;
				}
				else
					return -1;
			}
			/// <summary>
			/// Метод выполняет поиск пары (table,column) в списке пар tableColumn. Список обязательно должен быть отсортированным по возрастанию значений table, а для одинаковых значений table — по возрастанию column.
			/// </summary>
			/// <param name="tables">Массив фиксированного размера, содержащий информацию о наборе полей в столбцах массива columns.</param>
			/// <param name="columns">Массив фиксированного размера, содержащий имена столбцов наборов полей, ссылки на таблицы в которых хранятся в массиве tables.</param>
			/// <param name="table">Имя таблицы, индекс пары которой необходимо создать.</param>
			/// <param name="column">Имя столбца, индекс пары которой необходимо создать.</param>
			/// <returns>Индекс пары столбцов (table,column) в списке tables, если она найдена, или -1, если она в списке отсутствует.</returns>
			internal static int ColumnIndexOf(IList<string> tables, IList<int> columnTables, IList<string> columns, string table, string column)
			{
				// Both searches rely on the sort order that TableAdd and ColumnAdd maintain. A
				// missing table or column gives -1.
				if ((tables != null) && (tables.Count > 0) &&
					(columnTables != null) && (columnTables.Count > 0) &&
					(columns != null) && (columns.Count > 0))
				{
					int indexTable;

					if (TableFind(tables, 0, int.MaxValue, table ?? string.Empty, out indexTable))
					{
						int indexColumn;

						if (ColumnFind(columnTables, columns, 0, int.MaxValue, indexTable, column ?? string.Empty, out indexColumn))
							return indexColumn;
					}
				}

				return -1;
			}
			/// <summary>
			/// Метод выполняет поиск пары (table,column) в списке пар tableColumn. Список обязательно должен быть отсортированным по возрастанию значений table, а для одинаковых значений table — по возрастанию column.
			/// </summary>
			/// <param name="tables">Массив фиксированного размера, содержащий информацию о наборе полей в столбцах массива columns.</param>
			/// <param name="columns">Массив фиксированного размера, содержащий имена столбцов наборов полей, ссылки на таблицы в которых хранятся в массиве tables.</param>
			/// <param name="table">Индекс таблицы в массиве tables, индекс пары которой необходимо создать.</param>
			/// <param name="column">Имя столбца, индекс пары которой необходимо создать.</param>
			/// <returns>Индекс пары столбцов (table,column) в списке tables, если она найдена, или -1, если она в списке отсутствует.</returns>
			internal static int ColumnIndexOf(IList<string> tables, IList<int> columnTables, IList<string> columns, int table, string column)
			{
				// Looks up the pair directly by table index, with no name lookup for the table.
				if ((tables != null) && (tables.Count > 0) &&
					(columnTables != null) && (columnTables.Count > 0) &&
					(columns != null) && (columns.Count > 0))
				{
					int indexColumn;

					if (ColumnFind(columnTables, columns, 0, int.MaxValue, table, column ?? string.Empty, out indexColumn))
						return indexColumn;
				}

				return -1;
			}
			/// <summary>
			/// When the name is new, it is inserted at the position TableFind returns, and every
			/// columnTables entry at or above that position is incremented so that it still points
			/// at the same name. A null list gives -1.
			/// </summary>
			internal static int TableAdd(IList<string> tables, IList<int> columnTables, string name)
			{
				if (tables == null)
					return -1;

				int result;

				string s = name ?? string.Empty;
				if (!TableFind(tables, 0, int.MaxValue, s, out result))
				{
					// Walking down from the end is enough because columnTables is ascending, so
					// the first smaller value ends the run. Example: tables [A, C] and
					// columnTables [0, 1, 1]; adding B gives position 1, columnTables becomes [0,
					// 2, 2] and tables becomes [A, B, C].
					if ((columnTables != null) && (columnTables.Count > 0))
						for (int i = columnTables.Count - 1; (i >= 0) && (columnTables[i] >= result); i--)
							columnTables[i]++;
					tables.Insert(result, s);
				}

				return result;
			}
			/// <summary>
			/// Adds the table if it is missing, shifting indices as in TableAdd, then inserts the
			/// pair at its sorted position. Returns the pair's index, whether it was new or already
			/// present.
			/// </summary>
			internal static int ColumnAdd(IList<string> tables, IList<int> columnTables, IList<string> columns, string table, string column)
			{
				if ((tables == null) || (columnTables == null) || (columns == null))
					return -1;

				int resultTable;

				string s = table ?? string.Empty;
				if (!TableFind(tables, 0, int.MaxValue, s, out resultTable))
				{
					if ((columnTables != null) && (columnTables.Count > 0))
						for (int i = columnTables.Count - 1; (i >= 0) && (columnTables[i] >= resultTable); i--)
							columnTables[i]++;
					tables.Insert(resultTable, s);
				}
				int result;

				s = column ?? string.Empty;
				if (!ColumnFind(columnTables, columns, 0, int.MaxValue, resultTable, s, out result))
				{
					// Both parallel lists are inserted at the same position to keep them aligned.
					columnTables.Insert(result, resultTable);
					columns.Insert(result, s);
				}

				return result;
			}
			/// <summary>
			/// A table index outside 0..Count-1 returns -1 without changing anything.
			/// </summary>
			internal static int ColumnAdd(IList<string> tables, IList<int> columnTables, IList<string> columns, int table, string column)
			{
				if ((tables == null) || (columnTables == null) || (columns == null) || (table < 0) || (table >= tables.Count))
					return -1;

				int result;

				string s = column ?? string.Empty;
				if (!ColumnFind(columnTables, columns, 0, int.MaxValue, table, s, out result))
				{
					columnTables.Insert(result, table);
					columns.Insert(result, s);
				}

				return result;
			}
			/// <summary>
			/// Binary search with the stop bound clamped to the list. On a miss, index is the
			/// insertion point that keeps the list sorted. Example: searching B in [A, C] ends with
			/// start 1, so it returns false with index 1.
			/// </summary>
			internal static bool TableFind(IList<string> list, int start, int stop, string name, out int index)
			{
				if (start < 0)
					start = 0;
				if (stop > list.Count - 1)
					stop = list.Count - 1;

				while (start <= stop)
				{
					index = (start + stop) >> 1;

					// string.Compare uses the current culture. List<string>.Sort in
					// DoBuildRelations orders by the same default comparison, so the binary
					// searches stay consistent with it.
					int delta = string.Compare(list[index], name);
					if (delta == 0)
					{
						index = index;
						return true;
					}
					else if (delta < 0)
						start = index + 1;
					else
						stop = index - 1;
				}

				index = start;
				return false;
			}
			/// <summary>
			/// The search key is the pair (table index, column name): the index is compared first,
			/// and the name only breaks ties. On a miss, index is the insertion point.
			/// </summary>
			internal static bool ColumnFind(IList<int> tables, IList<string> columns, int start, int stop, int table, string name, out int index)
			{
				if (start < 0)
					start = 0;
				if (stop > tables.Count - 1)
					stop = tables.Count - 1;
				if (stop > columns.Count)
					stop = columns.Count;

				while (start <= stop)
				{
					index = (start + stop) >> 1;

					int delta = tables[index] - table;
					if (delta == 0)
						delta = string.Compare(columns[index], name);
					if (delta == 0)
					{
						index = index;
						return true;
					}
					else if (delta < 0)
						start = index + 1;
					else
						stop = index - 1;
				}

				index = start;
				return false;
			}
			/// <summary>
			/// An empty factTableName is filled from the cube's FactTableName. If that is also
			/// empty, the first measure with a DataTable sets it. Every measure's table is added,
			/// with its SourceField as a column. A null measure, or one without a DataTable, makes
			/// the result false but does not stop the loop.
			/// </summary>
			private static bool DoBuildMeasures(TOLAPCube cube, IList<string> tables, IList<int> columnTables, IList<string> columns, ref string factTableName)
			{
				if ((cube == null) || (tables == null) || (columnTables == null) || (columns == null))
					return false;

				bool result = true;

				if (string.IsNullOrEmpty(factTableName))
					factTableName = cube.FactTableName;
				if (!string.IsNullOrEmpty(factTableName))
					TableAdd(tables, columnTables, factTableName);
				if ((cube.Measures != null) && (cube.Measures.Count > 0))
				{
					for (int i = 0; i < cube.Measures.Count; i++)
					{
						TCubeMeasure measure = cube.Measures[i];

						if ((measure != null) && (!string.IsNullOrEmpty(measure.DataTable)))
						{
							if (string.IsNullOrEmpty(factTableName))
								factTableName = measure.DataTable;
							int j = TableAdd(tables, columnTables, measure.DataTable);
							if (!string.IsNullOrEmpty(measure.SourceField))
								ColumnAdd(tables, columnTables, columns, j, measure.SourceField);
						}
						else
							result = false;
					}
				}

				return result;
			}
			/// <summary>
			/// For each hierarchy with a DataTable, adds that table and its DisplayField, IDField
			/// and ParentField columns, skipping any empty field. A hierarchy with no DataTable
			/// fails the result only when it also has no children. A null dimension, or one without
			/// hierarchies, is skipped without failing.
			/// </summary>
			private static bool DoBuildDimensions(TOLAPCube cube, IList<string> tables, IList<int> columnTables, IList<string> columns, ref string factTableName)
			{
				if ((cube == null) || (tables == null) || (columnTables == null) || (columns == null))
					return false;

				bool result = true;

				if (string.IsNullOrEmpty(factTableName) && (!string.IsNullOrEmpty(cube.FactTableName)))
					factTableName = cube.FactTableName;
				if (!string.IsNullOrEmpty(factTableName))
					TableAdd(tables, columnTables, factTableName);
				if ((cube.Dimensions != null) && (cube.Dimensions.Count > 0))
				{
					for (int i = 0; i < cube.Dimensions.Count; i++)
					{
						TCubeDimension dimension = cube.Dimensions[i];

						if ((dimension != null) && (dimension.Hierarchies != null) && (dimension.Hierarchies.Count > 0))
						{
							for (int j = 0; j < dimension.Hierarchies.Count; j++)
							{
								TCubeHierarchy hierarchy = dimension.Hierarchies[j];

								if ((hierarchy != null) && (!string.IsNullOrEmpty(hierarchy.DataTable)))
								{
									int count = 0;
									int k = TableAdd(tables, columnTables, hierarchy.DataTable);
									if (!string.IsNullOrEmpty(hierarchy.DisplayField))
									{
										ColumnAdd(tables, columnTables, columns, k, hierarchy.DisplayField);
										count++;
									}
									if (!string.IsNullOrEmpty(hierarchy.IDField))
									{
										ColumnAdd(tables, columnTables, columns, k, hierarchy.IDField);
										count++;
									}
									if (!string.IsNullOrEmpty(hierarchy.ParentField))
									{
										ColumnAdd(tables, columnTables, columns, k, hierarchy.ParentField);
										count++;
									}
									if (count < 0)
										result = false;
								}
								else if ((hierarchy.ChildrenList == null) || (hierarchy.ChildrenList.Count <= 0))
									result = false;
							}
						}
					}
				}

				return result;
			}
			/// <summary>
			/// Adds the key columns of the relations that join the used tables to the fact table's
			/// chain of parent tables. Without a fact table it returns false.
			/// </summary>
			private static bool DoBuildRelations(TDataRelationCollection relations, List<string> tables, List<int> columnTables, List<string> columns, string factTableName)
			{
				if ((relations == null) || (tables == null) || (columnTables == null) || (columns == null) || (string.IsNullOrEmpty(factTableName)))
					return false;

				bool result = true;

				// With one used table or none, or with no relations, there is nothing to join and
				// the result stays true.
				if ((tables.Count > 1) && (!string.IsNullOrEmpty(factTableName)) && (relations.Count > 0))
				{
					// Breadth-first walk from the fact table through child-to-parent links: each
					// wave handles the names added by the previous wave, and the walk stops when a
					// wave adds nothing. The Contains check keeps cycles from looping forever.
					List<string> fromParent = new List<string>();
					fromParent.Add(factTableName);
					for (int start = 0; start < fromParent.Count; )
					{
						int stop = fromParent.Count;
						for (int i = start; i < stop; i++)
							foreach (TDataRelation relation in relations)
								if ((relation.ChildTable.TableName == fromParent[i]) && (!fromParent.Contains(relation.ParentTable.TableName)))
									fromParent.Add(relation.ParentTable.TableName);
						start = stop;
					}
					// Sorted so that TableIndexOf can binary-search it below.
					fromParent.Sort();

					List<string> fromChild = new List<string>();
					// A separate copy is walked because TableAdd inserts into tables during the
					// loop, which would shift positions under a direct walk.
					fromChild.AddRange(tables);
					for (int start = 0; start < fromChild.Count; )
					{
						int stop = fromChild.Count;
						for (int i = start; i < stop; i++)
							foreach (TDataRelation relation in relations)
								if ((relation.ParentTable.TableName == fromChild[i]) && (TableIndexOf(fromParent, relation.ChildTable.TableName) >= 0))
								{
									if (!fromChild.Contains(relation.ChildTable.TableName))
										fromChild.Add(relation.ChildTable.TableName);
									if (!string.IsNullOrEmpty(relation.ChildTable.TableName))
									{
										int k = TableAdd(tables, columnTables, relation.ChildTable.TableName);
										foreach (TDataColumn column in relation.ChildColumns)
											if (!string.IsNullOrEmpty(column.ColumnName))
												ColumnAdd(tables, columnTables, columns, k, column.ColumnName);
									}
									if (!string.IsNullOrEmpty(relation.ParentTable.TableName))
									{
										int k = TableAdd(tables, columnTables, relation.ParentTable.TableName);
										foreach (TDataColumn column in relation.ParentColumns)
											if (!string.IsNullOrEmpty(column.ColumnName))
												ColumnAdd(tables, columnTables, columns, k, column.ColumnName);
									}
								}
						start = stop;
					}
				}

				return result;
			}
			/// <summary>
			/// Same two-phase walk over ADO.NET DataRelation objects.
			/// </summary>
			private static bool DoBuildRelations(System.Data.DataRelationCollection relations, List<string> tables, List<int> columnTables, List<string> columns, string factTableName)
			{
				if ((relations == null) || (tables == null) || (columnTables == null) || (columns == null) || (string.IsNullOrEmpty(factTableName)))
					return false;

				bool result = true;

				if ((tables.Count > 1) && (!string.IsNullOrEmpty(factTableName)) && (relations.Count > 0))
				{
					List<string> fromParent = new List<string>();
					fromParent.Add(factTableName);
					for (int start = 0; start < fromParent.Count; )
					{
						int stop = fromParent.Count;
						for (int i = start; i < stop; i++)
							foreach (DataRelation relation in relations)
								if ((relation.ChildTable.TableName == fromParent[i]) && (!fromParent.Contains(relation.ParentTable.TableName)))
									fromParent.Add(relation.ParentTable.TableName);
						start = stop;
					}
					fromParent.Sort();

					List<string> fromChild = new List<string>();
					fromChild.AddRange(tables);
					for (int start = 0; start < fromChild.Count; )
					{
						int stop = fromChild.Count;
						for (int i = start; i < stop; i++)
							foreach (DataRelation relation in relations)
								if ((relation.ParentTable.TableName == fromChild[i]) && (TableIndexOf(fromParent, relation.ChildTable.TableName) >= 0))
								{
									if (!fromChild.Contains(relation.ChildTable.TableName))
										fromChild.Add(relation.ChildTable.TableName);
									if (!string.IsNullOrEmpty(relation.ChildTable.TableName))
									{
										int k = TableAdd(tables, columnTables, relation.ChildTable.TableName);
										foreach (DataColumn column in relation.ChildColumns)
											if (!string.IsNullOrEmpty(column.ColumnName))
												ColumnAdd(tables, columnTables, columns, k, column.ColumnName);
									}
									if (!string.IsNullOrEmpty(relation.ParentTable.TableName))
									{
										int k = TableAdd(tables, columnTables, relation.ParentTable.TableName);
										foreach (DataColumn column in relation.ParentColumns)
											if (!string.IsNullOrEmpty(column.ColumnName))
												ColumnAdd(tables, columnTables, columns, k, column.ColumnName);
									}
								}
						start = stop;
					}
				}

				return result;
			}
			/// <summary>
			/// Same two-phase walk over GenericDataRelation objects.
			/// </summary>
			private static bool DoBuildRelations(IList<GenericDataRelation> relations, List<string> tables, List<int> columnTables, List<string> columns, string factTableName)
			{
				if ((relations == null) || (tables == null) || (columnTables == null) || (columns == null) || (string.IsNullOrEmpty(factTableName)))
					return false;

				bool result = true;

				if ((tables.Count > 1) && (!string.IsNullOrEmpty(factTableName)) && (relations.Count > 0))
				{
					List<string> fromParent = new List<string>();
					fromParent.Add(factTableName);
					for (int start = 0; start < fromParent.Count; )
					{
						int stop = fromParent.Count;
						for (int i = start; i < stop; i++)
							foreach (GenericDataRelation relation in relations)
								if ((relation.ChildTable.TableName == fromParent[i]) && (!fromParent.Contains(relation.ParentTable.TableName)))
									fromParent.Add(relation.ParentTable.TableName);
						start = stop;
					}
					fromParent.Sort();

					List<string> fromChild = new List<string>();
					fromChild.AddRange(tables);
					for (int start = 0; start < fromChild.Count; )
					{
						int stop = fromChild.Count;
						for (int i = start; i < stop; i++)
							foreach (GenericDataRelation relation in relations)
								if ((relation.ParentTable.TableName == fromChild[i]) && (TableIndexOf(fromParent, relation.ChildTable.TableName) >= 0))
								{
									if (!fromChild.Contains(relation.ChildTable.TableName))
										fromChild.Add(relation.ChildTable.TableName);
									if (!string.IsNullOrEmpty(relation.ChildTable.TableName))
									{
										int k = TableAdd(tables, columnTables, relation.ChildTable.TableName);
										foreach (GenericDataColumn column in relation.ChildColumns)
											if (!string.IsNullOrEmpty(column.ColumnName))
												ColumnAdd(tables, columnTables, columns, k, column.ColumnName);
									}
									if (!string.IsNullOrEmpty(relation.ParentTable.TableName))
									{
										int k = TableAdd(tables, columnTables, relation.ParentTable.TableName);
										foreach (GenericDataColumn column in relation.ParentColumns)
											if (!string.IsNullOrEmpty(column.ColumnName))
												ColumnAdd(tables, columnTables, columns, k, column.ColumnName);
									}
								}
						start = stop;
					}
				}

				return result;
			}
		}
	}
}
