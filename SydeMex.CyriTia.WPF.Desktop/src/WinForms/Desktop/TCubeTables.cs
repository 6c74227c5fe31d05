/*
 * Lays out one TCubeTable per table of the cube editor's data set, draws relation arrows between
 * their column items, and tracks which column item has focus. LoadOLAPCube rebuilds everything
 * from a cube in order: the table controls, then arrows from the data set's relations, then the
 * fact-table flag and recommended roles, and finally sizing and placement. The static helpers
 * classify tables. ItsTableCanBeFact picks candidate fact tables. SetOutSidersForFactTable marks
 * every other table as an outsider, then clears that flag on tables reached from the fact table by
 * following child-key to primary-key arrows. BeginUpdate/EndUpdate calls nest, and the outermost
 * EndUpdate removes the hierarchies of outsider tables through the editor's manager.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Desktop;
using SydeMex.CyriTia.WinForms.Common;
using SydeMex.CyriTia.WinForms;
using Microsoft.Win32;

namespace SydeMex.WinForms.Desktop
{
	internal class TCubeTables : UserControl, IEnumerable<TCubeTable>
	{
		#region Event OnFocusedItemChanged

		/// <summary>
		/// Backing delegate, invoked directly by the FocusedListItem setter.
		/// </summary>
		private TEventBeforFocusedItemChanged _OnFocusedItemChanged;

		internal event TEventBeforFocusedItemChanged OnFocusedItemChanged
		{
			add { _OnFocusedItemChanged += value; }
			remove { _OnFocusedItemChanged -= value; }
		}
		#endregion

		internal TRadarListItem FocusedListItem
		{
			get
			{
				return _FocusedListItem;
			}

			// Handlers run before the field changes, so the args carry both the old and the new
			// item. Both items are invalidated so the focus highlight moves.
			set
			{
				if (_OnFocusedItemChanged != null)
				{
					TEventBeforFocusedItemChangedArgs e = new TEventBeforFocusedItemChangedArgs(_FocusedListItem, value);
					_OnFocusedItemChanged(this, e);
				}

				TRadarListItem Old = _FocusedListItem;
				TRadarListItem New = value;


				// A null value leaves the editor's SelectedObject as it was; the mouse-down
				// handler clears it itself.
				if (New != null)
				  _rsCubeEditor.SelectedObject = New.Data;
				_FocusedListItem = value;
				if (Old != null)
					Old.Invalidate();
				if (value != null)
					value.Invalidate();
			}
		}

		internal TCubeTable FactTable
		{
			get
			{
				return _FactTable;
			}
		}

		#region Property CubeEditor

		internal TCubeEditor CubeEditor
		{
			get
			{
				return _rsCubeEditor;
			}

			set { _rsCubeEditor = value; }
		}
		#endregion

		private TCubeEditor _rsCubeEditor;
		internal TCubeTable _FactTable;
		TRadarListItem _FocusedListItem;

		private Panel pnTemp = new Panel();

		#region Property Arrows

		private TArrowCollection _Arrows = new TArrowCollection();

		internal TArrowCollection Arrows
		{
			get
			{
				return _Arrows;
			}
		}
		#endregion


		#region Property CubeTables

		private TTablesCollection _CubeTables = new TTablesCollection();


		internal TTablesCollection CubeTables
		{
			get
			{
				return _CubeTables;
			}
		}
		#endregion

		GenericDataSet _DataSet;
		TOLAPCube _Cube;
		/// <summary>
		/// User painting with double buffering lets the Paint handler draw the background and
		/// arrows without flicker, and ResizeRedraw repaints the whole surface on resize.
		/// </summary>
		public TCubeTables()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			InitializeComponent();
		}

		/// <summary>
		/// Nesting depth of BeginUpdate/EndUpdate pairs; UpdateProcess is true while any pair is
		/// open.
		/// </summary>
		int UpdateCounter;
		public void BeginUpdate()
		{
			UpdateCounter++;
		}

		public bool UpdateProcess
		{
			get { return UpdateCounter != 0; }
		}

		Point _MouseDown = new Point();
		TMousePlace _MouseMode = TMousePlace.mpNone;



		/// <summary>
		/// Only the call that brings the depth back to zero removes anything. For example, Begin,
		/// Begin, End leaves 1 and does nothing, and the next End reaches 0 and cleans up.
		/// </summary>
		public void EndUpdate()
		{
			if (--UpdateCounter == 0)
				RemoveAllFromOutSiders();
		}

		/// <summary>
		/// For each outsider table, collects the hierarchies behind its column items and removes
		/// them through the manager. rl keeps each item once, so an item that matched several
		/// hierarchies is invalidated only once.
		/// </summary>
		internal void RemoveAllFromOutSiders()
		{
			foreach (TCubeTable rsc in _CubeTables)
				if (rsc.ItsOutSider)
				{
					List<TCubeHierarchy> rch = new List<TCubeHierarchy>();
					List<TRadarListItem> rl = new List<TRadarListItem>();
					foreach (TRadarListItem rli in rsc.RadarList)
						if (rli.Hierarchy != null)
						{
							TCubeHierarchy h = rli.Hierarchy;
							// An emulated date-time item stands for every cube hierarchy that
							// shares its data table, display field and ID field, so all such
							// hierarchies across all dimensions are removed.
							if (rli.ItemsType == TItemsType.itUDDateTime)
							{
								foreach (TCubeDimension d in _Cube.Dimensions)
									foreach (TCubeHierarchy hh in d.Hierarchies)
										if (hh.FDataTable == h.FDataTable && hh.FDisplayField == h.FDisplayField && hh.FIDField == h.FIDField)
										{
											rch.Add(hh);
											if (!rl.Contains(rli))
												rl.Add(rli);
										}
							}
							else
							{
								rch.Add(rli.Hierarchy);
								if (!rl.Contains(rli))
									rl.Add(rli);
							}
						}
					foreach (TCubeHierarchy h in rch)
						_rsCubeEditor.Manager.RemoveHierarchy(this, new TManagerArgs(h));

					foreach (TRadarListItem rli in rl)
						rli.Invalidate();
				}
		}

		#region CreateCube

		/// <summary>
		/// Returns early when the editor has no data set, after _Cube has already been replaced and
		/// before the old tables are touched. Layout stays suspended while controls are added, so
		/// they are not laid out one by one.
		/// </summary>
		public void LoadOLAPCube(TOLAPCube ACube)
		{
			_Cube = ACube;
			_DataSet = _rsCubeEditor.DataSet;
			if (_DataSet == null)
				return;

			this.SuspendLayout();

			// Old table controls are detached before the collection is cleared, so they leave the
			// surface.
			foreach (TCubeTable cTable in CubeTables)
				cTable.Parent = null;

			CubeTables.Clear();


			pnTemp.Parent = null;
			
			Arrows.Clear();





			// Read once here; AutoPlaced uses the same positions object.
			TCubeTablePositions Poses = _Cube.CubeTablePositions;

			foreach (GenericDataTable DataTable in _DataSet.Tables)
			{
				TCubeTable RC = new TCubeTable(_rsCubeEditor, this, DataTable);
				_CubeTables.Add(RC);
				this.Controls.Add(RC);
			}

			// For each relation, the first found child column is linked to the first found parent
			// column. The extra columns of a multi-column key are chained on their own side. For
			// example, child A,B and parent X,Y give the arrows A–X, A–B and X–Y. Columns without
			// an item are skipped, and no arrow is made unless both sides found one.
			foreach (GenericDataRelation r in _DataSet.Relations)
			{

				GenericDataTable ChildTable = r.ChildTable;
				GenericDataTable ParentTable = r.ParentTable; ;
				GenericDataColumn[] ChildColumns = r.ChildColumns;
				GenericDataColumn[] ParentColumns = r.ParentColumns;

				TCubeTable rc = CubeTables.FindByName(ChildTable.TableName);
				TCubeTable pc = CubeTables.FindByName(ParentTable.TableName);

				if ((rc != null) && (pc != null))
				{
					List<TRadarListItem> rl = new List<TRadarListItem>();
					List<TRadarListItem> pl = new List<TRadarListItem>();
					foreach (GenericDataColumn cn in ChildColumns)
					{
						TRadarListItem li = rc.FindColumn(cn.ColumnName);
						if (li != null)
							rl.Add(li);
					}

					foreach (GenericDataColumn pn in ParentColumns)
					{
						TRadarListItem li = pc.FindColumn(pn.ColumnName);
						if (li != null)
							pl.Add(li);
					}

					if ((rl.Count > 0) && (pl.Count > 0))
					{
						TArrow a = new TArrow(_rsCubeEditor);
						Arrows.AddLink(a);
						rl[0].AddAnchor(a.Anchor1);
						pl[0].AddAnchor(a.Anchor2);

						for (int i = 1; i < rl.Count; i++)
						{
							TArrow aa = new TArrow(_rsCubeEditor);
							Arrows.AddLink(aa);
							rl[i - 1].AddAnchor(aa.Anchor1);
							rl[i].AddAnchor(aa.Anchor2);
						}

						for (int i = 1; i < pl.Count; i++)
						{
							TArrow aa = new TArrow(_rsCubeEditor);
							Arrows.AddLink(aa);
							pl[i - 1].AddAnchor(aa.Anchor1);
							pl[i].AddAnchor(aa.Anchor2);
						}
					}
				}
			}

			// Only the first table whose name matches exactly (ordinal, case-sensitive) becomes
			// the fact table.
			if (!String.IsNullOrEmpty(_Cube.FactTableName))
				foreach (TCubeTable t in CubeTables.List)
					if (String.Equals(t.TableName, _Cube.FactTableName))
					{
						t.ItsFactTable = true;
						break;
					}

			SetTableRoles(CubeTables.List); 

			this.ResumeLayout(false);
			this.PerformLayout();

			foreach (TCubeTable t in CubeTables)
			{
				t.AutoSizing(true);
				t.AutoSizing(false);
			}
			AutoPlaced(Poses.HandPlaced);
			Invalidate();
		}

		/// <summary>
		/// Each flag is reset first, so rerunning after the arrows change reflects the current
		/// links.
		/// </summary>
		public static void SetTableRoles(IList<TCubeTable> ACubeTables)
		{
			foreach (TCubeTable t in ACubeTables)
			{
				t.ItsRecommeded = false;
				if (ItsTableCanBeFact(t))
					t.ItsRecommeded = true;
			}
		}

		/// <summary>
		/// The collection is disabled during the traversal. Any exception, including the
		/// missing-link one, ends the traversal, leaving unreached tables as outsiders, and Enabled
		/// is still restored.
		/// </summary>
		public static void SetOutSidersForFactTable(TCubeTable ATable)
		{
			ATable.ItsOutSider = false;
			ATable.CubeTables.Enabled = false;
			foreach (TCubeTable t in ATable.CubeTables)
				if (t != ATable)
					t.ItsOutSider = true;

			List<TCubeTable> tested = new List<TCubeTable>();
			try
			{
				AttemptToNextTable(ATable, tested);
			}
			catch (Exception)
			{
			}
			tested.Clear();
			ATable.CubeTables.Enabled = true;
		}

		/// <summary>
		/// Recursive walk over the table's anchors. Current is reoriented to this table's end of
		/// the arrow. The walk goes on only when this end is a child key and the far end a primary
		/// key, that is, from a referencing table to the table it references. ATested stops cycles
		/// from recursing forever.
		/// </summary>
		private static void AttemptToNextTable(TCubeTable ATable, List<TCubeTable> ATested)
		{
			foreach (TAnchor ta in ATable.Anchors)
			{
				TAnchor Current = ta;
				TAnchor Next = null;
				TArrow A = ATable.CubeTables.Arrows.GetArrowByAnchor(ta);

				if (A == null)
					throw new Exception("Expected link!");

				if (A.Anchor1 == Current)
					Next = A.Anchor2;
				else
				{
					Current = A.Anchor2;
					Next = A.Anchor1;
				}
				if (TCommon.PresentParam(TArrowClose.eaChildKey, Current.ArrowClose))
					if (TCommon.PresentParam(TArrowClose.eaPrimaryKey, Next.ArrowClose))
					{
						TCubeTable t = Next._ListItem.CubeTable;
						t.ItsOutSider = false;
						if (!ATested.Contains(t))
						{
							ATested.Add(t);
							AttemptToNextTable(t, ATested);
						}
					}
			}
		}


		/// <summary>
		/// A table qualifies only if it has at least one anchor, at least one item whose arrow ends
		/// here as a child key, and at least one numeric column. A lookup table that is only
		/// referenced by others has anchors but no child-key end, so it is rejected as a master.
		/// </summary>
		internal static bool ItsTableCanBeFact(TCubeTable ATable)
		{
			bool result = true;

			if (ATable.Anchors.Count == 0)
				result = false;
			bool ItsMaster = true;
			for (int i = 0; i < ATable.RadarList.ItemsCount; i++)
			{
				TRadarListItem rli = ATable.RadarList.Item(i);
				if (rli.ArrowPresent && rli.ArrowClosePresent(TArrowClose.eaChildKey))
				{
					ItsMaster = false;
					break;
				}
			}
			if (ItsMaster && ATable.Anchors.Count > 0)
				result = false;

			int NumbericColumnsCount = 0;

			foreach (GenericDataColumn dc in ATable.DataTable.Columns)
			{
				if (Info.IsNumeric(dc.DataType))
					NumbericColumnsCount++;
			}

			if (NumbericColumnsCount == 0)
				result = false;

			return result;
		}

		#endregion
		#region Positions

		/// <summary>
		/// With hand placement, a table takes its saved location, or, if none is saved, goes left
		/// to right along the top at y=5, with the next x advanced by the table's width plus 26.
		/// Otherwise tables stack top-down 10 px apart, starting at y=15. When a table would pass
		/// the bottom edge, a new column starts at the previous x plus that table's width plus 24;
		/// for example, x 26 with width 100 gives 150. Layout is suspended on every table so that
		/// moving them triggers no intermediate layouts.
		/// </summary>
		internal void AutoPlaced(bool AutoPlace)
		{
			const int InitX = 26;
			const int GapX = 24;
			const int GapY = 10;
			int StartX = InitX;
			int StartY = 5;

			SuspendLayout();

			TCubeTablePositions Poses = _Cube.CubeTablePositions;

			foreach (TCubeTable RC in _CubeTables)
			{
				RC.SuspendLayout();
			}


			if (Poses.HandPlaced)
			{
				foreach (TCubeTable RC in _CubeTables)
				{
					if (Poses.Contain(RC.TableName))
						RC.Location = TCommon.ToPoint(Poses.Location(RC.TableName));
					else
					{
						RC.Location = new Point(StartX, GapY - 5);
						StartX += RC.Width + InitX;
					}
				}
			}
			else
			{
				foreach (TCubeTable RC in _CubeTables)
				{
					if (StartY + GapY > Height - RC.Height)
					{
						StartY = GapY - 5;
						RC.Left = StartX;
						StartX = RC.Right + GapX;
					}
					RC.Left = StartX;
					RC.Top = StartY + GapY;
					StartY = RC.Bottom;
				}
			}

			ResumeLayout(false);
			foreach (TCubeTable Table in _CubeTables)
				Table.ResumeLayout(false);
			Refresh();
		}
		#endregion Positions



		internal void RefreshTables(bool AOnlyIfChnged)
		{
			foreach (TCubeTable t in CubeTables)
				t.RefreshItemsData(AOnlyIfChnged);
		}

		/// <summary>
		/// Names compare exactly, and every table with that name is refreshed in full.
		/// </summary>
		internal void RefreshTableByName(string ATableName)
		{
			foreach (TCubeTable t in CubeTables)
				if (t.TableName == ATableName)
					t.RefreshItemsData(false);

		}

		/// <summary>
		/// Gray background first, then arrows with anti-aliasing, which is reset afterwards for the
		/// other painting.
		/// </summary>
		private void rsCubeTables_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle R = new Rectangle(0, 0, Width, Height);
			g.FillRectangle(Brushes.Gray, R);
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			foreach (TArrow Arrow in Arrows)
				Arrow.Draw(g);
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
		}

		/// <summary>
		/// A click on the empty surface clears the focused item and the editor selection. The old
		/// item is refreshed at once, because the setter only invalidates it. Focus lets the
		/// surface receive keyboard input.
		/// </summary>
		private void rsCubeTables_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && _MouseMode != TMousePlace.mpNone)
				_MouseDown = e.Location;

			TRadarListItem Old = FocusedListItem;
			FocusedListItem = null;
			if (Old != null)
				Old.Refresh();

			_rsCubeEditor.SelectedObject = null;
			Focus();
		}

		private void rsCubeTables_MouseUp(object sender, MouseEventArgs e)
		{
			_MouseMode = TMousePlace.mpNone;
		}

		/// <summary>
		/// Scrolling moves the child controls, so each table recomputes its own location.
		/// </summary>
		private void rsCubeTables_Scroll(object sender, ScrollEventArgs e)
		{
			foreach (TCubeTable t in CubeTables)
				t.RefreshLocation();
		}

		#region IEnumerable<TCubeTable> Members

		/// <summary>
		/// Matches by reference, not equality, and returns the first item found, walking the tables
		/// in collection order and each table's radar-list controls in order.
		/// </summary>
		internal TRadarListItem FindByData(object OldSelection)
		{
			foreach (TCubeTable ctable in _CubeTables)
			{
				TRadarListItem rli = null;
				foreach (Control c in ctable.RadarList.Controls)
				{
					rli = c as TRadarListItem;

					if (Object.ReferenceEquals(rli.Data, OldSelection))
						return rli;
				}
			}
			return null;
		}

		System.Collections.Generic.IEnumerator<TCubeTable> System.Collections.Generic.IEnumerable<TCubeTable>.GetEnumerator()
		{
			return _CubeTables.GetEnumerator();
		}

		#endregion
		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _CubeTables.GetEnumerator();
		}

		#endregion

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // TCubeTables
      // 
      this.Name = "TCubeTables";
      this.Size = new System.Drawing.Size(254, 280);
      this.Paint += new System.Windows.Forms.PaintEventHandler(this.rsCubeTables_Paint);
      this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.rsCubeTables_MouseDown);
      this.Scroll += new System.Windows.Forms.ScrollEventHandler(this.rsCubeTables_Scroll);
      this.ResumeLayout(false);

    }

    internal int Count
    {
      get { return _CubeTables.Count(); }
    }
	}
}
