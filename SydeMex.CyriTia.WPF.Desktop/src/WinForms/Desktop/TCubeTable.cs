/*
 * Shows one data table of an OLAP cube editor as a draggable card: a caption with the table name,
 * a flow list with one item per column plus the calculated measures and hierarchies tied to that
 * table, and a status strip whose drop-down creates new calculated hierarchies, DateTime
 * hierarchies and measures. The table-bound constructor links the card to the editor, the shared
 * table collection and the table, then FillItems builds the list and RefreshItemsData binds each
 * column item to the hierarchy or measure that uses the column. Dragging the caption moves the
 * card, and each location change repositions item anchors and stores the card's position in the
 * cube. The ItsFactTable setter works with the shared collection to move the fact-table role
 * between cards and recolour captions, while ItsOutSider greys out a card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using SydeMex.CyriTia.WPF.Desktop;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.WinForms.Desktop
{
    /// <summary>
    /// Enumerating a card yields its list items, so code can write foreach over a card directly, as
    /// PresentAnyMeasure does.
    /// </summary>
    internal class TCubeTable : UserControl, IEnumerable<TRadarListItem>
    {
        /// <summary>
        /// The table this card shows; assigned only by the table-bound constructor, and read for
        /// its columns and name by FillItems and RefreshItemsData.
        /// </summary>
        private GenericDataTable FDataTable;

        /// <summary>
        /// Builds only the visual parts; the table-bound constructor chains here first, so every
        /// control exists before any binding happens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TCubeTable()
        {
            // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer paints in one buffered
            // pass, and ResizeRedraw repaints on every resize so the fact-table outline follows
            // the size.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Must run before ItsOutSider is set, because the setter touches RadarList, lbCaption
            // and ssHelp, which are created here.
            InitializeComponent();

            // Goes through the setter: white list, enabled list and strip, and, since _CubeTables
            // is still null so ItsFactTable is false, a white caption.
            ItsOutSider = false;
            ItsRecommeded = true;
        }

        internal bool ItsRecommeded;

        private bool _ItsOutSider;
        /// <summary>
        /// An outsider card has its list and add-menu disabled and greyed out; the fact table keeps
        /// a black caption either way.
        /// </summary>
        internal bool ItsOutSider
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _ItsOutSider;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _ItsOutSider = value;
                if (value)
                {
                    RadarList.BackColor = Color.LightGray;
                    RadarList.Enabled = false;
                    if (ItsFactTable)
                        lbCaption.ForeColor = Color.Black;
                    else
                        lbCaption.ForeColor = Color.LightGray;
                    ssHelp.Enabled = false;
                    return;
                }
                RadarList.BackColor = Color.White;
                if (ItsFactTable)
                    lbCaption.ForeColor = Color.Black;
                else
                    lbCaption.ForeColor = Color.White;
                RadarList.Enabled = true;
                ssHelp.Enabled = true;
            }
        }

        Size MinSize = new Size(50, 10);

        /// <summary>
        /// Taken from the editor in the table-bound constructor; dimensions, measures and stored
        /// card positions are all read through it.
        /// </summary>
        private TOLAPCube _Cube;

        public GenericDataTable DataTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return FDataTable;
            }
        }

        /// <summary>
        /// Assigns the editor, table collection and data table before FillItems, which reads all
        /// three together with the cube.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TCubeTable(TCubeEditor ce, TCubeTables cts, GenericDataTable ADataTable)
            : this()
        {
            _WasChanged = false;
            _CubeEditor = ce;
            _CubeTables = cts;
            FDataTable = ADataTable;
            _Cube = _CubeEditor.Cube;
            // One handler is attached to the card, the caption panel and the list, so the
            // fact-table outline is drawn on each surface within that surface's clip rectangle.
            Paint += rsCubeTable_Paint;
            pnCaption.Paint += rsCubeTable_Paint;
            tRadarList1.Paint += rsCubeTable_Paint;
            // lbCaption is AutoSize, so its width follows this text and must be set before the
            // minimum width is computed from it.
            lbCaption.Text = ADataTable.TableName;
            // The minimum width is at least the caption width so the table name is never clipped.
            MinimumSize = new Size(lbCaption.Width, Height);
            MinimumSize = new Size(System.Math.Max(lbCaption.Width, Width), Height);
            FillItems();
            // Subscribed after the list is filled, since the handler walks the list items and
            // writes the card position into the cube.
            LocationChanged += rsCubeTable_LocationChanged;
            // The drop-down submenus are rebuilt on every mouse entry rather than once here.
            ssHelp.MouseEnter += ssHelp_MouseEnter;
            miMeasure.Click += miMeasure_Click;
            // The DateTime menu text comes from a resource lookup and replaces the designer text.
            miHierarchyDT.Text = RadarUtils.GetResStr("d_edNewCalculatedHierDateTime");
        }

        /// <summary>
        /// Read by RefreshItemsData: when true, a refresh called with AifNeed also runs the removal
        /// and resize pass; RefreshItemsData clears it at the end.
        /// </summary>
        public bool WasChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _WasChanged;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _WasChanged = value;
            }
        }

        private bool _WasChanged;

        private bool _LearningMode;
        public bool LearningMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _LearningMode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _LearningMode = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CMAddCalcHier(object sender, EventArgs e)
        {
            // The dimension comes from the clicked entry's Tag; FillCMenuCalcItems builds one
            // entry per dimension plus one with null for a new dimension.
            var dim = (sender as ToolStripMenuItem).Tag as TCubeDimension;
            // Creating the hierarchy is left to the manager, which receives this card and the
            // chosen dimension or null.
            _CubeEditor.Manager.NewCalculatedHier(_CubeEditor, new TManagerArgs(this, dim));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CMAddCalcHierDateTime(object sender, EventArgs e)
        {
            var dim = (sender as ToolStripMenuItem).Tag as TCubeDimension;
            // The DateTime item is added before a dimension is settled, so it is already in the
            // list when the method returns early.
            var item = new TRadarListItemDataTime(_CubeEditor, tRadarList1, this);
            tRadarList1.Add(item);
            item.BIMembersTypeSet = TDefMembers.GetDefaultSet();
            TCubeHierarchy hie = null;
            if (dim == null)
            {
                // если не выбрали измерения, спрашиваем, что делать
                dim = _CubeEditor.Manager.AddNewDimQuery(sender,
                    new TManagerArgs(RadarUtils.GetResStr("d_edNewDimension")));
            }
            // The user may cancel the new-dimension query; the list item already added stays
            // without a hierarchy.
            if (dim == null) return;

            // The manager attaches a time hierarchy to the chosen dimension and returns it; the
            // item is then bound to it and its type is set from that binding.
            hie = _CubeEditor.Manager.AddHierTIMEToOLDDim(_CubeEditor,
                new TManagerArgs(item, dim));
            item.Hierarchy = hie;
            item.SetItemType();
            int j = 0;
            foreach (var ri in tRadarList1)
                if (ri.DateTimeEmulator)
                    j++;
            // The count includes the item just added, so it is reduced by one: the first DateTime
            // item gets the bare table name, the third gets "TableName 2".
            j -= 1;
            if (0 < j)
                item.Text = string.Format("{0} {1}", TableName, j);
            else
                item.Text = TableName;
            // Focus moves to the new item in the shared table collection.
            _CubeEditor.CubeTables.FocusedListItem = item;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ssHelp_MouseEnter(object sender, EventArgs e)
        {
            // A new helper menu is made on each entry and used only to fill the two submenus.
            var cm = new TContextMenu();
            FillCMenuCalcItems(cm, miHierarchy, CMAddCalcHier);
            FillCMenuCalcItems(cm, miHierarchyDT, CMAddCalcHierDateTime);
            // Measures can be added only to the fact table, or to any table while no fact table is
            // chosen yet.
            miMeasure.Enabled = (object)_CubeEditor.CubeTables.FactTable == this || _CubeEditor.CubeTables.FactTable == null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillCMenuCalcItems(TContextMenu cm,
            ToolStripMenuItem RootItem, EventHandler AHandler)
        {
            // The submenus are rebuilt each time the mouse enters the strip so they list the
            // cube's current dimensions; a separator appears only when at least one dimension
            // exists.
            RootItem.DropDown.Items.Clear();
            // Every dimension entry shares one handler and carries its own dimension as data.
            foreach (var d in _Cube.Dimensions)
                cm.AddDrop(RootItem, d.DisplayName, AHandler, d, "FolderDimen", Color.White);
            if (_Cube.Dimensions.Count > 0)
                RootItem.DropDown.Items.Add(new ToolStripSeparator());
            // This entry passes null as its data, which sends the handlers down their
            // new-dimension path.
            cm.AddDrop(RootItem, RadarUtils.GetResStr("d_edCreateInNewDim"), AHandler,
                null, SydeMex.CyriTia.WinForms.Common.TCommon.GetResBitmap("NewDocument"), Color.White);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void miMeasure_Click(object sender, EventArgs e)
        {
            // The manager creates the measure for this table before the fact-table check below.
            _CubeEditor.Manager.NewCalculatedMeas(_CubeEditor, new TManagerArgs(this));
            // The first table given a measure becomes the fact table when none is set.
            if (_CubeEditor.CubeTables.FactTable == null) ItsFactTable = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void rsCubeTable_Paint(object sender, PaintEventArgs e)
        {
            var g = e.Graphics;
            var r = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
            // The outline uses the paint event's clip rectangle, so on a partial repaint only the
            // repainted region is outlined.
            r = e.ClipRectangle;
            // The fact table is outlined in blue; width and height are reduced by one because
            // DrawRectangle draws one pixel past the given size.
            if (_CubeTables != null && _CubeTables.FactTable == this)
            {
                r.Height -= 1;
                r.Width -= 1;
                // The pen comes from a shared cache and is not disposed here.
                var ap = SydeMex.CyriTia.WPF.Export.DrawCaches.GetPen(Color.Blue);
                g.DrawRectangle(ap, r);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AutoSizing(bool AEnabled)
        {
            // With AEnabled each item sizes itself to its content; otherwise the current height is
            // kept and auto-size is turned off. Each list control is cast to TRadarListItem.
            if (AEnabled)
                foreach (var item in tRadarList1.Controls)
                {
                    var i = item as TRadarListItem;
                    i.AutoSize = true;
                }
            else
            {
                // Layout is suspended while every item is resized, then resumed and run once, so
                // the flow list rearranges one time instead of once per item.
                tRadarList1.SuspendLayout();
                foreach (var item in tRadarList1.Controls)
                {
                    var i = item as TRadarListItem;
                    var s = i.Size;
                    i.AutoSize = false;
                    i.Height = s.Height;
                    i.Width = tRadarList1.Width;
                }
                tRadarList1.ResumeLayout(false);
                tRadarList1.PerformLayout();
            }
        }

        /// <summary>
        /// Anchors of the card itself, exposed by Anchors; separate from the per-item anchors
        /// placed in the location handler.
        /// </summary>
        TAnchorCollectionBase _Anchors = new TAnchorCollectionBase();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RefreshLocation()
        {
            // Runs the same handler as a real move, so callers can re-place anchors and store the
            // position without moving the card.
            rsCubeTable_LocationChanged(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void rsCubeTable_LocationChanged(object sender, EventArgs e)
        {
            foreach (var item in tRadarList1.Controls)
            {
                var i = item as TRadarListItem;
                // Items with no anchors are skipped.
                if (i.Anchors.Count > 0)
                {
                    // The anchor rectangle has zero height and lies at the item's vertical
                    // position in the parent's coordinates, so connector lines meet the card at
                    // the row of that item.
                    var basePoint = new Rectangle(0, 0, this.Width, this.Height);
                    // Example: card Top 100, item Top 21 within the list, list parent pnBack at
                    // Top 24, giving Y = 0 + 100 + 21 + 24 = 145.
                    basePoint.Y += Top + i.Top + tRadarList1.Parent.Top;
                    basePoint.X = Left;
                    basePoint.Width = this.Width;
                    basePoint.Height = 0;
                    var ru = new SydeMex.CyriTia.WinForms.Common.TRectUsial(basePoint);
                    for (int k = 0; k < i.Anchors.Count; k++)
                        i.Anchors[k].SetPlace(ru);
                }
            }
            // Stores the card position under the table name and marks the layout as hand placed so
            // an automatic arrangement does not move it back.
            _Cube.CubeTablePositions.UpdatePos(TableName, SydeMex.CyriTia.WinForms.Common.TCommon.ToPoint(this.Location));
            var p = _Cube.CubeTablePositions;
            var v = p.HandPlaced;
            p.HandPlaced = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Size FillItems()
        {
            var size = new Size();
            // Rebuild order matters: first one item per data column in column order, then
            // calculated measures, then calculated hierarchies of this table; RefreshItemsData
            // relies on the columns coming first.
            tRadarList1.Clear();
            foreach (GenericDataColumn dc in FDataTable.Columns)
            {
                var item = new TRadarListItem(_CubeEditor, tRadarList1,
                    dc, this);
                tRadarList1.Add(item);
            }
            foreach (var m in _Cube.Measures)
                if (m.CalculatedByRows && m.FDataTable == FDataTable.TableName)
                {
                    var item = new TRadarListItem(_CubeEditor, tRadarList1,
                        (GenericDataColumn)null, this);
                    item.Measure = m;
                    item.Text = m.DisplayName;
                    tRadarList1.Add(item);
                }
            foreach (var d in _Cube.Dimensions)
            {
                foreach (var h in d.Hierarchies)
                {
                    if (h.CalculatedByRows && h.FDataTable == FDataTable.TableName)
                    {
                        // Hierarchies of type HBMTNone get a plain list item; all other types get
                        // a DateTime item.
                        if (h.BIMembersType == THierBIMemberType.HBMTNone)
                        {
                            var item = new TRadarListItem(_CubeEditor, tRadarList1,
                                (GenericDataColumn)null, this);
                            item.Hierarchy = h;
                            // Calculated hierarchies without a display field get a generated name
                            // here, which also writes it back to the hierarchy.
                            if (string.IsNullOrEmpty(h.FDisplayField))
                                h.FDisplayField = TCubeManager.GetNewFieldName(this);
                            item.Text = h.FDisplayField;
                            tRadarList1.Add(item);
                        }
                        else
                        {
                            // A DateTime hierarchy is represented by one list item per display
                            // field; later hierarchies on the same field are skipped so the field
                            // is not shown twice.
                            if (!tRadarList1.ContainsField(h.FDisplayField))
                            {
                                var item = new TRadarListItemDataTime(_CubeEditor, tRadarList1, this);
                                item.Hierarchy = h;
                                if (string.IsNullOrEmpty(h.FDisplayField))
                                    h.FDisplayField = TCubeManager.GetNewFieldName(this);
                                item.Text = h.FDisplayField;
                                item.SetItemType();
                                tRadarList1.Add(item);
                            }
                        }
                    }
                }
            }
            // Binds the column items; with AifNeed true the removal pass runs only when WasChanged
            // is set.
            RefreshItemsData(true);
            return size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RefreshItemsData(bool AifNeed)
        {
            #region RefreshItemsAmount
            // Assumes the list starts with one item per data column in column order, as FillItems
            // builds it, so the i-th column maps to the i-th item. After the loop, i equals the
            // column count.
            var i = 0;
            foreach (GenericDataColumn dc in FDataTable.Columns)
            {
                // The item index advances together with the column index.
                var item = tRadarList1.Item(i++);
                TCubeHierarchy h = null;
                // A measure for the column is looked up by table and column name; it is used only
                // when no hierarchy matches.
                var m = _Cube.Dimensions.FindByMeasure(FDataTable.TableName, dc.ColumnName);
                foreach (var d in _Cube.Dimensions)
                {
                    foreach (var hie in d.Hierarchies)
                    {
                        // Hierarchies with origin hoModifiedByUser are skipped, as are hierarchies
                        // from other tables.
                        if (hie.Origin != THierarchyOrigin.hoModifiedByUser &&
                            hie.FDataTable == FDataTable.TableName)
                        {
                            if (hie.CalculatedByRows)
                            {
                                // A row-calculated hierarchy matches a column only when it is not
                                // of type HBMTNone and its display field is the column name.
                                if (hie.BIMembersType != THierBIMemberType.HBMTNone &&
                                    hie.DisplayField == dc.ColumnName)
                                {
                                    h = hie;
                                    break;
                                }
                                else
                                    continue;
                            }
                            else
                            {
                                // Any other hierarchy matches only when this item is bound to the
                                // same column and the hierarchy's display field is that column.
                                if (item.DataColumn != null &&
                                    item.DataColumn.ColumnName == dc.ColumnName)
                                {
                                    if (hie.DisplayField == dc.ColumnName)
                                    {
                                        h = hie;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // The inner break leaves only the hierarchy loop; this check also leaves the
                    // dimension loop, so the first match in dimension order, then hierarchy order,
                    // wins.
                    if (h != null)
                        break;
                }
                IEnumerable e = null;
                if (item != null)
                {
                    // The item's Data before rebinding is kept for the comparison at the end.
                    e = item.Data as IEnumerable;
                    if (h != null)
                    {
                        if (h.BIMembersType != THierBIMemberType.HBMTNone)
                        {
                            // For a DateTime part, the owning DateTime hierarchy is looked up; it
                            // replaces h only when it is of type HBMTNone and lists h among its
                            // children.
                            var hd = TCubeManager.GetDateTimeHierarchyFor(h);
                            if (hd != null)
                                if (hd.BIMembersType == THierBIMemberType.HBMTNone
                                    && hd.ChildrenList.Contains(h))
                                {
                                    if (hd.IDFieldType != null)
                                        hd.IDFieldType = typeof(System.DateTime);
                                    if (hd.DisplayFieldType != null)
                                        hd.DisplayFieldType = typeof(System.DateTime);
                                    // The item is bound to the parent DateTime hierarchy instead
                                    // of the part found for this column, so the column shows the
                                    // DateTime hierarchy.
                                    h = hd; // hide DateTime item
                                }
                        }
                        // A found hierarchy takes precedence over a found measure.
                        item.Hierarchy = h;
                    }
                    else if (m != null)
                        item.Measure = m;
                    // A bool Tag marks an item whose binding is to be dropped; its hierarchy,
                    // measure and tag are cleared before the Data comparison below.
                    if (item.Tag is bool)
                    {
                        item.Hierarchy = null;
                        item.Measure = null;
                        item.Tag = null;
                    }
                    // Repaints only when the binding change produced a different Data object than
                    // before, avoiding a redraw of every item on each refresh.
                    if (!object.ReferenceEquals(item.Data, e))
                        item.Invalidate();
                }
            }
            // With AifNeed set and nothing changed, only the per-column bindings are refreshed;
            // the removal and resize pass runs only when WasChanged is set or AifNeed is false.
            if (AifNeed && !_WasChanged)
                return;
            #endregion
            #region RemoveItemsAmount
            var IsRemove = false;
            // Items past the last data column are the calculated measures and hierarchies added by
            // FillItems; walking backwards keeps the remaining indices valid while items flagged
            // with a bool Tag are removed.
            for (var j = tRadarList1.ItemsCount - 1; j >= i; j--)
            {
                var dc = tRadarList1.Item(j);
                // Records whether any item was removed, which decides the resize step below.
                IsRemove |= (dc.Tag is bool);
                if (dc.Tag is bool)
                    tRadarList1.RemoveItem(j);
            }
            #endregion
            if (IsRemove)
            {
                // Reassigning the current height after removals makes the card lay out again so it
                // can shrink to the shorter list.
                var h = Height;
                Height = h;
            }
            // Turning auto-size on lets each item take its natural height, then turning it off
            // keeps that height while stretching every item to the full list width.
            AutoSizing(true);
            AutoSizing(false);
            // Until WasChanged is set again, later AifNeed refreshes skip the removal pass.
            _WasChanged = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void MouseItemDown(object sender, TEventMouseItemDownArgs arg)
        {
            // Only a TRadarListItem sender changes the focused item.
            var item = sender as TRadarListItem;
            if (item != null)
                _CubeTables.FocusedListItem = item;
            
        }

        internal TAnchorCollectionBase Anchors
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Anchors;
            }
        }

        /// <summary>
        /// The caption text is the name: stored positions, the cube's fact table name and DateTime
        /// item names read it, while item matching uses the data table's own TableName.
        /// </summary>
        public string TableName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return lbCaption.Text;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                lbCaption.Text = value;
            }
        }

        public StatusStrip StatusStrip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ssHelp;
            }
        }

        private TCubeEditor _CubeEditor;
        private TCubeTables _CubeTables;
        public TCubeTables CubeTables
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _CubeTables;
            }
        }

        /// <summary>
        /// A card not attached to a table collection is never the fact table.
        /// </summary>
        public bool ItsFactTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _CubeTables != null && _CubeTables.FactTable == this;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value)
                {
                    // Only one table can be the fact table: the previous one is cleared and the
                    // cube's fact table name is reset before this table takes it.
                    if (_CubeTables._FactTable != null)
                        if (_CubeTables._FactTable != this)
                        {
                            // Setting false on the previous card runs its else branch, which
                            // resets its caption and clears the outsider flag on every card before
                            // this card marks outsiders for itself.
                            _CubeTables._FactTable.ItsFactTable = false;
                            _CubeTables.CubeEditor.Cube.FactTableName = string.Empty;
                        }
                    _CubeTables.CubeEditor.Cube.FactTableName = TableName;
                    _CubeTables._FactTable = this;
                    // A yellow caption with black text marks the fact table.
                    pnCaption.BackColor = Color.Yellow;
                    lbCaption.ForeColor = Color.Black;
                    // Choosing which cards become outsiders relative to this fact table is left to
                    // TCubeTables.
                    TCubeTables.SetOutSidersForFactTable(this);
                    // While the table set is being updated, clearing outsiders and running the
                    // after-manage step are skipped.
                    if (!_CubeTables.UpdateProcess)
                    {
                        _CubeTables.RemoveAllFromOutSiders();
                        _CubeEditor.Manager.AfterManaring(this,
                            new TEventAfterManageringArgs());
                    }
                }
                else
                {
                    if (_CubeTables._FactTable == this)
                        _CubeTables._FactTable = null;
                    // Returns the caption to the normal blue.
                    pnCaption.BackColor = Color.Blue;
                    if (ItsOutSider)
                        lbCaption.ForeColor = Color.White;
                    else
                        lbCaption.ForeColor = Color.LightGray;
                    // With no fact table, no table counts as an outsider, so every card is enabled
                    // again.
                    foreach (TCubeTable item in CubeTables)
                        item.ItsOutSider = false;
                }
            }
        }

        internal TRadarList RadarList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return tRadarList1;
            }
        }

        /// <summary>
        /// Press point in the coordinates of the control that was pressed; set by both the caption
        /// and the list mouse-down handlers.
        /// </summary>
        Point FMouseDown;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            FMouseDown = e.Location;
            // Brings the card above the other cards, so it is drawn on top while it is dragged.
            BringToFront();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var p = e.Location;
                // Moves the card by the mouse offset since the button press, so the point grabbed
                // on the caption stays under the cursor.
                p -= new Size(FMouseDown);
                // The old bounds are saved before moving so that area can be repainted.
                var r = new Rectangle(this.Location, this.Size);
                this.Left += p.X;
                this.Top += p.Y;
                // The parent is redrawn as well as the old card area so connector lines drawn on
                // it follow the card.
                Parent.Invalidate();
                Parent.Invalidate(r);
            }
            // Status help is refreshed on every mouse move over the caption, whether or not a
            // button is pressed.
            _CubeEditor.RefreshStatusHelp(this, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetRectByItem(ref SydeMex.CyriTia.WinForms.Common.TRectUsial ARU)
        {
            // The rectangle takes the card's horizontal extent.
            ARU.Left = Left;
            ARU.Right = Right;
            // ARU arrives with Top relative to the list; the card and list offsets are added to
            // place it in parent coordinates.
            ARU.Top += Top + tRadarList1.Top;
            ARU.Bottom = ARU.Top + ARU.Height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TRadarListItem Items(int index)
        {
            return tRadarList1.Item(index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Add(TRadarListItem AItem)
        {
            tRadarList1.Add(AItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void listView1_MouseDown(object sender, MouseEventArgs e)
        {
            FMouseDown = e.Location;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void listView1_Move(object sender, EventArgs e)
        {
            Point p = Control.MousePosition;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TRadarListItem FindColumn(string AColumnName)
        {
            // Matching is by item text, so calculated items are found by their display names as
            // well.
            return tRadarList1.FindItemWithText(AColumnName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator<TRadarListItem> IEnumerable<TRadarListItem>.GetEnumerator()
        {
            // Both enumerators delegate to the list's generic enumerator.
            return (tRadarList1 as IEnumerable<TRadarListItem>).GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return (tRadarList1 as IEnumerable<TRadarListItem>).GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Remove(TRadarListItem AItem)
        {
            tRadarList1.Remove(AItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool PresentAnyMeasure()
        {
            // Returns true at the first item with a measure, and false for an empty list.
            foreach (var item in this)
                if (item.Measure != null)
                    return true;
            return false;
        }

        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        private IContainer components;
        private Panel pnCaption;
        private Label lbCaption;
        private StatusStrip ssHelp;
        private ToolStripDropDownButton tdbAddNew;
        private ToolStripMenuItem miHierarchy;
        private ToolStripMenuItem miHierarchyDT;
        private ToolStripMenuItem miMeasure;
        private Panel pnBack;
        private TRadarList tRadarList1;
        /// <summary>
        /// Designer sample items placed in the list; FillItems calls Clear on the list before
        /// adding the real items.
        /// </summary>
        private TRadarListItem tRadarListItem1;
        private TRadarListItem tRadarListItem4;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: caption docked at the top, status strip at the bottom, and pnBack
        /// filling the rest with a top-down flow list. The card is AutoSize with GrowAndShrink.
        /// pnBack is added to Controls first, so it docks last and fills the space the caption and
        /// strip leave.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TCubeTable));
            this.pnCaption = new System.Windows.Forms.Panel();
            this.lbCaption = new System.Windows.Forms.Label();
            this.ssHelp = new System.Windows.Forms.StatusStrip();
            this.tdbAddNew = new System.Windows.Forms.ToolStripDropDownButton();
            this.miHierarchy = new System.Windows.Forms.ToolStripMenuItem();
            this.miHierarchyDT = new System.Windows.Forms.ToolStripMenuItem();
            this.miMeasure = new System.Windows.Forms.ToolStripMenuItem();
            this.pnBack = new System.Windows.Forms.Panel();
            this.tRadarList1 = new SydeMex.WinForms.Desktop.TRadarList();
            this.tRadarListItem1 = new SydeMex.WinForms.Desktop.TRadarListItem();
            this.tRadarListItem4 = new SydeMex.WinForms.Desktop.TRadarListItem();
            this.pnCaption.SuspendLayout();
            this.ssHelp.SuspendLayout();
            this.pnBack.SuspendLayout();
            this.tRadarList1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnCaption
            // 
            this.pnCaption.AutoSize = true;
            this.pnCaption.BackColor = System.Drawing.Color.Blue;
            this.pnCaption.Controls.Add(this.lbCaption);
            this.pnCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnCaption.Location = new System.Drawing.Point(0, 0);
            this.pnCaption.Margin = new System.Windows.Forms.Padding(1);
            this.pnCaption.MinimumSize = new System.Drawing.Size(25, 10);
            this.pnCaption.Name = "pnCaption";
            this.pnCaption.Padding = new System.Windows.Forms.Padding(5);
            this.pnCaption.Size = new System.Drawing.Size(105, 24);
            this.pnCaption.TabIndex = 0;
            this.pnCaption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            this.pnCaption.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            // 
            // lbCaption
            // 
            this.lbCaption.AutoSize = true;
            this.lbCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbCaption.ForeColor = System.Drawing.SystemColors.Window;
            this.lbCaption.Location = new System.Drawing.Point(5, 5);
            this.lbCaption.Margin = new System.Windows.Forms.Padding(1);
            this.lbCaption.MinimumSize = new System.Drawing.Size(10, 10);
            this.lbCaption.Name = "lbCaption";
            this.lbCaption.Size = new System.Drawing.Size(60, 13);
            this.lbCaption.TabIndex = 0;
            this.lbCaption.Text = "lbCaption";
            this.lbCaption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            this.lbCaption.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            // 
            // ssHelp
            // 
            this.ssHelp.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.ssHelp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tdbAddNew});
            this.ssHelp.Location = new System.Drawing.Point(0, 72);
            this.ssHelp.Name = "ssHelp";
            this.ssHelp.ShowItemToolTips = true;
            this.ssHelp.Size = new System.Drawing.Size(105, 22);
            this.ssHelp.TabIndex = 2;
            this.ssHelp.Text = "statusStrip1";
            // 
            // tdbAddNew
            // 
            this.tdbAddNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tdbAddNew.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miHierarchy,
            this.miHierarchyDT,
            this.miMeasure});
            this.tdbAddNew.Image = global::SydeMex.CyriTia.WPF.Desktop.Properties.Resources.Calculator;
            this.tdbAddNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tdbAddNew.Name = "tdbAddNew";
            this.tdbAddNew.Size = new System.Drawing.Size(29, 20);
            this.tdbAddNew.Text = "New Calc";
            // 
            // miHierarchy
            // 
            this.miHierarchy.Image = global::SydeMex.CyriTia.WPF.Desktop.Properties.Resources.MeasureFile;
            this.miHierarchy.ImageTransparentColor = System.Drawing.Color.White;
            this.miHierarchy.Name = "miHierarchy";
            this.miHierarchy.Size = new System.Drawing.Size(152, 22);
            this.miHierarchy.Text = "Hierarchy";
            // 
            // miHierarchyDT
            // 
            this.miHierarchyDT.Image = global::SydeMex.CyriTia.WPF.Desktop.Properties.Resources.MeasureFile;
            this.miHierarchyDT.ImageTransparentColor = System.Drawing.Color.White;
            this.miHierarchyDT.Name = "miHierarchyDT";
            this.miHierarchyDT.Size = new System.Drawing.Size(152, 22);
            this.miHierarchyDT.Text = "Hierarchy as DateTime";
            // 
            // miMeasure
            // 
            this.miMeasure.Image = global::SydeMex.CyriTia.WPF.Desktop.Properties.Resources.OrgChart;
            this.miMeasure.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.miMeasure.Name = "miMeasure";
            this.miMeasure.Size = new System.Drawing.Size(152, 22);
            this.miMeasure.Text = "Measure";
            // 
            // pnBack
            // 
            this.pnBack.AutoSize = true;
            this.pnBack.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnBack.Controls.Add(this.tRadarList1);
            this.pnBack.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnBack.Location = new System.Drawing.Point(0, 24);
            this.pnBack.Margin = new System.Windows.Forms.Padding(1);
            this.pnBack.Name = "pnBack";
            this.pnBack.Padding = new System.Windows.Forms.Padding(1);
            this.pnBack.Size = new System.Drawing.Size(105, 48);
            this.pnBack.TabIndex = 3;
            // 
            // tRadarList1
            // 
            this.tRadarList1.AutoSize = true;
            this.tRadarList1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tRadarList1.BackColor = System.Drawing.SystemColors.Window;
            this.tRadarList1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tRadarList1.Controls.Add(this.tRadarListItem1);
            this.tRadarList1.Controls.Add(this.tRadarListItem4);
            this.tRadarList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tRadarList1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.tRadarList1.Location = new System.Drawing.Point(1, 1);
            this.tRadarList1.MinimumSize = new System.Drawing.Size(30, 14);
            this.tRadarList1.Name = "tRadarList1";
            this.tRadarList1.Size = new System.Drawing.Size(103, 46);
            this.tRadarList1.TabIndex = 1;
            // 
            // tRadarListItem1
            // 
            this.tRadarListItem1.AllowDrop = true;
            this.tRadarListItem1.AutoSize = true;
            this.tRadarListItem1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tRadarListItem1.DateTimeButton = false;
            this.tRadarListItem1.Hierarchy = null;
            this.tRadarListItem1.ItemsType = SydeMex.WinForms.Desktop.TItemsType.itNone;
            this.tRadarListItem1.Location = new System.Drawing.Point(0, 0);
            this.tRadarListItem1.Margin = new System.Windows.Forms.Padding(0);
            this.tRadarListItem1.Measure = null;
            this.tRadarListItem1.Name = "tRadarListItem1";
            this.tRadarListItem1.Padding = new System.Windows.Forms.Padding(1, 1, 1, 4);
            this.tRadarListItem1.Size = new System.Drawing.Size(99, 21);
            this.tRadarListItem1.TabIndex = 0;
            this.tRadarListItem1.Text = "tRadarListItem1";
            // 
            // tRadarListItem4
            // 
            this.tRadarListItem4.AllowDrop = true;
            this.tRadarListItem4.AutoSize = true;
            this.tRadarListItem4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tRadarListItem4.DateTimeButton = false;
            this.tRadarListItem4.ItemsType = SydeMex.WinForms.Desktop.TItemsType.itNone;
            this.tRadarListItem4.Location = new System.Drawing.Point(0, 21);
            this.tRadarListItem4.Margin = new System.Windows.Forms.Padding(0);
            this.tRadarListItem4.Measure = null;
            this.tRadarListItem4.Name = "tRadarListItem4";
            this.tRadarListItem4.Padding = new System.Windows.Forms.Padding(1, 1, 1, 4);
            this.tRadarListItem4.Size = new System.Drawing.Size(99, 21);
            this.tRadarListItem4.TabIndex = 0;
            this.tRadarListItem4.Text = "tRadarListItem4";
            // 
            // TCubeTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.pnBack);
            this.Controls.Add(this.ssHelp);
            this.Controls.Add(this.pnCaption);
            this.DoubleBuffered = true;
            this.Name = "TCubeTable";
            this.Size = new System.Drawing.Size(105, 94);
            this.pnCaption.ResumeLayout(false);
            this.pnCaption.PerformLayout();
            this.ssHelp.ResumeLayout(false);
            this.ssHelp.PerformLayout();
            this.pnBack.ResumeLayout(false);
            this.pnBack.PerformLayout();
            this.tRadarList1.ResumeLayout(false);
            this.tRadarList1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
