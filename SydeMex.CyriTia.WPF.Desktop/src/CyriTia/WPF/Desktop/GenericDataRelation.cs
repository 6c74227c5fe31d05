/*
 * Wraps one of three kinds of relationship metadata (an ADO.NET DataRelation, a LINQ to SQL
 * MetaAssociation or an Entity Framework AssociationType) and resolves its parent and child ends
 * to the tables and columns of the owning GenericDataSet. Each property checks the runtime type of
 * Source and takes the matching branch. DataRelation and MetaAssociation ends are found by
 * comparing each wrapper's Source, while the EDM branch matches by name. The column properties
 * resolve their table first, so a missing table fails there through First before any column
 * lookup.
 */
using System.Linq;

namespace SydeMex.CyriTia.WPF.Desktop
{
	public class GenericDataRelation
	{
		System.Data.Metadata.Edm.AssociationType dr;
		public GenericDataRelation(System.Data.DataRelation dr,GenericDataSet ds)
		{
			this.Source = dr;
			this.DataSet = ds;
		}

		public GenericDataRelation(System.Data.Linq.Mapping.MetaAssociation dr,GenericDataSet ds)
		{
			this.Source = dr;
			this.DataSet = ds;
		}

		public GenericDataRelation(System.Data.Metadata.Edm.AssociationType dr,GenericDataSet ds)
		{
			this.Source = dr;
			this.DataSet = ds;
		}

		internal object Source { get; private set; }
		GenericDataSet genericDataSet;
		public GenericDataSet DataSet { get; private set; }

		public GenericDataTable ChildTable
		{
			get
			{
				if (Source is System.Data.DataRelation)
				{
					var dr = (System.Data.DataRelation)Source;
					// First throws InvalidOperationException when no wrapped table's Source is
					// this relation's child table.
					return DataSet.Tables.First(item => item.Source == dr.ChildTable );
				}
				if (Source is System.Data.Linq.Mapping.MetaAssociation)
				{
					var dr = (System.Data.Linq.Mapping.MetaAssociation)Source;
					// OtherType is the far side of the association, so its table is treated as the
					// child.
					return DataSet.Tables.First(item => item.Source == dr.OtherType.Table );
				}
				if (Source is System.Data.Metadata.Edm.AssociationType)
				{
					var dr = (System.Data.Metadata.Edm.AssociationType)Source;
					// Only the first referential constraint is read; the role with Many
					// multiplicity is the child, so for a Customer-to-Order constraint whose
					// ToRole is Many, the child name is the Order element type's Name.
					string name = (dr.ReferentialConstraints[0].ToRole.RelationshipMultiplicity == System.Data.Metadata.Edm.RelationshipMultiplicity.Many ?
						((System.Data.Metadata.Edm.EntityType)dr.ReferentialConstraints[0].ToRole.TypeUsage.EdmType.MetadataProperties["ElementType"].Value).Name :
						((System.Data.Metadata.Edm.EntityType)dr.ReferentialConstraints[0].FromRole.TypeUsage.EdmType.MetadataProperties["ElementType"].Value).Name
						);
					return DataSet.Tables.First(item => item.TableName == name);
				}
				// Reached when a constructor was given null, because the type checks above all
				// fail for a null Source.
				throw new System.NotImplementedException();
			}
		}

		public GenericDataTable ParentTable
		{
			get
			{
				if (Source is System.Data.DataRelation)
				{
					var dr = (System.Data.DataRelation)Source;
					return DataSet.Tables.First(item => item.Source == dr.ParentTable);
				}
				if (Source is System.Data.Linq.Mapping.MetaAssociation)
				{
					var dr = (System.Data.Linq.Mapping.MetaAssociation)Source;
					// The association's own declaring side is treated as the parent, mirroring
					// OtherType in ChildTable.
					return DataSet.Tables.First(item => item.Source == dr.ThisMember.DeclaringType.Table);
				}
				if (Source is System.Data.Metadata.Edm.AssociationType)
				{
					var dr = (System.Data.Metadata.Edm.AssociationType)Source;
					// Mirror of ChildTable: when ToRole is Many the FromRole is the parent,
					// otherwise the ToRole is.
					string name = (dr.ReferentialConstraints[0].ToRole.RelationshipMultiplicity == System.Data.Metadata.Edm.RelationshipMultiplicity.Many ?
						((System.Data.Metadata.Edm.EntityType)dr.ReferentialConstraints[0].FromRole.TypeUsage.EdmType.MetadataProperties["ElementType"].Value).Name :
						((System.Data.Metadata.Edm.EntityType)dr.ReferentialConstraints[0].ToRole.TypeUsage.EdmType.MetadataProperties["ElementType"].Value).Name
						);
					return DataSet.Tables.First(item => item.TableName == name);
				}
				throw new System.NotImplementedException();
			}
		}

		public GenericDataColumn[] ChildColumns
		{
			get
            {
                GenericDataTable t = ChildTable;
				if (Source is System.Data.DataRelation)
				{
					var dr = (System.Data.DataRelation)Source;
					// Each child DataColumn maps to the wrapper column whose Source is that
					// column, keeping the relation's column order.
					return dr.ChildColumns.Select(item => t.Columns.First(ii => item == ii.Source)   ).ToArray();
				}
				if (Source is System.Data.Linq.Mapping.MetaAssociation)
				{
					var dr = (System.Data.Linq.Mapping.MetaAssociation)Source;
					return dr.OtherKey.Select(item => t.Columns.First(ii => item == ii.Source)   ).ToArray();
				}
				if (Source is System.Data.Metadata.Edm.AssociationType)
				{
					var dr = (System.Data.Metadata.Edm.AssociationType)Source;
					// The same Many test as ChildTable picks the property list, so the columns
					// belong to the table it resolved; they are matched by Name against
					// ColumnName.
					return (dr.ReferentialConstraints[0].ToRole.RelationshipMultiplicity == System.Data.Metadata.Edm.RelationshipMultiplicity.Many ?
						dr.ReferentialConstraints[0].ToProperties :
						dr.ReferentialConstraints[0].FromProperties
						).Select(item => t.Columns.First(ii => item.Name == ii.ColumnName)   ).ToArray();
				}
				throw new System.NotImplementedException();
			}
		}
		
		public GenericDataColumn[] ParentColumns
		{
			get
            {
                GenericDataTable t = ParentTable;
				if (Source is System.Data.DataRelation)
				{
					var dr = (System.Data.DataRelation)Source;
					return dr.ParentColumns.Select(item => t.Columns.First(ii => item == ii.Source) ).ToArray();
				}
				if (Source is System.Data.Linq.Mapping.MetaAssociation)
				{
					var dr = (System.Data.Linq.Mapping.MetaAssociation)Source;
					return dr.ThisKey.Select(item => t.Columns.First(ii => item == ii.Source) ).ToArray();
				}
				if (Source is System.Data.Metadata.Edm.AssociationType)
				{
					var dr = (System.Data.Metadata.Edm.AssociationType)Source;
					// ParentColumns uses the list opposite to ChildColumns, FromProperties when
					// ToRole is Many, matching the role ParentTable chose.
					return (dr.ReferentialConstraints[0].ToRole.RelationshipMultiplicity == System.Data.Metadata.Edm.RelationshipMultiplicity.Many ?
						dr.ReferentialConstraints[0].FromProperties :
						dr.ReferentialConstraints[0].ToProperties
						).Select(item => t.Columns.First(ii => item.Name == ii.ColumnName ) ).ToArray();
				}
				throw new System.NotImplementedException();
			}
		}
	}
}
