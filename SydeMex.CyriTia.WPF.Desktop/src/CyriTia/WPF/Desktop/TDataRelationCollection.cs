using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SydeMex.CyriTia.WPF.Common;
using System.IO;

namespace SydeMex.CyriTia.WPF.Desktop
{
	/// <summary>
	/// Represents a collection of <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelation"/> objects for a <see cref="SydeMex.CyriTia.WPF.Desktop.TDataTable"/>.
	/// </summary>
	[Serializable()]
	public class TDataRelationCollection : List<TDataRelation>, IStreamedObject
	{
		/// <summary>
		/// Generated names take the form "Relation0", "Relation1" and so on, from a counter that
		/// only increases.
		/// </summary>
		private readonly string rsDefaultRelationName = "Relation";
		private TDataSet fDataSet;
		private int fObjectCounter = 0;

		private string GenerateRelationName()
		{
			// Names already used by a relation in the collection are skipped.
			string name;
			do
			{
				name = rsDefaultRelationName + fObjectCounter++;
			} while (GetRelation(name) != null);
			return name;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TDataRelationCollection"/>.
		/// </summary>
		/// <param name="DataSet">The <see cref="SydeMex.CyriTia.WPF.Desktop.TDataSet"/> to which this <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelationCollection"/> belongs</param>
		public TDataRelationCollection(TDataSet DataSet)
		{
			fDataSet = DataSet;
		}
		
		/// <summary>
		/// A relation counts as existing when the parent and child table names match
		/// case-insensitively; the key columns are not compared.
		/// </summary>
		internal TDataRelation CheckIfRelationExists(string ParentTableName, string ChildTableName)
		{			
			return GetRelation(ParentTableName, ChildTableName);			
		}

		internal TDataRelation CheckIfRelationExists(GenericDataRelation rel)
		{
			if (rel == null)
			{
				return null;
			}
			// The ParentTable and ChildTable of rel must not be null, or this throws.
			return CheckIfRelationExists(rel.ParentTable.TableName, rel.ChildTable.TableName);
		}

		internal TDataRelation CheckIfRelationExists(TDataColumn ParentColumn, TDataColumn ChildColumn)
		{
			if (ParentColumn == null || ChildColumn == null)
			{
				return null;
			}

			string ParentTableName = ParentColumn.fTable.fTableName;
			string ChildTableName = ChildColumn.fTable.fTableName;

			return CheckIfRelationExists(ParentTableName, ChildTableName);
		}

		internal TDataRelation CheckIfRelationExists(List<TDataColumn> ParentColumns, List<TDataColumn> ChildColumns)
		{
			if (ParentColumns == null || ChildColumns == null || ParentColumns.Count == 0 || ChildColumns.Count == 0)
			{
				return null;
			}

			// Only the first column of each list decides the tables, as in the TDataRelation
			// constructor.
			string ParentTableName = ParentColumns[0].fTable.fTableName;
			string ChildTableName = ChildColumns[0].fTable.fTableName;

			return CheckIfRelationExists(ParentTableName, ChildTableName);
		}

		/// <summary>
		/// Adds a <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelation"/> to the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelationCollection"/> with specified parameters.
		/// </summary>
		/// <param name="Relation"><see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelation"/>.</param>
		public void Add(TDataRelation Relation)
		{
			if (Relation == null)
			{
				return;
			}
			// The data set is set before the name and table lists are touched, so the relation can
			// resolve tables through it afterwards.
			Relation.fDataSet = fDataSet;

			if(String.IsNullOrEmpty(Relation.fRelationName))
				Relation.fRelationName = GenerateRelationName();

			base.Add(Relation);
			// Each relation is also registered on both of its tables; for a self relation the same
			// table receives it in both lists.
			Relation.ParentTable.ChildRelations.Add(Relation);
			Relation.ChildTable.ParentRelations.Add(Relation);			
		}

		/// <summary>
		/// Adds a <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelation"/> to the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelationCollection"/> with specified parameters.
		/// </summary>
		/// <param name="ParentColumn">Parent <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/> to create data relation from.</param>
		/// <param name="ChildColumn">Child <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/> to create data relation from.</param>
		public TDataRelation Add(TDataColumn ParentColumn, TDataColumn ChildColumn)
		{
			if (ParentColumn == null || ChildColumn == null)
			{
				return null;
			}

			// Adding a second relation between the same pair of tables returns the existing one,
			// even when the given columns differ.
			TDataRelation rel = CheckIfRelationExists(ParentColumn, ChildColumn);
			if (rel == null)
			{
				rel = new TDataRelation(ParentColumn, ChildColumn);
				Add(rel);
			}
			return rel;
		}

		/// <summary>
		/// Adds a <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelation"/> to the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelationCollection"/> with specified parameters.
		/// </summary>
		/// <param name="ParentColumns">List of Parent <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/> to create data relation from.</param>		
		/// <param name="ChildColumns">List of Child <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/> to create data relation from.</param>
		public TDataRelation Add(List<TDataColumn> ParentColumns, List<TDataColumn> ChildColumns)
		{
			if (ParentColumns == null || ChildColumns == null || ParentColumns.Count == 0 || ChildColumns.Count == 0)
			{
				return null;
			}

			TDataRelation rel = CheckIfRelationExists(ParentColumns, ChildColumns);
			if (rel == null)
			{
				rel = new TDataRelation(ParentColumns, ChildColumns);
				Add(rel);
			}
			return rel;
		}

		/// <summary>
		/// Adds a <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelation"/> to the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelationCollection"/> with specified parameters.
		/// </summary>
		/// <param name="RelationName">Name of the Relation.</param>
		/// <param name="ParentColumn">Parent <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/> to create data relation from.</param>		
		/// <param name="ChildColumn">Child <see cref="SydeMex.CyriTia.WPF.Desktop.TDataColumn"/> to create data relation from.</param>
		public TDataRelation Add(string RelationName, TDataColumn ParentColumn, TDataColumn ChildColumn)
		{
			if (ParentColumn == null || ChildColumn == null)
			{
				return null;
			}

			// When a relation already exists, the name passed in is ignored and the existing
			// relation keeps its own name.
			TDataRelation rel = CheckIfRelationExists(ParentColumn, ChildColumn);
			if (rel == null)
			{				
				rel = new TDataRelation(RelationName, ParentColumn, ChildColumn);
				Add(rel);
			}
			return rel;
		}

		/// <summary>
		/// Returns a <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelation"/> with a specified name.
		/// </summary>
		/// <param name="RelationName">Name of the relation.</param>
		/// <returns><see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelation"/></returns>
		public TDataRelation GetRelation(string RelationName)
		{
			foreach (TDataRelation rel in this)
			{
				if (String.Compare(rel.RelationName, RelationName, true) == 0)
				{
					return rel;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns a <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelation"/> with specified parent and child tables.
		/// </summary>
		/// <param name="ParentTableName">Name of the parent table.</param>
		/// <param name="ChildTableName">Name of the child table.</param>
		/// <returns><see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelation"/></returns>
		public TDataRelation GetRelation(string ParentTableName, string ChildTableName)
		{
			foreach (TDataRelation rel in this)
			{
				if (String.Compare(rel.ParentTable.TableName, ParentTableName, true) == 0 && String.Compare(rel.ChildTable.TableName, ChildTableName, true) == 0)
				{
					return rel;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns a <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelation"/> with specified parent and child tables.
		/// </summary>
		/// <param name="ParentTable">Parent table.</param>
		/// <param name="ChildTable">Child table.</param>
		/// <returns><see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelation"/></returns>
		public TDataRelation GetRelation(TDataTable ParentTable, TDataTable ChildTable)
		{
			// Both tables must not be null; the match is done by table name, not by object
			// identity.
			return GetRelation(ParentTable.TableName, ChildTable.TableName);
		}

		/// <summary>
		/// Returns <see cref="SydeMex.CyriTia.WPF.Desktop.TDataSet"/> that contains the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelationCollection"/> that the <see cref="SydeMex.CyriTia.WPF.Desktop.TDataRelation"/> belongs to.
		/// </summary>
		public TDataSet DataSet
		{
			get
			{
				return fDataSet;
			}
		}

		void IStreamedObject.WriteStream(BinaryWriter writer, object options)
		{
			TStreamUtils.WriteList(writer, this);
		}

		void IStreamedObject.ReadStream(BinaryReader reader, object options)
		{
			// Clear runs before reading, so loading replaces every relation instead of merging;
			// the tables' own relation lists are not cleared here.
			TStreamUtils.CheckTag(reader, Tags.rsIList);
			Clear();
			bool finish = false;
			while (!finish)
			{
				Tags tag = TStreamUtils.ReadTag(reader);
				switch (tag)
				{
					case Tags.rsCapacity:
						// The capacity value is read only to move past it in the stream.
						TStreamUtils.ReadInt32(reader);
						break;
					case Tags.rsIStreamedObject:
						TDataRelation rel = new TDataRelation();						
						// The data set must be set before the object is read, because ReadStream
						// looks up tables by name.
						rel.fDataSet = fDataSet;
						TStreamUtils.ReadStreamedObject(reader, rel);
						// Going through Add gives an unnamed relation a generated name and
						// registers it on its parent and child tables.
						Add(rel);
						break;
					case Tags.rsIListEnd:
						finish = true;
						break;
					default:
						TStreamUtils.SkipValue(reader);
						break;
				}
			}
		}
	}
}
