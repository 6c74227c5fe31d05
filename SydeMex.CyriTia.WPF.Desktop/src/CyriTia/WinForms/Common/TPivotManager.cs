/*
 * Defines the abstract pivot manager for the WinForms controls, which fills context and filter
 * menus, starts drags and wires drag-drop handlers. It also raises a filter-changed event, whose
 * handler list is updated without locks, and it resolves dragged data to a measure through the
 * grid that subclasses supply.
 */
namespace SydeMex.CyriTia.WinForms.Common
  {
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using SydeMex.CyriTia.WPF.Common;
  using SydeMex.CyriTia.WPF;
  using System.Threading;

  internal abstract class TPivotManager : TPivotManagerBase
    {

    internal abstract void FillContextMenuForHierarchy(ContextMenuStrip menu, IAPDragItem item);

    internal abstract void FillContextMenuForMeasure(ContextMenuStrip menu, IAPDragItem item);

    event EventHandler _FilteredChangedHandlers;
    internal event EventHandler OnFilteredChanged
      {
      add {
        EventHandler xHandler;
        EventHandler xNewHandler;
        do
          {
          xHandler = _FilteredChangedHandlers;
          xNewHandler = (EventHandler)System.Delegate.Combine(xHandler, value);
          }
        // If another thread changed _FilteredChangedHandlers between the read and the swap, the loop retries, so no
        // concurrent add or remove is lost.
        while (System.Threading.Interlocked.CompareExchange(ref _FilteredChangedHandlers, xNewHandler, xHandler) !=
        xHandler);
          }
      // Same retry loop as add, with Delegate.Remove in place of Combine.
      remove {
        EventHandler xHandler;
        EventHandler xNewHandler;
        do
          {
          xHandler = _FilteredChangedHandlers;
          xNewHandler = (EventHandler) System.Delegate.Remove(xHandler, value);
          }
        while (System.Threading.Interlocked.CompareExchange(ref _FilteredChangedHandlers, xNewHandler, xHandler)
        != xHandler);
        }
      }
    

    /// <summary>
    /// Raises the event with the manager as sender; nothing happens when no handler is attached.
    /// </summary>
    internal void FilteredChanged( EventArgs e )
      {
      if (_FilteredChangedHandlers != null)
        _FilteredChangedHandlers(this, e);
      }


    /// <summary>
    /// Adds a separator only after an existing item that is not itself a separator, so a menu never
    /// starts with one or gets two in a row.
    /// </summary>
    internal static void AddSeparator(ToolStripItemCollection AItems)
      {
      if (AItems.Count > 0 && !(AItems[AItems.Count - 1] is ToolStripSeparator))
        AItems.Add(new ToolStripSeparator());
      }


    internal abstract TOLAPGridGeneric GridInner { get; }

    /// <summary>
    /// A TMeasure is returned as is. A TMember is looked up in the grid's measures by its
    /// UniqueName, and whatever Find returns is passed on. Any other data, null included, gives
    /// null.
    /// </summary>
    internal TMeasure GetMeasure(object AData)
      {
      TMeasure xReturn = AData as TMeasure;
      TMember xMember = AData as TMember;

      if (xReturn != null)
        {

        return xReturn;
        }

      if (xMember != null)
        {

        xReturn = GridInner.Measures.Find(xMember.UniqueName);
        }

      return xReturn;
      }

    internal abstract void DoDrag( IAPDragItem Arg );

    internal abstract void AssignedDragDropMethods( Control AItem );

    internal abstract void AssignedDragDropMethods( TAPSIMPLEList AItem );

    /// <summary>
    /// The four ref parameters let the implementation hand back the reset and filter menu items it
    /// creates.
    /// </summary>
    internal abstract void FillFilterMenu( TLevel level, string MDXLevelName, TMeasure measure, System.Windows.Forms.ContextMenuStrip popupMenu, ref ToolStripItem tsmReset, ref ToolStripItem tsmFilter1, ref ToolStripItem tsmFilter2, ref ToolStripItem tsmFilter3 );
  }
}
