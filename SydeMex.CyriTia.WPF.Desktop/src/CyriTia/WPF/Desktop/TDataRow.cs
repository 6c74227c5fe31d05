using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Desktop
{
	public class TDataRow
	{		
		/// <summary>
		/// Flag bits written as a ushort at the start of each row's record in the table's binary
		/// file.
		/// </summary>
		private const ushort rfIgnored = 2;
		private const ushort rfNonLeaf = 4;

		internal TDataColumnCollection fColumns;
		internal TDataTable fTable;
		internal int fRowIndex = -1;
		internal uint fSelfRelationRowAddress;
		internal bool fNonLeafRow;
		internal bool fIgnore;
		internal object[] fdata;
		internal uint fRowAddress;

		/// <summary>
		/// Builds a key such as ":1:A:" from the values in the given columns; the parent table's
		/// primary hash must use the same format for lookups to match.
		/// </summary>
		internal string GenerateHash(List<int> KeyColumns)
		{
			StringBuilder strb = new StringBuilder(128);
			strb.Append(':');
			foreach (int i in KeyColumns)
			{
				strb.Append(fdata[i]).Append(':');
			}
			return strb.ToString();
		}

		public override string ToString()
		{
			return String.Format("{0}, {1}", fTable.fTableName, fRowIndex);
		}

		internal string GenerateHash(List<TDataColumn> KeyColumns)
		{
			StringBuilder strb = new StringBuilder(128);
			strb.Append(':');
			foreach (TDataColumn i in KeyColumns)
			{
				strb.Append(fdata[i.fOrdinal]).Append(':');
			}
			return strb.ToString();
		}

		/// <summary>
		/// Links the row to its parent row in the same table, marks the parent as a non-leaf row,
		/// and writes both changes to the file at once. A null parent does nothing.
		/// </summary>
		internal void SetSelfRelationRow(TDataRow ParentRow)
		{
			if (ParentRow != null)
			{
				this.fSelfRelationRowAddress = ParentRow.fRowAddress;
				ParentRow.fNonLeafRow = true;
				ParentRow.WriteFlags();
				WriteSelfRelationRowAddress();
			}
		}

		internal void WriteSelfRelationRowAddress()
		{
			BinaryWriter writer = fTable.DbWriter;
			// The parent address is stored 4 bytes (one uint) after the row address, after the
			// flags.
			writer.BaseStream.Seek(this.fRowAddress + sizeof(uint), SeekOrigin.Begin);
			writer.Write(this.fSelfRelationRowAddress);
		}

		internal void WriteFlags()
		{
			BinaryWriter writer = fTable.DbWriter;
			// Writes the flags at the row's own address; this overwrites only the first two bytes
			// of its record.
			writer.BaseStream.Seek((long)this.fRowAddress, SeekOrigin.Begin);
			ushort flags = 0;
			if (fIgnore)
			{
				flags |= rfIgnored;
			}
			if (fNonLeafRow)
			{
				flags |= rfNonLeaf;
			}
			writer.Write(flags);
		}
		/// <summary>
		/// Returns <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/>.
		/// </summary>
		/// <returns>TDataRow</returns>
		public TDataRow GetSelfRelationRow()
		{
			// Reads the parent row from the file at the stored address; for a row never linked the
			// address is left at its default.
			return fTable.ReadRow(fSelfRelationRowAddress);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TDataRow"/>.
		/// </summary>
		/// <param name="table">The table.</param>
		public TDataRow(TDataTable table)
		{
			fTable = table;
			fColumns = table.fColumns;
			// The array length is fixed when the row is created, so columns added to the table
			// afterwards have no slot in this row.
			fdata = new object[fColumns.Count];
		}

		/// <summary>
		/// Returns a <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumnCollection"/> that contains <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/>s in the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataTable"/> .
		/// </summary>
		public TDataColumnCollection Columns
		{
			get
			{
				return fColumns;
			}
		}

		/// <summary>
		/// Returns the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataTable"/> that a <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/> object belongs to.
		/// </summary>
		public TDataTable Table
		{
			get
			{
				return fTable;
			}
		}

		/// <summary>
		/// Returns the index of the row into the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataTable"/> that contains the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/> object.
		/// </summary>
		public Int32 RowIndex
		{
			get
			{
				return fRowIndex;
			}
		}

		/// <summary>
		/// Indicates whether this <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/> is not a leaf of the source <see cref="SydeMex.CyriTia.WPF.Desktop.TDataTable"/>.
		/// </summary>
		public Boolean NonLeafRow
		{
			get
			{
				return fNonLeafRow;
			}
		}

		/// <summary>
		/// Returns the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/> that is a parent of the current <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/> object.
		/// </summary>
		/// <param name="DataRelation">Relation <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelation"/> to return the parent <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/> for</param>
		public TDataRow GetParentRow(TDataRelation DataRelation)
		{
			if (DataRelation == null)
			{
				return null;
			}

			if (!DataRelation.IsValid)
			{
				return null;
			}

			// The row's child key values are looked up in the parent table's primary hash; null
			// means no parent row matches.
			string hash = GenerateHash(DataRelation.fChildColumns);
			return DataRelation.fParentTable.FindPrimaryHash(hash);
		}

		/// <summary>
		/// Returns the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/> that is a parent of the current <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/> object.			
		/// </summary>
		/// <param name="DataTable">Parent <see cref="SydeMex.CyriTia.WPF.Desktop.TDataTable"/> to return the parent <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/> for.</param>
		public TDataRow GetParentRow(TDataTable DataTable)
		{
			return GetParentRow(fTable.FindParentRelation(DataTable));
		}

		/// <summary>
		/// Returns the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/> that is a parent of the current <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/> object.			
		/// </summary>
		/// <param name="TableName">The name of <see cref="SydeMex.CyriTia.WPF.Desktop.TDataTable"/> to return the parent <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/> for.</param>
		public TDataRow GetParentRow(string TableName)
		{			
			return GetParentRow(fTable.FindParentRelation(TableName));
		}

		/// <summary>
		/// Returns the first parent <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/> that is a parent of the current <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/> object.			
		/// </summary>		
		public TDataRow GetParentRow()
		{
			// When the table has several parent relations, the first one registered is used.
			if (fTable.fParentRelations.Count > 0)
			{
				return GetParentRow(fTable.fParentRelations[0]);
			}
			return null;
		}

		/// <summary>
		/// Gets the master row.
		/// </summary>
		/// <param name="DataTable">The master <see cref="SydeMex.CyriTia.WPF.Desktop.TDataTable"/>.</param>
		/// <returns><see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/></returns>
		public TDataRow GetMasterRow(TDataTable DataTable)
		{
			if (DataTable == null)
			{
				return null;
			}

			// A null path means the master table cannot be reached from this table through parent
			// relations.
			List<TDataRelation> relations = fTable.BuildMasterPath(DataTable);
			if (relations == null)
			{
				return null;
			}

			TDataRow parentRow = this;
			for (int i = 0; i < relations.Count; i++)			
			{
				// Walking stops at the first missing parent and returns null, never a partial
				// ancestor.
				parentRow = parentRow.GetParentRow(relations[i]);
				if (parentRow == null)
				{
					break;
				}
			}
			return parentRow;
		}

		/// <summary>
		/// Gets the master row.
		/// </summary>
		/// <param name="TableName">Name of the master <see cref="SydeMex.CyriTia.WPF.Desktop.TDataTable"/>.</param>
		/// <returns><see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/></returns>
		public TDataRow GetMasterRow(string TableName)
		{
			// The table name must belong to the data set; an unknown name leads to the null return
			// above.
			return GetMasterRow(fTable.fDataSet.fTables[TableName]);
		}

		/// <summary>
		/// Gets the master row.
		/// </summary>
		/// <param name="MasterTablePath">The master table path.</param>
		/// <returns><see cref="SydeMex.CyriTia.WPF.Desktop.TDataRow"/></returns>
		public TDataRow GetMasterRow(List<TDataRelation> MasterTablePath)
		{
			if (MasterTablePath == null || MasterTablePath.Count == 0)
			{
				return null;
			}

			TDataRow parentRow = this;
			for (int i = 0; i < MasterTablePath.Count; i++)
			{
				parentRow = parentRow.GetParentRow(MasterTablePath[i]);
				if (parentRow == null)
				{
					break;
				}
			}
			return parentRow;
		}

		/// <summary>
		/// Gets an <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/>'s values at a specified index using the specified <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/>.
		/// </summary>
		/// <param name="ColumnIndex">The zero-based index of the column whose values to get.</param>
		public object this[int ColumnIndex]
		{
			get
			{
				return fdata[ColumnIndex];
			}
			set
			{
				fdata[ColumnIndex] = value;
			}
		}

		/// <summary>
		/// Gets an <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/>'s values of the specified <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/>.
		/// </summary>
		public object this[TDataColumn DataColumn]
		{
			get
			{
				return fdata[DataColumn.fOrdinal];
			}
			set
			{
				fdata[DataColumn.fOrdinal] = value;
			}
		}

		/// <summary>
		/// Gets an <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/>'s values using the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/> name.
		/// </summary>
		/// <param name="ColumnName">The name of the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/> whose values to get.</param>
		public object this[string ColumnName]
		{
			get
			{
				TDataColumn DataColumn = fColumns[ColumnName];
				if (DataColumn == null)
				{
                    // Unlike the integer and column indexers, an unknown name raises an
                    // OlapCubeException instead of an index error.
                    throw new OlapCubeException(String.Format(OLAPRes.rsecFieldNotFound, fTable.TableName, ColumnName));
				}
				else
				{
					return fdata[DataColumn.fOrdinal];
				}
			}
			set
			{
				TDataColumn DataColumn = fColumns[ColumnName];
				if (DataColumn == null)
				{
					throw new OlapCubeException(String.Format(OLAPRes.rsecFieldNotFound, fTable.TableName, ColumnName));
				}
				else
				{
					fdata[DataColumn.fOrdinal] = value;
				}
			}
		}
	}
}
