/*
 * Provides one row of a cube-table column list in a WinForms cube designer, standing for a data
 * column or a table and bound to at most one cube hierarchy or measure at a time. The Hierarchy
 * and Measure setters clear each other, set a tooltip and assign ItemsType. Assigning ItemsType
 * only picks the icon, while reading it derives the kind again from the bound objects. Mouse
 * handlers highlight the row, build a context menu from that kind, open the tree node or the
 * BI-members editor, and start a drag. Menu and editor callbacks pass the work to the editor's
 * Manager and then make this row the focused item. OnPaint draws the row, the dashed focus border
 * and the anchor places. The full constructor must store the column and table before
 * SetTypeAsDataColumn re-runs Init, because Init wires the "..." button only for DateTime columns.
 */
namespace SydeMex.WinForms.Desktop
{
    using SydeMex.CyriTia.WPF;
    using SydeMex.CyriTia.WPF.Common;
    using SydeMex.CyriTia.WPF.Desktop;
    using SydeMex.CyriTia.WinForms.Common;
    using DrawCaches = SydeMex.CyriTia.WPF.Export.DrawCaches;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class TRadarListItem : Panel
    {
        /// <summary>
        /// Position of this row in its parent list, set when the parent changes; OnKeyDown uses it
        /// to move focus to the neighbouring row.
        /// </summary>
        private int _Index;
        /// <summary>
        /// The small "..." button docked on the right; Init parents it and wires its click only for
        /// DateTime columns, and DateTimeButton toggles its visibility.
        /// </summary>
        protected Button _Button;
        private TCubeEditor _CubeEditor;
        /// <summary>
        /// BI member types offered for a date column; _Button_Click rebuilds it from the tree
        /// before opening the editor, and SetTypeAsDataColumn resets it to defaults for DateTime
        /// columns.
        /// </summary>
        protected TrsBITypeSet _BIMembersTypeSet = TDefMembers.GetDefaultSet();
        protected TCubeHierarchy _Hierarchy;
        private TCubeMeasure _Measure;
        /// <summary>
        /// Back colour saved on mouse enter so mouse leave can restore it after the hover
        /// darkening.
        /// </summary>
        private Color OldColor;
        private ToolTip _ToolTip;
        internal TRadarList _RadarList;
        private GenericDataColumn _DataColumn;
        private TCubeTable _CubeTable;
        /// <summary>
        /// Makes the ItemsType getter report itUDDateTime even without a DateTime column.
        /// </summary>
        protected bool _DateTimeEmulator;
        private Image _Image;
        private string _Text;
        /// <summary>
        /// Connection points of arrows drawn to this row; OnPaint recomputes their places on every
        /// repaint.
        /// </summary>
        private TAnchorCollection _Anchors;

        public event TEventDrawRadarListItem OnDrawItem;

        public event TEventMouseItemDown OnEventMouseItemDown;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return $"Text={Text} ItemType={ItemsType.ToString()}";
        }

        public TCubeEditor CubeEditor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._CubeEditor;
            }
        }

        internal TrsBITypeSet BIMembersTypeSet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._BIMembersTypeSet;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._BIMembersTypeSet = value;
            }
        }

        /// <summary>
        /// Binding a hierarchy drops any bound measure, so Data never carries both after this
        /// setter runs.
        /// </summary>
        public SydeMex.CyriTia.WPF.TCubeHierarchy Hierarchy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._Hierarchy;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._Measure = null;
                this._Hierarchy = value;
                if (value != null)
                {
                    // The ItemsType assignments below pick the icon through the ItemsType setter;
                    // the getter still derives the reported kind from the stored objects.
                    this.CubeEditor.SetTooltip(this, value.Description);
                    // A DateTime column takes precedence over a rows-calculated or parent-child
                    // hierarchy, and also shows the "..." button.
                    if ((this._DataColumn != null) && (this._DataColumn.DataType == typeof(DateTime)))
                    {
                        this.ItemsType = TItemsType.itUDDateTime;
                        this.DateTimeButton = true;
                    }
                    else if (value.CalculatedByRows)
                    {
                        this.ItemsType = TItemsType.itCalcHierarchy;
                    }
                    else if (!string.IsNullOrEmpty(this._Hierarchy.IDField) && !string.IsNullOrEmpty(this._Hierarchy.ParentField))
                    {
                        this.ItemsType = TItemsType.itHierParendChild;
                    }
                    else
                    {
                        this.ItemsType = TItemsType.itHierAttribute;
                    }
                }
                else
                {
                    this.ItemsType = TItemsType.itNone;
                }
            }
        }

        internal bool ArrowPresent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (this.Anchors.Count > 0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ArrowClosePresent(TArrowClose Aparam)
        {
            if (!this.ArrowPresent)
            {
                return false;
            }
            foreach (TAnchor anchor in this.Anchors)
            {
                if (anchor.ArrowClose == Aparam)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirror of the Hierarchy setter: binding a measure drops the hierarchy and chooses a
        /// calculated or plain measure icon.
        /// </summary>
        public TCubeMeasure Measure
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._Measure;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._Measure = value;
                this._Hierarchy = null;
                if (value != null)
                {
                    this.CubeEditor.SetTooltip(this, value.Description);
                    if (value.CalculatedByRows)
                    {
                        this.ItemsType = TItemsType.itCalcMeasure;
                    }
                    else
                    {
                        this.ItemsType = TItemsType.itMeasure;
                    }
                }
                else
                {
                    this.ItemsType = TItemsType.itNone;
                }
            }
        }

        /// <summary>
        /// Returns the bound hierarchy when there is one, else the measure, else null; the
        /// hierarchy wins if both fields were set directly.
        /// </summary>
        public object Data
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this._Hierarchy != null)
                {
                    return this._Hierarchy;
                }
                if (this._Measure == null)
                {
                    return null;
                }
                return this._Measure;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataReset()
        {
            this._Hierarchy = null;
            this._Measure = null;
        }

        public int Index
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._Index;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Init(string AText)
        {
            this.SuspendLayout();
            base.AutoSize = true;
            base.AllowDrop = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            base.BorderStyle = BorderStyle.None;
            this._Button = new Button();
            this._Button.Visible = false;
            this._Button.Dock = DockStyle.Right;
            this._Button.Size = new Size(0x10, 0x10);
            this._Button.MinimumSize = this._Button.Size;
            this._Button.Text = "..";
            // Only a DateTime column gets the button attached as a child and wired to its click
            // handler; other rows keep an unparented button, which GetPreferredSize then leaves
            // out of the width.
            if ((this._DataColumn != null) && (this._DataColumn.DataType == typeof(DateTime)))
            {
                this._Button.Parent = this;
                this._Button.BringToFront();
                this._Button.Click += new EventHandler(this._Button_Click);
            }
            base.Margin = new Padding(0);
            base.Padding = new Padding(2, 2, 2, 2);
            base.TabIndex = 0;
            this._Text = AText;
            this.ResumeLayout(false);
            base.PerformLayout();
            // The anchor collection is created after layout resumes and is bound to this row as
            // its owner.
            this._Anchors = new TAnchorCollection(this);
        }

        public bool DateTimeButton
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._Button.Visible;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._Button.Visible = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void _Button_Click(object sender, EventArgs e)
        {
            bool fillDefaults;
            // The set is cleared first, so members collected on an earlier click never carry over.
            this._BIMembersTypeSet.Clear();
            fillDefaults = true;
            if (this.Hierarchy != null)
            {
                TCubeDimension dimension = this.Hierarchy.Dimension;
                TCubeDimension nodeDimension = null;
                TCubeEditorTreeItem dimensionNode = null;
                foreach (TreeNode node in this._CubeEditor.CubeEditorTree.Nodes)
                {
                    TCubeEditorTreeItem treeItem = node as TCubeEditorTreeItem;
                    nodeDimension = treeItem.Tag as TCubeDimension;
                    if (ReferenceEquals(dimension, nodeDimension) && (nodeDimension != null))
                    {
                        dimensionNode = treeItem;
                        break;
                    }
                }
                if (dimensionNode != null)
                {
                    foreach (TreeNode hierarchyNode in dimensionNode.Nodes)
                    {
                        TCubeHierarchy nodeHierarchy = hierarchyNode.Tag as TCubeHierarchy;
                        if ((((nodeHierarchy != null) && (nodeHierarchy.FDataTable == this.Hierarchy.FDataTable)) && (nodeHierarchy.FDisplayField == this.Hierarchy.FDisplayField)) && ((nodeHierarchy.Origin == THierarchyOrigin.itAttribute) && (nodeHierarchy.BIMembersType != TBIMembersType.bimtNone)))
                        {
                            TMemberData data = TDefMembers.FindByBIMember(nodeHierarchy.BIMembersType);
                            data.FormatString = nodeHierarchy.FormatString;
                            this._BIMembersTypeSet.AddMemberData(data);
                        }
                        if (((nodeHierarchy != null) && (nodeHierarchy.FDisplayField == this.Hierarchy.FDisplayField)) && (nodeHierarchy.Origin == THierarchyOrigin.itUserDefined))
                        {
                            fillDefaults = false;
                        }
                    }
                }
            }
            // Defaults are filled only when the scan found nothing and no user-defined hierarchy
            // on this field exists; with no bound hierarchy the scan is skipped and defaults are
            // always used.
            if (this._BIMembersTypeSet.Count == 0)
            {
                if (fillDefaults)
                {
                    TCubeEditorTool.ResetDefaultBIMembers(ref this._BIMembersTypeSet);
                }
            }
            // The three editor events come back to this row, and each one re-runs the date-time
            // hierarchy build through the Manager.
            rsCubeEditBIList editor = new rsCubeEditBIList(this) {
                HierExist = this._Hierarchy != null
            };
            editor.OnBIChanged += new TEventBIChanged(this.editor_OnBIChanged);
            editor.OnOkPressed += new TEventBIChanged(this.editor_OnOkPressed);
            editor.OnResetClick += new TEventBIChanged(this.editor_OnResetClick);
            editor.ShowEditor();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _Label_MouseEnter(object sender, EventArgs e)
        {
            if (!ReferenceEquals(this._CubeEditor.CubeTables.FocusedListItem, this))
            {
                this.OldColor = base.BackColor;
                base.BackColor = TCommon.ColorBrightDown(base.BackColor, 80);
            }
            this.CubeEditor.RefreshStatusHelp(this, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TRadarListItem_MouseMove(object sender, MouseEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _Label_MouseLeave(object sender, EventArgs e)
        {
            base.BackColor = this.OldColor;
            this._CubeEditor.RefreshStatusHelp(null, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _Label_MouseClick(object sender, MouseEventArgs e)
        {
            if (this.OnEventMouseItemDown != null)
            {
                TEventMouseItemDownArgs Aparam = new TEventMouseItemDownArgs(this, this._RadarList);
                this.OnEventMouseItemDown(this, Aparam);
            }
            // A right press builds a fresh menu from the current ItemsType on each click, so the
            // offered actions always match the present binding.
            if (e.Button == MouseButtons.Right)
            {
                TContextMenu ACM = new TContextMenu();
                this.FillContextMenu(ACM);
                ACM.Show(Control.MousePosition);
            }
            // A single left press asks the editor to reveal the tree node for the bound hierarchy
            // or measure; Data may be null here.
            if ((e.Clicks == 1) && (e.Button == MouseButtons.Left))
            {
                this._CubeEditor.ShowNodeWithData(this.Data);
            }
            // A left double press on a date row that already has a binding opens the BI list
            // editor, the same as the "..." button does without its tree scan.
            if ((((this.ItemsType == TItemsType.itUDDateTime) && (e.Button == MouseButtons.Left)) && (e.Clicks == 2)) && (this.Data != null))
            {
                rsCubeEditBIList editor = new rsCubeEditBIList(this) {
                    HierExist = this._Hierarchy != null
                };
                editor.OnBIChanged += new TEventBIChanged(this.editor_OnBIChanged);
                editor.OnOkPressed += new TEventBIChanged(this.editor_OnOkPressed);
                editor.OnResetClick += new TEventBIChanged(this.editor_OnResetClick);
                editor.ShowEditor();
            }
            // The same condition as the block above, so a qualifying double-click runs the editor
            // code only once.
            else if (((e.Clicks == 2) && ((e.Button == MouseButtons.Left) && (this.ItemsType == TItemsType.itUDDateTime))) && (this.Data != null))
            {
                rsCubeEditBIList editor = new rsCubeEditBIList(this) {
                    HierExist = this._Hierarchy != null
                };
                editor.OnBIChanged += new TEventBIChanged(this.editor_OnBIChanged);
                editor.OnOkPressed += new TEventBIChanged(this.editor_OnOkPressed);
                editor.OnResetClick += new TEventBIChanged(this.editor_OnResetClick);
                editor.ShowEditor();
            }
            this.Focus();
            // DoDragDrop runs after the focus change, so a drag always starts from the focused
            // row.
            base.DoDragDrop(this, DragDropEffects.All);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void editor_OnResetClick(object sender, TEventBIChangedArgs e)
        {
            TCubeDimension Item = this.Hierarchy.Dimension;
            TCubeHierarchy item = null;
            foreach (TCubeHierarchy hierarchy in this._Hierarchy.Dimension.Hierarchies)
            {
                // The match is by display name against the column name (or Text when there is no
                // column) and by user-defined origin; the first match wins.
                if ((hierarchy.DisplayName == this._DataColumn_Caption) && (hierarchy.Origin == THierarchyOrigin.itUserDefined))
                {
                    item = hierarchy;
                    break;
                }
            }
            if (item == null)
            {
                item = new TCubeHierarchy();
                item.Init(this._Hierarchy.Dimension);
                item.FDisplayName = this._DataColumn_Caption;
                item.Origin = THierarchyOrigin.itUserDefined;
                this._Hierarchy.Dimension.Hierarchies.Add(item);
            }
            // Item holds the dimension read before this call, so the Manager gets the original
            // dimension even though the Hierarchy setter replaces the binding here.
            this.Hierarchy = this._CubeEditor.Manager.AddHierDateTimeAGAIN(this, new TManagerArgs(this, Item));
            item.ChildrenList.Clear();
            // The children are taken from the dimension of the newly assigned hierarchy; the list
            // is cleared first so stale members do not remain.
            foreach (TCubeHierarchy child in this._Hierarchy.Dimension.Hierarchies)
            {
                if (child.BIMembersType != TBIMembersType.bimtNone)
                {
                    item.ChildrenList.Add(child);
                }
            }
            // The after-managing notification is raised before focus is restored to this row.
            this._CubeEditor.Manager.AfterManaring(this, new TEventAfterManageringArgs());
            this._CubeEditor.CubeTables.FocusedListItem = this;
        }

        private string _DataColumn_Caption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this._DataColumn != null)
                {
                    return this._DataColumn.ColumnName;
                }
                return this.Text;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void editor_OnOkPressed(object sender, TEventBIChangedArgs e)
        {
            TCubeDimension Item = this.Hierarchy.Dimension;
            SydeMex.CyriTia.WPF.TCubeHierarchy Alvl = this._CubeEditor.Manager.AddHierDateTimeAGAIN(this, new TManagerArgs(this, Item));
            if (((Alvl != null) && (this.Hierarchy != null)) && ((Alvl.BIMembersType != TBIMembersType.bimtNone) && this.Hierarchy.ChildrenList.Contains(Alvl)))
            {
                Alvl = this.Hierarchy;
            }
            // Skipping an equal assignment avoids re-running the Hierarchy setter, which would
            // reset the tooltip and icon.
            if (!ReferenceEquals(this.Hierarchy, Alvl))
            {
                this.Hierarchy = Alvl;
            }
            this._CubeEditor.CubeTables.FocusedListItem = this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void editor_OnBIChanged(object sender, TEventBIChangedArgs e)
        {
            TCubeDimension Item = this.Hierarchy.Dimension;
            SydeMex.CyriTia.WPF.TCubeHierarchy Alvl = this._CubeEditor.Manager.AddHierDateTimeAGAIN(this, new TManagerArgs(this, Item));
            if (((Alvl != null) && (this.Hierarchy != null)) && ((Alvl.BIMembersType != TBIMembersType.bimtNone) && this.Hierarchy.ChildrenList.Contains(Alvl)))
            {
                Alvl = this.Hierarchy;
            }
            if (!ReferenceEquals(this.Hierarchy, Alvl))
            {
                this.Hierarchy = Alvl;
            }
            this._CubeEditor.CubeTables.FocusedListItem = this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool IsInputKey(Keys keyData)
        {
            if (!TCommon.PresentParam(keyData, Keys.Up) && !TCommon.PresentParam(keyData, Keys.Down))
            {
                return base.IsInputKey(keyData);
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            TCubeTables cubeTables = this._CubeEditor.CubeTables;
            switch (e.KeyCode)
            {
                case Keys.Up:
                {
                    if (this.Index > 0)
                    {
                        cubeTables.FocusedListItem = this._RadarList.Item(this.Index - 1);
                    }
                    cubeTables.FocusedListItem.Focus();
                    break;
                }
                case Keys.Down:
                {
                    if (this.Index < (this._RadarList.ItemsCount - 1))
                    {
                        cubeTables.FocusedListItem = this._RadarList.Item(this.Index + 1);
                    }
                    cubeTables.FocusedListItem.Focus();
                    break;
                }
                default:
                {
                    break;
                }
            }
            this._RadarList.Invalidate(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CMAddMeasure(object sender, EventArgs e)
        {
            TCubeMeasure newMeasure = this._CubeEditor.Manager.AddMeasure(this, new TManagerArgs(this, null));
            this._Measure = newMeasure;
            this.ItemsType = TItemsType.itMeasure;
            this._CubeEditor.CubeTables.FocusedListItem = this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CMRemoveMeasure(object sender, EventArgs e)
        {
            if (this._CubeEditor.Manager.RemoveMeasure(this, new TManagerArgs(this, null)))
            {
                this._Measure = null;
                this.ItemsType = TItemsType.itNone;
            }
            this._CubeEditor.CubeTables.FocusedListItem = this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CMAddHierToOLDDim(object sender, EventArgs e)
        {
            TCubeDimension item = (sender as ToolStripMenuItem).Tag as TCubeDimension;
            this.Hierarchy = this._CubeEditor.Manager.AddHierToOLDDim(this, new TManagerArgs(this, item));
            this._CubeEditor.CubeTables.FocusedListItem = this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CMAddHierToNewDim(object sender, EventArgs e)
        {
            this.Hierarchy = this._CubeEditor.Manager.AddHierToNewDim(this, new TManagerArgs(this, null));
            this._CubeEditor.CubeTables.FocusedListItem = this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CMAddHierTIMEToOLDDim(object sender, EventArgs e)
        {
            TCubeDimension item = (sender as ToolStripMenuItem).Tag as TCubeDimension;
            this.Hierarchy = this._CubeEditor.Manager.AddHierTIMEToOLDDim(this, new TManagerArgs(this._DataColumn, item, this, this._CubeTable, TDefMembers.GetDefaultSet()));
            this._CubeEditor.CubeTables.FocusedListItem = this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CMAddHierTIMEToNewDim(object sender, EventArgs e)
        {
            TCubeDimension item = this._CubeEditor.Manager.AddNewDimQuery(this, new TManagerArgs(this, null));
            if (item != null)
            {
                this.Hierarchy = this._CubeEditor.Manager.AddHierTIMEToOLDDim(this, new TManagerArgs(this, item));
                this._CubeEditor.CubeTables.FocusedListItem = this;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CMRemoveHierarchy(object sender, EventArgs e)
        {
            if (this._Hierarchy != null)
            {
                List<TCubeHierarchy> list = new List<TCubeHierarchy>();
                TCubeDimension dimension = this._Hierarchy.Dimension;
                if (this._Hierarchy.BIMembersType != TBIMembersType.bimtNone)
                {
                    foreach (TCubeHierarchy hierarchy in dimension.Hierarchies)
                    {
                        if (((hierarchy.FDataTable == this._Hierarchy.FDataTable) && (hierarchy.FDisplayField == this._Hierarchy.FDisplayField)) && (hierarchy.FIDField == this._Hierarchy.FIDField))
                        {
                            list.Add(hierarchy);
                        }
                    }
                }
                this._CubeEditor.Manager.RemoveHierarchy(this, new TManagerArgs(this, null));
                foreach (TCubeHierarchy hierarchy2 in list)
                {
                    this._Hierarchy = hierarchy2;
                    this._CubeEditor.Manager.RemoveHierarchy(this, new TManagerArgs(this, null));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillContextMenu(TContextMenu ACM)
        {
            bool measureAdded = false;
            bool isDateColumn = (this._DataColumn != null) && (this._DataColumn.DataType == typeof(DateTime));
            ToolStripMenuItem item = null;
            if (isDateColumn)
            {
                this.ItemsType = TItemsType.itUDDateTime;
            }
            if ((!isDateColumn && ReferenceEquals(this._CubeEditor.CubeTables.FactTable, this._CubeTable)) || (this._CubeEditor.CubeTables.FactTable == null))
            {
                if ((this.Measure == null) || !this.Measure.CalculatedByRows)
                {
                    item = ACM.Add(RadarUtils.GetResStr("d_edMarkMeasure"), new EventHandler(this.CMAddMeasure), this, "MeasuresRoot", Color.White);
                    measureAdded = true;
                }
            }
            if (this.ItemsType == TItemsType.itMeasure)
            {
                ACM.AddSeparator();
                item = ACM.Add(RadarUtils.GetResStr("d_edUnmarkField"), new EventHandler(this.CMRemoveMeasure), this, "delgroup", Color.White);
            }
            if (this.ItemsType == TItemsType.itCalcMeasure)
            {
                ACM.AddSeparator();
                item = ACM.Add(RadarUtils.GetResStr("d_edRemoveMeasure"), new EventHandler(this.CMRemoveMeasure), this, "delgroup", Color.White);
            }
            // The separator is used only after a measure entry on a non-date, arrow-free row that
            // is not yet a measure. For example, an unbound text column on the fact table gets a
            // separator between "Mark as measure" and the hierarchy submenu.
            bool separator = (measureAdded && !this.ArrowPresent) && (!isDateColumn && (this.ItemsType != TItemsType.itMeasure));
            if ((this.ItemsType == TItemsType.itNone) && !isDateColumn)
            {
                if (separator)
                {
                    ACM.AddSeparator();
                }
                // The submenu lists every cube dimension, then a separator (only when there are
                // dimensions), then an entry that creates a new dimension.
                ToolStripMenuItem markHierarchyMenu = ACM.Add(RadarUtils.GetResStr("d_edMarkHierarchyIn"), null, this, null, Color.White);
                foreach (TCubeDimension Adim in this._CubeEditor.Cube.Dimensions)
                {
                    item = ACM.AddDrop(markHierarchyMenu, Adim.DisplayName, new EventHandler(this.CMAddHierToOLDDim), Adim, "FolderDimen", Color.White);
                }
                if (this._CubeEditor.Cube.Dimensions.Count > 0)
                {
                    TPivotManager.AddSeparator(markHierarchyMenu.DropDown.Items);
                }
                item = ACM.AddDrop(markHierarchyMenu, RadarUtils.GetResStr("d_edCreateInNewDim"), new EventHandler(this.CMAddHierToNewDim), this, TCommon.GetResBitmap("NewDocument"), Color.White);
            }
            if (isDateColumn && (this._Hierarchy == null))
            {
                if (separator)
                {
                    ACM.AddSeparator();
                }
                ToolStripMenuItem markDateHierarchyMenu = ACM.Add(RadarUtils.GetResStr("d_edMarkHierarchyIn"), null, this, null, Color.White);
                foreach (TCubeDimension Adim2 in this._CubeEditor.Cube.Dimensions)
                {
                    item = ACM.AddDrop(markDateHierarchyMenu, Adim2.DisplayName, new EventHandler(this.CMAddHierTIMEToOLDDim), Adim2, "FolderDimen", Color.White);
                    // A dimension that already holds a date-time hierarchy is listed but disabled,
                    // so a date column cannot add a second one there.
                    item.Enabled = !this._CubeEditor.Manager.AlreadyPresentDateTime(Adim2);
                }
                if (this._CubeEditor.Cube.Dimensions.Count > 0)
                {
                    TPivotManager.AddSeparator(markDateHierarchyMenu.DropDown.Items);
                }
                item = ACM.AddDrop(markDateHierarchyMenu, RadarUtils.GetResStr("d_edCreateInNewDim"), new EventHandler(this.CMAddHierTIMEToNewDim), this, TCommon.GetResBitmap("NewDocument"), Color.White);
            }
            // Removal is offered for all hierarchy kinds, but only when a hierarchy is really
            // bound; a date column reports itUDDateTime even while unbound.
            if ((((this.ItemsType == TItemsType.itHierAttribute) || (this.ItemsType == TItemsType.itHierParendChild)) || (this.ItemsType == TItemsType.itUDDateTime)) || (this.ItemsType == TItemsType.itCalcHierarchy))
            {
                if (this._Hierarchy != null)
                {
                    if (separator)
                    {
                        ACM.AddSeparator();
                    }
                    if (this.ItemsType == TItemsType.itCalcHierarchy)
                    {
                        item = ACM.Add(RadarUtils.GetResStr("d_edRemoveHierarchy"), new EventHandler(this.CMRemoveHierarchy), this, "delgroup", Color.White);
                    }
                    else
                    {
                        item = ACM.Add(RadarUtils.GetResStr("d_edUnmarkField"), new EventHandler(this.CMRemoveHierarchy), this, "delgroup", Color.White);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TRadarListItem_MouseDoubleClick(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            Rectangle rect = new Rectangle(0, 0, base.Width, base.Height);
            if (base.Enabled)
            {
                graphics.FillRectangle(new SolidBrush(Color.White), rect);
            }
            else
            {
                graphics.FillRectangle(new SolidBrush(Color.LightGray), rect);
            }
            if (this.Image != null)
            {
                graphics.DrawImage(this.Image, new Point(2, 2));
            }
            Rectangle ef = TCommon.RectangleLTRB(20, 0, base.Width, base.Height);
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.FormatFlags = StringFormatFlags.NoWrap;
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            graphics.DrawString(this.Text, base.Font, DrawCaches.GetBrush(base.ForeColor), ef, format);
            if (((this._CubeEditor != null) && (this._CubeEditor.CubeTables != null)) && ReferenceEquals(this._CubeEditor.CubeTables.FocusedListItem, this))
            {
                Pen pen = DrawCaches.GetPen(Color.Blue);
                pen.DashStyle = DashStyle.Dash;
                rect = new Rectangle(0, 0, this._RadarList.Width - 5, base.Height);
                rect.Height -= 1;
                e.Graphics.DrawRectangle(pen, rect);
            }
            if (this.OnDrawItem != null)
            {
                TEventDrawRadarListItemArgs Aparam = new TEventDrawRadarListItemArgs(this);
                this.OnDrawItem(this, Aparam);
            }
            TRadarList parent = base.Parent as TRadarList;
            TCubeTable cubeTable = null;
            if (parent != null)
            {
                cubeTable = this.CubeTable;
            }
            // Anchors get a rectangle in the cube table's parent coordinates. Y adds the table
            // top, the list's container top and this row's top, while X and Width span the whole
            // table, so arrows attach at the table edges on this row's height. This needs a
            // TRadarList parent, because cubeTable is only read in that case.
            if (this.Anchors.Count > 0)
            {
                rect = new Rectangle(0, 0, base.Width, base.Height);
                rect.Y += ((cubeTable.Top + parent.Parent.Top) + base.Top);
                rect.X = cubeTable.Left;
                rect.Width = cubeTable.Right - cubeTable.Left;
                rect.Height = base.Height;
                TRectUsial tRect = new TRectUsial(rect);
                for (int i = 0; i < this.Anchors.Count; i++)
                {
                    this.Anchors[i].SetPlace(tRect);
                }
            }
        }

        public GenericDataColumn DataColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._DataColumn;
            }
        }

        internal TCubeTable CubeTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._CubeTable;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRadarListItem()
        {
            this.Init("label");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRadarListItem(TCubeEditor ACubeEditor, TRadarList ARL, GenericDataColumn ADC, TCubeTable ACubeTable) : this()
        {
            base.SetStyle(ControlStyles.Selectable, true);
            this._CubeEditor = ACubeEditor;
            this._RadarList = ARL;
            this._DataColumn = ADC;
            this._CubeTable = ACubeTable;
            base.Tag = ADC;
            this.OnEventMouseItemDown += new TEventMouseItemDown(ACubeTable.MouseItemDown);
            this.SetTypeAsDataColumn();
            base.MouseEnter += new EventHandler(this._Label_MouseEnter);
            base.MouseLeave += new EventHandler(this._Label_MouseLeave);
            base.MouseMove += new MouseEventHandler(this.TRadarListItem_MouseMove);
            base.MouseDown += new MouseEventHandler(this._Label_MouseClick);
            this._Button.Paint += new PaintEventHandler(this._Button_Paint);
            base.ParentChanged += new EventHandler(this.TRadarListItem_ParentChanged);
            base.DoubleClick += new EventHandler(this.TRadarListItem_MouseDoubleClick);
        }

        public bool DateTimeEmulator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._DateTimeEmulator;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetTypeAsDataColumn()
        {
            if (this._Hierarchy != null)
            {
                this._Hierarchy.BIMembersType = TBIMembersType.bimtNone;
            }
            this._BIMembersTypeSet.Clear();
            if (this._DataColumn != null)
            {
                this.Init(this._DataColumn.ColumnName);
                if (this._DataColumn.DataType == typeof(DateTime))
                {
                    this.ItemsType = TItemsType.itUDDateTime;
                    TCubeEditorTool.ResetDefaultBIMembers(ref this._BIMembersTypeSet);
                }
                else
                {
                    this.ItemsType = TItemsType.itNone;
                }
            }
            else
            {
                this.Init(this._CubeTable.TableName);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Size GetPreferredSize(Size proposedSize)
        {
            Size preferredSize = base.GetPreferredSize(proposedSize);
            Graphics graphics = base.CreateGraphics();
            Size size = graphics.MeasureString(this.Text, this.Font).ToSize();
            size.Width += 20;
            if (this._Button.Parent != null)
            {
                size.Width += this._Button.Width;
            }
            size.Height = Math.Max(size.Height, 0x15);
            preferredSize.Width = Math.Max(preferredSize.Width, size.Width);
            preferredSize.Height = Math.Max(preferredSize.Height, size.Height);
            base.MinimumSize = preferredSize;
            return preferredSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _Button_Paint(object sender, PaintEventArgs e)
        {
            StringFormat format = StringFormat.GenericTypographic;
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Near;
            e.Graphics.DrawString("..", this.Font, Brushes.Black, e.ClipRectangle, format);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TRadarListItem_ParentChanged(object sender, EventArgs e)
        {
            if (base.Parent != null)
            {
                this._Index = base.Parent.Controls.Count - 1;
            }
        }

        public Image Image
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._Image;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._Image = value;
            }
        }

        [Browsable(true)]
        public override string Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this._DataColumn != null)
                {
                    return this._DataColumn.ColumnName;
                }
                if ((this._Hierarchy != null) && this._Hierarchy.CalculatedByRows)
                {
                    return this._Hierarchy.DisplayName;
                }
                if ((this._Measure != null) && this._Measure.CalculatedByRows)
                {
                    return this._Measure.DisplayName;
                }
                return this._Text;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._Text = value;
            }
        }

        public TAnchorCollection Anchors
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._Anchors;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._Anchors = value;
                this._Anchors._ListItem = this;
            }
        }

        [Browsable(false)]
        public TItemsType ItemsType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                TItemsType itNone;
                if (this._Measure != null)
                {
                    if (this._Measure.CalculatedByRows)
                    {
                        return TItemsType.itCalcMeasure;
                    }
                    return TItemsType.itMeasure;
                }
                if ((this._DataColumn != null) && (this._DataColumn.DataType == typeof(DateTime)))
                {
                    return TItemsType.itUDDateTime;
                }
                if (this._DateTimeEmulator)
                {
                    return TItemsType.itUDDateTime;
                }
                if (this._Hierarchy != null)
                {
                    if (this._Hierarchy.CalculatedByRows && (this._Hierarchy.BIMembersType == TBIMembersType.bimtNone))
                    {
                        return TItemsType.itCalcHierarchy;
                    }
                    if (this._Hierarchy.Origin == THierarchyOrigin.itAttribute)
                    {
                        return TItemsType.itHierAttribute;
                    }
                    if (this._Hierarchy.Origin == THierarchyOrigin.itParentChild)
                    {
                        return TItemsType.itHierParendChild;
                    }
                }
                itNone = TItemsType.itNone;
                return itNone;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this._DataColumn != null)
                {
                    // For column rows, itNone also hides the date button and uses the icon for the
                    // column's data type. Hierarchy kinds use placeholder icons until a hierarchy
                    // is bound.
                    switch (value)
                    {
                        case TItemsType.itNone:
                        {
                            this.DateTimeButton = false;
                            this._Image = TCommonD.GetResBitmap(this._DataColumn.DataType);
                            break;
                        }
                        case TItemsType.itHierAttribute:
                        case TItemsType.itHierParendChild:
                        case TItemsType.itUserDefined:
                        case TItemsType.itUDDateTime:
                            if (this._Hierarchy == null)
                            {
                                if (this._DataColumn.DataType == typeof(DateTime))
                                {
                                    this._Image = TCommonD.GetResBitmap("Control_TimerDIS");
                                }
                                else
                                {
                                    this._Image = TCommonWF.GetResBitmap("hoEmpty");
                                }
                            }
                            else
                            {
                                switch (value)
                                {
                                    case TItemsType.itHierAttribute:
                                        this._Image = TCommonD.GetResBitmap("hoAttribute");
                                        break;

                                    case TItemsType.itUserDefined:
                                        this._Image = TCommonD.GetResBitmap("hoUserDefined");
                                        break;

                                    case TItemsType.itHierParendChild:
                                        this._Image = TCommonD.GetResBitmap("hoParentChild");
                                        break;

                                    case TItemsType.itUDDateTime:
                                        this._Image = TCommonD.GetResBitmap("Control_Timer");
                                        break;

                                    default:
                                        this._Image = TCommonD.GetResBitmap("hoAttribute");
                                        break;
                                }
                            }
                            break;

                        case TItemsType.itMeasure:
                            this._Image = TCommonWF.GetResBitmap("MeasuresRoot");
                            break;

                        // itCalcMeasure and itCalcHierarchy keep the current icon on column rows;
                        // only table or calculated rows pick those two icons below.
                        default:
                            break;
                    }
                    // MakeTransparent is applied after every assignment, including when the
                    // previous image was kept.
                    if (this._Image != null)
                    {
                        (this._Image as Bitmap).MakeTransparent();
                    }
                }
                else
                {
                    switch (value)
                    {
                        case TItemsType.itCalcMeasure:
                            this._Image = TCommonD.GetResBitmap("CalcMeasure");
                            break;

                        case TItemsType.itCalcHierarchy:
                            this._Image = TCommonD.GetResBitmap("CalcHierarchy");
                            break;

                        default:
                            break;
                    }
                    if (this._Image != null)
                    {
                        (this._Image as Bitmap).MakeTransparent();
                    }
                }
            }
        }

        internal TRadarList ListView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (base.Parent as TRadarList);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddAnchor(TAnchor tAnchor)
        {
            this._Anchors.Add(tAnchor);
            (this.ListView.Parent.Parent as TCubeTable).Anchors.Add(tAnchor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsParentChild()
        {
            foreach (TAnchor anchor in this.Anchors)
            {
                TArrow arrowByAnchor = this._CubeEditor.CubeTables.Arrows.GetArrowByAnchor(anchor);
                if (ReferenceEquals(arrowByAnchor.Anchor1, anchor) && ReferenceEquals(arrowByAnchor.Anchor2._ListItem, anchor._ListItem))
                {
                    return true;
                }
                if (ReferenceEquals(arrowByAnchor.Anchor2, anchor) && ReferenceEquals(arrowByAnchor.Anchor1._ListItem, anchor._ListItem))
                {
                    return true;
                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RemoveSelf()
        {
            if (!((this._Hierarchy != null) && !this._Hierarchy.CalculatedByRows))
            {
                if ((this._Measure != null) && !this._Measure.CalculatedByRows)
                {
                    return;
                }

                this._CubeTable.Remove(this);
            }
        }
    }
}
