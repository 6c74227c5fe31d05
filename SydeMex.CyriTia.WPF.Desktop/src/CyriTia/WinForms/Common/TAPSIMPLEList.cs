/*
 * A WinForms panel that owns a list of IAPContainer items, positions them in a column or a row,
 * paints them under a header, routes mouse input to the item under the pointer, and acts as both a
 * drag container and a draggable item. Init chooses the list and item panel types and a localized
 * Name. A layout of the parent runs BeginLayout/EndLayout, which reaches EndLayoutAction and then
 * ReLayout to place the items and set MinSize. Mouse moves hit-test the items into Current, which
 * updates Manager focus and hints and can start a drag through Manager.DoDrag. OnDragOver records
 * the item under the cursor, and GetData returns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WinForms.Common
{
  internal abstract class TAPSIMPLEList : TAPChildOfAdvancedPanel, IAPDragContainer, IAPDragItem
  {

    /// <summary>
    /// Panel type that IAPDrag.PanelType reports when no item is under the mouse.
    /// </summary>
    TPivotPanelType _List;
    /// <summary>
    /// Panel type reported while an item is current; Init(AList) makes it equal to _List unless the
    /// two-argument overload replaces it.
    /// </summary>
    TPivotPanelType _Item;
    /// <summary>
    /// Items owned by this list: Clear disposes each one that is IDisposable before emptying it.
    /// </summary>
    List<IAPContainer> _Controls;
    /// <summary>
    /// Slot 0 holds the item now under the mouse and slot 1 the one before it; the Current setter
    /// shifts slot 0 into slot 1.
    /// </summary>
    IAPContainer[] _Current = new IAPContainer[2];

    /// <summary>
    /// When true, a left-button move that is not over a draggable item drags the whole list instead
    /// of doing nothing.
    /// </summary>
    bool _ListDragable;
    /// <summary>
    /// Allows ReLayout to choose a horizontal row; the parameterless constructor sets it true and
    /// Init() sets it false.
    /// </summary>
    bool _AutoDirectionFill;

    internal TPivotPanelType ListType
    {
      get { return _List; }
    }

    internal TPivotPanelType ItemType
    {
      get { return _Item; }
    }

    #region IAPDragContainer Members

    internal IAPDragItem AsDragItem
    {
      get { return this; }
    }

    internal IAPDragContainer AsDragContainer
    {
      get { return this; }
    }

    #endregion

    #region APControls Members

    internal List<IAPContainer> APControls
    {
      get { return _Controls; }
    }

    #endregion

    #region IAPDragContainer Members

    public IEnumerable<IAPContainer> Items
    {
      get { return _Controls; }
    }

    #endregion

    public bool AutoDirectionFill
    {
      get { return _AutoDirectionFill; }
      set { _AutoDirectionFill = value; }
    }

    public bool ListDragable
    {
      get { return _ListDragable; }
      set { _ListDragable = value; }
    }

    protected override void Grid_OnGridEvent(object Sender, TGridEventArgs e)
    {
      if (e.EventType == TGridEventType.geEndInitLayout)
        RefreshLaoyut();
    }

    protected void RefreshLaoyut()
    {
      bool FRecalc = NeedToReLayout;
      NeedToReLayout = false;
    }

    /// <summary>
    /// Creates _Controls, so it must run before Add, Clear, painting or layout touch the item list.
    /// </summary>
    protected override void Init()
    {
      base.Init();
      AllowDrop = true;
      _Controls = new List<IAPContainer>();
      ParentChanged += new EventHandler(TAPPivotListSIMPLE_ParentChanged);
      _ListDragable = false;
      _AutoDirectionFill = false;
    }
    protected virtual void TAPPivotListSIMPLE_ParentChanged(object sender, EventArgs e)
    {
      if (Parent != null)
      {
        // Removing before adding keeps the handler from being attached twice when the same parent
        // is assigned again.
        Parent.Layout -= new LayoutEventHandler(Parent_Layout);
        Parent.Layout += new LayoutEventHandler(Parent_Layout);
      }
    }

    /// <summary>
    /// Any layout of the parent re-lays out this list; the Begin/End pair ends in EndLayoutAction.
    /// </summary>
    protected virtual void Parent_Layout(object sender, LayoutEventArgs e)
    {
      BeginLayout();
      EndLayout();
    }

    public void BeginLayout()
    {
      ((IAPContainer)this).BeginLayout();
    }

    public void EndLayout()
    {
      ((IAPContainer)this).EndLayout();
    }

    #region ReLayout

    /// <summary>
    /// Items are positioned first so the base action sees the new bounds; every item then gets a
    /// mouse leave, which clears its hover state after it moves.
    /// </summary>
    public override void EndLayoutAction()
    {
      ReLayout();
      base.EndLayoutAction();
      foreach (IAPContainer c in _Controls)
        c.APMouseLeave(EventArgs.Empty);
    }

    #endregion

    public TAPSIMPLEList()
    {
      _AutoDirectionFill = true;
    }

    public TAPSIMPLEList(TPivotPanelType AList, TPivotPanelType AItem)
    {
      Init(AList, AItem);
      Padding = Padding.Empty;
      AllowDrop = true;
    }
    public void Init(TOLAPGridGeneric AGrid, TPivotPanelType AList, TPivotPanelType AItem)
    {
      Init(AGrid);
      Init(AList,AItem);
    }
    public void Init(TPivotPanelType AList, TPivotPanelType AItem)
    {
      Init(AList);
      _Item = AItem;
    }
    /// <summary>
    /// Names the list from a resource string for the known area types; pptListListSeries and
    /// pptMeasure share "rsValues", and other types leave Name unchanged.
    /// </summary>
    public void Init(TPivotPanelType AList)
    {
      _List = AList;
      _Item = AList;
      switch (AList)
      {
        case TPivotPanelType.pptCol:
          {
            Name = RadarUtils.GetResStr("rsColumnArea");
            return;
          }
        case TPivotPanelType.pptRow:
          {
            Name = RadarUtils.GetResStr("rsRowArea");
            return;
          }
        case TPivotPanelType.pptPage:
          {
            Name = RadarUtils.GetResStr("rsFilterArea");
            return;
          }
        case TPivotPanelType.pptListListSeries:
          {
            Name = RadarUtils.GetResStr("rsValues");
            return;
          }
        case TPivotPanelType.pptMeasure:
          {
            Name = RadarUtils.GetResStr("rsValues");
            return;
          }
      }
    }

    override public ISettings Settings
    {
      get { return null; }
    }

    internal virtual void Clear()
    {
      foreach (IAPContainer c in _Controls)
        if (c is IDisposable)
        {
          IDisposable d = c as IDisposable;
          d.Dispose();
        }
      _Controls.Clear();
    }

    /// <summary>
    /// Subclasses that offer a context menu must override this; the base always throws.
    /// </summary>
    internal virtual ContextMenuStrip FillContextMenu(IAPContainer AItem)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// With no DrawData it falls back to the base paint. Init runs again on each paint so Name,
    /// used as header text, is refreshed. Each visible item's DrawData.Rect is reset from its
    /// bounds, which OnDragOver later uses for hit testing, and an item is drawn only when that
    /// rect meets the clip rectangle.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
      if (DrawData == null) { base.OnPaint(e); return; }
      TDrawRouting.DrawBackground(e.Graphics, DrawData, r);
      Init(_List, _Item);
      DrawData.TextSTART = this.Name;
      r.Inflate(-1, -1);
      if (this.Image != null)
        DrawData.Image = this.Image;
      TDrawRouting.DrawTextImage(e.Graphics, DrawData);
      foreach (IAPContainer c in _Controls)
        if (c.Visible)
        {
          c.DrawData.Rect = new Rectangle(c.Left, c.Top, c.Width, c.Height);
          if (e.ClipRectangle.IntersectsWith(c.DrawData.Rect))
            c.Draw(e);
        }
      DrawData.ResetChanges();
    }

    #region Mouse

    Point _StartMouse;

    /// <summary>
    /// The left-button press point is kept for the drag check in OnMouseMove, and the press is
    /// forwarded to the current item.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Button == MouseButtons.Left)
        _StartMouse = e.Location;
      if (Current != null)
        Current.APMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (Current != null)
        Current.APMouseUp(e);
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);
      if (Current != null)
        Current.APMouseWheel(e);
    }

    /// <summary>
    /// Setting the same reference again does nothing, so the notification runs only on a real
    /// change of item.
    /// </summary>
    public IAPContainer Current
    {
      get
      {
        return this._Current[0];
      }
      set
      {
        if (!object.ReferenceEquals(_Current[0], value))
        {
          _Current[1] = _Current[0];
          _Current[0] = value;
          ChangeCurrentIAPContainer(this, EventArgs.Empty);
        }
      }
    }

    public IAPContainer CurrentLast
    {
      get
      {
        return _Current[1];
      }
    }

    /// <summary>
    /// Passes focus to the Manager and repaints both the new and the previous item. When the
    /// pointer leaves all items, the previous item gets a mouse leave and the hint goes back to the
    /// header text.
    /// </summary>
    private void ChangeCurrentIAPContainer(TAPSIMPLEList tAPSIMPLEList, EventArgs e)
    {
      Manager.FocusedContainer = Current;
      if (Current != null)
      {
        Current.Invalidate();
        if (CurrentLast != null)
          CurrentLast.Invalidate();
      }
      else if (CurrentLast != null)
      {
        CurrentLast.APMouseLeave(e);
        CurrentLast.Invalidate();
      }

      if (Current == null && CurrentLast != null)
      {
        SetHint(DrawData.TextSTART);
      }
    }

    /// <summary>
    /// Hit-testing here sets Current on every move. With the left button held, a current
    /// IAPDragItem is dragged; with no such item, the whole list is dragged only when ListDragable
    /// is set. The move is then forwarded to the current item.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      Current = GetContainerAt(e.Location);

      if (e.Button == MouseButtons.Left)
      {
        _DragAvaliable = TCommon.Distance(e.Location, _StartMouse) > -1;
        // No drag starts unless the list accepts drops.
        _DragAvaliable &= this.AllowDrop;
        if (_DragAvaliable)
        {
          if (!_ListDragable)
          {
            if ((Current is IAPDragItem) && Current != null)
              Manager.DoDrag(Current as IAPDragItem);
          }
          else
          {
            if (Current is IAPDragItem && Current != null)
            {
              Manager.DoDrag(Current as IAPDragItem);
            }
            else
              Manager.DoDrag(this);
          }
        }
      }
      // The flag is true only while the drag is being started, which is when
      // IAPDragItem.DragAvaliable reports it.
      _DragAvaliable = false;
      _StartMouse = Point.Empty;
      if (Current != null)
        DoMouseMoveFor(Current, e);
    }

    /// <summary>
    /// An item whose bounds do not hold the pointer gets a leave instead of a move; otherwise it
    /// gets the arguments mapped by GetMouseArgs.
    /// </summary>
    private static void DoMouseMoveFor(IAPContainer c, MouseEventArgs e)
    {
      if (!new Rectangle(c.Left, c.Top, c.Width, c.Height).Contains(e.Location))
      {
        c.APMouseLeave(EventArgs.Empty);
        return;
      }
      c.APMouseMove(GetMouseArgs(e, c));
    }

    /// <summary>
    /// Recursive hit test. Items in _Controls are tried in list order and the first whose bounds
    /// hold the location wins. A nested TAPSIMPLEList is searched with the point shifted by this
    /// list's Left and Top. After that, child controls that are TAPContainer are tried the same
    /// way. It returns null when nothing matches.
    /// </summary>
    private IAPContainer GetContainerAtFor(TAPSIMPLEList AContainer, Point ALocation)
    {
      IAPContainer R = null;
      {
        Point p = ALocation;
        p.Offset(-Left, -Top);
        foreach (IAPContainer c in AContainer._Controls)
        {
          Rectangle r = new Rectangle(c.Left, c.Top, c.Width, c.Height);
          if (r.Contains(ALocation))
            return c;
          TAPSIMPLEList C = c as TAPSIMPLEList;
          if (C != null)
            R = GetContainerAtFor(C, p);
          if (R != null)
            return R;
        }
        Control ctrl = AContainer as Control;
        if (ctrl == null)
          return null;
        foreach (Control ca in ctrl.Controls)
        {
          TAPContainer c = ca as TAPContainer;
          if (c != null)
          {

            Rectangle r = new Rectangle(c.Left, c.Top, c.Width, c.Height);
            if (r.Contains(ALocation))
              return c;
            if (c is TAPSIMPLEList)
              R = GetContainerAtFor((TAPSIMPLEList)c, p);
            if (R != null)
              return R;
          }
        }
        return null;
      }
    }

    private IAPContainer GetContainerAt(Point ALocation)
    {
      return GetContainerAtFor(this, ALocation);
    }

    /// <summary>
    /// Clearing Current triggers the leave and hint reset for the last item, and every item then
    /// gets a leave.
    /// </summary>
    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
      Current = null;
      Current = null;
      foreach (IAPContainer c in _Controls)
        c.APMouseLeave(EventArgs.Empty);
    }

    #endregion

    #region Layout


    internal virtual void DefineEnabledable(TPivotManager AManager)
    {

    }

    /// <summary>
    /// Inset that the layout and size methods use; subclasses can override it to change the
    /// margins.
    /// </summary>
    protected virtual Padding GetPadding()
    {
      Padding P = Padding;
      return P;
    }

    /// <summary>
    /// Set by ReLayout: true after a column layout, false after a row.
    /// </summary>
    bool _ItsVerticalDirection;

    public bool ItsVerticalDirection
    {
      get { return _ItsVerticalDirection; }
    }

    /// <summary>
    /// Stacks visible items top to bottom, inset by one pixel, each as wide as the client width
    /// minus padding and 2. MinSize height is the sum of their heights. With a top padding of 3 and
    /// items 20 and 20 high, position ends at 43 and MinSize is (0, 40).
    /// </summary>
    protected virtual void ReLayoutToBottom()
    {
      Padding P = GetPadding();
      int position = P.Top;
      int crossSize = Width - P.Horizontal - 2;
      foreach (IAPContainer c in this.APControls)
        if (c.Visible)
        {
          c.BeginLayout();
          c.Left = P.Left + 1;
          c.Top = position + 1; c.Width = crossSize; c.Height = c.RecomendedSize.Height;
          c.EndLayout();
          position += c.Height;
        }
      position -= P.Top;
      MinSize = new Size(0, position);
    }

    /// <summary>
    /// Unlike ReLayoutToBottom, this places hidden items too. With left padding 2, vertical padding
    /// 6 and height 30, items 50 and 40 wide get Left 3 and 53, Height 22, and MinSize becomes (90,
    /// 0).
    /// </summary>
    protected virtual void ReLayoutToRight()
    {
      Padding P = GetPadding();
      int position = P.Left;
      int crossSize = Height - P.Vertical - 2;
      foreach (IAPContainer c in this.APControls)
      {
        c.BeginLayout();
        c.Top = P.Top + 1;
        c.Left = position + 1; c.Height = crossSize; c.Width = c.RecomendedSize.Width;
        c.EndLayout();
        position += c.Width;
      }
      position -= P.Left;
      MinSize = new Size(position, 0);
    }

    /// <summary>
    /// Sums the recommended widths and the recommended heights of all items, hidden ones included,
    /// without padding. Items (50,20) and (40,20) give (90,40).
    /// </summary>
    protected internal virtual Size GetPreferredSize()
    {
      Padding P = GetPadding();
      int totalHeight = P.Top;
      int totalWidth = P.Left;
      foreach (IAPContainer c in this.APControls)
      {
        totalHeight += c.RecomendedSize.Height;
        totalWidth += c.RecomendedSize.Width;
      }
      totalHeight -= P.Top;
      totalWidth -= P.Left;
      return new Size(totalWidth, totalHeight);
    }

    /// <summary>
    /// A row is used only when AutoDirectionFill is set and the width is more than four times the
    /// height. 200x40 gives a row, since 200 &gt; 160, while 160x40 gives a column.
    /// </summary>
    protected virtual void ReLayout()
    {
      if ((Width > 4 * Height) && (AutoDirectionFill))
      {
        _ItsVerticalDirection = false;
        ReLayoutToRight();
      }
      else
      {
        _ItsVerticalDirection = true;
        ReLayoutToBottom();
      }

      RefreshConstrain();
    }

    private void RefreshConstrain()
    {
    }

    #endregion
    #region Manage Items Collection

    /// <summary>
    /// Appends only; positions are set at the next ReLayout.
    /// </summary>
    protected virtual void Add(IAPContainer AItem)
    {

      _Controls.Add(AItem);
    }


    public new event DragEventHandler DragDrop
    {
      add
      {
        base.DragDrop += value;
      }
      remove
      {
        base.DragDrop -= value;
      }
    }


    #endregion
    #region Drag Support

    #region IAPDrag Members


    /// <summary>
    /// Reports the item type while an item is under the mouse and the list type otherwise.
    /// </summary>
    TPivotPanelType IAPDrag.PanelType
    {
      get
      {
        if (Current == null)
          return _List;
        else
          return _Item;
      }

    }

    #endregion

    #region IAPDrag Members

    private IAPDragItem GetItem(IAPContainer AItem, Point ALocation)
    {
      return null;
    }
    #endregion

    #region IAPDragContainer Members

    IAPDragItem _ItemUnderMouse;

    /// <summary>
    /// Ignores ALocation and returns the item recorded by the last OnDragOver, or null.
    /// </summary>
    IAPDragItem IAPDragContainer.GetData(Point ALocation)
    {
      return _ItemUnderMouse;
    }

    /// <summary>
    /// The point is converted from screen to client coordinates. The loop does not stop at a match,
    /// so the last matching item in list order wins, and a match that is not an IAPDragItem yields
    /// null. The reset to null at the start covers a pointer over empty space.
    /// </summary>
    protected override void OnDragOver(DragEventArgs e)
    {
      _ItemUnderMouse = null;

      Point CP = new Point(e.X,e.Y);
      CP = this.PointToClient(CP);
      foreach (IAPContainer c in APControls)
      {
        if (c.DrawData.Rect.Contains(CP))
          _ItemUnderMouse = c as IAPDragItem;
      }
      base.OnDragOver(e);
    }
    #endregion

    #region IAPDrag Members

    IAPContainer IAPDrag.Sender
    {
      get { return this; }
    }

    #endregion

    #region IAPDragItem Members

    bool _DragAvaliable=false;

    bool IAPDragItem.DragAvaliable
    {
      get { return _DragAvaliable; }
    }

    object IAPDragItem.Data
    {
      get { return this; }
    }

    DragDropEffects IAPDragItem.DoDragDrop(object data, DragDropEffects allowedEffects)
    {
      return DoDragDrop(data, allowedEffects);
    }

    #endregion

    /// <summary>
    /// Returns -1 for null or for an item that is not in the list.
    /// </summary>
    internal int IndexOf(IAPContainer AItem)
    {
      if ((AItem == null) || !_Controls.Contains(AItem))
        return -1;
      else
        return _Controls.IndexOf(AItem);
    }

    internal int Count
    {
      get { return _Controls.Count; }
    }

    ToolTip _ToolTip;

    /// <summary>
    /// The ToolTip is created on first use, and any earlier tips are removed so only AHint stays
    /// attached to this list.
    /// </summary>
    internal void SetHint(string AHint)
    {
      if (_ToolTip == null)
        _ToolTip = new ToolTip();
      _ToolTip.RemoveAll();
      _ToolTip.SetToolTip(this, AHint);
    }
    #endregion
  }
}
