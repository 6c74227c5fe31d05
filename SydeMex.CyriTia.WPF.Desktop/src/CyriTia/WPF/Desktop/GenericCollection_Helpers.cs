/*
 * Wraps three kinds of schema metadata (ADO.NET DataTable/DataColumn, LINQ to SQL
 * MetaTable/MetaDataMember and Entity Framework EntityType/EdmProperty) behind one
 * table-and-column shape. A GenericDataTable builds its GenericDataColumn list once in its
 * constructor, and each column keeps the source object plus a back-reference to that table. Every
 * property then checks the runtime type of Source and throws NotSupportedException for any other
 * type. PrimaryKey maps the source's key members back onto the already built Columns by reference
 * equality on Source, so it relies on Columns having been built from the same source object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace SydeMex.CyriTia.WPF.Desktop
{
    public class GenericDataColumn
    {
        #region Source
        /// <summary>
        /// Holds whichever metadata object the constructor received; the public properties read
        /// from it on each access rather than caching values.
        /// </summary>
        internal object Source { get; private set; }
        #endregion

        #region Constructor
        public GenericDataColumn(DataColumn dc, GenericDataTable table)
        {
            Source = dc;
            Table = table;
        }

        public GenericDataColumn(MetaDataMember dc, GenericDataTable table)
        {
            Source = dc;
            Table = table;
        }

        public GenericDataColumn(System.Data.Metadata.Edm.EdmProperty dc, GenericDataTable table)
        {
            Source = dc;
            Table = table;
        }
        #endregion

        #region ColumnName
        public string ColumnName
        {
            get
            {
                // For LINQ to SQL the mapped database column name is used, not the CLR member
                // name.
                if (Source is DataColumn)
                    return ((DataColumn)Source).ColumnName;
                else
                    if (Source is MetaDataMember)
                        return ((MetaDataMember)Source).MappedName;
                    else
                        if (Source is System.Data.Metadata.Edm.EdmProperty)
                            return ((System.Data.Metadata.Edm.EdmProperty)Source).Name;
                        else
                            throw new NotSupportedException();
            } 
        }
        #endregion

        #region Caption
        public string Caption
        {
            get
            {
                if (Source is DataColumn)
                    return ((DataColumn)Source).Caption;
                else
                    if (Source is MetaDataMember)
                        return ((MetaDataMember)Source).MappedName;
                    else
                        if (Source is System.Data.Metadata.Edm.EdmProperty)
                        {
                            var dc = (System.Data.Metadata.Edm.EdmProperty)Source;
                            // Uses the documentation summary only when one exists and is
                            // non-empty; otherwise the caption is the property name, the same as
                            // ColumnName.
                            if ((dc.Documentation != null) && (!string.IsNullOrEmpty(dc.Documentation.Summary)))
                                return dc.Documentation.Summary;
                            else
                                return dc.Name;
                        }
                        else
                            throw new NotSupportedException();
            }
        }
        #endregion

        #region Table
        public GenericDataTable Table { get; private set; }
        #endregion

        #region DataType
        public Type DataType
        {
            get
            {
                if (Source is DataColumn)
                    return ((DataColumn)Source).DataType;
                else
                    if (Source is MetaDataMember)
                    {
                        var resultType = ((MetaDataMember)Source).Type;
                        // Unwraps nullable value types by type name: typeof(int?).Name is
                        // "Nullable`1", so the first generic argument, Int32, is returned, while a
                        // string member is returned unchanged.
                        var isNullable = (resultType.Name.StartsWith("Nullable"));
                        if (isNullable)
                            resultType = resultType.GetGenericArguments()[0];
                        return resultType;
                    }
                    else
                        if (Source is System.Data.Metadata.Edm.EdmProperty)
                        {
                            var dc = (System.Data.Metadata.Edm.EdmProperty)Source;
                            // Precondition: the property's EdmType must be a PrimitiveType,
                            // otherwise this cast throws InvalidCastException.
                            return ((System.Data.Metadata.Edm.PrimitiveType)dc.TypeUsage.EdmType).ClrEquivalentType;
                        }
                        else
                            throw new NotSupportedException();
            }
        }
        #endregion
    }

    public class GenericDataTable
    {
        #region Source
        internal object Source { get; private set; }
        #endregion

        #region construcor

        internal GenericDataTable(DataTable dt)
        {
            Source = dt;
            // Creates one wrapper per DataColumn, in the table's column order, with the list
            // capacity preset to the column count.
            Columns = new List<GenericDataColumn>(dt.Columns.Count);
            foreach (DataColumn dc in dt.Columns)
                Columns.Add(new GenericDataColumn(dc, this));
        }

        internal GenericDataTable(MetaTable dt, List<MetaAssociation> rels)
        {
            Source = dt;
            Columns = new List<GenericDataColumn>();
            foreach (var metaColumn in dt.RowType.DataMembers)
            {
                // Association members do not become columns; those whose own key is the primary
                // key are appended to the caller's rels list, so the caller gathers relationships
                // while building tables and must pass a non-null list whenever an association is
                // present.
                if (metaColumn.IsAssociation)
                {
                    if (metaColumn.Association.ThisKeyIsPrimaryKey)
                        rels.Add(metaColumn.Association);
                }
                else
                    Columns.Add(new GenericDataColumn(metaColumn, this));
            }
        }

        internal GenericDataTable(System.Data.Metadata.Edm.EntityType dt)
        {
            Source = dt;

            // Every entity property becomes a column, in the entity's property order.
            Columns = new List<GenericDataColumn>(dt.Properties.Count);
            foreach (var dc in dt.Properties)
                Columns.Add(new GenericDataColumn(dc, this));
        }
        #endregion

        #region TableName
        public string TableName
        {
            get
            {
                if (Source is DataTable)
                    return ((DataTable)Source).TableName;
                else
                    if (Source is MetaTable)
                        return ((MetaTable)Source).TableName;
                    else
                        if (Source is System.Data.Metadata.Edm.EntityType)
                            return ((System.Data.Metadata.Edm.EntityType)Source).Name;
                        else
                            throw new NotSupportedException();
            }
        }
        #endregion

        #region Columns

        /// <summary>
        /// Assigned only in the constructors, so its order follows the source metadata.
        /// </summary>
        public List<GenericDataColumn> Columns { get; private set; }
        #endregion

        #region PrimaryKey
        public GenericDataColumn[] PrimaryKey
        {
            get
            {
                if (Source is DataTable)
                {
                    var dt = (DataTable)Source;
                    // Each DataTable key column is matched to the wrapper holding that same
                    // DataColumn object; First throws if no wrapper matches.
                    return dt.PrimaryKey.Select(item => Columns.First(ii => ii.Source == item)).ToArray();
                }
                else
                    if (Source is MetaTable)
                    {
                        var dt = (MetaTable)Source;
                        // Key columns come back in DataMembers order, filtered on IsPrimaryKey,
                        // and are matched to wrappers by reference.
                        return dt.RowType.DataMembers.Where(item => (item.IsPrimaryKey)).Select(item => Columns.First(ii => ii.Source == item)).ToArray();
                    }
                    else
                        if (Source is System.Data.Metadata.Edm.EntityType)
                        {
                            var dt = (System.Data.Metadata.Edm.EntityType)Source;
                            // KeyMembers are matched by reference against the EdmProperty objects
                            // that were wrapped in the constructor.
                            return dt.KeyMembers.Select(item => Columns.First(ii => ii.Source == item)).ToArray();
                        }
                        else
                            throw new NotSupportedException();
            }
        }
        #endregion
    }
}
