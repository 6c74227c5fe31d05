/*
 * Edits the cube model of a TCubeEditor (its measures, dimensions and hierarchies) and keeps the
 * editor's table and radar-list controls in step with it. Each operation reads the column, list
 * item, table, dimension or hierarchy it needs from a TManagerArgs and changes the cube
 * collections. It then calls Cube.MapChanged and raises OnAfterManaring through AfterManaring,
 * except RemoveFullFromDimention, which does neither. Some operations prompt through InputBox or
 * MessageBox and return null or false, or change nothing, when the user declines. Date-time
 * support uses a user-defined derived-attributes parent hierarchy whose ChildrenList holds one
 * calculated-by-rows attribute hierarchy per BI member type; AddHierTIMEToOLDDim,
 * AddHierDateTimeAGAIN, GetDateTimeHierarchyFor and RemoveHierarchy build and maintain that link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WinForms.Common;
using SydeMex.CyriTia.WPF.Desktop;
using System.Data;

namespace SydeMex.WinForms.Desktop
{
#region manager
  /// <summary>
  /// Holds no state of its own besides the editor reference; every change is made to the editor's
  /// Cube and CubeTables.
  /// </summary>
  internal class TCubeManager
  {
    #region fields
    /// <summary>
    /// Assigned once in the constructor; every operation reads the cube and the table controls
    /// through it.
    /// </summary>
    TCubeEditor _CubeEditor;
    #endregion

    public TCubeEditor CubeEditor { get { return _CubeEditor; } }
    #region constructors and destructors



    public TCubeManager(TCubeEditor ACubeEditor)
    {
      _CubeEditor = ACubeEditor;
    }
    #endregion

    #region methods
    #region events bussines

    /// <summary>
    /// Raised once at the end of each editing operation so listeners can refresh after the cube has
    /// been changed.
    /// </summary>
    public event TEventAfterManagering OnAfterManaring;


    /// <summary>
    /// Ignores its sender argument and always passes this manager as the sender with the given
    /// args; it does nothing when there are no subscribers.
    /// </summary>
    internal void AfterManaring(object sender, TEventAfterManageringArgs e)
    {
      if (OnAfterManaring != null)
        OnAfterManaring(this, e);
    }
    #endregion

    #region calcMeasureImplements


    #endregion

    /// <summary>
    /// Builds the measure from the list item's DataColumn if it has one, otherwise from its
    /// existing Measure, otherwise only SourceField comes from e.Text. The name is made unique, the
    /// measure is added, and the table may become the fact table.
    /// </summary>
    internal TCubeMeasure AddMeasure(object sender, TManagerArgs e)
    {
      TCubeMeasure newMeasure = new TCubeMeasure();
      // Table updates are batched only when there is no fact table yet, because this call may
      // assign one below; BeginUpdate and EndUpdate are paired on the same flag.
      bool doBatchTables = _CubeEditor.CubeTables.FactTable == null;
      if (doBatchTables)
        _CubeEditor.CubeTables.BeginUpdate();

      newMeasure.Init(_CubeEditor.Cube);
      newMeasure.SourceField = e.Text;
      if (e.RadarListItem.DataColumn != null)
      {
        newMeasure.FDataTable = (e.RadarListItem.DataColumn.Table.TableName);
        newMeasure.FDisplayName = (e.RadarListItem.DataColumn.ColumnName);
        newMeasure.SourceField = (e.RadarListItem.DataColumn.ColumnName);
      }
      else if (e.RadarListItem.Measure != null)
      {
        newMeasure.FDataTable = (e.RadarListItem.Measure.DataTable);
        newMeasure.FDisplayName = (e.RadarListItem.Measure.DisplayName);
        newMeasure.SourceField = (e.RadarListItem.Measure.SourceField);
      }
      List<string> list = new List<string>();
      foreach (TCubeMeasure m in _CubeEditor.Cube.Measures)
      {
        list.Add(m.DisplayName);
      }
      int index = 0;
      // Suffixes accumulate on the current name, not the base: with "Sales" and "Sales1" present,
      // "Sales" becomes "Sales1", then "Sales12", which is free.
      while (list.Contains(newMeasure.FDisplayName)) //делаем имя меры уникальным
      {
        newMeasure.FDisplayName = newMeasure.FDisplayName + (++index).ToString();
      }
      _CubeEditor.Cube.Measures.Add(newMeasure);
      _CubeEditor.Cube.MapChanged();
      // The first measure added turns e.CubeTable into the fact table; once a fact table exists
      // this is skipped.
      if (_CubeEditor.CubeTables.FactTable == null && e.CubeTable != null)
        e.CubeTable.ItsFactTable = true;
      if (doBatchTables)
        _CubeEditor.CubeTables.EndUpdate();

      AfterManaring(this, new TEventAfterManageringArgs());
      return newMeasure;
    }

    /// <summary>
    /// Returns false when a list item that showed the removed measure was rebound to another
    /// measure with the same source, true otherwise. Only when true is e.RadarListItem removed from
    /// its table.
    /// </summary>
    internal bool RemoveMeasure(object sender, TManagerArgs e)
    {
      bool result = true;
      _CubeEditor.Cube.Measures.Remove(e.CubeMeasure);
      // After a list item is removed, CubeTable is set to null so the outer loop stops at that
      // table. After a rebind the inner break leaves CubeTable set, so the search goes on in later
      // tables.
      foreach (Control ctl in _CubeEditor.CubeTables.Controls)
      {
        TCubeTable CubeTable = ctl as TCubeTable;
        foreach (Control control in CubeTable.RadarList.Controls)
        {
          TRadarListItem listItem = control as TRadarListItem;
          if (ReferenceEquals(listItem.Measure, e.CubeMeasure))
          {
            bool existSameMeasureName = false;
            // The replacement must have a SourceField equal to the item's column caption; items
            // with no DataColumn never rebind.
            foreach (TCubeMeasure measure in _CubeEditor.Cube.Measures)
              if (listItem.DataColumn != null && measure.SourceField == listItem.DataColumn.Caption)
              {
                existSameMeasureName = true;
                listItem.Measure = measure;
                break;
              }
            result = !existSameMeasureName;
            if (existSameMeasureName)
              break;
            listItem.RemoveSelf();
            listItem.Tag = true;
            CubeTable.WasChanged = true;
            CubeTable = null;
            break;
          }
        }
        if (CubeTable == null)
          break;
      }
      if (e.RadarListItem != null)
      {
        if (result)
        {
          e.RadarListItem.Tag = true;
          e.RadarListItem.CubeTable.WasChanged = true;
          e.RadarListItem.RemoveSelf();
        }
      }
      _CubeEditor.Cube.MapChanged();
      AfterManaring(this, new TEventAfterManageringArgs());

      // Offered only when the table has no measures left and the editor shows more than one table;
      // OK clears the fact-table flag.
      if (e.CubeTable != null && !e.CubeTable.PresentAnyMeasure() && _CubeEditor.CubeTables.Count != 1)
        if (System.Windows.Forms.MessageBox.Show("Do you want to unassign the fact table?", "Cube Editor", MessageBoxButtons.OKCancel) == DialogResult.OK)
          e.CubeTable.ItsFactTable = false;
      return result;
    }

    /// <summary>
    /// Items are chosen by type alone: calculated hierarchies, calculated measures and date-time
    /// emulators. The break removes at most one such item per table, which also keeps the index
    /// loop from running past the removed item.
    /// </summary>
    internal void RemoveDimention(object sender, TManagerArgs e)
    {
      foreach (Control ctrl in _CubeEditor.CubeTables.Controls)
      {
        TCubeTable CubeTable = ctrl as TCubeTable;
        for (int i = 0; i < CubeTable.RadarList.ItemsCount; i++)
        {
          TRadarListItem listitm = CubeTable.RadarList.Item(i);
          if(listitm.ItemsType == TItemsType.itCalcHierarchy || listitm.ItemsType == TItemsType.itCalcMeasure || listitm.DateTimeEmulator)
          {
            listitm.RemoveSelf();
            CubeTable.WasChanged = true;
            break;
          }
        }
      }
      _CubeEditor.Cube.Dimensions.Remove(e.CubeDimension);
      _CubeEditor.Cube.MapChanged();
      // The removed dimension travels in the event args so listeners can tell which one went away.
      AfterManaring(this, new TEventAfterManageringArgs(e.CubeDimension));
    }

    /// <summary>
    /// Proposes the dimension name plus the count of hierarchies whose names start with it. For
    /// example, with a dimension "Date" that has "Date" and "Date1", the count is 2 and "Date2" is
    /// proposed. Returns null on cancel, or when the chosen name equals one of those
    /// prefix-matching names.
    /// </summary>
    internal TCubeHierarchy NewUDHierarchy(object sender, TManagerArgs e)
    {
      string newHName = e.CubeDimension.DisplayName;
      int indexNonUniq = 0;
      List<string> uniqNames = new List<string>();
      foreach (TCubeHierarchy h in e.CubeDimension.Hierarchies)
        if (h.DisplayName.IndexOf(newHName) == 0)
        {
          indexNonUniq++;
          uniqNames.Add(h.DisplayName);
        }

      if (indexNonUniq != 0)
        newHName += indexNonUniq.ToString();
      bool dialogResult = InputBox.Query(RadarUtils.GetResStr("d_edNewUDHierarchy"),
                      RadarUtils.GetResStr("d_edNewHierarchyName"), ref newHName);
      if (!dialogResult || uniqNames.Contains(newHName))
        return null;
      TCubeHierarchy newHier = new TCubeHierarchy();
      newHier.Init(e.CubeDimension);
      newHier.DisplayName = newHName;
      newHier.Origin = THierarchyOrigin.hoUDderivedAttributes;
      e.CubeDimension.Hierarchies.Add(newHier);
      SetPropertyFor(newHier, e.DataColumn);
      _CubeEditor.Cube.MapChanged();
      AfterManaring(this, new TEventAfterManageringArgs());
      return newHier;
    }

    internal void MoveHierToUserDefined(object sender, TManagerArgs e)
    {
      e.CubeHierarchy.ChildrenList.Add(e.CubeHierarchy);
      _CubeEditor.Cube.MapChanged();
      AfterManaring(this, new TEventAfterManageringArgs());
    }

    /// <summary>
    /// Adds a hierarchy for the column to an existing dimension, naming it by the caption, or by
    /// the column name when the caption is null. It also switches the list item between
    /// parent-child and attribute type to match the new hierarchy's origin.
    /// </summary>
    internal TCubeHierarchy AddHierToOLDDim(object sender, TManagerArgs e)
    {
      TCubeHierarchy newHier = new TCubeHierarchy();
      newHier.Init(e.CubeDimension);
      newHier.FDataTable = (e.DataColumn.Table.TableName);
      newHier.FDisplayName = (e.DataColumn.Caption ?? e.DataColumn.ColumnName);
      newHier.FDisplayField = (e.DataColumn.ColumnName);
      // The ID field is the same column as the display field.
      newHier.FIDField = newHier.FDisplayField;
      if (e.RadarListItem.IsParentChild())
      {
        newHier.Origin = THierarchyOrigin.hoHierarchy;
        e.RadarListItem.ItemsType = TItemsType.itHierParendChild;
      }
      else
      {
        newHier.Origin = THierarchyOrigin.hoAttr_param;
        e.RadarListItem.ItemsType = TItemsType.itHierAttribute;
      }
      // Binds the list item to the new hierarchy so later removal can find it by reference.
      e.RadarListItem.Hierarchy = newHier;
      e.CubeDimension.Hierarchies.Add(newHier);
      SetPropertyFor(newHier, e.DataColumn);
      _CubeEditor.Cube.MapChanged();
      AfterManaring(this, new TEventAfterManageringArgs());
      return newHier;
    }

    /// <summary>
    /// Returns true as soon as one hierarchy has a BI member type; an empty dimension gives false.
    /// </summary>
    internal bool AlreadyPresentDateTime(TCubeDimension ADim)
    {
      foreach (TCubeHierarchy h in ADim.Hierarchies)
      {
        if (h.BIMembersType != THierDataBIMembersType.bim_none)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Reuses a childless derived-attributes hierarchy named after the column caption as the
    /// parent, or creates one. It then adds one calculated-by-rows attribute child per entry of
    /// e.BITypeSet. It returns the last child, or the parent itself when the set is empty, and
    /// binds the list item to that same hierarchy.
    /// </summary>
    internal TCubeHierarchy AddHierTIMEToOLDDim(object sender, TManagerArgs e)
    {
      TCubeHierarchy newHier = null;

      foreach (TCubeHierarchy h in e.CubeDimension.Hierarchies)
      {
        if (h.DisplayName == e.DataColumn_Caption && h.Origin == THierarchyOrigin.hoUDderivedAttributes && h.ChildrenList.Count == 0)
        {
          newHier = h;
          break;
        }

      }
      if (newHier == null)
      {
        newHier = new TCubeHierarchy();
        e.CubeDimension.Hierarchies.Add(newHier);
        SetPropertyFor(newHier, e.DataColumn);
        newHier.Init(e.CubeDimension);
        newHier.FDisplayName = (e.DataColumn_Caption);
        newHier.Origin = THierarchyOrigin.hoUDderivedAttributes;
      }
      TCubeHierarchy t = newHier;
      // The list item gets a generated table-unique name before the loop, so emulator children can
      // use it as their display field.
      e.RadarListItem.Text = GetNewFieldName(e.CubeTable);
      foreach (THierUDdata item in e.BITypeSet)
      {
        t = new TCubeHierarchy();

        // memData supplies both the BI member type and the default display name of each child.
        TMemberData memData = TDefMembers.FindByBIMember(item.BIMembersType);
        t.Init(e.CubeDimension);
        t.Origin = THierarchyOrigin.hoAttr_param;
        t.BIMembersType = memData.BIMembersType;
        t.FormatString = item.FormatString;
        t.CalculatedByRows = true;
        if (e.RadarListItem.DateTimeEmulator)
          t.FDisplayField = e.RadarListItem.Text;
        else
          t.FDisplayField = e.DataColumn_Caption;
        t.FIDField = t.FDisplayField;
        t.FDisplayName = memData.Text;
        t.FDataTable = e.DataColumn_Table_TableName;

        e.CubeDimension.Hierarchies.Add(t);
        // Each child goes into the dimension's flat list and also into the parent's ChildrenList.
        newHier.ChildrenList.Add(t);
        SetPropertyFor(t, e.DataColumn);
      }
      e.RadarListItem.Hierarchy = t;
      _CubeEditor.Cube.MapChanged();
      AfterManaring(this, new TEventAfterManageringArgs());
      return t;
    }

    /// <summary>
    /// Reconciles a column's existing date-time attribute hierarchies with a new e.BITypeSet.
    /// Hierarchies whose BI type left the set are detached from parents and removed from the
    /// dimension. Those still in the set are reused, and types new to the set get fresh hierarchies
    /// attached to the date-time parent.
    /// </summary>
    internal TCubeHierarchy AddHierDateTimeAGAIN(object sender, TManagerArgs e)
    {
      TCubeHierarchy result = e.RadarListItem.Hierarchy;
      List<TCubeHierarchy> delHierarchy = new List<TCubeHierarchy>();
      List<TCubeHierarchy> TimeMembers = new List<TCubeHierarchy>();
      foreach (TCubeHierarchy h in e.CubeDimension.Hierarchies)
      {
        foreach (TCubeHierarchy hChild in h.ChildrenList)
        {
          // A date-time child matches on the same table, a display field (through GetDisplayField)
          // equal to the column caption, attribute origin, and calculation by rows.
          if (hChild.FDataTable == e.DataColumn_Table_TableName && GetDisplayField(hChild, e) == e.DataColumn_Caption &&
                                                                                         hChild.Origin == THierarchyOrigin.hoAttr_param &&
                                                                                         hChild.CalculatedByRows)
            TimeMembers.Add(hChild);
        }

        // TimeMembers is not cleared between parents, so it grows over the whole loop; each parent
        // drops those whose BI type is absent from the new set.
        foreach (TCubeHierarchy d in TimeMembers)
        {
          THierUDdata fi = e.BITypeSet.FindBy(d.BIMembersType);
          if (fi == null)
            h.ChildrenList.Remove(d);
        }
      }

      foreach (TCubeHierarchy h in e.CubeDimension.Hierarchies)
      {
        // Both branches below apply the same match, so isFromDataColumn does not change which
        // hierarchies are collected.
        bool isFromDataColumn = (e.DataColumn == null && e.RadarListItem.ItemsType == TItemsType.itUDDateTime && e.RadarListItem.DateTimeEmulator); // если переносим полностью весь DataColumn
        if (e.DataColumn != null || isFromDataColumn)
        {
          if (h.FDataTable == e.DataColumn_Table_TableName && GetDisplayField(h, e) == e.DataColumn_Caption && 
                                                                                   h.Origin == THierarchyOrigin.hoAttr_param && 
                                                                                   h.CalculatedByRows)
            delHierarchy.Add(h);
        }
        else
        {
          if (h.FDataTable == e.DataColumn_Table_TableName && GetDisplayField(h, e) == e.DataColumn_Caption && 
                                                              h.Origin == THierarchyOrigin.hoAttr_param && 
                                                              h.CalculatedByRows)
            delHierarchy.Add(h);
        }
      }
      // Hierarchies whose BI type is still wanted stay in the dimension and are reused by the loop
      // below.
      foreach (TCubeHierarchy d in delHierarchy)
      {
        THierUDdata fi = e.BITypeSet.FindBy(d.BIMembersType);
        if (fi == null)
          e.CubeDimension.Hierarchies.Remove(d);
      }

      e.RadarListItem.Text = GetNewFieldName(e.CubeTable);
      foreach (THierUDdata item in e.BITypeSet)
      {
        TCubeHierarchy newHier = null;

        // Removed hierarchies have types outside the set, so only kept ones can match an item's BI
        // type here.
        foreach (TCubeHierarchy hTm in delHierarchy)
        {
          if (hTm.BIMembersType == item.BIMembersType)
          {
            newHier = hTm;
            break;
          }
        }
        if (newHier == null)
        {
          newHier = new TCubeHierarchy();

          TMemberData memData = TDefMembers.FindByBIMember(item.BIMembersType);
          newHier.Init(e.CubeDimension);
          newHier.Origin = THierarchyOrigin.hoAttr_param;
          newHier.BIMembersType = memData.BIMembersType;
          if (e.RadarListItem.DateTimeEmulator)
            newHier.FDisplayField = e.RadarListItem.Text;
          else
            newHier.FDisplayField = e.DataColumn_Caption;
          newHier.FIDField = newHier.FDisplayField;
          newHier.FormatString = item.FormatString;
          newHier.CalculatedByRows = true;
          newHier.FDisplayName = memData.Text;
          newHier.FDataTable = e.DataColumn_Table_TableName;
        }

        // Reused hierarchies are still in the dimension, so only newly created ones are added and
        // linked to their date-time parent.
        if (!e.CubeDimension.Hierarchies.Contains(newHier))
        {
          e.CubeDimension.Hierarchies.Add(newHier);
          TCubeHierarchy t = GetDateTimeHierarchyFor(newHier);
          if( t != null && t != newHier && !t.ChildrenList.Contains(newHier))
            t.ChildrenList.Add(newHier);
        }

        SetPropertyFor(newHier, e.DataColumn);
        // The result ends as the last hierarchy processed; with an empty set it stays the list
        // item's previous hierarchy.
        result = newHier;
      }

      _CubeEditor.Cube.MapChanged();
      AfterManaring(this, new TEventAfterManageringArgs());
      return result;
    }

    /// <summary>
    /// Returns the given hierarchy when it is itself a derived-attributes time hierarchy. Otherwise
    /// it searches the same dimension first for a derived-attributes parent of time or unknown type
    /// on the same table and display field, then for such a parent having a BI child on that table
    /// and field. Null input or no match gives null.
    /// </summary>
    internal static TCubeHierarchy GetDateTimeHierarchyFor(TCubeHierarchy cubeHierarchy)
    {
      if (cubeHierarchy != null)
      {
        TCubeHierarchy result = null;
        if (cubeHierarchy.Origin != THierarchyOrigin.hoUDderivedAttributes || cubeHierarchy.TypeOfMembers != THierarchyDataType.dtTime)
        {
          TCubeDimension dim = cubeHierarchy.Dimension;
          foreach (TCubeHierarchy h in dim.Hierarchies)
          {
            if (h.Origin == THierarchyOrigin.hoUDderivedAttributes)
              if (h.TypeOfMembers == THierarchyDataType.dtTime || h.TypeOfMembers == THierarchyDataType.dtUnknown)
                if (String.Equals(h.DataTable, cubeHierarchy.DataTable) && String.Equals(h.DisplayField, cubeHierarchy.DisplayField))
                {
                  result = h;
                  break;
                }
          }

          if (result == null)
          {
            foreach (TCubeHierarchy h in dim.Hierarchies)
            {
              if (h.Origin == THierarchyOrigin.hoUDderivedAttributes)
                if (h.TypeOfMembers == THierarchyDataType.dtTime || h.TypeOfMembers == THierarchyDataType.dtUnknown)
                  foreach (TCubeHierarchy hch in h.ChildrenList)
                  {
                    if (hch.Origin == THierarchyOrigin.hoAttr_param && hch.BIMembersType != THierDataBIMembersType.bim_none && 
                                                                    String.Equals(hch.DataTable, cubeHierarchy.DataTable) &&
                                                                    String.Equals(hch.DisplayField, cubeHierarchy.DisplayField))
                    {
                      result = h;
                      break;
                    }
                  }
              if (result != null)
                break;
            }
          }
        }
        else
          result = cubeHierarchy;
        if (result != null)
          return result;
      }
      return null;
    }

    /// <summary>
    /// Prefers the hierarchy's own display field. It falls back to the column caption only for a UD
    /// date-time item that has no DataColumn; otherwise the result is null.
    /// </summary>
    private string GetDisplayField(TCubeHierarchy h, TManagerArgs e)
    {
      bool isItemDateTime = (e.DataColumn == null && e.RadarListItem.ItemsType == TItemsType.itUDDateTime);
      if (h.FDisplayField != null)
        return h.FDisplayField;
      if(isItemDateTime)
        return e.DataColumn_Caption;
      return null;
    }

    /// <summary>
    /// Creates the dimension with the given name and no prompt.
    /// </summary>
    internal TCubeDimension AddNewDim(object sender, string NameDim)
    {

      TCubeDimension Dim = null;

      Dim = _CubeEditor.Cube.AddDimension(NameDim);
      _CubeEditor.Cube.MapChanged();
      AfterManaring(this, new TEventAfterManageringArgs());

      return Dim;

    }

    /// <summary>
    /// e.Text is the initial text of the prompt; returns null when the prompt is cancelled.
    /// </summary>
    internal TCubeDimension AddNewDimQuery(object sender, TManagerArgs e)
    {
      TCubeDimension Dim = null;

      string newDimName = e.Text;

      bool dialogResult = InputBox.Query(RadarUtils.GetResStr("d_edNewDimension"),
                      RadarUtils.GetResStr("d_edNewDimensionName"), ref newDimName);
      if (dialogResult)
        Dim = AddNewDim(sender, newDimName);

      return Dim;

    }

    /// <summary>
    /// The new hierarchy gets no table or field; only its member type is taken from e.DataColumn.
    /// </summary>
    internal TCubeHierarchy AddHierToNewDimSimple(object sender, TManagerArgs e)
    {
      TCubeHierarchy newHier = null;

      TCubeDimension Dim = AddNewDimQuery(sender, new TManagerArgs(RadarUtils.GetResStr("d_edNewDimension")));
      if (Dim != null)
      {
        newHier = new TCubeHierarchy();
        newHier.Init(Dim);

        newHier.Origin = THierarchyOrigin.hoAttr_param;
        Dim.Hierarchies.Add(newHier);
        SetPropertyFor(newHier, e.DataColumn);
        _CubeEditor.Cube.MapChanged();
        AfterManaring(this, new TEventAfterManageringArgs());
      }
      return newHier;
    }

    /// <summary>
    /// Later checks overwrite earlier ones, so a type that passed several tests ends as string over
    /// numeric over time; one that passes none stays dtUnknown. A null column leaves TypeOfMembers
    /// unchanged.
    /// </summary>
    private void SetPropertyFor(TCubeHierarchy AHierarchy, GenericDataColumn dataColumn)
    {
      if (dataColumn == null)
        return;
      AHierarchy.TypeOfMembers = THierarchyDataType.dtUnknown;
      if (Info.IsDateTime(dataColumn.DataType))
        AHierarchy.TypeOfMembers = THierarchyDataType.dtTime;
      if (Info.IsNumeric(dataColumn.DataType))
        AHierarchy.TypeOfMembers = THierarchyDataType.dtNumeric;
      if (Info.IsString(dataColumn.DataType))
        AHierarchy.TypeOfMembers = THierarchyDataType.dtString;
    }

    /// <summary>
    /// Like AddHierToOLDDim but in a freshly prompted dimension, and the display name is the column
    /// name rather than its caption. On cancel nothing changes, not even the list item type.
    /// </summary>
    internal TCubeHierarchy AddHierToNewDim(object sender, TManagerArgs e)
    {

      TCubeHierarchy newHier = null;

      TCubeDimension Dim = AddNewDimQuery(sender, new TManagerArgs(RadarUtils.GetResStr("d_edNewDimension")));
      if (Dim != null)
      {
        newHier = new TCubeHierarchy();
        newHier.Init(Dim);
        if (e.RadarListItem.IsParentChild())
        {
          newHier.Origin = THierarchyOrigin.hoHierarchy;
          e.RadarListItem.ItemsType = TItemsType.itHierParendChild;
        }
        else
        {
          newHier.Origin = THierarchyOrigin.hoAttr_param;
          e.RadarListItem.ItemsType = TItemsType.itHierAttribute;
        }
        newHier.FDataTable = (e.DataColumn.Table.TableName);
        newHier.FDisplayName = (e.DataColumn.ColumnName);
        newHier.FDisplayField = (e.DataColumn.ColumnName);
        newHier.FIDField = newHier.FDisplayField;

        Dim.Hierarchies.Add(newHier);
        SetPropertyFor(newHier, e.DataColumn);
        _CubeEditor.Cube.MapChanged();
        AfterManaring(this, new TEventAfterManageringArgs());
      }
      return newHier;

    }

    /// <summary>
    /// Removes a hierarchy and detaches it from parent or child links. For a UD date-time list item
    /// it looks for another BI hierarchy on the same table and field to take its place. It returns
    /// that replacement, or null, after rebinding the list item, adjusting focus and dropping info
    /// attributes that refer to the removed hierarchy.
    /// </summary>
    internal TCubeHierarchy RemoveHierarchy(object sender, TManagerArgs e)
    {
      TCubeDimension cubeDimension = e.CubeHierarchy.Dimension;
      //Удалим из всех детей
      if (e.CubeHierarchy.Origin == THierarchyOrigin.hoAttr_param)
      {
        foreach (TCubeHierarchy h in cubeDimension.Hierarchies)
        {
          if (h.ChildrenList.Contains(e.CubeHierarchy))
            h.ChildrenList.Remove(e.CubeHierarchy);
        }
      }
      TCubeHierarchy TimeHierarchy = null;
      if (e.CubeHierarchy.Origin == THierarchyOrigin.hoUDderivedAttributes)
      {
        e.CubeHierarchy.ChildrenList.Clear();
      }
      // Looked up before removal, while the editor can still map the hierarchy to its list item.
      TRadarListItem prevListItem = _CubeEditor.GetItemsByData(e.CubeHierarchy);
      if (prevListItem != null && prevListItem.ItemsType == TItemsType.itUDDateTime)
      {
        foreach (TCubeHierarchy hch in cubeDimension.Hierarchies)
          if (hch.FDataTable == e.CubeHierarchy.FDataTable && hch.FDisplayField == e.CubeHierarchy.FDisplayField && hch.BIMembersType != THierDataBIMembersType.bim_none && !ReferenceEquals(hch, e.CubeHierarchy))
          {
            TimeHierarchy = hch;
            break;
          }
      }
      e.CubeHierarchy.Dimension.Hierarchies.Remove(e.CubeHierarchy);

      foreach (Control ctrl in _CubeEditor.CubeTables.Controls)
      {
        TCubeTable CubeTable = ctrl as TCubeTable;
        foreach (Control control in CubeTable.RadarList.Controls)
        {
          TRadarListItem item = control as TRadarListItem;
          if (ReferenceEquals(item.Hierarchy, e.CubeHierarchy))
          {
            // An emulator item with a replacement is kept untagged; an emulator item without one
            // is tagged and removed.
            if (!item.DateTimeEmulator || TimeHierarchy == null)
              item.Tag = true;
            if (item.DateTimeEmulator && TimeHierarchy == null)
            {
              item.Tag = true;
              item.RemoveSelf();
            }
            if (item.Hierarchy != null && item.Hierarchy.CalculatedByRows)
            {
              // Tables are marked changed for calculated-by-rows hierarchies, except for UD
              // date-time items that are not emulators.
              if (item.ItemsType != TItemsType.itUDDateTime || (item.ItemsType == TItemsType.itUDDateTime && item.DateTimeEmulator))
                CubeTable.WasChanged = true;
            }
            CubeTable = null;

            break;
          }
        }
        if (CubeTable == null)
          break;
      }

      if (prevListItem != null)
      {
        if (TimeHierarchy != null)
        {
          prevListItem.Hierarchy = TimeHierarchy;
          _CubeEditor.CubeTables.FocusedListItem = e.RadarListItem;
        }
        else
        {
          prevListItem.Hierarchy = null;
          _CubeEditor.CubeTables.FocusedListItem = null;
        }
      }
      _CubeEditor.Cube.MapChanged();
      RefreshInfoAttributes(cubeDimension, e.CubeHierarchy);
      AfterManaring(this, new TEventAfterManageringArgs());
      return TimeHierarchy;
    }

    /// <summary>
    /// Matching attributes are collected first and removed afterwards, so the collection is not
    /// changed while it is being enumerated.
    /// </summary>
    void RefreshInfoAttributes(TCubeDimension dim, TCubeHierarchy ACubeHierarchy)
    {
      foreach (TCubeHierarchy h in dim.Hierarchies)
      {
        List<TInfoAttribute> infoAttrToDelete = new List<TInfoAttribute>();
        foreach (TInfoAttribute attr in h.InfoAttributes)
          if (attr.UniqueName == ACubeHierarchy.UniqueName)
            infoAttrToDelete.Add(attr);
        foreach (TInfoAttribute attr in infoAttrToDelete)
          h.InfoAttributes.Remove(attr);
      }
    }

    /// <summary>
    /// Detaches the hierarchy from derived-attributes parents in every dimension; the hierarchy
    /// itself stays in its dimension.
    /// </summary>
    internal void RemoveHierarchyFromChildList(object sender, TManagerArgs e)
    {
      TCubeDimensions dimensions = _CubeEditor.Cube.Dimensions;
      foreach (TCubeDimension dim in dimensions)
      {
        foreach (TCubeHierarchy hch in dim.Hierarchies)
        {
          if (hch.Origin == THierarchyOrigin.hoUDderivedAttributes && hch.ChildrenList.Contains(e.CubeHierarchy))
            hch.ChildrenList.Remove(e.CubeHierarchy);
        }
      }
      _CubeEditor.Cube.MapChanged();
      AfterManaring(this, new TEventAfterManageringArgs());
    }

    /// <summary>
    /// Starts with the table name and appends a counter from 1. For example, with items "Orders"
    /// and "Orders 1", the result is "Orders 2".
    /// </summary>
    public static string GetNewFieldName(TCubeTable ATable)
    {
      List<string> fieldNames = new List<string>();
      foreach (TRadarListItem item in ATable)
      {
        fieldNames.Add(item.Text);
      }
      string newHName = ATable.TableName;
      int i = 1;
      while (fieldNames.Contains(newHName))
        newHName = string.Format("{0} {1}", ATable.TableName, i++);
      return newHName;
    }

    /// <summary>
    /// Uses e.CubeDimension, or prompts for a new dimension; a cancelled prompt returns with
    /// nothing added. The display name is generated from the table and also serves as the display
    /// field.
    /// </summary>
    internal void NewCalculatedHier(object sender, TManagerArgs e)
    {
      TCubeHierarchy newHier = new TCubeHierarchy();

      TCubeDimension Dim = e.CubeDimension;
      if (Dim == null) //создадим новый
        Dim = AddNewDimQuery(this, new TManagerArgs(RadarUtils.GetResStr("d_edNewDimension")));
      if(Dim == null)
        return;

      newHier.Init(Dim);
      newHier.Origin = THierarchyOrigin.hoAttr_param;
      newHier.CalculatedByRows = true;
      newHier.FDataTable = e.CubeTable.TableName;
      newHier.FDisplayName = GetNewFieldName(e.CubeTable);
      newHier.FDisplayField = newHier.FDisplayName;

      Dim.Hierarchies.Add(newHier);
      SetPropertyFor(newHier, e.DataColumn);
      _CubeEditor.Cube.MapChanged();

      TCubeTable cubeTable = e.CubeTable;
      TRadarListItem rli = new TRadarListItem(_CubeEditor, cubeTable.RadarList, null, cubeTable);
      rli.Hierarchy = newHier;
      rli.Text = cubeTable.TableName;
      rli.Text = newHier.FDisplayName;
      cubeTable.RadarList.Add(rli);
      cubeTable.WasChanged = true;
      AfterManaring(this, new TEventAfterManageringArgs());
    }

    /// <summary>
    /// Both GetNewFieldName calls run before the new list item is added, so source field and
    /// display name get the same name. Unlike AddMeasure, no check is made against existing measure
    /// names.
    /// </summary>
    internal void NewCalculatedMeas(object sender, TManagerArgs e)
    {
      TCubeMeasure newMeasure = new TCubeMeasure();
      newMeasure.Init(_CubeEditor.Cube);
      newMeasure.CalculatedByRows = true;
      newMeasure.FDataTable = e.CubeTable.TableName;
      newMeasure.SourceField = GetNewFieldName(e.CubeTable);
      newMeasure.FDisplayName = GetNewFieldName(e.CubeTable);
      _CubeEditor.Cube.Measures.Add(newMeasure);
      _CubeEditor.Cube.MapChanged();
      TCubeTable cubeTable = e.CubeTable;
      TRadarListItem rli = new TRadarListItem(_CubeEditor, cubeTable.RadarList, null, cubeTable);
      rli.Measure = newMeasure;
      rli.Text = newMeasure.FDisplayName;
      cubeTable.RadarList.Add(rli);
      cubeTable.WasChanged = true;
      AfterManaring(this, new TEventAfterManageringArgs());
    }

    /// <summary>
    /// Calls neither MapChanged nor the after-change event, and leaves list items untouched;
    /// callers handle those themselves.
    /// </summary>
    internal void RemoveFullFromDimention(TCubeHierarchy AHierarchy)
    {
      AHierarchy.Dimension.Hierarchies.Remove(AHierarchy);
      foreach (TCubeHierarchy hCh in AHierarchy.Dimension.Hierarchies)
      {
        if (hCh.Origin == THierarchyOrigin.hoUDderivedAttributes && hCh.ChildrenList.Contains(AHierarchy))
          hCh.ChildrenList.Remove(AHierarchy);
      }
    }

    /// <summary>
    /// A null tag always gives null, even if some item's Data is null.
    /// </summary>
    internal TRadarListItem FindTableItemByTag(object ATag)
    {
      foreach (TCubeTable tbl in CubeEditor.CubeTables.CubeTables)
        for (int i = 0; i < tbl.RadarList.ItemsCount; i++)
        {
          TRadarListItem item = tbl.RadarList.Item(i);
          if (ReferenceEquals(item.Data, ATag) && ATag != null)
            return item;
        }
      return null;
    }

    /// <summary>
    /// Returns the first hierarchy, in any dimension, whose info attributes contain the attribute's
    /// unique name.
    /// </summary>
    internal TCubeHierarchy FindHierarchy(TInfoAttribute info)
    {
      foreach (TCubeDimension dim in CubeEditor.Cube.Dimensions)
        foreach (TCubeHierarchy h in dim.Hierarchies)
          if (h.InfoAttributes.Find(info.UniqueName) != null)
            return h;
      return null;
    }

    #endregion

  }
  #endregion
}
