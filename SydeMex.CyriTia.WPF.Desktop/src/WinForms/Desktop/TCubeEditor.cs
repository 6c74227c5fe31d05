/*
 * Edits the structure of an OLAP cube in a modal WinForms dialog. The dialog shows the source
 * tables as a diagram of column items, a tree of measures, dimensions and hierarchies, and a
 * property grid for the selected element. Toolbar buttons, context menus and drag and drop between
 * table items and tree nodes all route changes through a TCubeManager. Its OnAfterManaring event
 * rebuilds the tree, refreshes the tables and records a snapshot in TEditorHistory for undo, redo
 * and cancel. The constructor switches the cube inactive, and PrepareShowEditor must run before
 * showing because it loads the image list, the tables and the tree. On close, hierarchies with
 * both an ID and a parent field become parent-child ones, and the cube's earlier Active state is
 * restored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using SydeMex.CyriTia.WinForms.Common;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Desktop;
using SydeMex.WinForms.Desktop.Controls;

namespace SydeMex.WinForms.Desktop
{
	/// <summary>
	/// The form passes itself to TEditorHistory and TCubeManager, which reach the tables, tree and
	/// history through the internal properties below. The controls mirror _Cube and are rebuilt
	/// after changes through FillCubeTree and RefreshTables.
	/// </summary>
	public class TCubeEditor : Form
	{
        /// <summary>
        /// The table diagram control is created in InitializeComponent. The code iterates it
        /// directly as TCubeTable items, through its CubeTables property and through Controls, and
        /// tracks the focused column item in FocusedListItem.
        /// </summary>
        private TCubeTables _CubeTables;
          

        /// <summary>
        /// Opens the editor modally for ACube and returns true only when the user finished with the
        /// Finish button. ShowEditor returns ResultDialog, which only tsbOK_Click sets to OK;
        /// closing through the window frame leaves it at its default DialogResult.None and gives
        /// false. The form is disposed once the dialog has returned.
        /// </summary>
        public static bool Editor(TOLAPCube ACube)
        {
            bool Result = false;

            var FControl = new TCubeEditor(ACube);
            Result = FControl.ShowEditor() == DialogResult.OK;

            FControl.Dispose();
            return Result;
        }

        /// <summary>
        /// Created with the form, but only given a parent in the constructor and docked in
        /// PrepareShowEditor. As a child of splitContainer1.Panel2 it is disposed together with the
        /// form's controls.
        /// </summary>
        private System.Windows.Forms.PropertyGrid _PropertyGrid = new System.Windows.Forms.PropertyGrid();

        /// <summary>
        /// Routes every property grid selection. Objects implementing IPropertyGridLinker get a map
        /// from each table name to its column names, which the linker's DisplayField is checked
        /// against.
        /// </summary>
        public object SelectedObject
        {
            get { return _PropertyGrid.SelectedObject; }
            // The setter runs in a fixed order: detach the outgoing linker, attach a hierarchy to
            // an info attribute, hand the shared table-to-columns map to the incoming linker, and
            // repair its DisplayField. Only then is the object given to the grid, so the grid
            // shows the repaired value.
            set
            {
                // Only a change of object detaches the previous linker, so reselecting the same
                // object keeps its map.
                if (_PropertyGrid.SelectedObject != value)
                {
                    IPropertyGridLinker PrevLinker = SelectedObject as IPropertyGridLinker;
                    if(PrevLinker != null)
                        PrevLinker.TableToIDFields = null;
                }


                IPropertyGridLinker Linker = value as IPropertyGridLinker;
                TInfoAttribute       LvlPrp = value as TInfoAttribute;

                // An info attribute is given the hierarchy the manager finds for it and is then
                // used as the linker. When no hierarchy is found, the linker from the plain cast
                // above, if any, stays in use.
                if (LvlPrp != null)
                {
                    var hier = Manager.FindHierarchy(LvlPrp);
                    if (hier != null)
                    {
                        LvlPrp.LinkerHierarchy = hier;
                        Linker = LvlPrp;
                    }
                }

                if (Linker != null)
                {
                    #region  //// CalculatedField - Fill TableToIDFields ////
                    // The map is built on the first linker selection and reused afterwards;
                    // nothing in this form rebuilds it. Dictionary.Add throws ArgumentException if
                    // two loaded tables share a TableName.
                    if (_TableToIDFields == null)
                    {
                        _TableToIDFields = new Dictionary<string, IList<string>>();

                        foreach (var table in CubeTables)
                        {
                            var Rslt = new List<string>();
                            _TableToIDFields.Add(table.DataTable.TableName, Rslt);
                            foreach (GenericDataColumn column in table.DataTable.Columns)
                            {
                                Rslt.Add(column.ColumnName);
                            }
                        }
                    }
                    #endregion
                    // Every linker receives this same dictionary instance.
                    Linker.TableToIDFields = _TableToIDFields;
                    // DisplayField is repaired only when the linker's DataTable is a key of the
                    // map and the field is not one of that table's columns. For example, with
                    // DataTable "Orders" holding columns ID and Name and DisplayField "Title",
                    // DisplayField becomes "ID"; a table without columns gives an empty string. A
                    // null or unknown DataTable leaves DisplayField unchanged.
                    if (Linker.DataTable != null && 
                        Linker.TableToIDFields.ContainsKey(Linker.DataTable) &&
                        !Linker.TableToIDFields[Linker.DataTable].Contains(Linker.DisplayField))
                    {
                        if (Linker.TableToIDFields[Linker.DataTable].Count > 0)
                        {
                            Linker.DisplayField = Linker.TableToIDFields[Linker.DataTable][0];
                        }
                        else
                        {
                            Linker.DisplayField = string.Empty;
                        }
                    }
                }
                _PropertyGrid.SelectedObject = value;
            }
        }

		/// <summary>
		/// Internal accessors used by the helper classes that receive this form, such as
		/// TCubeManager and TEditorHistory.
		/// </summary>
		internal ImageList ImageList
		{
			get { return IL; }
		}
		internal TCubeTables CubeTables
		{
			get { return _CubeTables; }
		}
        internal TCubeManager Manager
        {
            get { return this._Manager; }
        }
        internal TEditorHistory EditorHistory
        {
            get { return _EditorHistory; }
        }

        public TOLAPCube Cube
        {
            get { return _Cube; }
        }

        /// <summary>
        /// Shows or hides the property panel by collapsing splitContainer1.Panel2, and keeps the
        /// toolbar toggle toolStripButton3 checked in step with it.
        /// </summary>
        public bool ShowPropertyGrid
        {
            get { return !splitContainer1.Panel2Collapsed; }
            set
            {
                splitContainer1.Panel2Collapsed = !value;
                toolStripButton3.Checked = value;
            }
        }

        public bool ShowCubeStruct
        {
            get { return sptTree.SplitPosition == 0; }
            // Before the tree is collapsed to width 0, its current width is kept in OldWidthTree
            // so that showing it again restores that width. For example, hiding a tree dragged to
            // 260 pixels leaves OldWidthTree at 260 and SplitPosition at 0. Showing it sets
            // SplitPosition back to 260, because a zero position is never stored.
            set
            {
                if (sptTree.SplitPosition != 0)
                {
                    OldWidthTree = sptTree.SplitPosition;
                }
                sptTree.SplitPosition = value ? OldWidthTree : 0;
            }
        }

        internal TCubeEditorTree CubeEditorTree
        {
            get { return CubeTreeView; }
        }

        /// <summary>
        /// Width restored by ShowCubeStruct. It starts at 200 to match the splitter position set in
        /// the constructor.
        /// </summary>
        int OldWidthTree = 200;

        /// <summary>
        /// Lazily built map from table name to column names, shared by every linker given to the
        /// property grid.
        /// </summary>
        private Dictionary<string, IList<string>> _TableToIDFields;

        private TCubeManager _Manager;

        private TEditorHistory _EditorHistory;

        private TOLAPCube _Cube;

        /// <summary>
        /// Result returned by ShowEditor. tsbOK_Click sets OK and tsbCancel_Click sets Cancel;
        /// otherwise it stays DialogResult.None.
        /// </summary>
        DialogResult ResultDialog;

        /// <summary>
        /// The cube's Active value before editing, put back in TCubeEditor_FormClosed.
        /// </summary>
        bool _OLDActivity;

        /// <summary>
        /// Data source of the cube, read in PrepareShowEditor and exposed through DataSet.
        /// </summary>
        GenericDataSet FDataSet;

        /// <summary>
        /// Balloon tooltip created on the first SetTooltip call and reused for all controls.
        /// </summary>
        ToolTip _ToolTip;

        /// <summary>
        /// Slot 0 holds the tree node currently under the mouse and slot 1 the one before it;
        /// NodeUnderMouse keeps them up to date.
        /// </summary>
        private TCubeEditorTreeItem[] nodesundermouse = new TCubeEditorTreeItem[2];

        /// <summary>
        /// The steps run in a needed order. The cube is switched inactive before the controls are
        /// built. EditorHistory must exist before the first menu refresh reads IsCanUndo and
        /// IsCanRedo. The manager's event is hooked after the toolbar handlers are in place.
        /// </summary>
        public TCubeEditor(TOLAPCube ACube)
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);

            _Cube = ACube;
            _OLDActivity = _Cube.Active;
            _Cube.Active = false;

            InitializeComponent();

            
            // The property grid is not part of the designed layout. It is attached to the right
            // panel of the split container here, after InitializeComponent has created that panel.
            _PropertyGrid.Parent = splitContainer1.Panel2;

            _EditorHistory = new TEditorHistory(this);

            this.CubeTables.OnFocusedItemChanged += CubeTables_OnFocusedItemChanged;
            // Sets the initial toolbar state. Args with no old or new item make RefreshEnabledMenu
            // take the itNone branch with no table. As a result, the measure button, the delete
            // button and both remove entries start disabled, while the hierarchy button is
            // enabled.
            this.CubeTables_OnFocusedItemChanged(this, new TEventBeforFocusedItemChangedArgs(null, null));

            tsbHierarchyDel.Click += new EventHandler(tsbHierarchyDel_Click);
            tsbMeasureAdd.Click += new EventHandler(tsbMeasureAdd_Click);
            tsbMeasureDel.Click += new EventHandler(tsbMeasureDel_Click);



            sptTree.SplitPosition = 200;


            // Every manager operation raises OnAfterManaring, which refreshes the form and records
            // an undo snapshot through _Manager_OnAfterManaring.
            this._Manager = new TCubeManager(this);
            this._Manager.OnAfterManaring += new TEventAfterManagering(_Manager_OnAfterManaring);


            (btnMoreHelp.Image as Bitmap).MakeTransparent(Color.Magenta);
            // Each top toolbar item, and the strip itself, route hover to the status line through
            // RefreshStatusHelp; leaving an item clears the text.
            foreach (ToolStripItem tsi in this.toolStrip1.Items)
            {
                tsi.MouseMove += tsbBtns_MouseMove;
                tsi.MouseLeave += tsi_MouseLeave;
            }
            toolStrip1.MouseMove += tsbBtns_MouseMove;
        }

        /// <summary>
        /// After a manager operation on a dimension, sets Tag = true on every table item whose
        /// hierarchy belongs to that dimension; any other data is ignored. Tags are only set here,
        /// never cleared.
        /// </summary>
        private void MarkAllNonActually(object AData)
        {
            TCubeDimension NewDim = AData as TCubeDimension;

            if (NewDim == null)
                return;

            TRadarListItem Item = null;

            foreach (Control c in CubeTables.Controls)
            {
                TCubeTable table = c as TCubeTable;

                foreach (Control o in table.RadarList.Controls)
                {
                    Item = o as TRadarListItem;
                    if (Item.Hierarchy != null)
                    {
                        if (NewDim.Hierarchies.Contains(Item.Hierarchy))
                        {
                            Item.Tag = true;
                            table = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after each manager operation. The tree is rebuilt first so that menu state is
        /// computed against current nodes, with the focused table item passed as both old and new
        /// item. Dimension items are then flagged and the tables fully refreshed. MakeAction comes
        /// last so that its snapshot and the undo button reflect the finished change.
        /// </summary>
        void _Manager_OnAfterManaring(object sender, TEventAfterManageringArgs e)
        {
            FillCubeTree();
            CubeTables_OnFocusedItemChanged(sender, new TEventBeforFocusedItemChangedArgs(this._CubeTables.FocusedListItem, this._CubeTables.FocusedListItem));
            MarkAllNonActually(e.Data);
            CubeTables.RefreshTables(true);
            MakeAction();
        }

		/// <summary>
		/// With the tree focused, removes the selected node's measure through the manager. It then
		/// resets the table item that shows the measure, found by GetItemsByData, so its mark
		/// disappears. Otherwise the focused table item removes its own measure.
		/// </summary>
		void tsbMeasureDel_Click(object sender, EventArgs e)
		{
			TCubeEditorTreeItem CubeNode = CubeTreeView.SelectedNode as TCubeEditorTreeItem;
			if ((CubeTreeView.Focused) && (CubeNode != null))
			{

                _Manager.RemoveMeasure(this, new TManagerArgs(this.CubeTables.FactTable, CubeNode.Tag as TCubeMeasure));

                TRadarListItem found = this.GetItemsByData(CubeNode.Tag);
                if (found != null)
                {
                    found.DataReset();
                    found.Invalidate();
                }
            
			}else{
				TRadarListItem FItem = this._CubeTables.FocusedListItem;
				if(FItem != null)FItem.CMRemoveMeasure(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Acts only on a table column: while the tree has focus, nothing happens.
		/// </summary>
		void tsbMeasureAdd_Click(object sender, EventArgs e)
		{
			if(!CubeTreeView.Focused){
				TRadarListItem FItem = this._CubeTables.FocusedListItem;
				if(FItem != null)FItem.CMAddMeasure(this, EventArgs.Empty);
			}
		}

        /// <summary>
        /// With the tree focused, the selected node is stored in the menu item's Tag, because
        /// CMRemoveHierarchy reads the node to remove from its sender's Tag. Otherwise the focused
        /// table item removes its own hierarchy.
        /// </summary>
        void tsbHierarchyDel_Click(object sender, EventArgs e)
        {
            if (CubeEditorTree.Focused)
            {
                TCubeEditorTreeItem CubeNode = CubeTreeView.SelectedNode as TCubeEditorTreeItem;

                if(CubeNode == null) return;

                ToolStripItem tsi = sender as ToolStripItem;
                tsi.Tag = CubeNode;
                this.CMRemoveHierarchy(tsi, EventArgs.Empty);
            }
            else
            {
                TRadarListItem listItem = this._CubeTables.FocusedListItem;
                if (listItem != null)
                    listItem.CMRemoveHierarchy(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// RefreshEnabledMenu resets the buttons it sets on each call. So when e is non-null, the
        /// second call, based on the focused table item, decides the final state of every button
        /// the tree-node call set.
        /// </summary>
        void CubeTables_OnFocusedItemChanged(object sender, TEventBeforFocusedItemChangedArgs e)
        {
            if (CubeTreeView.Focused)
            {
                TCubeEditorTreeItem CubeNode = CubeTreeView.SelectedNode as TCubeEditorTreeItem;
                if (CubeNode != null)
                    RefreshEnabledMenu(CubeNode);
            }
            RefreshEnabledMenu(e);
        }

        //**************************************************************************
        void PrepareShowEditor()
        {
            if (_Cube == null)
                new Exception("Null reference exception! Invalid DataSet");

                // Prepares the form for display and runs before ShowDialog, as ShowEditor and
                // AutoFillCubeStructure do. Each call adds another PropertyValueChanged handler to
                // the grid.
                FDataSet = _Cube.fDataSource;

                // Clearing the selection first makes the grid start empty. With the right panel
                // collapsed, the grid stays hidden until ShowPropertyGrid opens it.
                this.SelectedObject = null;
                this._PropertyGrid.Dock = DockStyle.Fill;

                splitContainer1.Panel2Collapsed = true;

                this._PropertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(PropertyGrid_PropertyValueChanged);

                // Gives the table diagram its back reference to this form before any table is
                // loaded.
                _CubeTables.CubeEditor = this;

                IL.ColorDepth = ColorDepth.Depth32Bit;
                // The designer's image is dropped and the list refilled in a fixed order, because
                // SetImagesForDimentionNode picks images by position. hoAttribute is at index 9,
                // hoUserDefined 10, hoParentChild 11, CalcHierarchy 12 and hoEmpty 14. Inserting
                // or moving an entry above these shifts the icons of hierarchy nodes; nodes that
                // choose images by key are not affected.
                IL.Images.Clear();

                IL.Images.Add("Root", TCommonWF.GetResBitmap("levelMember"));
                IL.Images.Add("MeasuresRoot", TCommonWF.GetResBitmap("MeasuresRoot"));
                IL.Images.Add("picKPI", TCommonWF.GetResBitmap("picKPI"));
                IL.Images.Add("NamedSets", TCommonWF.GetResBitmap("NamedSets"));
                IL.Images.Add("NamedSetsHier", TCommonWF.GetResBitmap("NamedSetsHier"));
                IL.Images.Add("Folder", TCommonWF.GetResBitmap("FolderTree"));
                IL.Images.Add("FolderOpened", TCommonWF.GetResBitmap("FolderOpenedTree"));
                IL.Images.Add("MeasureFile", TCommonWF.GetResBitmap("MeasuresRoot"));
                IL.Images.Add("FolderDimen", TCommonWF.GetResBitmap("FolderDimen"));
                IL.Images.Add("hoAttribute", TCommonWF.GetResBitmap("hoAttribute"));
                IL.Images.Add("hoUserDefined", TCommonWF.GetResBitmap("hoUserDefined"));
                IL.Images.Add("hoParentChild", TCommonWF.GetResBitmap("hoParentChild"));
                IL.Images.Add("CalcHierarchy", TCommonWF.GetResBitmap("CalcHierarchy"));
                IL.Images.Add("CalcMeasure", TCommonWF.GetResBitmap("CalcMeasure"));
                IL.Images.Add("hoEmpty", TCommonWF.GetResBitmap("hoEmpty"));
                IL.Images.Add("NewDocument", TCommon.GetResBitmap("NewDocument"));
                IL.Images.Add("hoInfoAttribute", TCommonWF.GetResBitmap("hoInfoAttribute"));
                
                IL.Images.Add("level1", TCommonWF.GetResBitmap("level1"));
                IL.Images.Add("level2", TCommonWF.GetResBitmap("level2"));
                IL.Images.Add("level3", TCommonWF.GetResBitmap("level3"));
                IL.Images.Add("level4", TCommonWF.GetResBitmap("level4"));
                IL.Images.Add("level5", TCommonWF.GetResBitmap("level5"));

                // Records the starting state of the cube as the first history snapshot, before any
                // user change.
                MakeAction();

                this.StartPosition = FormStartPosition.CenterScreen;
                // Tables are loaded before the tree is filled, because tree building checks
                // hierarchies against loaded table columns through PresentInRealDataColumn.
                this.FillTablesData();
                this.FillCubeTree();
        }

        //**************************************************************************
        public DialogResult ShowEditor()
        {
            // Returns ResultDialog rather than ShowDialog's own result, so only the Finish button
            // yields OK.
            PrepareShowEditor();

            ShowDialog();
            return this.ResultDialog;
        }

        //**************************************************************************
        public static void AutoFillCubeStructure(TOLAPCube cube, string factTableName, string[] ignoreFields)
        {
            // Builds a cube structure without displaying the editor; the form is created and
            // prepared but never shown. The first table whose name equals factTableName is marked
            // as the fact table, and the auto-structure action runs. That action does nothing
            // unless the cube is empty and the wizard returns true. Table placement is then left
            // automatic. When ignoreFields is given, measures whose SourceField is listed are
            // removed; a null or empty array keeps all measures.
            using (var editor = new TCubeEditor(cube))
            {
                editor.PrepareShowEditor();
                foreach (var tbl in editor._CubeTables)
                {
                    if (tbl.DataTable.TableName == factTableName)
                    {
                        tbl.ItsFactTable = true;
                        break;
                    }
                }

                editor.tsbAutoStructured_Click(editor, EventArgs.Empty);

                cube.CubeTablePositions.HandPlaced = false;


                if(ignoreFields !=null && ignoreFields.Length >0)
                {
                // Удаление лишних мер
                var measures = cube.Measures.ToArray();
                // The loop walks an array copy, so removing from cube.Measures does not disturb
                // the enumeration. Array.IndexOf matches field names exactly, including case.
                foreach (var m in measures)
                {
                    if(Array.IndexOf(ignoreFields, m.SourceField)>=0)
                        cube.Measures.Remove(m);
                }
                }
            }
        }
        
        //**************************************************************************
        void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // After a property edit, the tree is rebuilt to show new names. If the edited property
            // is IDField and the object belongs to a hierarchy-marked table item, that table's
            // items are refilled and refreshed. The node holding the same object is then selected,
            // focused and sent back to the grid; this runs the SelectedObject setter again and
            // repairs a linker's DisplayField.
            object obj = this.SelectedObject;

            this.FillCubeTree();

            if (obj != null)
            {
                TCubeEditorTreeItem NewNode = this.CubeEditorTree.FindByTag(CubeEditorTree.Nodes, obj);
                TRadarListItem Item = CubeTables.FindByData(obj);
                if (Item != null)
                {
                    if (Item.Hierarchy != null)
                    {
                        if (e.ChangedItem.PropertyDescriptor.Name == "IDField")
                        {
                            Item.CubeTable.FillItems();
                            Item.CubeTable.RefreshItemsData(false);
                        }
                    }
                }
                if (NewNode != null)
                {
                    this.CubeEditorTree.SelectedNode = NewNode;
                    this.CubeEditorTree.Focus();
                    this.SelectedObject = NewNode.Tag;
                }
            }
        }

        //**************************************************************************
        private void FillTablesData()
        {
           // BeginUpdate and EndUpdate bracket the load, so the diagram is updated once after all
           // tables of the cube are in place.
           _CubeTables.BeginUpdate();
            

            _CubeTables.LoadOLAPCube(_Cube);
            _CubeTables.EndUpdate();
        }

        //**************************************************************************
        public GenericDataSet DataSet
        {
            get { return this.FDataSet; }
        }

        private void toolStripLabel1_Click(object sender, EventArgs e)
        {
            // Drops the stored table positions, then reloads the tree and the tables from the
            // cube.
            this.Cube.CubeTablePositions.Clear();
            
            this.FillCubeTree();
            this.FillTablesData();
        }

        private void  toolStripButton1_Click(object sender, EventArgs e)
        {
            toolStripButton1.Checked = !toolStripButton1.Checked;
            ShowCubeStruct = toolStripButton1.Checked;
        }

        /// <summary>
        /// Sets the icon, node type and Tag of a hierarchy node from its origin. An
        /// attribute-origin hierarchy is shown as calculated when it is calculated by rows and
        /// either has attribute members or has no matching table column; otherwise it is shown as a
        /// plain attribute. For example, Origin hoUserDefined gives index 10 and ntHierUserDefined
        /// whatever the other settings, and an unlisted origin gives index -1 and ntNone.
        /// </summary>
        internal void SetImagesForDimentionNode(TCubeHierarchy AHierarchy, ref TCubeEditorTreeItem ANode)
        {
            int index;

            // Because && short-circuits, PresentInRealDataColumn, which scans every table item, is
            // called only for hierarchies that are calculated by rows and whose members are not
            // attributes.
            bool isCalculateHierarchy = AHierarchy.CalculatedByRows &&
                                        AHierarchy.BIMembersType != TBIMembersType.mtAttribute &&
                                        !PresentInRealDataColumn(AHierarchy);

            switch (AHierarchy.Origin)
            {
                case THierarchyOrigin.hoAttribute:
                    if (isCalculateHierarchy || AHierarchy.CalculatedByRows && AHierarchy.BIMembersType == TBIMembersType.mtAttribute)
                    {
                        index = 12;
                        ANode.TreeNodeType = TTreeNodeType.ntCalculatedHier;
                    }
                    else
                    {
                        index = 9;
                        ANode.TreeNodeType = TTreeNodeType.ntHierAttr;
                    }

                    break;
                case THierarchyOrigin.hoUserDefined:
                    index = 10;
                    ANode.TreeNodeType = TTreeNodeType.ntHierUserDefined;
                    break;
                case THierarchyOrigin.hoParentChild:
                    index = 11;
                    ANode.TreeNodeType = TTreeNodeType.ntHierParentChild;
                    break;
                case THierarchyOrigin.hoEmpty:
                    index = 14;
                    ANode.TreeNodeType = TTreeNodeType.ntNone;
                    break;
                default:
                    index = -1;
                    ANode.TreeNodeType = TTreeNodeType.ntNone;
                    break;
            }

            ANode.ImageIndex = index;
            ANode.SelectedImageIndex = index;
            ANode.Tag = AHierarchy;
        }

        /// <summary>
        /// Reports whether some table item's column backs the hierarchy. Hierarchies with attribute
        /// members are matched on IDField and all others on DisplayField, and the table name must
        /// equal the hierarchy's DataTable. Comparisons use ordinal string equality, and items
        /// without a DataColumn never match.
        /// </summary>
        private bool PresentInRealDataColumn(TCubeHierarchy AHierarchy)
        {
            foreach (TCubeTable table in CubeTables)
            {
                foreach (TRadarListItem item in table)
                {
                    if (AHierarchy.BIMembersType == TBIMembersType.mtAttribute)
                    {
                        if (item.DataColumn != null && (AHierarchy.IDField == item.DataColumn.ColumnName && AHierarchy.DataTable == table.TableName))
                            return true;
                    }
                    else
                    {
                        if (item.DataColumn != null && (AHierarchy.DisplayField == item.DataColumn.ColumnName && AHierarchy.DataTable == table.TableName))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects, depth first, the captions of expanded nodes so FillCubeTree can restore them
        /// after rebuilding. Nodes are identified only by Text, so two nodes with the same caption,
        /// such as same-named folders in two dimensions, share one entry.
        /// </summary>
        private void SaveExpandedNode(TreeNodeCollection ANodes, List<string> AExpandedList)
        {
            foreach (TreeNode node in ANodes)
            {
                if(node.IsExpanded && !AExpandedList.Contains(node.Text))
                    AExpandedList.Add(node.Text);

                SaveExpandedNode(node.Nodes, AExpandedList);
            }
        }

        /// <summary>
        /// Expands every node whose caption was saved, at any depth. When captions are shared,
        /// expanding one means expanding all nodes with that text.
        /// </summary>
        private void LoadExpandedNode(TreeNodeCollection ANodes, List<string> AExpandedList)
        {
            foreach (TreeNode node in ANodes)
            {
                if (AExpandedList.Contains(node.Text))
                    node.Expand();
                LoadExpandedNode(node.Nodes, AExpandedList);
            }
        }

        /// <summary>
        /// Builds a hierarchy node captioned with DisplayName, with Description as its tooltip,
        /// icon and type from SetImagesForDimentionNode, and one child per info attribute.
        /// </summary>
        private TCubeEditorTreeItem GetHierarchyNode(TCubeHierarchy AHierarchy)
        {
            TCubeEditorTreeItem q = new TCubeEditorTreeItem(AHierarchy.DisplayName);

            q.ToolTipText = AHierarchy.Description;
            SetImagesForDimentionNode(AHierarchy, ref q);
            LoadInfoAttributed(AHierarchy, q);

            return q;
        }

        /// <summary>
        /// Info attribute nodes choose their icon by key, so their image does not depend on where
        /// hoInfoAttribute sits in the image list.
        /// </summary>
        private void LoadInfoAttributed(TCubeHierarchy AHierarchy, TCubeEditorTreeItem AParent)
        {
            foreach (var infoAttribute in AHierarchy.InfoAttributes)
            {
                var n = new TCubeEditorTreeItem(infoAttribute.DisplayName);
                n.ToolTipText = infoAttribute.Description;
                n.Tag = infoAttribute;
                n.TreeNodeType = TTreeNodeType.ntInfoAttrubute;
                n.ImageKey = TOLAPControlGeneral_TImages.hoInfoAttribute.ToString();
                n.SelectedImageKey = TOLAPControlGeneral_TImages.hoInfoAttribute.ToString();
                AParent.Nodes.Add(n);
            }
        }

        //**************************************************************************
        private void FillCubeTree()
        {
            TCubeEditorTreeItem measuresFolder, foldRoot = null;
            int i, j;
            TCubeMeasure measure;
            TCubeDimension dim;
            TCubeHierarchy hier;
            TCubeEditorTreeItem hierRoot;
            TCubeEditorTreeItem item;



            // Rebuilds the whole tree from the cube on every call, saving expanded captions before
            // clearing and re-applying them after sorting. Measures go under the measures root,
            // grouped into folder nodes by DisplayFolder. Each dimension becomes a node holding
            // its hierarchies, optional folders, user-defined levels and a placeholder for a new
            // multilevel hierarchy. A placeholder for a new dimension closes the root level.
            this.CubeTreeView.BeginUpdate();
            List<string> ExpandedList = new List<string>();
            SaveExpandedNode(this.CubeTreeView.Nodes, ExpandedList);
            this.CubeTreeView.Nodes.Clear();
            
            measuresFolder = new TCubeEditorTreeItem(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("rsMeasures"), TTreeNodeType.ntMeasureRoot, TOLAPControlGeneral_TImages.MeasuresRoot, TOLAPControlGeneral_TImages.MeasuresRoot);
            CubeTreeView.Nodes.Add(measuresFolder);

            //Create Measure Nodes
            for (i = 0; i < Cube.Measures.Count; i++)
            {
                measure = Cube.Measures[i];
                // In both branches, measures calculated by rows get the calculated type and icon.
                // For example, Sales with no folder, plus Cost and Margin both in folder Money,
                // give Sales under the measures root and one Money folder holding Cost and Margin.
                if (measure.DisplayFolder.Length == 0)
                {
                    var kind = TTreeNodeType.itMeasure;
                    var icon = TOLAPControlGeneral_TImages.MeasuresRoot;
                    if (measure.CalculatedByRows)
                    {
                        kind = TTreeNodeType.ntCalculatedMeas;
                        icon = TOLAPControlGeneral_TImages.CalcMeasure;
                    }
                    item = new TCubeEditorTreeItem(measure.DisplayName, kind, icon, icon);
                    item.Tag = measure;
                    measuresFolder.Nodes.Add(item);
                }
                else
                {
                    // Folder lookup starts from the tree's root nodes, so a folder created for an
                    // earlier measure is found and reused.
                    foldRoot = CubeTreeView.FindItemByName(CubeTreeView.Nodes, measure.DisplayFolder, true);
                    if (foldRoot == null)
                    {
                        foldRoot = new TCubeEditorTreeItem(measure.DisplayFolder, TTreeNodeType.ntMeasureRoot, TOLAPControlGeneral_TImages.Folder, TOLAPControlGeneral_TImages.FolderOpened);
                        measuresFolder.Nodes.Add(foldRoot);
                    }

                    var kind = TTreeNodeType.itMeasure;
                    var icon = TOLAPControlGeneral_TImages.MeasuresRoot;
                    if (measure.CalculatedByRows)
                    {
                        kind = TTreeNodeType.ntCalculatedMeas;
                        icon = TOLAPControlGeneral_TImages.CalcMeasure;
                    }
                    item = new TCubeEditorTreeItem(measure.DisplayName, kind, icon, icon);
                    item.Tag = measure;
                    foldRoot.Nodes.Add(item);
                }
            }

            //Create Dimentions Nodes
            for (i = 0; i < Cube.Dimensions.Count; i++)
            {
                dim = Cube.Dimensions[i];
                //Create folder Dimention
                hierRoot = new TCubeEditorTreeItem(dim.DisplayName, TTreeNodeType.ntDimenstion, TOLAPControlGeneral_TImages.FolderDimen, TOLAPControlGeneral_TImages.FolderDimen);
                hierRoot.Tag = dim;
                CubeTreeView.Nodes.Add(hierRoot);


                hier = null;

                for (j = 0; j < dim.Hierarchies.Count; j++)
                {
                    hier = dim.Hierarchies[j];

                    if (String.IsNullOrEmpty(hier.DisplayFolder))
                    {
                        item = GetHierarchyNode(hier);
                        hierRoot.Nodes.Add(item);
                    }
                    else
                    {
                        // Hierarchy folders are looked up under this dimension's node, so the same
                        // DisplayFolder in two dimensions gives two separate folder nodes.
                        TCubeEditorTreeItem foldDimRoot = null;
                        if (hierRoot == null)
                        {
                            //Find in exists nodes
                            foldDimRoot = CubeTreeView.FindItemByName(CubeTreeView.Nodes, hier.DisplayFolder, false);
                        }
                        else
                        {
                            //Find in dimensions folders
                            foldDimRoot = CubeTreeView.FindItemByName(hierRoot.Nodes, hier.DisplayFolder, false);
                        }

                        if (foldDimRoot == null)
                        {
                            foldDimRoot = new TCubeEditorTreeItem(hier.DisplayFolder, TTreeNodeType.ntDimenstion, TOLAPControlGeneral_TImages.Folder, TOLAPControlGeneral_TImages.FolderOpened);
                            hierRoot.Nodes.Add(foldDimRoot);
                        }

                        item = GetHierarchyNode(hier);
                        foldDimRoot.Nodes.Add(item);
                    }

                    // A user-defined hierarchy gets its levels as child nodes, added in
                    // ChildrenList order by FillHierarchyUserDefined.
                    if (hier.Origin == THierarchyOrigin.hoUserDefined)
                    {
                        item.TreeNodeType = TTreeNodeType.ntHierUserDefined;
                        FillHierarchyUserDefined(hier, item);
                    }
                }
                
                //Add new node
                item = new TCubeEditorTreeItem(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edNewUDHierarchy"), TTreeNodeType.ntNewUserDefined, TOLAPControlGeneral_TImages.NewDocument, TOLAPControlGeneral_TImages.NewDocument);
                // Placeholder under each dimension. Double-clicking it in CubeTreeView_MouseDown
                // asks the manager for a new user-defined hierarchy in the dimension, which is
                // this placeholder's parent node.
                item.ToolTipText = "Drag & drop a table field here";
                hierRoot.Nodes.Add(item);
            }

            //Add new node
            item = new TCubeEditorTreeItem(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edNewDimension"), TTreeNodeType.ntNewDimention, TOLAPControlGeneral_TImages.NewDocument, TOLAPControlGeneral_TImages.NewDocument);
            // Root placeholder. Double-clicking it asks the manager for a new dimension, and
            // dropping an unmarked table item on it creates a hierarchy in a new dimension.
            item.ToolTipText = "Drag & drop a table field here";
            CubeTreeView.Nodes.Add(item);

            // Expansion is restored after sorting; the saved captions do not depend on node order.
            CubeTreeView.Sort();

            LoadExpandedNode(CubeTreeView.Nodes, ExpandedList);
            this.CubeTreeView.EndUpdate();
        }

        //**************************************************************************
        private void FillHierarchyUserDefined(TCubeHierarchy AHierarchy, TCubeEditorTreeItem ANode)
        {
            // Adds one node per level of the user-defined hierarchy, typed as a child attribute so
            // drag and drop and the context menu treat it as a level. SortOrder records each
            // level's position in ChildrenList: 0 for the first level, 1 for the next, and so on.
            int i = 0;
            TCubeEditorTreeItem item;
            foreach (TCubeHierarchy chh in AHierarchy.ChildrenList)
            {
                item = GetHierarchyNode(chh);
                item.TreeNodeType = TTreeNodeType.ntHierChildAttr;
                item.SortOrder = i++;
                ANode.Nodes.Add(item);
            }
        }

        private void toolStripButton2_Click_1(object sender, EventArgs e)
        {
            CubeTreeView.ExpandAll();
        }

        private void tsbCollapse_Click(object sender, EventArgs e)
        {
            CubeEditorTree.CollapseAll();
        }



		private void tsbDelete_Click(object sender, EventArgs e)
		{
		
			
			if(CubeTreeView.Focused)
			{
                // Stays true unless removing a measure returns false; only in that case does the
                // focused item keep its marks.
                bool changeTable = true;
                TCubeEditorTreeItem FNode = CubeTreeView.SelectedNode as TCubeEditorTreeItem;

                if (FNode != null)
                {
                    // Works out, before removal, whether the focused table item shows the deleted element.
                    TRadarListItem focusedItem = _CubeTables.FocusedListItem;
                    TRadarListItem relatedItem = GetItemsByData(FNode.Tag);
                    TCubeDimension delDim = FNode.Tag as TCubeDimension;
                    // The focused table item counts as related when it shows the node's object, is
                    // the item GetItemsByData finds for it, or holds a hierarchy owned by a
                    // dimension being deleted. For example, deleting dimension Time while the
                    // focused item shows Time's hierarchy Year makes focusedRelated true.
                    bool focusedRelated = focusedItem != null &&
                        (ReferenceEquals(focusedItem.Data, FNode.Tag) || ReferenceEquals(focusedItem, relatedItem) ||
                         (delDim != null && focusedItem.Hierarchy != null && delDim.Hierarchies.Contains(focusedItem.Hierarchy)));

                    // Plain, user-defined and parent-child hierarchies go straight to the manager.
                    // Child levels and calculated hierarchies go through CMRemoveHierarchy, which
                    // reads the node from the sender's Tag, so the clicked toolbar button carries
                    // it.
                    switch (FNode.TreeNodeType)
                    {
                        case TTreeNodeType.ntHierAttr:
                        case TTreeNodeType.ntHierUserDefined:
                        case TTreeNodeType.ntHierParentChild:
                            _Manager.RemoveHierarchy(this, new TManagerArgs(FNode.Tag as TCubeHierarchy));
                            break;
                        case TTreeNodeType.ntHierChildAttr:
                            ToolStripItem tsi = sender as ToolStripItem;
                            tsi.Tag = FNode;
                            this.CMRemoveHierarchy(tsi, EventArgs.Empty);
                            break;
                        case TTreeNodeType.itMeasure:
                        case TTreeNodeType.ntCalculatedMeas:                        
                            changeTable = _Manager.RemoveMeasure(this, new TManagerArgs(CubeTables.FactTable, FNode.Tag as TCubeMeasure));
                            break;
                        case TTreeNodeType.ntDimenstion:
                            _Manager.RemoveDimention(this, new TManagerArgs(FNode.Tag as TCubeDimension, null));
                            break;
                        case TTreeNodeType.ntCalculatedHier:
                            ToolStripItem tsiha = sender as ToolStripItem;
                            tsiha.Tag = FNode;
                            this.CMRemoveHierarchy(tsiha, EventArgs.Empty);
                            break;
                    }

                    // The focused item's marks are cleared only when it was related and the
                    // removal went ahead; a user-defined date-time item keeps them.
                    var lItem = _CubeTables.FocusedListItem;
                    if (lItem != null && lItem.ItemsType != TItemsType.itUDDateTime)
                    {
                        if (changeTable && focusedRelated)
                        {
                            _CubeTables.FocusedListItem.Measure = null;
                            _CubeTables.FocusedListItem.Hierarchy = null;
                        }
                    }
                }
			}else
                if(_CubeTables.FocusedListItem != null)
                {
                    // Without tree focus, the focused table item removes its own hierarchy and
                    // then its own measure, each only when present.
                    TRadarListItem item = _CubeTables.FocusedListItem;
                    if (item.Hierarchy != null)
                    {
                        item.CMRemoveHierarchy(this, EventArgs.Empty);
                    }
                    if (item.Measure != null)
                    {
                        item.CMRemoveMeasure(this, EventArgs.Empty);
                    }
                }
                
                

		}

        #region

        /// <summary>
        /// Sets toolbar state for a tree node, for focus-change args from the tables, or for null.
        /// Undo and redo always follow the history, the three main buttons start disabled, and
        /// auto-structure is offered only for an empty cube. A tree node enables the delete and
        /// remove entries that fit its type. Focus args enable every entry and then narrow by the
        /// newly focused item's type; for example, a focused measure item keeps removal and delete
        /// but disables the hierarchy button and both add entries.
        /// </summary>
        private void RefreshEnabledMenu(object AObj)
        {

            TCubeEditorTreeItem CubeNode = AObj as TCubeEditorTreeItem;
            TEventBeforFocusedItemChangedArgs item = AObj as TEventBeforFocusedItemChangedArgs;


            tsbUndo.Enabled = EditorHistory.IsCanUndo;
            tsbRedo.Enabled = EditorHistory.IsCanRedo;
            tsbHierarchy.Enabled = false;
            tsbMeasure.Enabled = false;
            tsbDelete.Enabled = false;
            tsbAutoStructured.Enabled = this.EmptyCube(_Cube);


            if(CubeNode != null)
            {
                // A null or measures-root node leaves the main buttons disabled; sub-entries not
                // named in a case keep their previous state.
                switch (CubeNode.TreeNodeType)
                {
                    case TTreeNodeType.ntMeasureRoot:
                        break;
                    case TTreeNodeType.ntHierAttr:
                    case TTreeNodeType.ntHierUserDefined:
                    case TTreeNodeType.ntHierChildAttr:
                    case TTreeNodeType.ntHierParentChild:
                    case TTreeNodeType.ntCalculatedHier:
                        tsbDelete.Enabled = true;
                        tsbHierarchy.Enabled = true;
                        tsbHierarchyAdd.Enabled = false;
                        tsbHierarchyUDAdd.Enabled = false;
                        tsbHierarchyDel.Enabled = true;
                        break;
                    case TTreeNodeType.itMeasure:
                    case TTreeNodeType.ntCalculatedMeas:
                        tsbDelete.Enabled = true;
                        tsbMeasure.Enabled = true;
                        tsbMeasureAdd.Enabled = false;
                        tsbMeasureDel.Enabled = true;
                        break;
                    case TTreeNodeType.ntDimenstion:
                        tsbDelete.Enabled = true;
                        tsbHierarchy.Enabled = false;
                        tsbHierarchyAdd.Enabled = false;
                        tsbHierarchyUDAdd.Enabled = true;
                        break;
                }
            }

            if(item != null)
            {
                tsbHierarchy.Enabled = true;
                tsbMeasure.Enabled   = true;
                tsbDelete.Enabled    = true;
                tsbMeasureAdd.Enabled = true;
                tsbMeasureDel.Enabled = true;
                tsbHierarchy.Enabled  = true;
                tsbHierarchyAdd.Enabled = true;
                tsbHierarchyUDAdd.Enabled = false;
                tsbHierarchyDel.Enabled = true; 
                
                // A missing new item is handled as an unmarked one.
                switch(item.ItemNew != null ? item.ItemNew.ItemsType : TItemsType.itNone)
                {
                    // For an unmarked column, the measure menu is offered only when that item, or
                    // else the previously focused one, belongs to the fact table. Nothing is
                    // marked, so every remove and delete entry is disabled.
                    case TItemsType.itNone: //была пустая разметка
                        
                        TRadarListItem ctkIt = null;

                        //Находим обрабатываемую таблицу
                        if (item.ItemNew != null)
                            ctkIt = item.ItemNew;
                        else if (item.ItemOld != null)
                            ctkIt = item.ItemOld;

                        //От выбора таблицы зависит разрешение вывода меню добавления меры
                        if (ctkIt != null)
                        {
                            tsbMeasure.Enabled = System.Object.ReferenceEquals(ctkIt.CubeTable, CubeTables.FactTable);
                        }
                        else
                        {
                            tsbMeasure.Enabled = false;
                        }

                        tsbHierarchyDel.Enabled = false;
                        tsbMeasureDel.Enabled = false;
                        tsbDelete.Enabled = false;
                        break;

                    case TItemsType.itMeasure:
                        tsbHierarchy.Enabled = false;
                        tsbMeasureAdd.Enabled = false;
                        tsbHierarchyAdd.Enabled = false;
                        break;

                    case TItemsType.itCalcMeasure:
                    case TItemsType.itCalcHierarchy:
                        tsbMeasure.Enabled = false;
                        tsbHierarchy.Enabled = false;
                        tsbDelete.Enabled = false;
                        break;
                    case TItemsType.itHierAttribute:
                    case TItemsType.itHierParendChild:
                        tsbMeasure.Enabled = false;
                        tsbMeasureAdd.Enabled = false;
                        tsbHierarchyAdd.Enabled = false;
                        break;
                    case TItemsType.itUDDateTime:
                        tsbHierarchy.Enabled = false;
                        tsbMeasure.Enabled   = false;
                        tsbDelete.Enabled    = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Mouse down selects the node under the cursor, or clears the selection, and shows the
        /// node's Tag in the property grid. A left press starts dragging the node, which
        /// CubeTreeView_DragOver evaluates; a right press builds a fresh context menu for it. A
        /// double click opens the grid for a node with a Tag, focuses the table item that
        /// represents the node's object if there is one, and otherwise runs the placeholder action
        /// for new hierarchies and dimensions.
        /// </summary>
        private void CubeTreeView_MouseDown(object sender, MouseEventArgs e)
        {
            TCubeEditorTreeItem Item = CubeTreeView.GetNodeAt(e.Location) as TCubeEditorTreeItem;
            CubeTreeView.SelectedNode = Item;
            


            SelectedObject = Item != null ? Item.Tag : null;
            switch (e.Button)
            {
                case MouseButtons.Left:
                    if (Item != null)
                        this.DoDragDrop(Item, DragDropEffects.All);
                    break;
                case MouseButtons.Right:
                    TContextMenu cm = new TContextMenu();
                    FillTreeContextMenu(Item, cm);
                    cm.Show(Control.MousePosition);
                    break;
            }

            if (e.Clicks == 2)
            {
                if (Item == null) return;

                // The compound |= only ever opens the grid; a node without a Tag leaves the grid
                // as it was.
                ShowPropertyGrid |= Item.Tag != null;
                
                TRadarListItem FItem = Manager.FindTableItemByTag(Item.Tag);
                // Focusing a matching table item ends the handling, so the placeholder actions
                // below run only when the manager finds no item for the Tag.
                if (FItem != null){ this._CubeTables.FocusedListItem = FItem;return;}
                
                
                switch (Item.TreeNodeType)
                {
                    case TTreeNodeType.ntNewUserDefined:
                        TCubeDimension dim = Item.Parent.Tag as TCubeDimension;
                        _Manager.NewUDHierarchy(this, new TManagerArgs(dim, SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edNewUDHierarchy")));
                        break;
                    case TTreeNodeType.ntNewDimention:
                        _Manager.AddNewDimQuery(this, new TManagerArgs(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edNewDimension")));
                        break;
                }
            }
        }

        private TCubeEditorTreeItem NodeUnderMouse
        {
            get { return nodesundermouse[0]; }
            set
            {
                // The current node moves to slot 1 when a different node arrives, or whenever
                // either the new value or the current one is null. For example, hovering A then B
                // gives [B, A], and B again changes nothing. Leaving the tree then gives [null,
                // B], and a further null gives [null, null].
                bool force = value == null || nodesundermouse[0] == null;
                if (!ReferenceEquals(nodesundermouse[0], value) || force)
                {
                    nodesundermouse[1] = nodesundermouse[0];
                    nodesundermouse[0] = value;
                }
            }
        }

        private void CubeTreeView_MouseMove(object sender, MouseEventArgs e)
        {
            
            // Tracks the hovered node and shows help for it. Passing the tree as sender makes
            // RefreshStatusHelp also write the text into the node's tooltip.
            NodeUnderMouse = CubeTreeView.GetNodeAt(e.Location) as TCubeEditorTreeItem;

            RefreshStatusHelp(sender, NodeUnderMouse);

            
        }

        private void CubeTreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Runs before the selection changes, so toolbar state and the grid follow the node
            // being selected. This includes selections made from code, such as in
            // PropertyGrid_PropertyValueChanged and ShowNodeWithDataTREE.
            RefreshEnabledMenu(e.Node as TCubeEditorTreeItem);
            SelectedObject = e.Node.Tag;
        }

        private void tsbHierarchyUDAdd_Click(object sender, EventArgs e)
        {
            // Acts only on the new-dimension placeholder. It passes that node's Tag through the
            // menu item's Tag to CMNewUDHierarchy, which reads the dimension from its sender.
            TCubeEditorTreeItem CubeNode = CubeTreeView.SelectedNode as TCubeEditorTreeItem;
              
            if (CubeNode == null) return;


            if (CubeNode.TreeNodeType == TTreeNodeType.ntNewDimention)
            {
                tsbHierarchyUDAdd.Tag = CubeNode.Tag;
                this.CMNewUDHierarchy(tsbHierarchyUDAdd, e);
            }
        }

        /// <summary>
        /// Rebuilds the add-hierarchy drop-down on every hover. It adds one entry per dimension,
        /// carrying that dimension in its Tag for CMAddHier, then a separator when at least one
        /// dimension exists, then an entry that creates the hierarchy in a new dimension. isNotDate
        /// holds whether the focused column's type is DateTime. In that case, dimensions for which
        /// the manager reports a date-time hierarchy already present are disabled; for example,
        /// with Geo and Time where Time has one, only Geo stays enabled.
        /// </summary>
        private void tsbHierarchy_MouseEnter(object sender, EventArgs e)
        {
            TContextMenu cm = new TContextMenu();
            ToolStripMenuItem item = tsbHierarchyAdd;
            ToolStripMenuItem subItem = null;


            item.DropDown.Items.Clear();

            bool isNotDate = false;
            if (CubeTables.FocusedListItem != null && CubeTables.FocusedListItem.DataColumn != null)
            {
                isNotDate = CubeTables.FocusedListItem.DataColumn.DataType == typeof(DateTime);
            }



            foreach (TCubeDimension dim in Cube.Dimensions)
            {
                subItem = cm.AddDrop(item, dim.DisplayName, CMAddHier, dim, "FolderDimen");

                if (isNotDate)
                    subItem.Enabled = !Manager.AlreadyPresentDateTime(dim);
            }
            if (Cube.Dimensions.Count > 0)
                item.DropDown.Items.Add(new ToolStripSeparator());

            cm.AddDrop(item, SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edCreateInNewDim"), CMAddHierNewDim, this, TCommon.GetResBitmap("NewDocument"));
        }

        private void CMAddHierNewDim(object sender, EventArgs e)
        {

            // The new dimension is requested first; if none comes back, nothing is added.
            // Date-time columns then use the TIME variant of the manager call.
            TCubeDimension dim = _Manager.AddNewDimQuery(this, new TManagerArgs(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edNewDimension")));

            if (dim == null) return;

            if (_CubeTables.FocusedListItem.DataColumn.DataType == typeof(System.DateTime))
            {
                _Manager.AddHierTIMEToOLDDim(this, new TManagerArgs(_CubeTables.FocusedListItem, dim));
            }
            else
            {
                _Manager.AddHierToOLDDim(this, new TManagerArgs(_CubeTables.FocusedListItem, dim));
            }
        }

        void CMAddHier(object sender, EventArgs e)
        {
            // The dimension comes from the Tag set on the drop-down entry in
            // tsbHierarchy_MouseEnter. With no focused table item, nothing happens.
            TCubeDimension dim = (sender as ToolStripMenuItem).Tag as TCubeDimension;
            TRadarListItem item = _CubeTables.FocusedListItem;
            if (item != null)
                _Manager.AddHierToOLDDim(this, new TManagerArgs(item.DataColumn, dim, item, item.CubeTable));
        }

        void CMCallInfoEditor(object sender, EventArgs e)
        {
            TCubeHierarchy hier = (sender as ToolStripMenuItem).Tag as TCubeHierarchy;

            // The tree is rebuilt only when the info attribute editor returns OK, so that edited
            // info attributes appear as child nodes.
            if (InfoAttributeEditor.Show(hier, this) == DialogResult.OK)
                FillCubeTree();
        }

        internal void CMAddHierToNewDim(object sender, EventArgs e)
        {
            // Only an unmarked table item, one whose Data is null, can start a hierarchy in a new
            // dimension.
            if (CubeTables.FocusedListItem != null && CubeTables.FocusedListItem.Data == null)
                Manager.AddHierToNewDim(this, new TManagerArgs(CubeTables.FocusedListItem));
        }

        /// <summary>
        /// The context-menu handlers below read their model object from the menu item's Tag, set by
        /// FillTreeContextMenu, and cast it directly.
        /// </summary>
        void CMRemoveDimention(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = (ToolStripMenuItem)sender;
            TCubeDimension dim = (TCubeDimension)(mi.Tag);

            _Manager.RemoveDimention(this, new TManagerArgs(dim));
        }

        void CMRemoveMeasure(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = (ToolStripMenuItem)sender;
            TCubeMeasure msr = (TCubeMeasure)(mi.Tag);
            // The caption is read before removal so that table items carrying it can be looked up
            // by name afterwards.
            string aName = msr.DisplayName;

            _Manager.RemoveMeasure(this, new TManagerArgs(CubeTables.FactTable, msr));

            RefreshItemsByName(aName, null);
        }

        /// <summary>
        /// Removes the hierarchy behind the tree node held in the sender's Tag; callers store the
        /// node there, not the hierarchy. Plain and calculated hierarchies are removed through the
        /// manager, which may return a replacement hierarchy; the overload with a null TrsBITypeSet
        /// is used when a table item shows the hierarchy. A child level is only taken out of its
        /// user-defined parent's level list. Afterwards, items captioned with the old name receive
        /// the replacement, the table caption is refreshed, and an attribute-member item is pointed
        /// at the replacement.
        /// </summary>
        void CMRemoveHierarchy(object sender, EventArgs e)
        {
            ToolStripItem mi = sender as ToolStripItem;

            TCubeEditorTreeItem FNode = (TCubeEditorTreeItem)mi.Tag;

            TCubeHierarchy hier = FNode.Tag as TCubeHierarchy;

            TCubeHierarchy newiHier = null;
            // The name, the table item and FDataTable are all read before the removal call and
            // used after it.
            string aName = hier.FDisplayName;
            TRadarListItem item = GetItemsByData(hier);

            switch (FNode.TreeNodeType)
            {
                case TTreeNodeType.ntHierAttr:
                case TTreeNodeType.ntHierUserDefined:
                case TTreeNodeType.ntHierParentChild:
                case TTreeNodeType.ntCalculatedHier:
                        if (item != null)
                        {
                            newiHier = _Manager.RemoveHierarchy(this, new TManagerArgs(hier, (TrsBITypeSet)null));
                        }
                        else
                        {
                            newiHier = _Manager.RemoveHierarchy(this, new TManagerArgs(hier));
                        }
                    break;
                case TTreeNodeType.ntHierChildAttr:
                    {
                        _Manager.RemoveHierarchyFromChildList(this, new TManagerArgs(hier));

                        break;
                    }

                case TTreeNodeType.ntDimenstion:
                    break;
            }
            // reset hierarchy copies
            RefreshItemsByName(aName, newiHier);
            // refresh caption in table
            CubeTables.RefreshTableByName(hier.FDataTable);
            // delete hier mark in table (for name/displayname...)
            if (item != null && hier.BIMembersType == TBIMembersType.mtAttribute)
                item.Hierarchy = newiHier;
        }

        void CMNewDimention(object sender, EventArgs e)
        {
            _Manager.AddNewDimQuery(this, new TManagerArgs(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edNewDimension")));
        }

        void CMNewUDHierarchy(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = (ToolStripMenuItem)sender;
            TCubeDimension dim = (TCubeDimension)(mi.Tag);
            _Manager.NewUDHierarchy(this, new TManagerArgs(dim));
        }

        void CMNewCalculatedMeas(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = (ToolStripMenuItem)sender;
            // A calculated measure is requested with an empty name argument.
            _Manager.NewCalculatedMeas(this, new TManagerArgs(""));
        }

        void CMNewCalculatedHier(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = (ToolStripMenuItem)sender;
            TCubeDimension dim = (TCubeDimension)(mi.Tag);
            _Manager.NewCalculatedHier(this, new TManagerArgs(dim));
        }

        /// <summary>
        /// Opens the grid on the object stored in the menu item's Tag, which FillTreeContextMenu
        /// sets to the node's Tag.
        /// </summary>
        internal void CMProperties(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = (ToolStripMenuItem)sender;
            SelectedObject = mi.Tag;
            ShowPropertyGrid = true;
        }

        /// <summary>
        /// Builds the right-click menu for a node by type. Dimensions offer removal and a new
        /// multilevel hierarchy, and measures offer removal. Hierarchy nodes offer removal plus,
        /// for attribute or parent-child origin with attribute members, the info attributes editor.
        /// Placeholders offer creation. A Properties entry follows a separator whenever a main
        /// entry was assigned to item, and it is disabled for the new-dimension and new-multilevel
        /// placeholders.
        /// </summary>
        private void FillTreeContextMenu(TCubeEditorTreeItem node, TContextMenu cm)
        {
            if (node == null) return;

            TCubeDimension dim = node.Tag as TCubeDimension;
            TCubeMeasure msr = node.Tag as TCubeMeasure;
            TCubeHierarchy hierr = node.Tag as TCubeHierarchy;
            ToolStripMenuItem item = null;

            switch (node.TreeNodeType)
			{
				case TTreeNodeType.ntDimenstion:
                    item = cm.Add(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edRemoveDimension"), new EventHandler(CMRemoveDimention), dim, "delgroup");
					item = cm.Add(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edAddNewUDhier"), new EventHandler(CMNewUDHierarchy),  dim, TCommon.GetResBitmap("NewDocument"));
					break;
				case TTreeNodeType.itMeasure:
                case TTreeNodeType.ntCalculatedMeas:
					item = cm.Add(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edRemoveMeasure"), new EventHandler(CMRemoveMeasure), msr, "delgroup");
					break;
				case TTreeNodeType.ntHierAttr:
				case TTreeNodeType.ntHierUserDefined:
				case TTreeNodeType.ntHierChildAttr:
                case TTreeNodeType.ntHierParentChild:
                case TTreeNodeType.ntCalculatedHier:
					item = cm.Add(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edRemoveHierarchy"), new EventHandler(CMRemoveHierarchy), node, "delgroup");
                    if (hierr.Origin == THierarchyOrigin.hoAttribute ||
                        hierr.Origin == THierarchyOrigin.hoParentChild)
                    {
                        if (hierr.BIMembersType == TBIMembersType.mtAttribute)
                        {
                            cm.AddSeparator();
                            cm.Add(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("rsInfoAttributesEditor") + " ...", new EventHandler(CMCallInfoEditor), hierr, "hoInfoAttribute", Color.Transparent);
                        }
                    }
					break;
                case TTreeNodeType.ntNewDimention:
                    item = cm.Add(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edAddNewDimention"), new EventHandler(CMNewDimention),null, TCommon.GetResBitmap("NewDocument"));
                    break;
				case TTreeNodeType.ntNewUserDefined:
					// The user-defined placeholder sits directly under its dimension node, so the
					// parent's Tag is the dimension.
					dim = ((TCubeEditorTreeItem)node.Parent).Tag as TCubeDimension;
                	item = cm.Add(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edAddNewUDhier"), new EventHandler(CMNewUDHierarchy), dim, TCommon.GetResBitmap("NewDocument"));
					break;
				case TTreeNodeType.ntNewCalculatedMeas:
                    cm.Add(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edNewCalculatedMeas"), new EventHandler(CMNewCalculatedMeas), dim, TCommon.GetResBitmap("NewDocument"));
					break;
				case TTreeNodeType.ntNewCalculatedHier:
                    cm.Add(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edNewCalculatedHier"), new EventHandler(CMNewCalculatedHier), dim, TCommon.GetResBitmap("NewDocument"));
					break;
			}
            if (item != null)
			{
                cm.AddSeparator();
                item = cm.Add(SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("d_edProperties"), new EventHandler(CMProperties), node.Tag, TCommon.GetResBitmap("Properties"));
				if(node.TreeNodeType == TTreeNodeType.ntNewDimention || node.TreeNodeType == TTreeNodeType.ntNewUserDefined)
				{
                    item.Enabled = false;
				}
			}
        }

        /// <summary>
        /// Decides, while dragging over the tree, whether a drop is allowed and what it will do.
        /// Two payloads are handled: a tree node moved between dimensions and multilevel
        /// hierarchies, and a table column item being added or removed. Effect starts at None. Each
        /// allowed case sets Move and stores a TDragManagerArgs under "DMA" in the drag data, which
        /// CubeTreeView_DragDrop reads and executes; a later SetData in the same pass replaces an
        /// earlier one.
        /// </summary>
        private void CubeTreeView_DragOver(object sender, DragEventArgs e)
        {
            TCubeEditorTreeItem DragNode = null;
            TRadarListItem SrcListItem = null;

            if(e.Data.GetDataPresent(typeof(TCubeEditorTreeItem)))
                DragNode = e.Data.GetData(typeof(TCubeEditorTreeItem)) as TCubeEditorTreeItem;

            if (e.Data.GetDataPresent(typeof(TRadarListItem)))
            {
                SrcListItem = e.Data.GetData(typeof(TRadarListItem)) as TRadarListItem;
            }


            e.Effect = DragDropEffects.None;

            Point p = new Point(e.X, e.Y);
            // DragEventArgs coordinates are in screen space, so they are converted before
            // hit-testing the tree.
            p = CubeTreeView.PointToClient(p);

            TCubeEditorTreeItem targetNode = CubeTreeView.GetNodeAt(p.X, p.Y) as TCubeEditorTreeItem;
            

            TCubeHierarchy chObj = null;
            TCubeHierarchy tagObj = null;

            if (DragNode != null)
            {
                // A node cannot be dropped on empty space, on itself or on its own parent.
                if (targetNode == null)
                    return;

                if (ReferenceEquals(DragNode, targetNode))
                    return;

                if (ReferenceEquals(DragNode.Parent, targetNode))
                    return;

                bool isDim = false;
                var hirerchy = DragNode.Tag as TCubeHierarchy;
                if (hirerchy != null)
                {
                    // isDim marks hierarchies whose members are not attributes; the checks below
                    // let them join only their own dimension.
                    isDim = hirerchy.BIMembersType != TBIMembersType.mtAttribute;
                }

                switch (DragNode.TreeNodeType)
                {
                    case TTreeNodeType.ntHierParentChild:
                        {
                            // A parent-child hierarchy may only go onto a dimension node that does
                            // not already contain it.
                            if (targetNode.TreeNodeType != TTreeNodeType.ntDimenstion)
                                break;

                            TCubeDimension parentDim = targetNode.Tag as TCubeDimension;
                            chObj = DragNode.Tag as TCubeHierarchy;
                            if (parentDim == null) break;
                            if (parentDim.Hierarchies.Contains(chObj)) return;
                            e.Effect = DragDropEffects.Move;
                            e.Data.SetData("DMA", new TDragManagerArgs(TDragActionType.dtFromDimToDim, chObj, parentDim));
                            break;
                        }
                    case TTreeNodeType.ntCalculatedHier:
                    case TTreeNodeType.ntHierAttr:
                        {
                            switch (targetNode.TreeNodeType)
                            {
                                case TTreeNodeType.ntDimenstion:
                                    {
                                        TCubeDimension parentDim = targetNode.Tag as TCubeDimension;
                                        chObj = DragNode.Tag as TCubeHierarchy;

                                        if (parentDim == null) break;
                                        if (parentDim.Hierarchies.Contains(chObj)) return;
                                        if (isDim && !System.Object.ReferenceEquals(chObj.Dimension, parentDim) ) return;

                                        e.Effect = DragDropEffects.Move;
                                        e.Data.SetData("DMA", new TDragManagerArgs(TDragActionType.dtFromDimToDim, chObj, parentDim));
                                        break;
                                    }
                                // An attribute or calculated hierarchy can become a level of a
                                // user-defined hierarchy only within the same dimension, and only
                                // if it is not already one of its levels.
                                case TTreeNodeType.ntHierUserDefined:
                                    {
                                        chObj = DragNode.Tag as TCubeHierarchy;
                                        tagObj = targetNode.Tag as TCubeHierarchy;
                                        if (tagObj.ChildrenList.Contains(chObj)) return;
                                        TCubeDimension dimm = ((TCubeEditorTreeItem)(targetNode.Parent)).Tag as TCubeDimension;
                                        if (isDim && !System.Object.ReferenceEquals(chObj.Dimension, dimm)) return;
                                        if (!System.Object.ReferenceEquals(chObj.Dimension, dimm)) return;

                                        e.Effect = DragDropEffects.Move;
                                        e.Data.SetData("DMA", new TDragManagerArgs(TDragActionType.dtToUserdefined, chObj, tagObj));
                                        break;
                                    }
                            }
                            break;
                        }
                    // Handles dragging a level of a user-defined hierarchy. parDim is the target's
                    // dimension, taken from a dimension node or from a hierarchy node's Dimension,
                    // and tagObj is the user-defined hierarchy listing the level. Dropping on the
                    // node above the level's parent, or on a sibling of that parent, takes the
                    // level out. Dropping on a dimension with a known owner becomes a move between
                    // dimensions, and dropping on another level of the same parent becomes a
                    // reorder. The checks run in that order, so the last one that matches decides.
                    case TTreeNodeType.ntHierChildAttr:
                        {
                            TCubeDimension parDim = targetNode.Tag as TCubeDimension;
                            chObj = DragNode.Tag as TCubeHierarchy;
                            tagObj = null;
                            if ((parDim == null) && (targetNode.Tag is TCubeHierarchy))
                                parDim = ((TCubeHierarchy)(targetNode.Tag)).Dimension;
                            if (parDim != null)
                                foreach (TCubeHierarchy chh in parDim.Hierarchies)
                                    if (chh.ChildrenList.Contains(chObj))
                                    {
                                        tagObj = chh;
                                        break;
                                    }

                            if (parDim != null)
                                if (System.Object.ReferenceEquals(((TCubeEditorTreeItem)(DragNode.Parent)).Parent, targetNode) ||
                                    System.Object.ReferenceEquals(((TCubeEditorTreeItem)(DragNode.Parent)).Parent, targetNode.Parent))
                                {
                                    e.Effect = DragDropEffects.Move;
                                    e.Data.SetData("DMA", new TDragManagerArgs(TDragActionType.dtFromUserDefined, chObj, tagObj, parDim));
                                }

                            if ((targetNode.TreeNodeType == TTreeNodeType.ntDimenstion) && (tagObj != null))
                            {
                                e.Effect = DragDropEffects.Move;
                                e.Data.SetData("DMA", new TDragManagerArgs(TDragActionType.dtFromDimToDim, chObj, tagObj, parDim));
                            }
                            
                            if ((targetNode.TreeNodeType == TTreeNodeType.ntHierChildAttr) && (System.Object.ReferenceEquals(targetNode.Parent, DragNode.Parent)))
                            {
                                chObj = DragNode.Tag as TCubeHierarchy;
                                tagObj = targetNode.Tag as TCubeHierarchy;
                                TCubeHierarchy parObj = targetNode.Parent.Tag as TCubeHierarchy;
                                if (tagObj != null)
                                {
                                    e.Effect = DragDropEffects.Move;
                                    e.Data.SetData("DMA", new TDragManagerArgs(TDragActionType.dtReorder, chObj, tagObj, parObj));
                                }
                            }
                            break;
                        }
                }
            }

            // For a column item dropped on empty space, an item marked as a measure removes that
            // measure, and an unmarked item starts a hierarchy in a new dimension; an item with
            // another mark gets no effect.
            if (SrcListItem != null)
            {
                    TCubeMeasure msr = null;

                if (targetNode == null)
                {
                    if (SrcListItem.Data != null)
                    {
                        msr = SrcListItem.Data as TCubeMeasure;
                        if (msr != null)
                        {
                            e.Effect = DragDropEffects.Move;
                            e.Data.SetData("DMA", new TDragManagerArgs(TDragActionType.dtRemoveMeas, SrcListItem, msr));
                        }
                    }
                    else
                    {
                        if (SrcListItem.Data == null)
                        {
                            e.Effect = DragDropEffects.Move;
                            e.Data.SetData("DMA", new TDragManagerArgs(TDragActionType.dtAddHierToNewDim, SrcListItem));
                        }
                    }
                    return;
                }


                // Items that are already marked cannot be dropped on nodes.
                if (SrcListItem.Data != null)
                {
                    return;
                }
                else
                {
                    // Unmarked items are accepted in three places. On dimension and hierarchy
                    // nodes they become a new hierarchy, except that a DateTime column is refused
                    // when the dimension, taken from the node or its parent, already has a
                    // date-time hierarchy. On the new-dimension placeholder they become a
                    // hierarchy in a new dimension. On measure nodes they become a measure, but
                    // only from the fact table or while no fact table is set.
                    switch (targetNode.TreeNodeType)
                    {
                        case TTreeNodeType.itKPIRoot:
                        case TTreeNodeType.itKPI:
                        case TTreeNodeType.ntHierChildAttr:
                        case TTreeNodeType.ntNewUserDefined:
                            return;
                        case TTreeNodeType.ntDimenstion:
                        case TTreeNodeType.ntHierAttr:
                        case TTreeNodeType.ntHierUserDefined:
                        case TTreeNodeType.ntHierParentChild:
                            {
                                if (SrcListItem.DataColumn.DataType == typeof(System.DateTime))
                                {
                                    TCubeDimension dimm1 = targetNode.Tag as TCubeDimension;
                                    if (dimm1 == null)
                                        dimm1 = ((TCubeEditorTreeItem)(targetNode.Parent)).Tag as TCubeDimension;

                                    if (dimm1 == null) return;

                                    if (_Manager.AlreadyPresentDateTime(dimm1)) return;

                                    e.Effect = DragDropEffects.Move;
                                    e.Data.SetData("DMA", new TDragManagerArgs(TDragActionType.dtAddHierarchy, SrcListItem, targetNode.Tag));
                                    
                                }
                                else
                                {//Пользователь хотел добавить эту колонку в измерение
                                    e.Effect = DragDropEffects.Move;
                                    e.Data.SetData("DMA", new TDragManagerArgs(TDragActionType.dtAddHierarchy, SrcListItem, targetNode.Tag));
                                }
                                break;
                            }
                        case TTreeNodeType.ntNewDimention:
                            {
                                e.Effect = DragDropEffects.Move;
                                e.Data.SetData("DMA", new TDragManagerArgs(TDragActionType.dtAddHierToNewDim, SrcListItem, targetNode.Tag));
                                break;
                            }
                        case TTreeNodeType.ntMeasureRoot:
                        case TTreeNodeType.itMeasure:
                        case TTreeNodeType.ntNewMeasure:
                            {
                                //Добавляем только одна плоская таблица

                                if (ReferenceEquals(CubeTables.FactTable, SrcListItem.CubeTable) || (CubeTables.FactTable == null))
                                {
                                    e.Effect = DragDropEffects.Move;
                                    e.Data.SetData("DMA", new TDragManagerArgs(TDragActionType.dtAddMeasure, SrcListItem));
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Executes the action that CubeTreeView_DragOver stored under "DMA"; data without it is
        /// ignored.
        /// </summary>
        private void CubeTreeView_DragDrop(object sender, DragEventArgs e)
        {
            TDragManagerArgs args = e.Data.GetData("DMA") as TDragManagerArgs;

            if (args == null)
                return;

            switch(args.DragType){
                case TDragActionType.dtFromDimToDim:
                    // Removal uses the hierarchy's current Dimension, so it has to happen before
                    // Init is called with the new dimension.
                    args.CubeHierarchy.Dimension.Hierarchies.Remove(args.CubeHierarchy);
                    Manager.RemoveFullFromDimention(args.CubeHierarchy);
                    args.CubeDimension.Hierarchies.Add(args.CubeHierarchy);
                    args.CubeHierarchy.Init(args.CubeDimension);
                    FillCubeTree();
                    break;
                case TDragActionType.dtToUserdefined:
                    // The hierarchy is appended as the last level.
                    args.CubeHierarchyUD.ChildrenList.Add(args.CubeHierarchy);
                    FillCubeTree();
                    break;
                case TDragActionType.dtFromUserDefined:
                    args.CubeHierarchyUD.ChildrenList.Remove(args.CubeHierarchy);
                    FillCubeTree();
                    break;
                case TDragActionType.dtReorder:
                    // Moves the dragged level to the position that TargetHierarchy held. For
                    // example, levels [Country, City] with City dropped on Country give index 0:
                    // City is removed and inserted at 0, giving [City, Country]. Levels [A, B, C]
                    // with A dropped on C give index 2: removing A leaves [B, C], and inserting at
                    // 2 gives [B, C, A]. A target not in the list changes nothing.
                    int index = args.CubeHierarchyUD.ChildrenList.IndexOf(args.TargetHierarchy);
                    if (index > -1)
                    {
                        args.CubeHierarchyUD.ChildrenList.Remove(args.CubeHierarchy);
                        args.CubeHierarchyUD.ChildrenList.Insert(index, args.CubeHierarchy);
                    }
                    FillCubeTree();
                    break;
                case TDragActionType.dtRemoveMeas:
                    this._Manager.RemoveMeasure(this, new TManagerArgs(CubeTables.FactTable, args.Data as TCubeMeasure));
                    args.RadarListItem.Measure = null;
                    break;
                case TDragActionType.dtAddMeasure:
                    // The item is marked as a measure and focused, so the menus and grid follow
                    // it.
                    var msr = _Manager.AddMeasure(this, new TManagerArgs(args.RadarListItem));
                    args.RadarListItem.Measure = msr;
                    args.RadarListItem.ItemsType = TItemsType.itMeasure;
                    CubeTables.FocusedListItem = args.RadarListItem;

                    break;
                case TDragActionType.dtAddHierarchy:
                   
                    // The drop target's Tag is either a dimension or a hierarchy; for a hierarchy,
                    // its Dimension is used.
                    TCubeDimension dm = args.Data as TCubeDimension;
                    if (args.Data is TCubeHierarchy)
                    {
                        TCubeHierarchy chh = args.Data as TCubeHierarchy;
                        if (chh != null)
                        {
                            dm = chh.Dimension;
                        }
                    }

                    if (args.RadarListItem.DataColumn.DataType == typeof(DateTime))
                    {                        
                        this._Manager.AddHierTIMEToOLDDim(this, new TManagerArgs(args.RadarListItem, dm));
                    }
                    else
                    {
                        this._Manager.AddHierToOLDDim(this, new TManagerArgs(args.RadarListItem, dm));
                    }
                    CubeTables.FocusedListItem = args.RadarListItem;

                    break;
                case TDragActionType.dtAddHierToNewDim:

                    // A declined new-dimension query returns null, and the drop adds nothing.
                    TCubeDimension dim = this._Manager.AddNewDimQuery(this, new TManagerArgs(args.RadarListItem));

                    if (dim == null) break;

                    if (args.RadarListItem.DataColumn.DataType == typeof(DateTime))
                    {
                        this._Manager.AddHierTIMEToOLDDim(this, new TManagerArgs(args.RadarListItem, dim));
                    }else
                        this._Manager.AddHierToOLDDim(this, new TManagerArgs(args.RadarListItem, dim));
                    CubeTables.FocusedListItem = args.RadarListItem;
                    break;
                    
                case TDragActionType.dtRemoveHier:
                    break;
            }
        }
        #endregion

        private void tsbTreeRefresh_Click(object sender, EventArgs e)
        {
            FillCubeTree();
        }

        /// <summary>
        /// Updates every table item whose caption equals AName. A hierarchy or measure in AData is
        /// assigned to the item, any other non-null object clears both marks, and null leaves the
        /// items unchanged. For example, CMRemoveHierarchy passes the replacement hierarchy, so
        /// with no replacement the items keep their current marks here.
        /// </summary>
        void RefreshItemsByName(string AName, object AData)
        {
			int i;
			TRadarListItem item;
			bool nonof;
			foreach(TCubeTable table in _CubeTables.CubeTables)
			{
				for(i = 0; i < table.RadarList.ItemsCount; i++)
				{
					item = table.RadarList.Item(i);
					nonof = item.Text == AName;
					if (nonof)
					{
                        if (AData is TCubeHierarchy)
                            item.Hierarchy = AData as TCubeHierarchy;
                        else if (AData is TCubeMeasure)
                            item.Measure = AData as TCubeMeasure;
                        else if(AData != null)
                        {
                            item.Measure = null;
                            item.Hierarchy = null;
                        }
                            
					}
                }

			}

		}

        /// <summary>
        /// Finds the table item for a model object, first by reference on Data. Failing that, for
        /// items whose hierarchy has non-attribute members, a hierarchy matches when its
        /// FDataTable, FDisplayField and FIDField all equal the item hierarchy's. The first match
        /// in table and item order wins, and null is returned when nothing matches.
        /// </summary>
        internal TRadarListItem GetItemsByData(object AData)
        {
			int i;
			TRadarListItem item;

			foreach(TCubeTable table in _CubeTables.CubeTables)
			{
				for(i = 0; i < table.RadarList.ItemsCount; i++)
				{
					item = table.RadarList.Item(i);
					if ( ReferenceEquals(item.Data, AData) )
 					{
						return item;
					}
					else if ((item.Hierarchy != null) && (item.Hierarchy.BIMembersType != TBIMembersType.mtAttribute))
					{
						if (AData is TCubeHierarchy)
						{
							TCubeHierarchy hh = item.Hierarchy;
							TCubeHierarchy ad = AData as TCubeHierarchy;
							if ((hh.FDataTable == ad.FDataTable) && (hh.FDisplayField == ad.FDisplayField) && (hh.FIDField == ad.FIDField))
							   return item;
						}
                    }
                }

			}
			return null;
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            toolStripButton3.Checked = !toolStripButton3.Checked;
            ShowPropertyGrid = toolStripButton3.Checked;
        }


        private void _CubeTables_Load(object sender, EventArgs e)
        {

        }
        



        #region EditorHistory

        private void MakeAction()
        {
            // Records a snapshot of the cube after a change, unless history is disabled, then
            // refreshes undo and redo and enables Apply.
            if (!EditorHistory.Enabled) return;

            EditorHistory.SaveState(_Cube);
            RefreshEnabledMenu(null);
            tsbApply.Enabled = true;
        }



        private void tsbOK_Click(object sender, EventArgs e)
        {
            // Close raises FormClosed, where the structure checks and the Active restore happen.
            ResultDialog = DialogResult.OK;
            Close();
        }
        private void tsbApply_Click(object sender, EventArgs e)
        {
            // Saves the current state and clears the history, then refreshes the buttons so undo
            // and redo reflect the cleared history. Apply stays disabled until the next
            // MakeAction.
            EditorHistory.SaveState(_Cube);
            EditorHistory.Clear();
            RefreshEnabledMenu(null);
            tsbApply.Enabled = false;

            
            
        }

        private void tsbCancel_Click(object sender, EventArgs e)
        {
            // Rolls the cube back through the history, which may replace the _Cube reference
            // through ref, then calls MapChanged on it. If a fact table is set but none of its
            // items is marked as a measure, the cube's fact table name is cleared before closing.
            EditorHistory.UndoAll(ref _Cube);
            _Cube.MapChanged();

            ResultDialog = DialogResult.Cancel;
            if (_CubeTables.FactTable != null)
            {
                TCubeTable FTable = _CubeTables.FactTable;

                bool Measured = false;
                foreach (TRadarListItem item in FTable)
                {
                    if (item.Measure != null)
                    {
                        Measured = true;
                        break;
                    }
                }

                if (Measured == false)
                    _Cube.FactTableName = string.Empty;
            }

            Close();
        }

        /// <summary>
        /// Runs on every close, Finish and Cancel alike. Each hierarchy with both IDField and
        /// ParentField set becomes parent-child; for example, IDField EmpID with ParentField
        /// ManagerID gives hoParentChild. Missing dimensions, hierarchies or measures only raise
        /// warnings, and the form still closes. The current size is stored in the cube's positions,
        /// and the earlier Active state is restored last.
        /// </summary>
        private void TCubeEditor_FormClosed(object sender, FormClosedEventArgs e)
        {

            int dimCount = 0;
            int hierCount = 0;

            foreach (var dim in this._Cube.Dimensions)
            {
                dimCount++;
                foreach (var hierarchy in dim.Hierarchies)
                {
                    hierCount++;
                    //Ok если есть IDField и ParentField => ParentChild
                    if (!string.IsNullOrEmpty(hierarchy.IDField) && !string.IsNullOrEmpty(hierarchy.ParentField))
                        hierarchy.Origin = THierarchyOrigin.hoParentChild;
                }
            }

            // Having no dimension or no hierarchy raises one warning, and having no measure raises
            // another.
            if ((dimCount < 1) || (hierCount<1)) // MessageBox
            {
                MessageBox.Show("The Cube structure hasn’t been defined completely.\nAt least one dimension and hierarchy must be defined.", "Cube editor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            if (_Cube.Measures.Count < 1)
            {
                MessageBox.Show("The Cube structure hasn’t been defined completely.\nAt least one measure must be defined.", "Cube editor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            TCubeEditor_SizeChanged(this, EventArgs.Empty);

            _Cube.Active = _OLDActivity;
        }



        private void tsbUndo_Click(object sender, EventArgs e)
        {
            // Undo and redo may replace _Cube through the ref argument. After MapChanged, the
            // tree, tables and buttons are rebuilt from the restored cube.
            _EditorHistory.Undo(ref _Cube);
            this._Cube.MapChanged();

            FillCubeTree();
            CubeTables.RefreshTables(false);
            RefreshEnabledMenu(null);
        }

        private void tsbRedo_Click(object sender, EventArgs e)
        {
            _EditorHistory.Redo(ref _Cube);
            this._Cube.MapChanged();
            FillCubeTree();
            CubeTables.RefreshTables(false);
            RefreshEnabledMenu(null);
        }

        #endregion

        private void tsbLearningMode_Click(object sender, EventArgs e)
        {
            tsbLearningMode.Checked = !tsbLearningMode.Checked;

            // Setting Parent to null detaches the help panel, and checking the button again puts
            // it back in pnBackTables.
            tableLayoutPanel1.Parent = tsbLearningMode.Checked ? pnBackTables : null;
        }

        private void tgLabel1_SizeChanged(object sender, EventArgs e)
        {
            this.tableLayoutPanel1.PerformLayout();
            this.gbBrief.PerformLayout();
            
            // Heights chain from the label: the group box is 20 pixels taller, the layout panel 20
            // more, and the help button matches the group box. For example, an 80-pixel label
            // gives a 100-pixel box, a 120-pixel panel and a 100-pixel button.
            gbBrief.Height = tgLabel1.Height + 20;

            tableLayoutPanel1.Height = gbBrief.Height+20;
            btnMoreHelp.Height = gbBrief.Height;

            CubeTables.PerformLayout();
            btnMoreHelp.PerformLayout();
        }

        private void tsbAutoPlaced_Click(object sender, EventArgs e)
        {
            // Switches the cube's positions to automatic placement and lays the tables out again.
            _Cube.CubeTablePositions.HandPlaced = false;
            CubeTables.AutoPlaced(_Cube.CubeTablePositions.HandPlaced);
        }

        private void btnMoreHelp_Click(object sender, EventArgs e)
        {
            // Opens a support page through the shell's default handler.
            Process.Start("http://www.vendor.example/support/redirect.aspx?way=3");
        }

        private void tsbHome_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.vendor.example");
        }

        /// <summary>
        /// Chooses the status bar text from the kind of sender, with later checks overwriting
        /// earlier ones. A null sender clears the text, and any other sender starts from a general
        /// hint. The tree gives a text per hovered node type and also writes it into that node's
        /// tooltip, table items give a text by their marking, and a ToolStripButton shows its own
        /// ToolTipText. For example, hovering tsbUndo shows its tooltip, while tsbMeasure and
        /// tsbHierarchy, which are drop-down buttons rather than ToolStripButtons, show the general
        /// hint.
        /// </summary>
        internal void RefreshStatusHelp(object sender, object AData)
        {
            string tip;
           
            if (sender == null)
            {
                tip = "";
            }
            else
            {
                tip = "It's recommended to use context menus to define a Cube structure";
            }

            if (sender is TCubeEditorTree)
            {
                tip = "The Cube structure area. Drag here table fields to create measures and dimensions";
                if (AData is TCubeEditorTreeItem)
                {
                    TCubeEditorTreeItem item = AData as TCubeEditorTreeItem;
                    tip =
                        "Contains cube measures. Double click to open/hide the properties window";
                    switch (item.TreeNodeType)
                    {
                        case TTreeNodeType.itMeasure:
                            tip =
                                "Contains cube measures. Double-click to open/hide the properties window. Drag here an unmarked table item to create a new measure";
                            break;
                        case TTreeNodeType.ntDimenstion:
                            tip =
                       "Contains a cube hierarchy. Double-click to open/hide the properties window. Drag here an unmarked table item to create new attribute (flat) hierarchy in this dimension";
                            break;
                        case TTreeNodeType.ntHierAttr:
                        case TTreeNodeType.ntHierUserDefined:
                        case TTreeNodeType.ntHierChildAttr:
                            tip = "You can change the hierarchy position by dragging it.";
                            break;
                        case TTreeNodeType.ntNewMeasure:
                            tip = "Double-click the node to create a new measure";
                            break;
                        case TTreeNodeType.ntNewDimention:
                            tip = "Double-click the node to create a new dimension";
                            break;
                        case TTreeNodeType.ntNewUserDefined:
                            tip = "Double-click to create a new multilevel hierarchy";
                            break;
                    }
                    item.ToolTipText = tip;
                }
            }


            if (sender is TRadarListItem)
            {
                TRadarListItem item = sender as TRadarListItem;
                switch (item.ItemsType)
                {
                    case TItemsType.itNone:
                        tip = "Drag this item to the Cube structure area to use in in the Cube";
                        break;
                    case TItemsType.itUDDateTime:
                        tip =
   "Press button to edit contents and properties of the hierarchy which based on this item";
                        break;
                    case TItemsType.itMeasure:
                    case TItemsType.itHierAttribute:
                    case TItemsType.itHierParendChild:
                        tip =
                    "To delete the element from the cube drag it to a free area of the cube structure";
                        break;
                }
            }

            if (sender is ToolStripButton)
            {
                ToolStripButton item = sender as ToolStripButton;
                tip = item.ToolTipText;
            }

            this.lbHelp.Text = tip;
        }

        private void tsbBtns_MouseMove(object sender, MouseEventArgs e)
        {
            RefreshStatusHelp(sender, null);
        }

        private void tsi_MouseLeave(object sender, EventArgs e)
        {
            RefreshStatusHelp(null, null);
        }

        private void _CubeTables_Scroll(object sender, ScrollEventArgs e)
        {
            // Saves the scroll offset in the cube's table positions, changing only the scrolled
            // axis and keeping the size. For example, a stored offset of (0, 40) followed by a
            // horizontal scroll to 120 gives (120, 40).
            Rectangle rec = _Cube.CubeTablePositions.ScrollValue.ToRect();
            switch (e.ScrollOrientation)
            {
                case ScrollOrientation.HorizontalScroll:
                    _Cube.CubeTablePositions.ScrollValue = new Rectangle(new Point(e.NewValue, rec.Y), rec.Size).ToRect();
                    break;
                case ScrollOrientation.VerticalScroll:
                    _Cube.CubeTablePositions.ScrollValue = new Rectangle(new Point(rec.X, e.NewValue), rec.Size).ToRect();
                    break;
            }
        }

        private void TCubeEditor_SizeChanged(object sender, EventArgs e)
        {
           // Keeps the editor size in the cube's table positions; FormClosed also calls this
           // handler.
           _Cube.CubeTablePositions.EditorSize = Size.ToSize();
        }

        private void _CubeTables_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the stored scroll offset and replaces its size with the diagram's new size.
            Rectangle rec = _Cube.CubeTablePositions.ScrollValue.ToRect();

            _Cube.CubeTablePositions.ScrollValue = new Rectangle(rec.Location, CubeTables.Size).ToRect();
        }

        private void TCubeEditor_LocationChanged(object sender, EventArgs e)
        {
            _Cube.CubeTablePositions.FormLocation = Location.ToPoint();
        }

        internal void tsbAutoStructured_Click(object sender, EventArgs e)
        {
            // Runs the cube wizard for an empty cube, then reloads the tables, sizes the diagram
            // to the stored scroll area, scrolls it into view and rebuilds the tree. A non-empty
            // cube or a false result from the wizard changes nothing. AutoFillCubeStructure calls
            // this handler directly.
            if (!this.EmptyCube(_Cube))
                return;

            if (!OLAPCubeWizard.EditCubeHidePreview(_Cube))
                return;

            FillTablesData();

            CubeTables.Size  = _Cube.CubeTablePositions.ScrollValue.Size.ToSize();
            ScrollControlIntoView(CubeTables);
            FillCubeTree();
        }

        /// <summary>
        /// Returns true only when the cube has no measures and no dimensions.
        /// </summary>
        internal bool EmptyCube(TOLAPCube ACube)
        {
            if (ACube.Measures.Count > 0)
                return false;
            if (ACube.Dimensions.Count > 0)
                return false;
            if (ACube.Measures.Count > 0)
                return false;

            return true;
        }

        /// <summary>
        /// Searches depth first for the node whose Tag is AData by reference. On a match it selects
        /// the node, shows AData in the grid, opens the grid and expands every ancestor so the node
        /// is visible.
        /// </summary>
        private void ShowNodeWithDataTREE(TreeNodeCollection ANodes, object AData)
        {
            foreach (TreeNode node in ANodes)
            {
                TCubeEditorTreeItem item = node as TCubeEditorTreeItem;
                if (ReferenceEquals(item.Tag, AData))
                {
                    TreeNode FCurrNode = node;
                    CubeTreeView.SelectedNode = FCurrNode;
                    SelectedObject = AData;
                    ShowPropertyGrid = true;
                    while (FCurrNode.Parent != null)
                    {
                        FCurrNode = FCurrNode.Parent;
                        if (FCurrNode == null) break;
                        FCurrNode.Expand();
                    }
                    break;
                }
                ShowNodeWithDataTREE(node.Nodes, AData);
            }
        }

        internal void ShowNodeWithData(object AData)
        {
            // The selection is cleared first, so a null AData leaves nothing selected.
            CubeTreeView.SelectedNode = null;
            if (AData == null) return;
            ShowNodeWithDataTREE(CubeTreeView.Nodes, AData);
            CubeTreeView.Invalidate();
        }

        internal void SetTooltip(Control AData, object AObj)
        {
            // The balloon tooltip is created on first use and shared by every control passed in.
            if (_ToolTip == null)
            {
                _ToolTip = new ToolTip();
                _ToolTip.ToolTipIcon = ToolTipIcon.Info;
                _ToolTip.IsBalloon = true;
            }
            SetTooltipText(_ToolTip, AData, AObj);
        }

        internal void SetTooltipText(ToolTip Att, Control AData, object AObj)
        {

            // Shows the description of an IDescriptionable object under the title "Description:".
            // Any other object sets an empty text, which clears the control's tooltip. The title
            // is only set in the first case.
            IDescriptionable trg = AObj as IDescriptionable;
             
            if (trg != null)
            {
                Att.ToolTipTitle = "Description:";
                Att.SetToolTip(AData, trg.Description);
            }
            else
                Att.SetToolTip(AData, String.Empty);
        }

        private interface IDescription
        {
            string Description { get; set; }
        }

        private void TCubeEditor_Shown(object sender, EventArgs e)
        {
            // Starts the wizard automatically once the form is first shown for an empty cube,
            // using the same steps as tsbAutoStructured_Click.
            if (!EmptyCube(_Cube))
                return;

            if (!OLAPCubeWizard.EditCubeHidePreview(_Cube))
                return;

            FillTablesData();

            CubeTables.Size = _Cube.CubeTablePositions.ScrollValue.Size.ToSize();
            ScrollControlIntoView(CubeTables);
            FillCubeTree();
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.StatusStrip ssHelp;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ImageList IL;
        private System.Windows.Forms.ToolStripDropDownButton tsbMeasure;
        private System.Windows.Forms.ToolStripMenuItem tsbMeasureAdd;
        private System.Windows.Forms.ToolStripMenuItem tsbMeasureDel;
        private System.Windows.Forms.ToolStripDropDownButton tsbHierarchy;
        private System.Windows.Forms.ToolStripMenuItem tsbHierarchyAdd;
        private System.Windows.Forms.ToolStripMenuItem tsbHierarchyDel;
        private System.Windows.Forms.Panel pnTree;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Splitter sptTree;
        private TCubeEditorTree CubeTreeView;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.Panel pnBackTables;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripButton tsbDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem tsbHierarchyUDAdd;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStripButton tsbOK;
        private System.Windows.Forms.ToolStripButton tsbApply;
        private System.Windows.Forms.ToolStripButton tsbCancel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton tsbUndo;
        private System.Windows.Forms.ToolStripButton tsbRedo;
        private System.Windows.Forms.ToolStripButton tsbCollapse;
        private System.Windows.Forms.ToolStripButton tsbLearningMode;
        private System.Windows.Forms.ToolStripButton tsbHome;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.GroupBox gbBrief;
        private SydeMex.CyriTia.WinForms.Common.TLabelAutosizeable tgLabel1;
        private System.Windows.Forms.Button btnMoreHelp;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ToolStripButton tsbAutoPlaced;
        private System.Windows.Forms.ToolStripStatusLabel lbHelp;
        private System.Windows.Forms.ToolStripButton tsbAutoStructured;

        protected override void Dispose(bool disposing)
        {
            // components owns the image list IL. Child controls, including the property grid
            // parented in the constructor, are disposed by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout: the toolbar on top, the status line at the bottom, and a split
        /// container between them. Its left panel holds the 200-pixel tree panel, a splitter and
        /// the table area, with the help panel above the diagram; its right panel receives the
        /// property grid. The Apply button and the multilevel hierarchy entry start hidden. The
        /// measure, hierarchy and delete buttons start disabled until RefreshEnabledMenu enables
        /// them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TCubeEditor));
            this.ssHelp = new System.Windows.Forms.StatusStrip();
            this.lbHelp = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbOK = new System.Windows.Forms.ToolStripButton();
            this.tsbApply = new System.Windows.Forms.ToolStripButton();
            this.tsbCancel = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbUndo = new System.Windows.Forms.ToolStripButton();
            this.tsbRedo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbAutoStructured = new System.Windows.Forms.ToolStripButton();
            this.tsbAutoPlaced = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbMeasure = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsbMeasureAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbMeasureDel = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbHierarchy = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsbHierarchyAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbHierarchyUDAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbHierarchyDel = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbLearningMode = new System.Windows.Forms.ToolStripButton();
            this.tsbHome = new System.Windows.Forms.ToolStripButton();
            this.IL = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnBackTables = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this._CubeTables = new TCubeTables();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnMoreHelp = new System.Windows.Forms.Button();
            this.gbBrief = new System.Windows.Forms.GroupBox();
            this.tgLabel1 = new SydeMex.CyriTia.WinForms.Common.TLabelAutosizeable();
            this.sptTree = new System.Windows.Forms.Splitter();
            this.pnTree = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.CubeTreeView = new TCubeEditorTree();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.tsbCollapse = new System.Windows.Forms.ToolStripButton();
            this.ssHelp.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnBackTables.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.gbBrief.SuspendLayout();
            this.pnTree.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // ssHelp
            // 
            this.ssHelp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbHelp});
            this.ssHelp.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.ssHelp.Location = new System.Drawing.Point(0, 450);
            this.ssHelp.Name = "ssHelp";
            this.ssHelp.ShowItemToolTips = true;
            this.ssHelp.Size = new System.Drawing.Size(794, 22);
            this.ssHelp.TabIndex = 0;
            // 
            // lbHelp
            // 
            this.lbHelp.Name = "lbHelp";
            this.lbHelp.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.lbHelp.Size = new System.Drawing.Size(77, 17);
            this.lbHelp.Text = "hint message";
            this.lbHelp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbHelp.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbOK,
            this.tsbApply,
            this.tsbCancel,
            this.toolStripSeparator1,
            this.tsbUndo,
            this.tsbRedo,
            this.toolStripSeparator5,
            this.tsbAutoStructured,
            this.tsbAutoPlaced,
            this.toolStripButton1,
            this.toolStripButton3,
            this.toolStripSeparator2,
            this.tsbMeasure,
            this.tsbHierarchy,
            this.tsbDelete,
            this.toolStripSeparator3,
            this.tsbLearningMode,
            this.tsbHome});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(794, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbOK
            // 
            this.tsbOK.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.Task;
            this.tsbOK.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbOK.Name = "tsbOK";
            this.tsbOK.Size = new System.Drawing.Size(58, 22);
            this.tsbOK.Text = "Finish";
            this.tsbOK.ToolTipText = "Save changes and close the Cube Editor";
            this.tsbOK.Click += new System.EventHandler(this.tsbOK_Click);
            // 
            // tsbApply
            // 
            this.tsbApply.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.Save;
            this.tsbApply.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbApply.Name = "tsbApply";
            this.tsbApply.Size = new System.Drawing.Size(58, 22);
            this.tsbApply.Text = "Apply";
            this.tsbApply.ToolTipText = "Save the cube structure";
            this.tsbApply.Visible = false;
            this.tsbApply.Click += new System.EventHandler(this.tsbApply_Click);
            // 
            // tsbCancel
            // 
            this.tsbCancel.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.Refresh_Cancel;
            this.tsbCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.tsbCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCancel.Name = "tsbCancel";
            this.tsbCancel.Size = new System.Drawing.Size(63, 22);
            this.tsbCancel.Text = "Cancel";
            this.tsbCancel.ToolTipText = "Cancel any changes and close the editor";
            this.tsbCancel.Click += new System.EventHandler(this.tsbCancel_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbUndo
            // 
            this.tsbUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbUndo.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.Undo;
            this.tsbUndo.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbUndo.Name = "tsbUndo";
            this.tsbUndo.Size = new System.Drawing.Size(23, 22);
            this.tsbUndo.Text = "Undo";
            this.tsbUndo.ToolTipText = "Undo the changes of the Cube structure";
            this.tsbUndo.Click += new System.EventHandler(this.tsbUndo_Click);
            // 
            // tsbRedo
            // 
            this.tsbRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbRedo.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.Redo;
            this.tsbRedo.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbRedo.Name = "tsbRedo";
            this.tsbRedo.Size = new System.Drawing.Size(23, 22);
            this.tsbRedo.Text = "Redo";
            this.tsbRedo.ToolTipText = "Redo the changes of the Cube structure";
            this.tsbRedo.Click += new System.EventHandler(this.tsbRedo_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbAutoStructured
            // 
            this.tsbAutoStructured.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAutoStructured.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.wizard;
            this.tsbAutoStructured.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAutoStructured.Name = "tsbAutoStructured";
            this.tsbAutoStructured.Size = new System.Drawing.Size(23, 22);
            this.tsbAutoStructured.Text = "Create the cube structure automatically if it is empty";
            this.tsbAutoStructured.Click += new System.EventHandler(this.tsbAutoStructured_Click);
            // 
            // tsbAutoPlaced
            // 
            this.tsbAutoPlaced.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAutoPlaced.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.Usial1;
            this.tsbAutoPlaced.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAutoPlaced.Name = "tsbAutoPlaced";
            this.tsbAutoPlaced.Size = new System.Drawing.Size(23, 22);
            this.tsbAutoPlaced.Text = "Autoplaced tables";
            this.tsbAutoPlaced.ToolTipText = "Layout the tables automatically";
            this.tsbAutoPlaced.Click += new System.EventHandler(this.tsbAutoPlaced_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Checked = true;
            this.toolStripButton1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.ToBottom12;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton1.Text = "toolStripButton1";
            this.toolStripButton1.ToolTipText = "Show/hide the Cube Structure Tree";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton3.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.Properties;
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton3.Text = "toolStripButton3";
            this.toolStripButton3.ToolTipText = "Show/hide the Properties Panel";
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbMeasure
            // 
            this.tsbMeasure.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbMeasure.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbMeasureAdd,
            this.toolStripMenuItem2,
            this.tsbMeasureDel});
            this.tsbMeasure.Enabled = false;
            this.tsbMeasure.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.MeasureFile;
            this.tsbMeasure.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbMeasure.Name = "tsbMeasure";
            this.tsbMeasure.Size = new System.Drawing.Size(29, 22);
            this.tsbMeasure.Text = "Measure";
            this.tsbMeasure.ToolTipText = "Create/delete the selected measure";
            // 
            // tsbMeasureAdd
            // 
            this.tsbMeasureAdd.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.MeasureFile;
            this.tsbMeasureAdd.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbMeasureAdd.Name = "tsbMeasureAdd";
            this.tsbMeasureAdd.Size = new System.Drawing.Size(375, 22);
            this.tsbMeasureAdd.Text = "Mark this item as a measure";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(372, 6);
            // 
            // tsbMeasureDel
            // 
            this.tsbMeasureDel.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.delgroup;
            this.tsbMeasureDel.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbMeasureDel.Name = "tsbMeasureDel";
            this.tsbMeasureDel.Size = new System.Drawing.Size(375, 22);
            this.tsbMeasureDel.Text = "Unmark this item by deleting the corresponding measure";
            // 
            // tsbHierarchy
            // 
            this.tsbHierarchy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbHierarchy.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbHierarchyAdd,
            this.tsbHierarchyUDAdd,
            this.toolStripMenuItem1,
            this.tsbHierarchyDel});
            this.tsbHierarchy.Enabled = false;
            this.tsbHierarchy.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.OrgChart;
            this.tsbHierarchy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbHierarchy.Name = "tsbHierarchy";
            this.tsbHierarchy.Size = new System.Drawing.Size(29, 22);
            this.tsbHierarchy.Text = "Hierarchy";
            this.tsbHierarchy.ToolTipText = "Create/delete the selected hierarchy";
            this.tsbHierarchy.MouseEnter += new System.EventHandler(this.tsbHierarchy_MouseEnter);
            // 
            // tsbHierarchyAdd
            // 
            this.tsbHierarchyAdd.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.hoAttribute;
            this.tsbHierarchyAdd.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbHierarchyAdd.Name = "tsbHierarchyAdd";
            this.tsbHierarchyAdd.Size = new System.Drawing.Size(379, 22);
            this.tsbHierarchyAdd.Text = "Mark this field as a hierarchy";
            // 
            // tsbHierarchyUDAdd
            // 
            this.tsbHierarchyUDAdd.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.hoUserDefined;
            this.tsbHierarchyUDAdd.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbHierarchyUDAdd.Name = "tsbHierarchyUDAdd";
            this.tsbHierarchyUDAdd.Size = new System.Drawing.Size(379, 22);
            this.tsbHierarchyUDAdd.Text = "Create a multilevel hierarchy";
            this.tsbHierarchyUDAdd.Visible = false;
            this.tsbHierarchyUDAdd.MouseEnter += new System.EventHandler(this.tsbHierarchy_MouseEnter);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(376, 6);
            // 
            // tsbHierarchyDel
            // 
            this.tsbHierarchyDel.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.delgroup;
            this.tsbHierarchyDel.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbHierarchyDel.Name = "tsbHierarchyDel";
            this.tsbHierarchyDel.Size = new System.Drawing.Size(379, 22);
            this.tsbHierarchyDel.Text = "Unmark this item by deleting the corresponding hierarchy";
            // 
            // tsbDelete
            // 
            this.tsbDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDelete.Enabled = false;
            this.tsbDelete.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.delgroup;
            this.tsbDelete.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Size = new System.Drawing.Size(23, 22);
            this.tsbDelete.Text = "toolStripButton3";
            this.tsbDelete.ToolTipText = "Delete the selected Cube element";
            this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbLearningMode
            // 
            this.tsbLearningMode.Checked = true;
            this.tsbLearningMode.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsbLearningMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbLearningMode.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.book_active_directory;
            this.tsbLearningMode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbLearningMode.Name = "tsbLearningMode";
            this.tsbLearningMode.Size = new System.Drawing.Size(23, 22);
            this.tsbLearningMode.Text = "Learning mode";
            this.tsbLearningMode.ToolTipText = "Show/hide the Learning Panel";
            this.tsbLearningMode.Click += new System.EventHandler(this.tsbLearningMode_Click);
            // 
            // tsbHome
            // 
            this.tsbHome.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbHome.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.Web;
            this.tsbHome.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbHome.Name = "tsbHome";
            this.tsbHome.Size = new System.Drawing.Size(23, 22);
            this.tsbHome.Text = "company syte";
            this.tsbHome.ToolTipText = "Open the CyriTia home page";
            this.tsbHome.Click += new System.EventHandler(this.tsbHome_Click);
            // 
            // IL
            // 
            this.IL.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("IL.ImageStream")));
            this.IL.TransparentColor = System.Drawing.Color.Transparent;
            this.IL.Images.SetKeyName(0, "Help.bmp");
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.MouseLeave += new System.EventHandler(this.tsi_MouseLeave);
            this.splitContainer1.Panel2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tsbBtns_MouseMove);
            this.splitContainer1.Size = new System.Drawing.Size(794, 425);
            this.splitContainer1.SplitterDistance = 615;
            this.splitContainer1.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pnBackTables);
            this.panel1.Controls.Add(this.sptTree);
            this.panel1.Controls.Add(this.pnTree);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(615, 425);
            this.panel1.TabIndex = 0;
            // 
            // pnBackTables
            // 
            this.pnBackTables.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnBackTables.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnBackTables.Controls.Add(this.panel2);
            this.pnBackTables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnBackTables.Location = new System.Drawing.Point(205, 0);
            this.pnBackTables.Name = "pnBackTables";
            this.pnBackTables.Size = new System.Drawing.Size(410, 425);
            this.pnBackTables.TabIndex = 3;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Controls.Add(this.tableLayoutPanel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(408, 423);
            this.panel2.TabIndex = 2;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this._CubeTables);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 118);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(408, 305);
            this.panel3.TabIndex = 2;
            // 
            // _CubeTables
            // 
            this._CubeTables.AutoScroll = true;
            this._CubeTables.BackColor = System.Drawing.SystemColors.ControlDark;
            this._CubeTables.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._CubeTables.Dock = System.Windows.Forms.DockStyle.Fill;
            this._CubeTables.Location = new System.Drawing.Point(0, 0);
            this._CubeTables.Name = "_CubeTables";
            this._CubeTables.Size = new System.Drawing.Size(408, 305);
            this._CubeTables.TabIndex = 0;
            this._CubeTables.Load += new System.EventHandler(this._CubeTables_Load);
            this._CubeTables.Scroll += new System.Windows.Forms.ScrollEventHandler(this._CubeTables_Scroll);
            this._CubeTables.SizeChanged += new System.EventHandler(this._CubeTables_SizeChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.panel4, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.gbBrief, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(408, 118);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // panel4
            // 
            this.panel4.AutoSize = true;
            this.panel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel4.BackColor = System.Drawing.SystemColors.Control;
            this.panel4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.panel4.Controls.Add(this.btnMoreHelp);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(375, 3);
            this.panel4.MaximumSize = new System.Drawing.Size(30, 0);
            this.panel4.MinimumSize = new System.Drawing.Size(30, 30);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(30, 112);
            this.panel4.TabIndex = 0;
            // 
            // btnMoreHelp
            // 
            this.btnMoreHelp.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnMoreHelp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnMoreHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnMoreHelp.Image = global::SydeMex.CyriTia.WPF.Desktop.OLAPRes.Help;
            this.btnMoreHelp.Location = new System.Drawing.Point(0, 0);
            this.btnMoreHelp.Name = "btnMoreHelp";
            this.btnMoreHelp.Size = new System.Drawing.Size(30, 112);
            this.btnMoreHelp.TabIndex = 0;
            this.btnMoreHelp.UseVisualStyleBackColor = true;
            this.btnMoreHelp.Click += new System.EventHandler(this.btnMoreHelp_Click);
            this.btnMoreHelp.MouseLeave += new System.EventHandler(this.tsi_MouseLeave);
            this.btnMoreHelp.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tsbBtns_MouseMove);
            // 
            // gbBrief
            // 
            this.gbBrief.AutoSize = true;
            this.gbBrief.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gbBrief.Controls.Add(this.tgLabel1);
            this.gbBrief.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbBrief.Location = new System.Drawing.Point(3, 3);
            this.gbBrief.Name = "gbBrief";
            this.gbBrief.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.gbBrief.Size = new System.Drawing.Size(366, 112);
            this.gbBrief.TabIndex = 1;
            this.gbBrief.TabStop = false;
            this.gbBrief.Text = "Info";
            // 
            // tgLabel1
            // 
            this.tgLabel1.AutoSize = true;
            this.tgLabel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tgLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tgLabel1.Location = new System.Drawing.Point(4, 13);
            this.tgLabel1.Name = "tgLabel1";
            this.tgLabel1.Size = new System.Drawing.Size(360, 99);
            this.tgLabel1.TabIndex = 0;
            this.tgLabel1.Text = resources.GetString("tgLabel1.Text");
            this.tgLabel1.WrapText = true;
            this.tgLabel1.SizeChanged += new System.EventHandler(this.tgLabel1_SizeChanged);
            // 
            // sptTree
            // 
            this.sptTree.Location = new System.Drawing.Point(200, 0);
            this.sptTree.MinSize = 0;
            this.sptTree.Name = "sptTree";
            this.sptTree.Size = new System.Drawing.Size(5, 425);
            this.sptTree.TabIndex = 2;
            this.sptTree.TabStop = false;
            // 
            // pnTree
            // 
            this.pnTree.Controls.Add(this.groupBox1);
            this.pnTree.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnTree.Location = new System.Drawing.Point(0, 0);
            this.pnTree.Name = "pnTree";
            this.pnTree.Size = new System.Drawing.Size(200, 425);
            this.pnTree.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.CubeTreeView);
            this.groupBox1.Controls.Add(this.toolStrip2);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(200, 425);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Cube struct";
            // 
            // CubeTreeView
            // 
            this.CubeTreeView.AllowDrop = true;
            this.CubeTreeView.Already = false;
            this.CubeTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CubeTreeView.CancelExpandDoubleClick = false;
            this.CubeTreeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.CubeTreeView.HideSelection = false;
            this.CubeTreeView.ImageIndex = 0;
            this.CubeTreeView.ImageList = this.IL;
            this.CubeTreeView.KPIFill = true;
            this.CubeTreeView.Location = new System.Drawing.Point(5, 44);
            this.CubeTreeView.Name = "CubeTreeView";
            this.CubeTreeView.SelectedImageIndex = 0;
            this.CubeTreeView.Size = new System.Drawing.Size(191, 378);
            this.CubeTreeView.Sorted = true;
            this.CubeTreeView.TabIndex = 0;
            this.CubeTreeView.ToolTipEnabled = true;
            this.CubeTreeView.WithoutContextMenu = false;
            this.CubeTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.CubeTreeView_BeforeSelect);
            this.CubeTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.CubeTreeView_DragDrop);
            this.CubeTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.CubeTreeView_DragOver);
            this.CubeTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CubeTreeView_MouseDown);
            this.CubeTreeView.MouseLeave += new System.EventHandler(this.tsi_MouseLeave);
            this.CubeTreeView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CubeTreeView_MouseMove);
            // 
            // toolStrip2
            // 
            this.toolStrip2.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolTip;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton2,
            this.tsbCollapse});
            this.toolStrip2.Location = new System.Drawing.Point(3, 16);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip2.Size = new System.Drawing.Size(194, 25);
            this.toolStrip2.TabIndex = 4;
            this.toolStrip2.Text = "Expand all";
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(64, 22);
            this.toolStripButton2.Text = "Expand all";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click_1);
            // 
            // tsbCollapse
            // 
            this.tsbCollapse.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbCollapse.Image = ((System.Drawing.Image)(resources.GetObject("tsbCollapse.Image")));
            this.tsbCollapse.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCollapse.Name = "tsbCollapse";
            this.tsbCollapse.Size = new System.Drawing.Size(71, 22);
            this.tsbCollapse.Text = "Collapse all";
            this.tsbCollapse.Click += new System.EventHandler(this.tsbCollapse_Click);
            // 
            // TCubeEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(794, 472);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.ssHelp);
            this.Name = "TCubeEditor";
            this.Text = "Cube Editor";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TCubeEditor_FormClosed);
            this.Shown += new System.EventHandler(this.TCubeEditor_Shown);
            this.LocationChanged += new System.EventHandler(this.TCubeEditor_LocationChanged);
            this.SizeChanged += new System.EventHandler(this.TCubeEditor_SizeChanged);
            this.ssHelp.ResumeLayout(false);
            this.ssHelp.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.pnBackTables.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.gbBrief.ResumeLayout(false);
            this.gbBrief.PerformLayout();
            this.pnTree.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
