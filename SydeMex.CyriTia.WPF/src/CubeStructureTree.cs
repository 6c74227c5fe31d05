/*
 * Shows a bound OLAP grid's measures, KPIs, dimensions and hierarchies as a searchable tree, and
 * takes measures and hierarchies dropped from other layout areas back out of the grid's layout.
 * Assigning the Grid property subscribes to that grid's events and rebuilds. Activation or
 * cube-structure changes rebuild again, and so does every edit of the find box. RebuildTree
 * records which nodes are expanded, empties the hidden tree_v, refills it, reopens matching nodes,
 * and then points the visible tree at tree_v's items, with or without a name filter. Nothing is
 * built until OnApplyTemplate has created tree_v and fetched the template parts.
 */
#pragma warning disable 1591

namespace SydeMex.CyriTia.WPF
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
        using SydeMex.CyriTia.WPF.Common;


	public class CubeStructureTree : ContentControl, IDragDropReceiver
	{
		/// <summary>
		/// DefaultStyleKey makes WPF use the style keyed by this type, whose template must supply
		/// the parts named tree, lbFind, tbFind, pnFindBorder and pnfindGrid that OnApplyTemplate
		/// casts and wires.
		/// </summary>
		public CubeStructureTree()
			: base()
		{
			DefaultStyleKey = typeof(CubeStructureTree);
		}

		/// <summary>
		/// The visible template tree; it receives no nodes of its own, only tree_v's item
		/// collection as its ItemsSource.
		/// </summary>
		internal RadarTree tree;
		private TextBlock lbFind;
		private TextBox tbFind;
		private Border pnFindBorder;
		private Grid pnFind;

		internal RadarTree tree_v;


		#region Grid
		/// <summary>
		/// Grid Dependency Property
		/// </summary>
		public static readonly DependencyProperty GridProperty =
				DependencyProperty.Register("Grid", typeof(TOLAPGridGeneric), typeof(CubeStructureTree),
						new FrameworkPropertyMetadata(OnGridChanged));

		/// <summary>
		/// Gets or sets the Grid property. This dependency property
		/// indicates grid object CubeStructureTree associated with.
		/// </summary>
		public TOLAPGridGeneric Grid
		{
			get { return (TOLAPGridGeneric)GetValue(GridProperty); }
			set { SetValue(GridProperty, value); }
		}

		/// <summary>
		/// Handles changes to the Grid property.
		/// </summary>
		private static void OnGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CubeStructureTree cst = (CubeStructureTree)d;

			// Identical old and new grids are skipped so the handler is not attached twice.
			if (e.OldValue == e.NewValue)
				return;

			// Detaching from the replaced grid first stops its later events from rebuilding a tree
			// that now describes another grid.
			if (e.OldValue != null)
				((TCustomOLAPGrid)e.OldValue).OnGridEvent -= new EventHandler<TGridEventArgs>(cst.HandleGridEvent);
			if (e.NewValue != null)
				((TCustomOLAPGrid)e.NewValue).OnGridEvent += new EventHandler<TGridEventArgs>(cst.HandleGridEvent);
			cst.RebuildTree();
		}

		void HandleGridEvent(object Sender, TGridEventArgs e)
		{
			// Only activation and cube-structure changes reshape the tree; all other grid events
			// are ignored here.
			if (e.EventType == TGridEventType.geActiveChanged || e.EventType == TGridEventType.geChangeCubeStructure)
				RebuildTree();
		}

		#endregion

		#region Controls events handling

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			tree = (RadarTree)GetTemplateChild("tree");
			tree.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(tree_SelectedItemChanged);

			lbFind = (TextBlock)GetTemplateChild("lbFind");
			tbFind = (TextBox)GetTemplateChild("tbFind");
			pnFindBorder = (Border)GetTemplateChild("pnFindBorder");
			pnFindBorder.Opacity = 0;
			pnFind = (Grid)GetTemplateChild("pnfindGrid");
			pnFindBorder.MouseEnter += new System.Windows.Input.MouseEventHandler(pnFindBorder_MouseEnter);
			pnFindBorder.MouseLeave += new System.Windows.Input.MouseEventHandler(pnFindBorder_MouseLeave);
			pnFind.MouseEnter += new System.Windows.Input.MouseEventHandler(pnfindGrid_MouseEnter);
			pnFind.MouseLeave += new System.Windows.Input.MouseEventHandler(pnfindGrid_MouseLeave);
			tbFind.TextChanged += new System.Windows.Controls.TextChangedEventHandler(tbFind_TextChanged);
			tbFind.GotFocus += new RoutedEventHandler(tbFind_GotFocus);
			tbFind.LostFocus += new RoutedEventHandler(tbFind_LostFocus);

			// a4 fades the find border to 0 and a3 to 0.6, each over 700 ms. The storyboards
			// target the border by name, and each Begin call passes the border itself.
			System.Windows.Media.Animation.DoubleAnimation a4 = new System.Windows.Media.Animation.DoubleAnimation();
			a4.To = 0;
			a4.Duration = new Duration(TimeSpan.FromMilliseconds(700));
			System.Windows.Media.Animation.DoubleAnimation a3 = new System.Windows.Media.Animation.DoubleAnimation();
			a3.To = 0.6;
			a3.Duration = new Duration(TimeSpan.FromMilliseconds(700));
			aVisible = new System.Windows.Media.Animation.Storyboard();
			aVisible.Children.Add(a3);
			System.Windows.Media.Animation.Storyboard.SetTargetName(a3, pnFindBorder.Name);
			System.Windows.Media.Animation.Storyboard.SetTargetProperty(a3, new PropertyPath(UIElement.OpacityProperty));
			aHide = new System.Windows.Media.Animation.Storyboard();
			aHide.Children.Add(a4);
			System.Windows.Media.Animation.Storyboard.SetTargetName(a4, pnFindBorder.Name);
			System.Windows.Media.Animation.Storyboard.SetTargetProperty(a4, new PropertyPath(UIElement.OpacityProperty));


			// tree_v holds the built nodes; RebuildTree returns early until it exists, so a grid
			// set before the template is applied is handled by the rebuild call after this line.
			tree_v = new RadarTree();
			if (Grid != null)
				RebuildTree();



		}

		public event EventHandler SelectedItemChanged;
		/// <summary>
		/// Re-raises the inner tree's selection change as this control's own event, passing the
		/// routed arguments on as plain EventArgs.
		/// </summary>
		private void tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (SelectedItemChanged != null)
				SelectedItemChanged(this, e);
		}


		#endregion

		#region Hover
		private System.Windows.Media.Animation.Storyboard aVisible;
		private System.Windows.Media.Animation.Storyboard aHide;

		/// <summary>
		/// Leaving the border while the box is unfocused runs the lost-focus path. That path fades
		/// the panel out only if the box is empty and the mouse is not over the inner grid.
		/// </summary>
		private void pnFindBorder_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if (!tbFind.IsFocused)
				tbFind_LostFocus(null, null);
		}

		private void tbFind_LostFocus(object sender, RoutedEventArgs e)
		{
			// Stopping both storyboards before acting ensures an earlier fade is no longer running
			// when the new state is applied.
			aHide.Stop(pnFindBorder);
			aVisible.Stop(pnFindBorder);
			tbFind.IsReadOnly = true;
			tbFind.IsReadOnlyCaretVisible = false;
			if ((tbFind.Text.Length == 0) && !IsMouseOver)
				aHide.Begin(pnFindBorder);

		}

		/// <summary>
		/// A focused box is made editable and fully opaque, above the 0.6 that hovering gives.
		/// Entering the border reuses this path.
		/// </summary>
		private void tbFind_GotFocus(object sender, RoutedEventArgs e)
		{
			aHide.Stop(pnFindBorder);
			aVisible.Stop(pnFindBorder);
			tbFind.IsReadOnlyCaretVisible = true;
			tbFind.IsReadOnly = false;
			pnFindBorder.Opacity = 1;
		}

		private void pnFindBorder_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			tbFind_GotFocus(null, null);
		}

		/// <summary>
		/// Set and cleared only by the inner grid's enter and leave handlers. tbFind_LostFocus
		/// reads this field, not the inherited UIElement property of the same name.
		/// </summary>
		private bool IsMouseOver;

		private void pnfindGrid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// Only an empty, unfocused box is faded out and made read-only; typed text keeps the
			// panel visible.
			if ((tbFind.Text.Length == 0) && (System.Windows.Input.FocusManager.GetFocusedElement(tbFind) != tbFind))
			{
				tbFind.IsReadOnly = true;
				tbFind.IsReadOnlyCaretVisible = false;
				aHide.Begin(pnFindBorder, true);
			}
			IsMouseOver = false;
		}

		private void pnfindGrid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if ((tbFind.Text.Length == 0) && (System.Windows.Input.FocusManager.GetFocusedElement(tbFind) != tbFind))
			{
				tbFind.IsReadOnlyCaretVisible = true;
				tbFind.IsReadOnly = false;
				aVisible.Begin(pnFindBorder, true);
			}
			IsMouseOver = true;
		}
		/// <summary>
		/// Every keystroke rebuilds the whole tree, so the filter and the expansion restore both
		/// run again for each change.
		/// </summary>
		private void tbFind_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			RebuildTree();
		}
		#endregion

		private StructureTreeItem GetSTI(object tvi)
		{
			// A null argument yields null; an argument that is not a TreeViewItem, or whose header
			// is not a StructureTreeItem, throws an InvalidCastException.
			if (tvi == null) return null;
			return (StructureTreeItem)((TreeViewItem)tvi).Header;
		}

		public void RebuildTree()
		{
			// Without a grid, or with a missing or inactive cube, the existing tree is left
			// untouched.
			if (Grid == null || Grid.Cube == null)
				return;
                        if (!Grid.Cube.Active)
                          return;

			filtTree = new RadarTree();

			if (tree_v == null)
				return;

			// Passing false records the expanded nodes before tree_v is emptied, so they can be
			// reopened after the rebuild.
			Clear(false);

			RadarTree root = tree_v;

			StructureTreeItem rt = new StructureTreeItem(
				new DummyDescriptionable(RadarUtils.GetResStr("rsMeasures")), StructureTreeItem.TNodeType.Measure, null, root);

			lbFind.Text = RadarUtils.GetResStr("rsFind");

			// Keys are full backslash paths from the measures root, so a folder shared by several
			// groups is created once. Equal names under different parents stay distinct.
			Dictionary<string, StructureTreeItem> expandedStructureCache = new Dictionary<string, StructureTreeItem>();

                        // Visible non-KPI measures are grouped by each ';'-separated entry of
                        // DisplayFolder, so "Sales\Net;Cost" puts a measure under both groups. An
                        // empty DisplayFolder yields the key "", which places the measure directly
                        // under the measures root.
                        foreach (var grp in 
					(from item in Grid.Measures
					where !item.IsKPI && item.VisibleInTree
					from g1 in item.DisplayFolder.Split(';')
					select new { Grp = g1, Measure = item } into item2
					group item2.Measure by item2.Grp).OrderBy(gg => gg.Key, new SmartStringComparer()))
			{
				string path = "";
				StructureTreeItem prt = rt;
				//Запилим папки
				if (!String.IsNullOrEmpty(grp.Key))
				{
					// Key "Sales\Net" first builds or reuses "Sales" under the root, then
					// "Sales\Net" under it; a later "Sales\Gross" reuses the same "Sales" node.
					string[] subnodes = grp.Key.Split('\\');
					foreach (string s in subnodes)
					{
						if (path != "")
							path += "\\";
						path += s;
						StructureTreeItem sti;
						if (!expandedStructureCache.TryGetValue(path, out sti))
						{
							sti = new StructureTreeItem(new DummyDescriptionable(s), StructureTreeItem.TNodeType.Folder, prt);
							expandedStructureCache.Add(path, sti);
						}
						prt = sti;
					}
				}
				//Запилим меры
				foreach (TMeasure measure in grp.OrderBy(item => item.DisplayName))
					new StructureTreeItem(measure, 
						measure.AggregateFunction == TFunction.stCalculated ? StructureTreeItem.TNodeType.CalculatedMeasure : StructureTreeItem.TNodeType.Measure, prt, null);
			}

			// The KPI root is added only when at least one visible KPI exists.
			var kpiList = Grid.Measures.Where(item => item.IsKPI && item.VisibleInTree).ToList();
                        if (kpiList.Count > 0)
                        {
                                root = tree_v;
                                rt = new StructureTreeItem(
                                    new DummyDescriptionable(RadarUtils.GetResStr("rsKPIs")), StructureTreeItem.TNodeType.KPI, null, root);
                                foreach (TMeasure meas in kpiList.OrderBy(item => item.DisplayName))
                                        new StructureTreeItem(meas, StructureTreeItem.TNodeType.KPI, rt, null);
                        }

                        //Теперь собственно иерархии
			foreach (var dim in from dim in Grid.Dimensions where dim.Hierarchies.Count(ii => ii.Visible) > 1 || !Grid.HideDimensionNameIfPossible orderby dim.DisplayName select dim)
			{
						root = tree_v;
						rt = new StructureTreeItem(
							dim, StructureTreeItem.TNodeType.Dimension, null, root);

						// Hierarchies are grouped by their cube hierarchy's display folder. Unlike
						// measure folders, each non-empty key becomes a single folder node without
						// being split on backslashes.
						foreach (var ch in 
							(from ii in dim.Hierarchies 
							where ii.Visible
							group ii by ii.CubeHierarchy.DisplayFolder).OrderBy(gch => gch.Key, new SmartStringComparer()))
						{
							StructureTreeItem pH = null;
							//Запилим папки
							if (!String.IsNullOrEmpty(ch.Key))
								pH = new StructureTreeItem(new DummyDescriptionable(ch.Key), StructureTreeItem.TNodeType.Folder, rt);
							
							//Заполним содержимое папки
							foreach (THierarchy h in ch.OrderBy(ii => ii.DisplayName))
								new StructureTreeItem(h, NodeTypeByOrigin(h), pH ?? rt, null);
						}
					
			}
		    if (Grid.HideDimensionNameIfPossible)
		    {
		        // With the flag on, a dimension with exactly one visible hierarchy contributes
		        // that hierarchy directly at the top level, sorted by name and placed after every
		        // dimension node. A dimension with none contributes nothing.
		        foreach (THierarchy crc in from dim in Grid.Dimensions where dim.Hierarchies.Count(ii => ii.Visible) == 1 select dim.Hierarchies.First(ii => ii.Visible) into ch orderby ch.DisplayName select ch)
		        {
		            root = tree_v;
		            new StructureTreeItem(
		                    crc, NodeTypeByOrigin(crc), null, root);
		        }
		    }

		    // Nodes are reopened by matching ToString values with the list filled during Clear.
		    if (expanded.Count > 0)
                        RestoreExpandedItems(tree_v.Items);

			if (tbFind.Text == "")
			{
				tree_v.Items.Filter = null;
				tree.ItemsSource = tree_v.Items;
			}
			else
			{
				// The predicate is kept in obj so FiltTree can apply the same instance to nested
				// child collections.
				obj = new Predicate<object>(FiltTree);
				tree_v.Items.Filter = obj;
				tree.ItemsSource = tree_v.Items;
			}
		}


		private RadarTree filtTree;
		private Predicate<object> obj;
		/// <summary>
		/// counter and many carry results out of nested filter passes, because a Filter assignment
		/// returns nothing.
		/// </summary>
		private bool counter;
		private bool many;
		private TCyriTia.ProgressHelper progressHelper;

		public bool FiltTree(object data)
		{
			TreeViewItem item = data as TreeViewItem;
			StructureTreeItem dat = item.Header as StructureTreeItem;
			// The match is a case-insensitive substring test: with find text "net", "Net Sales"
			// matches.
			if (dat.DisplayName.ToLower().Contains(tbFind.Text.ToLower()))
			{
				if (many)
					counter = true;

				return true;
			}
			else
			{
				bool found = false;
				// Example with "net": folder "Sales" fails its own test, so its children are
				// filtered with many set. The child "Net Sales" sets counter, which keeps the
				// folder.
				if (item.Items.Count > 0)
				{
					// Setting Filter on the child collection runs this predicate on every child at
					// once. While many is true a matching child only sets counter; the outer flags
					// are saved and restored around the nested filtering.
					bool wasMany = many;
					bool wasCounter = counter;
					many = true;
					counter = false;
					item.Items.Filter = obj;
					found = counter;
					many = wasMany;
					counter = wasCounter;
				};

				// A non-matching parent is kept only when at least one child matched, and then
				// counts as a match for its own parent.
				if (found)
				{
					if (many)
						counter = true;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Any origin other than parent-child, attribute or named set is shown as a multilevel
		/// hierarchy.
		/// </summary>
		private StructureTreeItem.TNodeType NodeTypeByOrigin(THierarchy ch)
		{
                        switch (ch.Origin)
                        {
                                case THierarchyOrigin.hoParentChild:
                                        return StructureTreeItem.TNodeType.ParentChildHierarchy;
                                case THierarchyOrigin.hoAttribute:
                                        return StructureTreeItem.TNodeType.FlatHierarchy;
                                case THierarchyOrigin.hoNamedSet:
                                        return StructureTreeItem.TNodeType.NamedSet;
                                default:
                                        return StructureTreeItem.TNodeType.MultilevelHierarchy;

                        }
		}
		/// <summary>
		/// Holds the ToString values of expanded nodes. Nodes with equal strings share one entry,
		/// so reopening one reopens all of them.
		/// </summary>
		internal List<string> expanded = new List<string>();

		private void SaveExpandedNodes(ItemCollection itemCollection)
		{
			foreach (TreeViewItem tvi in itemCollection)
			{
				StructureTreeItem sti = tvi.Header as StructureTreeItem;
				if (sti != null)
				{
					// Only expanded nodes are descended into, so expansion inside a collapsed
					// subtree is not recorded.
					if (sti.Node.IsExpanded)
					{
						expanded.Add(sti.ToString());
						SaveExpandedNodes(sti.Node.Items);
					}
				}
			}
		}

		public void Clear(bool clearExpanded)
		{
			// The list is emptied in both cases; with true it stays empty, so the next restore
			// reopens nothing.
			expanded.Clear();
			if (!clearExpanded)
				SaveExpandedNodes(tree_v.Items);
			tree_v.Items.Clear();
		}

		private void RestoreExpandedItems(ItemCollection itemCollection)
		{
			foreach (TreeViewItem tvi in itemCollection)
			{
				StructureTreeItem sti = tvi.Header as StructureTreeItem;
				if (sti != null)
				{
					if (expanded.Contains(sti.ToString()))
					{
						sti.Node.IsExpanded = true;
						RestoreExpandedItems(sti.Node.Items);
					}
				}
			}
		}


		#region IDragDropReceiver Members
		/// <summary>
		/// NeedInvalidate and PieAddition are hooks that do nothing here. Drop asks NeedInvalidate
		/// before pivoting and calls PieAddition afterwards only when the answer was true.
		/// </summary>
		virtual internal bool NeedInvalidate(IDraggableObject draggedControl)
		{
			return false;
		}
		virtual internal void PieAddition(IDraggableObject draggedControl)
		{
		}

		void IDragDropReceiver.Drop(IDraggableObject draggedControl)
		{
			var TotalInvalidate = NeedInvalidate(draggedControl);

			if (draggedControl.Item is TMeasure)
			{
				var a1 = draggedControl.Area;
				// A measure dropped with no layout area goes to the values area; otherwise it goes
				// to its own area.
				if (a1 != TLayoutArea.laNone)
					Grid.PivotingOutP((TMeasure)draggedControl.Item, true, draggedControl.Area);
				else
					Grid.PivotingOutP((TMeasure)draggedControl.Item, true, TLayoutArea.laValues);
			}

			if (draggedControl.Item is THierarchy)
			{
				THierarchy h = (THierarchy)draggedControl.Item;
				Grid.PivotingOutP(h, draggedControl.Area);
			}

			if (TotalInvalidate)
				PieAddition(draggedControl);
		}

		Rect IDragDropReceiver.AllowDrop(IDraggableObject draggedControl)
		{
			// Drags that started in the tree are refused. Other drags get a rectangle starting 20
			// below the quick filter panel.
			if (draggedControl.Area != TLayoutArea.laTree)
			{
				// Example: grid 500, quick filter 40, tree panel 300 gives 500-40-280=180>0, so
				// height 280 at y 60. With tree panel 600 the first test fails, and the height
				// becomes 500-40-20=440 instead.
				if ((Grid.ActualHeight - Grid.QuickFilterPanel.ActualHeight - (Grid.TreePanel.ActualHeight - 20)) > 0)
					return new Rect(new Point(0, Grid.QuickFilterPanel.ActualHeight + 20), new Size(Grid.dgTreeArea.ActualWidth, Grid.TreePanel.ActualHeight - 20));
				else
					if ((Grid.ActualHeight - Grid.QuickFilterPanel.ActualHeight - 20) > 0)
						return new Rect(new Point(0, Grid.QuickFilterPanel.ActualHeight + 20), new Size(Grid.dgTreeArea.ActualWidth, Grid.ActualHeight - Grid.QuickFilterPanel.ActualHeight - 20));
					else
						return Rect.Empty;
			}
			else
			{
				return Rect.Empty;
			}
		}
		#endregion
	}

}
#pragma warning restore 1591
