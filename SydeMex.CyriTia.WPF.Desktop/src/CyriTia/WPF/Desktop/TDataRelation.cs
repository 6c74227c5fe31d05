using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Desktop
{
	/// <summary>
	/// Represents a relation between two <see cref="SydeMex.CyriTia.WPF.Desktop.TDataTable"/>.
	/// </summary>
	[Serializable()]
	public class TDataRelation : IStreamedObject
	{
		/// <summary>
		/// The name is the lookup key for GetRelation(string), which matches it case-insensitively;
		/// the collection assigns a generated name when it is null or empty.
		/// </summary>
		internal string fRelationName;
		internal List<TDataColumn> fChildColumns = new List<TDataColumn>();
		internal List<TDataColumn> fParentColumns = new List<TDataColumn>();
		internal bool fResolvedOnTableRead;
		internal TDataTable fChildTable;
		internal TDataTable fParentTable;
		internal TDataSet fDataSet;

		/// <summary>
		/// Initializes a new instance of the <see cref="TDataRelation"/>.
		/// </summary>
		public TDataRelation()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TDataRelation"/>.
		/// </summary>
		/// <param name="ParentColumn">Parent <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/>.</param>
		/// <param name="ChildColumn">Child <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/>.</param>
		public TDataRelation(TDataColumn ParentColumn, TDataColumn ChildColumn)
		{
			// Parent and child columns are paired by position, so the first parent column is
			// matched against the first child column.
			fParentColumns.Add(ParentColumn);
			fChildColumns.Add(ChildColumn);
			fParentTable = ParentColumn.Table;
			fChildTable = ChildColumn.Table;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TDataRelation"/>.
		/// </summary>
		/// <param name="RelationName">Name of the relation.</param>		
		/// <param name="ParentColumn">Parent <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/>.</param>
		/// <param name="ChildColumn">Child <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/>.</param>
		public TDataRelation(string RelationName, TDataColumn ParentColumn, TDataColumn ChildColumn) : this(ParentColumn, ChildColumn)
		{
			fRelationName = RelationName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TDataRelation"/>.
		/// </summary>
		/// <param name="ParentColumns">List of Parent <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/>.</param>
		/// <param name="ChildColumns">List of Child <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/>.</param>
		public TDataRelation(List<TDataColumn> ParentColumns, List<TDataColumn> ChildColumns)
		{
			fParentColumns.AddRange(ParentColumns);
			fChildColumns.AddRange(ChildColumns);
			// The tables come from the first column of each list only; an empty list throws here,
			// and columns from other tables are not checked.
			fParentTable = ParentColumns[0].Table;
			fChildTable = ChildColumns[0].Table;
		}

		/// <summary>
		/// Name of the relation.
		/// </summary>
		public string RelationName
		{
			get
			{
				return fRelationName;
			}
		}

		/// <summary>
		/// List of child <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/>.
		/// </summary>
		public List<TDataColumn> ChildColumns
		{
			get
			{
				return fChildColumns;
			}
		}

		/// <summary>
		/// List of parent <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/>.
		/// </summary>		
		public List<TDataColumn> ParentColumns
		{
			get
			{
				return fParentColumns;
			}
		}

		/// <summary>
		/// Child  <see cref="SydeMex.CyriTia.WPF.Desktop.TDataTable"/>.
		/// </summary>
		public TDataTable ChildTable
		{
			get
			{
				return fChildTable;
			}
		}

		/// <summary>
		/// Parent  <see cref="SydeMex.CyriTia.WPF.Desktop.TDataTable"/>.
		/// </summary>
		public TDataTable ParentTable
		{
			get
			{
				return fParentTable;
			}
		}

		/// <summary>
		/// Returns the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataSet"/> that contains the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelationCollection"/> that the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelation"/> belongs to.
		/// </summary>
		public TDataSet DataSet
		{
			get
			{
				return fDataSet;
			}
		}

		/// <summary>
		/// Returns <b>True </b> if count of ParentColumn > 0 and ParentColumns.Count = ChildColumns.Count.
		/// </summary>
		public bool IsValid
		{
			get
			{
				// GetParentRow returns null for a relation that fails this check, so a relation
				// read from a stream without its tables or columns yields no parent rows.
				return (fParentTable != null &&
					fChildTable != null &&
					fParentColumns.Count > 0 &&
					fParentColumns.Count == fChildColumns.Count);
			}
		}

		/// <summary>
		/// Indicates whether this relation is self relation(If the relation is built between two identical tables).
		/// </summary>
		public bool IsParentChildRelation
		{
			get
			{
				// True when the relation links a table to itself; such rows are navigated through
				// the stored self-relation address rather than only by key lookup.
				return (fChildTable == fParentTable);
			}
		}

		/// <summary>
		/// Joins column names with Info.rsFieldSeparator, for example two columns A and B give "A",
		/// the separator, then "B"; a null list gives an empty string.
		/// </summary>
		private string Columns2ColumnNames(List<TDataColumn> columns)
		{
			if (columns == null)
			{
				return "";
			}

			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < columns.Count; i++)
			{
				if (i == 0)
				{
					builder.Append(columns[i].fColumnName);
				}
				else
				{
					builder.Append(Info.rsFieldSeparator).Append(columns[i].fColumnName);					
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Writes tagged fields closed by rsRelationEnd so ReadStream can accept them in any order
		/// and skip unknown tags; both tables must be set before writing.
		/// </summary>
		void IStreamedObject.WriteStream(BinaryWriter writer, object options)
		{
			TStreamUtils.WriteTag(writer, Tags.rsRelation);
			TStreamUtils.WriteTag(writer, Tags.rsRelationName);
			TStreamUtils.WriteString(writer, fRelationName);

			TStreamUtils.WriteTag(writer, Tags.rsChildTableName);
			TStreamUtils.WriteString(writer, fChildTable.fTableName);

			TStreamUtils.WriteTag(writer, Tags.rsParentTableName);
			TStreamUtils.WriteString(writer, fParentTable.fTableName);
			string names = Columns2ColumnNames(fChildColumns);

			TStreamUtils.WriteTag(writer, Tags.rsChildColumns);
			TStreamUtils.WriteString(writer, names);
			
			names = Columns2ColumnNames(fParentColumns);
			TStreamUtils.WriteTag(writer, Tags.rsParentColumns);
			TStreamUtils.WriteString(writer, names);
			TStreamUtils.WriteTag(writer, Tags.rsRelationEnd);                        
		}

		/// <summary>
		/// fDataSet must be assigned before this runs, because table names are resolved against its
		/// tables while reading.
		/// </summary>
		void IStreamedObject.ReadStream(BinaryReader reader, object options)
		{
			TStreamUtils.CheckTag(reader, Tags.rsRelation);
			bool finish = false;
			while (!finish)
			{
				Tags tag = TStreamUtils.ReadTag(reader);
				switch (tag)
				{
					case Tags.rsRelationName:
						fRelationName = TStreamUtils.ReadString(reader);
						break;                    
					case Tags.rsChildTableName:
						string tableName = TStreamUtils.ReadString(reader);
						fChildTable = fDataSet.fTables[tableName];
						break;
					case Tags.rsParentTableName:
						tableName = TStreamUtils.ReadString(reader);
						fParentTable = fDataSet.fTables[tableName];
						break;
					case Tags.rsChildColumns:
						string names = TStreamUtils.ReadString(reader);
						// The child table tag must come before the column tag, since column names
						// are resolved in the table already read; WriteStream keeps that order.
						fChildTable.fColumns.ColumnNames2Columns(names, fChildColumns);
						break;
					case Tags.rsParentColumns:
						names = TStreamUtils.ReadString(reader);
						fParentTable.fColumns.ColumnNames2Columns(names, fParentColumns);
						break;
					case Tags.rsRelationEnd:
						finish = true;
						break;
					default:
						// Unknown tags are skipped so streams carrying extra fields can still be
						// read.
						TStreamUtils.SkipValue(reader);
						break;
				}
			}
		}
	}
}
