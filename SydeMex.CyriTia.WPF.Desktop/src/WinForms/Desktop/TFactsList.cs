/*
 * Provides a column item that emulates a date-time hierarchy and the flow panel that holds a
 * table's column items. TRadarList keeps its child controls and a private list in step. Add and
 * removals update both, while index lookups, ItemsCount and FindItemWithText read Controls, and
 * enumeration and ContainsField read the list.
 */
using System.Collections.Generic;
using SydeMex.CyriTia.WPF.Desktop;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WinForms.Common;
using System;
using System.Windows.Forms;
using System.Collections;
using Microsoft.Win32;

namespace SydeMex.WinForms.Desktop
{
  internal class TRadarListItemDataTime : TRadarListItem
  {
    /// <summary>
    /// Passes null data to the base item and starts in date-time emulation mode.
    /// </summary>
    public TRadarListItemDataTime(TCubeEditor ACubeEditor, TRadarList ARL, TCubeTable ACubeTable)
      : base(ACubeEditor, ARL, null, ACubeTable)
    {
      _DateTimeEmulator = true;
    }
    
    /// <summary>
    /// Requires _Hierarchy to be set, since its Dimension is read. The item is retyped as a
    /// date-time item and its BI members are reset, the button is shown on top, the table is
    /// flagged as changed, and the manager is notified so that dependent views update.
    /// </summary>
    public void SetItemType()
    {
      _DateTimeEmulator = true;
      TCubeDimension Dimension = _Hierarchy.Dimension;

        ItemsType = TItemsType.itUDDateTime;
        TCubeEditorTool.ResetDefaultBIMembers(ref _BIMembersTypeSet);

      _Button.Visible = true;
      _Button.Parent = this;
      _Button.BringToFront();
      _Button.Click += new System.EventHandler(this._Button_Click);

        CubeTable.WasChanged = true;
        CubeEditor.Manager.AfterManaring(this, new TEventAfterManageringArgs());
    }
  }

  /// <summary>
  /// Auto-sizes with GrowAndShrink, so the panel fits its items as they are added or removed.
  /// </summary>
  internal class TRadarList : FlowLayoutPanel, IEnumerable<TRadarListItem>
  {
	  private List<TRadarListItem> list;

    public TRadarList()
    {
      AutoSize = true;
      BorderStyle = BorderStyle.Fixed3D;
      AutoSizeMode = AutoSizeMode.GrowAndShrink;
			list = new List<TRadarListItem>();
    }


    public void Add(TRadarListItem AItem)
    {
      AItem.Parent = this;
			list.Add(AItem);
    }

    internal TRadarListItem FindItemWithText(string AText)
    {
      foreach (Control c in Controls)
      {
        TRadarListItem item = c as TRadarListItem;
        if (item.Text == AText)
          return item;
      }
      return null;
    }

    /// <summary>
    /// Returns null for an index at or past the control count instead of throwing.
    /// </summary>
    internal TRadarListItem Item(int index)
    {
      if (index < Controls.Count)
        return (TRadarListItem)Controls[index];
      else
        return null;
    }

    internal void RemoveItem(int index)
    {
      TRadarListItem item = Item(index);
      if (index < Controls.Count)
        Controls.Remove(item);
	    list.Remove(item);
    }

    internal int ItemsCount
    {
      get { return Controls.Count; }
    }

    internal void Clear()
    {
      Controls.Clear();
	    list.Clear();
    }

    #region IEnumerable<TRadarListItem> Members

    IEnumerator<TRadarListItem> IEnumerable<TRadarListItem>.GetEnumerator()
    {
     
        return list.GetEnumerator();
     
    }

    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator()
    {
      return list.GetEnumerator();
    }

    #endregion
		/// <summary>
		/// Does nothing if the item is not a child control, so the list is changed only together
		/// with Controls.
		/// </summary>
		internal void Remove(TRadarListItem AItem)
		{
			if (Controls.Contains(AItem))
				Controls.Remove(AItem);
			else
				return;
			list.Remove(AItem);
		}


    /// <summary>
    /// Exact, case-sensitive match on the item's Text.
    /// </summary>
    internal bool ContainsField(string AFieldName)
    {
      foreach (TRadarListItem item in list)
      {
        if (item.Text == AFieldName)
          return true;
      }
      return false;
    }
  }
}
