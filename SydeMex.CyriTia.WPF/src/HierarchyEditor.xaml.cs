/*
 * Shows a modal WPF dialog in which the user turns a hierarchy's members visible or hidden through
 * a tree of tri-state checkboxes. The constructor builds the root node and the first level. Deeper
 * levels are loaded only when a node is expanded, through InitChildren and FillChildren, which
 * fetch member names from the grid's cube either page by page or through a wildcard filter. Each
 * checkbox decision is recorded in the members dictionary, and SyncDown and SyncUp keep
 * descendants and ancestors consistent with it. The hierarchy only changes in the OK handler,
 * which writes the recorded states inside a BeginUpdate/EndUpdate pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SydeMex.CyriTia.WPF.Common;
using System.Windows.Controls;
namespace SydeMex.CyriTia.WPF
{
    #region HierarchyEditor
	
	/// <summary>
	/// HierarchyEditor is used for manipulating dimension member visibility.
	/// </summary>
	/// <remarks>
	/// HierarchyEditor is a standard windows window. Use this window to manipulate 
	/// dimension display attributes, filter data with data levels and dimension members, 
	/// allow data pagination.
	/// </remarks>
    public partial class HierarchyEditor
    {        
        /// <summary>
        /// Children above this count get a pager when paging is enabled and no filter is active;
        /// for example 30 children are shown as pages of 12, 12 and 6.
        /// </summary>
        const int _pageSize = 12;

        /// <summary>
        /// Assigned once in the constructor; it supplies the levels and the lookup by unique name,
        /// and it receives the recorded states on OK.
        /// </summary>
        THierarchy Hierarchy;

        /// <summary>
        /// Text of the applied filter, where empty means no text filter; it is set by the apply
        /// button or the Return key and cleared when the text box is emptied.
        /// </summary>
        string wildcard = "";

        /// <summary>
        /// Its cube supplies member lists, counts and leaf checks, and its grid event can close the
        /// window.
        /// </summary>
        TOLAPGridGeneric Grid;

        /// <summary>
        /// Pending visibility per member: true shown, false hidden, null mixed. Null entries are
        /// skipped on OK. The wrapper lets handlers change a value in place without replacing the
        /// key.
        /// </summary>
        Dictionary<TMember, Wrapper<bool?>> members = new Dictionary<TMember, Wrapper<bool?>>();

        /// <summary>
        /// True once the user has clicked the root checkbox in this session.
        /// </summary>
        bool rootClicked = false;

        /// <summary>
        /// Constructs new instance of the HierarchyEditor.
        /// </summary>
        public HierarchyEditor(THierarchy h)
        {
            InitializeComponent();

            Icon = RadarExtensions.GetAppMainWinIcon(this);

            Hierarchy = h;
            Grid = (TOLAPGridGeneric)Hierarchy.Dimension.Grid;

            Title = RadarUtils.GetResStr("repHierarhyEditor");
            lbFilter.Text = RadarUtils.GetResStr("rsFilter");
            lbLevelToFilter.Text = RadarUtils.GetResStr("repHierarhyEditorLevel");
            exContext.Header = RadarUtils.GetResStr("rsContextFilterSettings");
            exFilter.Header = RadarUtils.GetResStr("rsTreeFilterSettings");
            cbShowFiltered.Content = RadarUtils.GetResStr("repVisibleOnly");
            lbMatchFilter.Text = RadarUtils.GetResStr("rsMatchFilter");
            lbApply.Text = RadarUtils.GetResStr("rsApply");
            cbEnablePaging.Content = RadarUtils.GetResStr("rsEnablePaging");

            // The hierarchy is initialised before its levels and member counts are read below.
            h.InitHierarchy(0);

            //init levelsFilters ComboBox
            foreach (var lev in Hierarchy.Levels)
            {
                var it = new ComboBoxItem();
                it.Content = lev.DisplayName;
                it.Tag = lev;
                // Levels that already carry a filter are shown in bold in the level list.
                if (lev.Filter != null)
                {
                    it.FontWeight = FontWeights.Bold;
                }
                cbLevelToFilter.Items.Add(it);
            }
            //init treeview

            var root = new CheckBox { Content = Hierarchy.DisplayName, IsChecked = Hierarchy.UnfetchedMembersVisible };
            // The root node is always tree.Items[0]; SyncDown, FillChildren, SyncUp and
            // IsRootChecked recognise the root by that position.
            tree.Items.Add(new TreeViewItem { Header = root });
            // A null parent makes InitChildren use the complete member count of the first level.
            InitChildren((TreeViewItem)tree.Items[0], null);//init first level
            
            // A root click sets the unfetched-members flag and pushes the state to every
            // first-level member and every loaded node; rootClicked makes OK apply it to the whole
            // hierarchy as well.
            root.Click += delegate 
            {
                rootClicked = true;
                Hierarchy.UnfetchedMembersVisible = root.IsChecked == true ? true : false;
                SyncDown((TreeViewItem)tree.Items[0], root.IsChecked == true ? true : false);
            };
			// Detached again in Window_Closing.
			Grid.OnGridEvent += Grid_OnGridEvent;		
		}


		/// <summary>
		/// Force HierarchyEditor to appear.
		/// </summary>
		/// <param name="h">THierarchy object</param>
		/// <returns>DialogResult</returns>
		/// <remarks>
		/// This method creates new HierarchyEditor object with given hierarchy and 
		/// call ShowDialog. Use this method when you have broker or win app without 
		/// hierarchy editor window.
		/// </remarks>
		public static bool? ShowEditor(THierarchy h)
		{
			HierarchyEditor ed = new HierarchyEditor(h);
			// Blocks until the window closes and returns the window's DialogResult.
			return ed.ShowDialog();
		}

        /// <summary>
        /// Pushes a checkbox state downward, first into the members dictionary and then onto the
        /// checkboxes of loaded descendant nodes.
        /// </summary>
        void SyncDown(TreeViewItem treeViewItem, bool state)
        {
            // For the root, every first-level member name is fetched (from 0 up to the full
            // count), so members on pages not yet shown also get an entry; afterwards every
            // recorded value, deeper members included, is overwritten.
            if (treeViewItem == tree.Items[0])//root and level[0]
            {
                int cnt = Hierarchy.Levels[0].CompleteMembersCount;
                List<string> r = new List<string>();
                bool bl;
                Grid.Cube.RetrieveMembersPartial(Grid, Hierarchy.Levels[0], 0, cnt, r, out bl);

                List<TMember> p = r.Select(ii => Hierarchy.FindMemberByUniqueName(ii)).ToList();

                foreach (var m in p)
                    if (!members.ContainsKey(m))
                        members.Add(m, new Wrapper<bool?>(state));

                foreach (var k in members.Values)
                    k.Value = state;
            }
            else
            {
                TMember m = treeViewItem.Header.ConvertTag<TMember>();

                // For a member, every fetched descendant takes the state, also those not shown
                // yet, so that the OK handler applies it to them too.
                foreach (TMember k in m.GetDescendants(true))
                {
                    Wrapper<bool?> wr;

                    if (members.TryGetValue(k, out wr))
                        wr.Value = state;
                    else
                        members.Add(k, new Wrapper<bool?>(state));
                }
            }
            // Only nodes that already exist are updated here; nodes built later take their state
            // from members through GetCheckedState.
            foreach (TreeViewItem w in treeViewItem.GetDescendants(false))
                if (w.Header is CheckBox cb)
                    cb.IsChecked = state;
        }

        void InitChildren(TreeViewItem item, TMember parent)
        {

            // Child count: for the root, the first level's complete count; for a member without a
            // cube member, its Children count; otherwise the cube member's child count, where a
            // negative value means unknown and is asked from the cube.
            int cnt = -1;
            if (parent == null)
                cnt = Hierarchy.Levels[0].CompleteMembersCount;
            else
            {
                cnt = parent.CubeMember == null ? parent.Children.Count : parent.FCubeMember.FChildrenCount;
                if (cnt < 0)
                    cnt = Grid.Cube.RetrieveMembersCount(Grid, parent);

            }

            // Example: paging on, 30 children and no filter give a pager with TotalItems 30, and
            // OnPageTo(1) fills the first page; otherwise all children are filled at once, so
            // filtered results are never paged.
            if (cbEnablePaging.IsChecked == true && cnt > _pageSize && !Filtered)
            {
                Pager pager = new Pager
                {
                    ItemsInPage = _pageSize,
                    Tag = item,
                    TotalItems = cnt
                };

                // The pager's Tag carries its owning tree item, so the handler knows which node to
                // refill with the requested slice.
                pager.PageTo += (sender, e) =>
                {
                    FillChildren(sender.ConvertTag<TreeViewItem>(), e.ShowFrom, e.ShowCount);
                };
                item.Items.Add(new TreeViewItem { Header = pager });
                pager.OnPageTo(1);
            }
            else
            {
                FillChildren(item, 0, cnt);
            }

        }

        bool Filtered
        {
            get
            {
                // True when a wildcard is set or the visible-only box is anything but false, so an
                // undetermined box counts as filtered.
                return !string.IsNullOrEmpty(wildcard) || cbShowFiltered.IsChecked != false;
            }
        }

        /// <summary>
        /// Chooses between partial and filtered retrieval in FillChildren and which of its
        /// node-building branches runs; set by applying a filter and reset when the filter text is
        /// cleared.
        /// </summary>
        private bool isFilterd = false;
        /// <summary>
        /// Replaces the children of item with the members found from position from onward, up to
        /// cnt of them.
        /// </summary>
        void FillChildren(TreeViewItem item, int from, int cnt)
        {
            object thing = null;
            // The root lists the first level; any other node lists the children of the member in
            // its checkbox Tag.
            if (item == tree.Items[0])
                thing = Hierarchy.Levels[0];
            else
                thing = item.Header.ConvertTag<TMember>();

            List<string> ss = new List<string>();
            bool oneLevel;
            // Unfiltered, this reads one slice of the children of thing. Filtered, it reads the
            // matches for the wildcard across the whole hierarchy, regardless of from and cnt, and
            // the branches below keep only those that belong under this item.
            if (!isFilterd)
                Grid.Cube.RetrieveMembersPartial(Grid, thing, from, cnt, ss, out oneLevel);
            else
            {
                Grid.Cube.RetrieveMembersFiltered(Grid, Hierarchy, wildcard, ss, out oneLevel, false, (bool)cbShowFiltered.IsChecked);
                isFilterd = true;
            }

            Pager pager = null;
            // The pager is taken out of its tree item before Clear, and its header is detached so
            // the same control can be placed in a new item after the new page.
            if (!Filtered)
            {
                foreach (TreeViewItem w in item.Items)
                    if (w.Header is Pager)
                    {
                        pager = (Pager)w.Header;
                        w.Header = null;
                        break;
                    }
            }
            item.Items.Clear();

            List<TMember> list = ss.Select(ii => Hierarchy.FindMemberByUniqueName(ii)).ToList();

            // Visible-only mode drops members recorded as explicitly hidden; i-- keeps the index
            // on the element that shifted into position. Members without a record, or recorded as
            // null, stay.
            if (cbShowFiltered.IsChecked == true)
            {
                for (int i = 0; i < list.Count; i++)
                    if (members.ContainsKey(list[i]))
                        if (members[list[i]].Value != null)
                            if (!members[list[i]].Value.Value)
                            { list.RemoveAt(i); i--; }
            }

            // Leaf flags are refreshed for the whole batch before the expandability test below
            // reads fIsLeaf.
            Grid.Cube.CheckAreLeaves(list);
            foreach (TMember m in list)
            {
                // Unfiltered priority for the initial state: hidden unfetched members give false,
                // an unrecorded member with Filtered true gives null, a recorded member uses
                // GetCheckedState, and otherwise the member's own FVisible is used.
                if (!isFilterd)
                {
                    CheckBox cb = new CheckBox { Content = m.DisplayName, Tag = m };
                    if (!Hierarchy.UnfetchedMembersVisible)
                        cb.IsChecked = false;//For those ones, which are processed by linked Slicer, but member is from GRID
                    else if (!members.ContainsKey(m) && m.Filtered == true) //if level is "All" and have filter
                        cb.IsChecked = null;//not itself, but their children should be filtered
                    else if (members.ContainsKey(m))
                        cb.IsChecked = GetCheckedState(m);
                    else
                        cb.IsChecked = m.FVisible;
                    TreeViewItem item2 = new TreeViewItem { Header = cb };
                    // The first time a member is seen, its initial state is recorded, so OK writes
                    // it back unless it is null.
                    if (!members.ContainsKey(m))
                    {
                        members.Add(m, new Wrapper<bool?>(cb.IsChecked));
                    }
                    item.Items.Add(item2);
                    // Expandable members get one empty-string placeholder so the expander arrow
                    // appears; tvi_Expanded replaces it with the real children on the first
                    // expansion.
                    if (m.FChildren.Count > 0 || (m.FCubeMember != null && m.FCubeMember.fIsLeaf == false))
                    {
                        item2.Items.Add(string.Empty);
                        item2.Expanded += tvi_Expanded;
                    }

                    // Checking a member while unfetched members are hidden also turns that flag
                    // and the root checkbox on. The new state then goes down to the descendants
                    // and up to the ancestors, starting from the member's own tree item.
                    cb.Click += delegate
                    {
                        if ((bool)cb.IsChecked && !Hierarchy.UnfetchedMembersVisible)
                        {
                            Hierarchy.UnfetchedMembersVisible = true;
                            ((CheckBox)((TreeViewItem)tree.Items[0]).Header).IsChecked = true;
                        }
                        if (!(bool)cb.IsChecked && Hierarchy.UnfetchedMembersVisible)
                        {
                            bool rootChecked = false;
                            for (int k = 0; k < tree.Items.Count; k++)
                                if (((CheckBox)((TreeViewItem)tree.Items[0]).Header).IsChecked == true)
                                    rootChecked = true;
                            if (!rootChecked)
                            {
                                Hierarchy.UnfetchedMembersVisible = true;
                                ((CheckBox)((TreeViewItem)tree.Items[0]).Header).IsChecked = true;
                            }
                        }

                        var parent = (TreeViewItem)cb.Parent;
                        SyncDown(parent, (bool)cb.IsChecked);

                        SyncUp(parent, (bool)cb.IsChecked);
                    };
                }
                else if(item == tree.Items[0])
                {
                    if (m.FLevel.ToString() == thing.ToString())
                    {
                        CheckBox cb = new CheckBox { Content = m.DisplayName, Tag = m };
                        cb.IsChecked = GetCheckedState(m);
                        TreeViewItem item2 = new TreeViewItem { Header = cb };
                        if (!members.ContainsKey(m))
                        {
                            members.Add(m, new Wrapper<bool?>(cb.IsChecked));
                        }
                        item.Items.Add(item2);
                        if (m.FChildren.Count > 0 || (m.FCubeMember != null && m.FCubeMember.fIsLeaf == false))
                        {
                            item2.Items.Add(string.Empty);
                            item2.Expanded += tvi_Expanded;
                        }

                        cb.Click += delegate
                        {
                            var parent = (TreeViewItem)cb.Parent;
                            SyncDown(parent, (bool)cb.IsChecked);

                            SyncUp(parent, (bool)cb.IsChecked);
                        };
                    }
                    
                }
                else
                {
                    // Filtered below the root, only results whose parent matches this node's
                    // member (compared by ToString) become nodes.
                    if (m.FParent != null && m.FParent.ToString() == thing.ToString())
                    {
                        CheckBox cb = new CheckBox { Content = m.DisplayName, Tag = m };
                        cb.IsChecked = GetCheckedState(m);
                        TreeViewItem item2 = new TreeViewItem { Header = cb };
                        if (!members.ContainsKey(m))
                        {
                            members.Add(m, new Wrapper<bool?>(cb.IsChecked));
                        }
                        item.Items.Add(item2);
                        if (m.FChildren.Count > 0 || (m.FCubeMember != null && m.FCubeMember.fIsLeaf == false))
                        {
                            item2.Items.Add(string.Empty);
                            item2.Expanded += tvi_Expanded;
                        }

                        cb.Click += delegate
                        {
                            var parent = (TreeViewItem)cb.Parent;
                            SyncDown(parent, (bool)cb.IsChecked);

                            SyncUp(parent, (bool)cb.IsChecked);
                        };
                    }
                }
            }
            // The pager is added back last, so it sits below the members of the current page.
            if(pager != null)
                item.Items.Add(new TreeViewItem { Header = pager });

        }

        /// <summary>
        /// Recomputes ancestors from their children and stops below the root, so first-level
        /// members never change the root checkbox.
        /// </summary>
        void SyncUp(TreeViewItem tv, bool? p)
        {
            var parent = tv.Parent as TreeViewItem;
            if (parent == null || parent == tree.Items[0])
                return;

            // Example: if all sibling checkboxes resolve to true, the parent becomes true and is
            // recorded, and the walk continues up. If the siblings resolve to true and false, the
            // parent becomes null, and so does every ancestor above it.
            if (p != null)
            {
                bool? nt = null;

                foreach (var it in parent.Items)
                {
                    TreeViewItem tvi1 = it as TreeViewItem;
                    // Pager items are skipped because their header is not a CheckBox.
                    if (tvi1 != null && tvi1.Header is CheckBox)
                    {
                        TMember m1 = tvi1.Header.ConvertTag<TMember>();
                        if (nt == null)
                            nt = GetCheckedState(m1);
                        else if (nt != GetCheckedState(m1))
                            nt = null;

                        if (nt == null)
                        {
                            p = null;
                            break;
                        }
                    }
                }
                if (nt != null)
                {
                    var cb = (CheckBox)parent.Header;
                    cb.IsChecked = nt;
                    TMember m = parent.Header.ConvertTag<TMember>();
                    // Parent nodes are recorded when FillChildren creates them, so the indexer
                    // finds them.
                    members[m].Value = nt;
                    
                    SyncUp(parent, nt);
                }
            }

            // A mixed result, or a null passed in, marks the parent as mixed both on screen and in
            // members, and passes null further up.
            if (p == null)
            {
                var cb = (CheckBox)parent.Header;

                cb.IsChecked = p;

                TMember m = parent.Header.ConvertTag<TMember>();
                members[m].Value = null;

                SyncUp(parent, p);
            }
        }

        void tvi_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem it = (TreeViewItem)sender;
            // Only the first expansion loads children: a lone empty-string item is the
            // placeholder, and later expansions keep the loaded nodes.
            if (it.Items.Count == 1 && it.Items[0].ToString() == string.Empty)
            {
                it.Items.Clear();
                InitChildren(it, it.Header.ConvertTag<TMember>());
            }
        }

        /// <summary>
        /// Resolves a member's state from its own record, then the nearest ancestor with a non-null
        /// record, then the root checkbox. Example: an unrecorded member whose parent is recorded
        /// null and whose grandparent is recorded false resolves to false.
        /// </summary>
        bool? GetCheckedState(TMember m)
        {
            Wrapper<bool?> f;
            if (members.TryGetValue(m, out f))
                return f.Value;

            for (TMember p = m.Parent; p != null; p = p.Parent)
            {
                if (members.TryGetValue(p, out f))
                    if (f.Value.HasValue)
                        return f.Value;
            }

            return IsRootChecked;
        }

        bool IsRootChecked
        {            
            get
            {
                // Reads the root checkbox through .Value, so a null root state would throw here.
                return ((CheckBox)((TreeViewItem)tree.Items[0]).Header).IsChecked.Value;
            }
        }

        void Grid_OnGridEvent(object Sender, TGridEventArgs EventArgs)
        {
            // A filter action on the grid closes the editor.
            if (EventArgs.EventType == TGridEventType.geFilterAction)
                Close();
        }

        //Context filter part:
        private void cbLevelToFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The context filter button is only usable while a level is selected.
            btContextFilter.IsEnabled = cbLevelToFilter.SelectedItem != null;
        }

        private void btContextFilter_Click(object sender, RoutedEventArgs e)
        {
            ContextMenu m = new ContextMenu();

            // The selected item's Tag holds the level added in the constructor.
            TLevel lev = cbLevelToFilter.SelectedItem.ConvertTag<TLevel>();
            // No menu is shown when the cube implements IMSASConnectionInfoProvider.
            if (Grid.Cube is IMSASConnectionInfoProvider)
                return;

            // An existing filter opens the menu prefilled with its level name and measure;
            // otherwise the menu gets an empty name and no measure.
            if (lev.Filter != null)
            {
                Grid.CreateMenuProvider().FillFilterMenu(lev, lev.Filter.MDXLevelName, lev.Filter.AppliesTo, m);
                m.IsOpen = true;
            }
            else
            {
                Grid.CreateMenuProvider().FillFilterMenu(lev, "", (TMeasure)null, m);
                m.IsOpen = true;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Detaches the handler attached in the constructor so the grid stops raising events
            // into a closed window.
            Grid.OnGridEvent -= Grid_OnGridEvent;
        }

        /// <summary>
        /// Rebuilds the first level under the new paging setting while keeping expansions: it
        /// records the expanded members, clears the root, rebuilds it, then re-expands them.
        /// </summary>
        private void cbEnablePaging_Checked(object sender, RoutedEventArgs e)
        {
            if (tree.Items.Count == 0)
                return;
            var exp = new List<TMember>();
            DoFillExpanded((TreeViewItem)tree.Items[0], exp);
            ((TreeViewItem)tree.Items[0]).Items.Clear();

            InitChildren((TreeViewItem)tree.Items[0], null);

            DoSetExpanded((TreeViewItem)tree.Items[0], exp);
        }

        /// <summary>
        /// Re-expanding a node runs tvi_Expanded, which loads its children before the recursion
        /// goes into them; each recorded member is removed once matched, so it is reopened at most
        /// once.
        /// </summary>
        private void DoSetExpanded(TreeViewItem treeViewItem, List<TMember> expanded)
        {
            foreach (TreeViewItem tvi in treeViewItem.Items)
            {
                if (tvi.Header is CheckBox)
                {
                    var mem = tvi.Header.ConvertTag<TMember>();
                    if (expanded.Contains(mem))
                    {
                        tvi.IsExpanded = true;
                        expanded.Remove(mem);
                        DoSetExpanded(tvi, expanded);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the members of expanded nodes, depth first, going only into nodes that are
        /// expanded.
        /// </summary>
        private void DoFillExpanded(TreeViewItem treeViewItem, List<TMember> expanded)
        {
            foreach (TreeViewItem tvi in treeViewItem.Items)
            {
                if (tvi.IsExpanded)
                {
                    expanded.Add(tvi.Header.ConvertTag<TMember>());
                    DoFillExpanded(tvi, expanded);
                }
            }
        }

        private void DialogWindowPresenter_OkClick(object sender, EventArgs e)
        {
            // All changes are batched between BeginUpdate and EndUpdate. The root state sets the
            // unfetched flag first, and a root click applies it to the whole hierarchy before the
            // member records.
            Hierarchy.BeginUpdate();
            Hierarchy.UnfetchedMembersVisible = IsRootChecked;
            // When the root was clicked, its state is applied to the whole hierarchy first.
            // Explicit member decisions then override it.
            if (rootClicked)
                Hierarchy.DoSetFilter(IsRootChecked);
            // Recorded true or false states then override the whole-hierarchy setting member by
            // member; mixed entries keep whatever the hierarchy decides.
            foreach (KeyValuePair<TMember, Wrapper<bool?>> p in members)
                if (p.Value.Value != null)
                    p.Key.Visible = (bool)p.Value.Value;

            Hierarchy.UpdateFilterState(true);
            Hierarchy.EndUpdate();

        }

        void tbFilterString_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

            // Non-empty text only enables the apply button; filtering starts with the button or
            // the Return key.
            if (!string.IsNullOrEmpty(tbFilterString.Text))
            {
                btApplyFilter.IsEnabled = true;
                return;
            }
            btApplyFilter.IsEnabled = false;

            // Emptying the box drops the wildcard, the filtered mode and visible-only, then
            // rebuilds the first level unfiltered.
            wildcard = "";
            isFilterd = false;
            cbShowFiltered.IsChecked = false;

            InitChildren((TreeViewItem)tree.Items[0], null);
        }

        void btApplyFilter_Click(object sender, RoutedEventArgs e)
        {
            // Switches to filtered retrieval with the typed text and rebuilds the first level from
            // the matches.
            isFilterd = true;
            wildcard = tbFilterString.Text;
            InitChildren((TreeViewItem)tree.Items[0], ((TreeViewItem)tree.Items[0]).Header.ConvertTag<TMember>());
        }

        private void DialogWindowPresenter_CancelClick(object sender, EventArgs e)
        {
            Close();
        }

        private void tbFilterString_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return acts like the apply button when the text is non-empty, and the key is marked
            // handled in either case.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                if (!string.IsNullOrEmpty(tbFilterString.Text))
                {
                    isFilterd = true;
                    wildcard = tbFilterString.Text;
                    InitChildren((TreeViewItem)tree.Items[0], ((TreeViewItem)tree.Items[0]).Header.ConvertTag<TMember>());
                }
                e.Handled = true;
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Example: window 500, label 60 and button 75 give 500 - 60 - 75 - 45 = 320 for the
            // text box.
            tbFilterString.Width = ActualWidth - lbMatchFilter.ActualWidth - btApplyFilter.ActualWidth - 45;
        }
    }
    #endregion

}
