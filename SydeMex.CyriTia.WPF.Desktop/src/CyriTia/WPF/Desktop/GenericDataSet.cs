/*
 * Wraps an ADO.NET DataSet, a LINQ to SQL DataContext, an Entity Framework ObjectContext, or a
 * type name string resolved and instantiated by reflection, into uniform GenericDataTable and
 * GenericDataRelation collections for a TOLAPCube. SetSource resolves the source and then calls
 * InitGenericDataSet, which builds Tables and Relations from that source's schema metadata. For a
 * DataSet created from a type name outside design mode, _InitTableAdapters hands each used table's
 * reader or command to the cube, or fills the table through a table adapter. FinalizeAfterRead
 * later empties the tables that adapters filled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.Entity;

using SydeMex;
using System.Data.Objects;
using System.Data.Metadata.Edm;
using System.Reflection;
using System.Linq;
using System.Windows;

namespace SydeMex.CyriTia.WPF.Desktop
{
  public class GenericDataSet
  {
    internal object DataSource;

    /// <summary>
    /// Set only when the source arrived as a type name, so that InitGenericDataSet loads data into
    /// a freshly created DataSet instead of using a caller-supplied one.
    /// </summary>
    private bool needFill;
    /// <summary>
    /// Holds the tables whose rows were loaded in memory by an adapter method. It stays null until
    /// _InitTableAdapters gets past its design-mode check.
    /// </summary>
    internal List<DataTable> fFilledTablesList;

    /// <summary>
    /// Tries three passes and returns null if none matches. First Type.GetType, then each loaded
    /// assembly's GetType by full name, then a scan of every type comparing its exact
    /// AssemblyQualifiedName.
    /// </summary>
    private Type LookingForType(string name)
    {
      Type result = Type.GetType(name);
      if (result != null)
        return result;
      var ass = AppDomain.CurrentDomain.GetAssemblies();
      foreach (var asb in ass)
      {
        result = asb.GetType(name);
        if (result != null)
          return result;
      }
      // The last pass walks the assembly array from its end back to its start.
      for (int i = ass.Length - 1; i >= 0; i--)
      {
        result = ass[i].GetTypes().FirstOrDefault(item => item.AssemblyQualifiedName == name);
        if (result != null)
          return result;
      }
      return null;
    }

    #region Properties
    public Object Source { get; private set; }

    public DataTable Schema { get; set; }

    public object Data { get; set; }


    public TOLAPCube Cube { get; private set; }

    #endregion Properties

    /// <summary>
    /// A string containing '[' returns before any field changes, so Cube, Source and the tables
    /// keep their previous values.
    /// </summary>
    internal void SetSource(object src, TOLAPCube cube)
    {
      if ((src is string) && ((string)src).Contains("[")) // это data source
        return;
      Cube = cube;
      Source = src;
      needFill = false;
      if (src is string)
      {
        Type type = LookingForType(src as string);
        if (type == null)
          throw new Exception("Cannot resolve the following type name: " + (string)src);
        // Only direct subclasses of DataContext take the one-string constructor. A deeper subclass
        // falls through to the parameterless constructor.
        if (type.BaseType == typeof(System.Data.Linq.DataContext))
          DataSource = Activator.CreateInstance(type, ""); // не понятно зачем, но другого конструктора не завелось
        else
          DataSource = Activator.CreateInstance(type);
        // In design mode the cube receives the DataSet type. needFill is still set, but
        // _InitTableAdapters returns at once in design mode, so no data is loaded.
        if ((DataSource is System.Data.DataSet) && cube.IsDesignMode())
        { // данные грузить в дизайн моде не будем.
          cube.ApplyDataSet(type);
        }
        needFill = true;
      }
      else
        DataSource = src;
      InitGenericDataSet();
    }

    /// <summary>
    /// Each call replaces Tables and Relations with new collections built from DataSource.
    /// </summary>
    internal void InitGenericDataSet()
    {
      if (DataSource == null)
      {
        // Without a source, a Schema table yields one table and no relations. If Schema is null
        // too, the old collections stay.
        if (Schema != null)
        {
          Relations = new List<GenericDataRelation>();
          Tables = new GenericDataTableCollection();
          Tables.Add(new GenericDataTable(Schema));
        }
        return;
      }
      if (DataSource is DataSet)
      {
        System.Data.DataSet ds = (System.Data.DataSet)DataSource;
        if (needFill)
          _InitTableAdapters();
        Tables = new GenericDataTableCollection();
        foreach (DataTable table in ds.Tables)
          Tables.Add(new GenericDataTable(table));
        Relations = new List<GenericDataRelation>(ds.Relations.Count);
        foreach (System.Data.DataRelation relation in ds.Relations)
          Relations.Add(new GenericDataRelation(relation, this));
      }
      else
        if (DataSource is System.Data.Linq.DataContext)
        {
          System.Data.Linq.DataContext ent = (System.Data.Linq.DataContext)DataSource;
          Tables = new GenericDataTableCollection();
          List<MetaAssociation> associations = new List<MetaAssociation>();
          // Each GenericDataTable appends its associations to the shared list, which is then used
          // to build the relations.
          foreach (MetaTable table in ent.Mapping.GetTables())
            Tables.Add(new GenericDataTable(table, associations));
          Relations = new List<GenericDataRelation>();
          // Associations whose two members belong to the same type, such as self-references, are
          // not turned into relations.
          foreach (var assoc in associations.Where(item => item.ThisMember.DeclaringType != item.OtherMember.DeclaringType))
            Relations.Add(new GenericDataRelation(assoc, this));
        }
        else
          if (DataSource is ObjectContext)
          {
            ObjectContext ent = (ObjectContext)DataSource;
            EntityContainer container = ent.MetadataWorkspace.GetItems<EntityContainer>(DataSpace.CSpace).First();
            Tables = new GenericDataTableCollection();
            foreach (EntityType item in ent.MetadataWorkspace.GetItems<EntityType>(DataSpace.CSpace))
              Tables.Add(new GenericDataTable(item));
            Relations = new List<GenericDataRelation>();
            foreach (var item in ent.MetadataWorkspace.GetItems<AssociationType>(DataSpace.CSpace).Where(item => IsTrueRelation(item)))
              Relations.Add(new GenericDataRelation(item, this));
          }
          else
          {
            // In design mode an unsupported source is ignored and the previous collections stay in
            // place.
            if (!Cube.IsDesignMode())
              throw new NotImplementedException("Cannot use the " + DataSource.GetType().ToString() + " instance as a data source.");
          }
    }

    /// <summary>
    /// Accepts an association only if it has a referential constraint, is not many-to-many on both
    /// ends, and joins two differently named entity types. For example, Order to Customer with a
    /// foreign key passes, while Employee to Employee fails.
    /// </summary>
    private bool IsTrueRelation(AssociationType rel)
    {
      if (rel.ReferentialConstraints.Count < 1)
        return false;
      if ((rel.AssociationEndMembers[0].RelationshipMultiplicity == RelationshipMultiplicity.Many) && (rel.AssociationEndMembers[1].RelationshipMultiplicity == RelationshipMultiplicity.Many))
        return false;
      if (rel.AssociationEndMembers[0].TypeUsage.EdmType.Name == rel.AssociationEndMembers[1].TypeUsage.EdmType.Name)
        return false;
      return true;
    }

    /// <summary>
    /// Only tables named by the cube's GetUsedTableNames are handled. The typed table's own
    /// DataReader property is tried first, then its DbCommand; either is handed to the cube and
    /// recorded in presetTables.
    /// </summary>
    private void _InitTableAdapters()
    {
      DataSet ds = (System.Data.DataSet)DataSource;

      if (Cube.IsDesignMode()) // данные грузить в дизайн моде не будем.
        return;

      List<string> presetTables = new List<string>();

      string[] utn = Cube.fDataSet.GetUsedTableNames();
      foreach (DataTable table in ds.Tables)
      {
        if (utn.Contains(table.TableName))
        {
          Type tableType = table.GetType();
          PropertyInfo propdesc = tableType.GetProperty("DataReader");
          if (propdesc != null)
          {
            object tmpObj = tableType.InvokeMember("DataReader", BindingFlags.GetProperty, null, table, new object[] { });
            IDataReader dataReader = tmpObj as IDataReader;
            if (dataReader != null)
            {
              Cube.AddDataTable(table, dataReader);
              presetTables.Add(table.TableName);
              continue;
            }
          }
          propdesc = tableType.GetProperty("DbCommand");
          if (propdesc != null)
          {
            object tmpObj = tableType.InvokeMember("DbCommand", BindingFlags.GetProperty, null, table, new object[] { });
            IDbCommand dbCommand = tmpObj as IDbCommand;
            if (dbCommand != null)
            {
              Cube.AddDataTable(table, dbCommand);
              presetTables.Add(table.TableName);
            }
          }
        }
      }

      fFilledTablesList = new List<DataTable>();
      // The remaining used tables go through their configured adapters. DataReader and DbCommand
      // properties on the adapter are tried in the same order before falling back to the fill
      // method.
      foreach (var descr in Cube.TableAdapters)
      {
        if (utn.Contains(descr.TableName) && !presetTables.Contains(descr.TableName))
        {
          Type taType = LookingForType(descr.AdapterType);
          // An adapter type that cannot be resolved is skipped, leaving its table empty.
          if (taType == null)
            continue;
          object ta = System.Activator.CreateInstance(taType);
          PropertyInfo propdesc = taType.GetProperty("DataReader");
          if (propdesc != null)
          {
            object tmpObj = taType.InvokeMember("DataReader", BindingFlags.GetProperty, null, ta, new object[] { });
            IDataReader dataReader = tmpObj as IDataReader;
            if (dataReader != null)
            {
              Cube.AddDataTable(ds.Tables[descr.TableName], dataReader);
              continue;
            }
          }
          propdesc = taType.GetProperty("DbCommand");
          if (propdesc != null)
          {
            object tmpObj = taType.InvokeMember("DbCommand", BindingFlags.GetProperty, null, ta, new object[] { });
            IDbCommand dbCommand = tmpObj as IDbCommand;
            if (dbCommand != null)
            {
              Cube.AddDataTable(ds.Tables[descr.TableName], dbCommand);
              continue;
            }
          }

          // The method named by descr.MethodName receives the table as its only argument. Only
          // tables loaded this way are recorded for clearing.
          taType.InvokeMember(descr.MethodName, BindingFlags.InvokeMethod, null, ta, new object[] { ds.Tables[descr.TableName] });
          fFilledTablesList.Add(ds.Tables[descr.TableName]);
        }
      }
    }

    /// <summary>
    /// Clears the rows of adapter-filled tables only, since reader- or command-backed tables were
    /// never filled here. Resetting the list to null makes a repeated call do nothing.
    /// </summary>
    private void _FinalizeTableAdapters()
    {
      if (fFilledTablesList == null)
      {
        return;
      }
      foreach (var fTable in fFilledTablesList)
      {
        fTable.Clear();
      }
      fFilledTablesList = null;
    }

    #region public (other)

    // автономные
    public GenericDataTableCollection Tables { get; private set; }

    public List<GenericDataRelation> Relations { get; private set; }

    #endregion public (other)

    /// <summary>
    /// Applies only to DataSet sources. Other sources have nothing to clear.
    /// </summary>
    internal void FinalizeAfterRead()
    {
      if (DataSource is DataSet)
        _FinalizeTableAdapters();
    }
  }

}
