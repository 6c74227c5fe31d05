/*
 * Builds the WPF context menu for an OLAP pivot grid. CreateContextMenu walks up from the clicked
 * element to find a grid cell, a pivot panel or a tree item, and fills one ContextMenu with drill,
 * filter, sort, grouping, calculated-member, calculated-measure, show-mode and comment commands
 * that fit what it found. Most items hold their target in Tag or in a captured variable, and they
 * act only in their Click handlers, so nothing changes until the user picks an item.
 * CreateContextMenu has to run first, because it sets Grid and MenuCell, which the top/bottom
 * handlers and PMShowAs read later. The top/bottom handlers rank sibling members by cell value
 * through GetSortedLists and TStatistic, then hide the members that fall outside the chosen range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SydeMex.CyriTia.WPF
{
    using System.Windows;
    using System.Windows.Controls;
    using SydeMex.CyriTia.WPF.Common;

    using Win = System.Windows.Controls.Control;

    /// <summary>
    /// Holds state from the last CreateContextMenu call (Grid and MenuCell) that Click handlers
    /// read after the menu has been built. The virtual fill methods let a subclass change or extend
    /// single sections without rebuilding the whole menu.
    /// </summary>
    internal class ContextMenuProvider
    {
        /// <summary>
        /// Raised by OnGetPopupMenu with Grid as the sender, so subscribers can inspect or change a
        /// menu built for a cell.
        /// </summary>
        public event EventHandler<GetPopupMenuEventArgs> GetPopupMenu;

        /// <summary>
        /// Does nothing when there are no subscribers. Otherwise it wraps the menu with the cell's
        /// start row, start column and value, and raises the event synchronously.
        /// </summary>
        protected void OnGetPopupMenu(ContextMenu menu, ICell cell)
        {
            if (GetPopupMenu != null)
            {
                var e = new GetPopupMenuEventArgs(
                    menu, cell.StartRow, cell.StartColumn, cell.Value
                    );

                // Grid is whatever the last CreateContextMenu call stored; it stays null if
                // CreateContextMenu has not run yet.
                GetPopupMenu(Grid, e);
            }
        }

        /// <summary>
        /// Returns null for a null source, and also when the click hits a non-measure level caption
        /// whose hierarchy forbids caption popups. In every other case it returns a menu, which can
        /// be empty when no cell, panel or tree item lies under the click.
        /// </summary>
        internal virtual ContextMenu CreateContextMenu(TOLAPGridGeneric grid, FrameworkElement source)
        {
            if (source == null)
                return null;

            var res = new ContextMenu();
            // The source and its ancestors are collected once, so the three searches below (cell,
            // pivot panel, tree item) each take the first match in walk order. One click can match
            // more than one kind, and each match adds its own items to the same menu.
            var items = source.WalkToParent().ToList();
            // Set before any fill method runs, because those methods and the handlers they attach
            // read Grid instead of the grid parameter.
            Grid = grid;

            Cell cell = items.FirstOrDefault(item => item is Cell) as Cell;
            if (cell != null && cell.OLAPCell != null)
            {
                // Stored for the top/bottom and show-as handlers, which run after this method has
                // returned and read the clicked cell from here.
                MenuCell = cell.OLAPCell;

                if (cell.OLAPCell.CellType == TCellType.ctLevel)
                {
                    // A level caption of an ordinary hierarchy gets the caption popup. The
                    // measures pseudo-level gets only create-calculated-measure and the
                    // hide-measures toggle.
                    if (((ILevelCell)cell.OLAPCell).Level.LevelType != THierarchyDataType.htMeasures)
                    {
                        var h = ((ILevelCell)cell.OLAPCell).Level.Hierarchy;

                        // Returning here discards the whole menu, including any panel or tree-item
                        // entries that would otherwise have been added further down.
                        if (!h.AllowPopupOnLevelCaptions)
                            return null;

                        FillCaptionPopup(h, res, cell.OLAPCell);
                    }
                    else
                    {
                        FillCreateCalcMeasure(res);
                        // The checked state mirrors the layout's current HideMeasureIfPossible
                        // flag, and a click inverts it on Grid's layout.
                        var item = new MenuItem { Header = RadarUtils.GetResStr("rspHideMeasuresIfPossible") };

                        res.Items.Add(item);
                        item.IsChecked = ((ILevelCell)cell.OLAPCell).Level.Grid.FLayout.HideMeasureIfPossible;
                        item.Click +=
                            delegate
                            {
                                Grid.FLayout.HideMeasureIfPossible = !Grid.FLayout.HideMeasureIfPossible;
                            };
                    }
                }

                if (cell.OLAPCell.CellType == TCellType.ctMember)
                {
                    // Only a non-total cell of a measure member gets the measure commands. Totals
                    // and other members go straight to the member popup below.
                    if (!((IMemberCell)cell.OLAPCell).IsTotal && ((IMemberCell)cell.OLAPCell).Member != null && ((IMemberCell)cell.OLAPCell).Member.MemberType == TMemberType.mtMeasure)
                    {
                        var ms = grid.Measures.Find(((IMemberCell)cell.OLAPCell).Member.UniqueName);

                        FillEditCalculatedMeasure(res, ms);
                        MenuItem item = new MenuItem { Header = RadarUtils.GetResStr("repHideMeasure") };
                        res.Items.Add(item);
                        item.Click +=
                        delegate
                        {
                            // Hides the measure that belongs to the clicked header, not just the
                            // member cell.
                            ms.Visible = false;
                        };


                        AddSeparator(res);
                        item = new MenuItem { Header = RadarUtils.GetResStr("repShowAs") };
                        res.Items.Add(item);
                        // The Show As submenu gets one checkable child for each show mode of the
                        // measure. Each child carries its mode in Tag, and its check mark shows
                        // whether that mode is currently visible.
                        item.Icon = fbmpShowModes.Value;

                        TMeasure m = grid.Measures.Find(((IMemberCell)cell.OLAPCell).Member.UniqueName);
                        for (int i = 0; i < m.ShowModes.Count; i++)
                        {
                            MenuItem item2 = new MenuItem { Header = m.ShowModes[i].Caption };
                            item.Items.Add(item2);
                            item2.Tag = m.ShowModes[i];
                            item2.IsChecked = m.ShowModes[i].Visible;
                            // A hidden mode is always turned on, but a visible one is turned off
                            // only while more than one is visible, so a measure never loses its
                            // last mode. Example: with two modes visible, clicking one hides it;
                            // clicking the remaining one then changes nothing.
                            item2.Click +=
                            delegate(object sender, RoutedEventArgs e)
                            {
                                var mc = (IMemberCell)cell.OLAPCell;
                                // Without a measure in the cell's address there is no show-mode
                                // set to guard, so the click is ignored.
                                if (mc.Address.Measure == null)
                                    return;

                                var mode = (TMeasureShowMode)((MenuItem)sender).Tag;
                                if (!mode.Visible)
                                {
                                    mode.Visible = true;
                                }
                                else if (mc.Address.Measure.ShowModes.CountVisible > 1)
                                {
                                    mode.Visible = false;
                                }
                            };
                        }
                    }

                    // Any member cell that has a member also gets the member popup, measure
                    // members included, so their items follow the measure commands above.
                    if (((IMemberCell)cell.OLAPCell).Member != null)
                        FillMemberPopup((IMemberCell)cell.OLAPCell, res, cell);
                }
            }

            // A pivot panel item can be a hierarchy or a measure. The panel's layout area is
            // passed on so the fill methods can vary by area.
            var panel = items.FirstOrDefault(item => item is PivotPanel) as PivotPanel;
            if (panel != null)
            {
                var h = panel.Item as THierarchy;
                if (h != null)
                {
                    FillContextMenuForHierarchy(res, panel.LayoutArea, h);
                }

                var m = panel.Item as TMeasure;
                if (m != null)
                {
                    FillContextMenuForMeasure(res, panel.LayoutArea, m);
                }
            }

            // A tree item always counts as the laTree area. A tree item that is neither a
            // hierarchy nor a measure gets only the create-calculated-measure command.
            var treeItem = items.FirstOrDefault(item => item is RadarTreeViewItem) as RadarTreeViewItem;
            if (treeItem != null)
            {
                var h = treeItem.Item as THierarchy;
                if (h != null)
                {
                    FillContextMenuForHierarchy(res, TLayoutArea.laTree, h);
                }

                var m = treeItem.Item as TMeasure;
                if (m != null)
                {
                    FillContextMenuForMeasure(res, TLayoutArea.laTree, m);
                }

                if (h == null && m == null)
                {
                    FillCreateCalcMeasure(res);
                }
            }

            return res;
        }

        /// <summary>
        /// Collects (cell value, member) pairs and keeps a running Min and Max. DoSort puts the
        /// pairs in ascending order of value, and the top/bottom handlers then index into that
        /// order.
        /// </summary>
        internal class TStatistic : IComparer<KeyValuePair<double, TMember>>
        {
            private List<KeyValuePair<double, TMember>> _List;
            public double Min;
            public double Max;

            public TStatistic()
            {
                // NaN marks "no value yet". AddAndMaximaze replaces it with the first value added.
                Min = double.NaN;
                Max = double.NaN;
                _List = new List<KeyValuePair<double, TMember>>();
                // Sorting the empty list here has no effect; the order that matters comes from the
                // DoSort call made after all values are added.
                DoSort();
            }

            internal void DoSort()
            {
                _List.Sort(this);
            }

            /// <summary>
            /// Appends without sorting, so callers must call DoSort before they rely on positions.
            /// Example: adding 5, 2 and 9 gives Min 2 and Max 9, while the list stays 5, 2, 9 until
            /// it is sorted.
            /// </summary>
            internal void AddAndMaximaze(double val, TMember tMember)
            {
                _List.Add(new KeyValuePair<double, TMember>(val, tMember));
                // The first value seeds both bounds because Math.Min and Math.Max return NaN
                // whenever either argument is NaN, so without the seed the bounds would stay NaN.
                if (Double.IsNaN(Min))
                    Min = val;
                if (Double.IsNaN(Max))
                    Max = val;
                Min = Math.Min(Min, val);
                Max = Math.Max(Max, val);
            }

            /// <summary>
            /// Orders by value alone, ascending. List.Sort is not stable, so members with equal
            /// values may come out in any order relative to each other.
            /// </summary>
            int IComparer<KeyValuePair<double, TMember>>.Compare(KeyValuePair<double, TMember> x, KeyValuePair<double, TMember> y)
            {
                IComparable cx = (IComparable)(x.Key);
                return cx.CompareTo(y.Key);
            }

            /// <summary>
            /// Yields the members in the list's current order, which is ascending by value once
            /// DoSort has run.
            /// </summary>
            internal IEnumerator<TMember> Values
            {
                get
                {
                    foreach (KeyValuePair<double, TMember> pair in _List)
                    {
                        yield return pair.Value;
                    }
                    yield break;
                }
            }

            /// <summary>
            /// Returns the live list itself, which the percent and count handlers index after
            /// sorting.
            /// </summary>
            internal IList<KeyValuePair<double, TMember>> List
            {
                get { return _List; }
            }
        }

        /// <summary>
        /// Adds nothing when the member's level has no hierarchy or the hierarchy disallows member
        /// popups. Otherwise, in this order: calculated-member edit/delete, drill actions, a
        /// separator, the hide, top/bottom and filter commands (only if filtering is allowed), then
        /// grouping and the comment item.
        /// </summary>
        private void FillMemberPopup(IMemberCell ACell, ContextMenu APopupMenu, Cell wpfcell)
        {
            var t = ACell.Member;
            if (t.Level.Hierarchy == null)
            {
                return;
            }

            if (!t.Level.Hierarchy.AllowPopupOnMembers)
            {
                return;
            }

            if (t is TCalculatedMember)
            {
                var tt = (TCalculatedMember)t;
                // Calculated members get edit and delete entries ahead of the drill commands.
                FillEditCalculatedMember(APopupMenu, tt); //добавлена возможность редактирования и удаления для расчетного, путем клика на члене иерархии
            }

            // PossibleDrillActions is tested as bit flags: 1 drill up, 2 drill to children, 4 next
            // level, 8 next hierarchy. Each set bit adds one item. Example: a value of 6 adds only
            // the children and next-level items.
            TPossibleDrillActions drills = ACell.PossibleDrillActions;

            if ((1 & (int)drills) == 1)
            {
                var item = new MenuItem();
                APopupMenu.Items.Add(item);
                item.Header = RadarUtils.GetResStr("repDrillUp");
                item.Icon = fbmpCollapse.Value;
                // The cell travels in Tag, and the handler reads it back with ConvertTag to call
                // DrillAction with the matching action.
                item.Tag = ACell;
                item.Click +=
                delegate(object sender, RoutedEventArgs e)
                {
                    MenuItem mi = (MenuItem)sender;
                    IMemberCell cell = mi.ConvertTag<IMemberCell>();
                    cell.DrillAction(TPossibleDrillActions.esCollapsed);
                };
            }


            if ((2 & (int)drills) == 2)
            {
                var item = new MenuItem();
                APopupMenu.Items.Add(item);
                item.Header = RadarUtils.GetResStr("repDrillChildren");
                item.Icon = fbmpNextChildren.Value;
                item.Tag = ACell;
                item.Click +=
                delegate(object sender, RoutedEventArgs e)
                {
                    MenuItem mi = (MenuItem)sender;
                    IMemberCell cell = mi.ConvertTag<IMemberCell>();
                    cell.DrillAction(TPossibleDrillActions.esParentChild);
                };
            }

            if ((4 & (int)drills) == 4)
            {
                var item = new MenuItem();
                APopupMenu.Items.Add(item);
                item.Header = RadarUtils.GetResStr("repDrillLevel");
                item.Tag = ACell;
                item.Icon = fbmpNextLevel.Value;
                item.Click +=
                delegate(object sender, RoutedEventArgs e)
                {
                    MenuItem mi = (MenuItem)sender;
                    IMemberCell cell = mi.ConvertTag<IMemberCell>();
                    cell.DrillAction(TPossibleDrillActions.esNextLevel);
                };
            }

            if ((8 & (int)drills) == 8)
            {
                var item = new MenuItem();
                APopupMenu.Items.Add(item);
                item.Header = RadarUtils.GetResStr("repDrillHierarchy");
                item.Tag = ACell;
                item.Icon = fbmpNextHier.Value;
                item.Click +=
                delegate(object sender, RoutedEventArgs e)
                {
                    MenuItem mi = (MenuItem)sender;
                    IMemberCell cell = mi.ConvertTag<IMemberCell>();
                    cell.DrillAction(TPossibleDrillActions.esNextHierarchy);
                };
            }

            // AddSeparator adds nothing when the menu is empty or already ends in a separator, so
            // a member with no drill actions does not get a doubled separator.
            AddSeparator(APopupMenu);

            // All hiding, top/bottom and filter commands require AllowFilter on the member's
            // hierarchy.
            if (t.Level.Hierarchy.AllowFilter)
            {
                FillMemberFilter(APopupMenu, t);

                // Offered only when a previous member cell exists. The handler follows the
                // PrevMember chain until it reaches null and hides each member on the way, while
                // the clicked member itself stays visible.
                if (ACell.PrevMember != null)
                {
                    var item = new MenuItem();
                    APopupMenu.Items.Add(item);
                    item.Header = RadarUtils.GetResStr("repHideMembersAbove");
                    item.Icon = fbmpHideAbove.Value;
                    item.Tag = ACell;
                    item.Click +=
                    delegate(object sender, RoutedEventArgs e)
                    {
                        MenuItem mi = (MenuItem)sender;
                        IMemberCell cell = mi.ConvertTag<IMemberCell>();
                        // The visibility changes run between BeginUpdate and EndUpdate on the
                        // hierarchy, so they are grouped into one update.
                        cell.Member.Level.Hierarchy.BeginUpdate();
                        IMemberCell pm = cell.PrevMember;
                        while (pm != null)
                        {
                            pm.Member.Visible = false;
                            pm = pm.PrevMember;
                        }
                        cell.Member.Level.Hierarchy.EndUpdate();
                    };
                }

                // Mirror of the previous command: it follows NextMember and hides every member
                // after the clicked one.
                if (ACell.NextMember != null)
                {
                    var item = new MenuItem();
                    APopupMenu.Items.Add(item);
                    item.Header = RadarUtils.GetResStr("repHideMembersBelow");
                    item.Icon = fbmpHideBelow.Value;
                    item.Tag = ACell;
                    item.Click +=
                    delegate(object sender, RoutedEventArgs e)
                    {
                        MenuItem mi = (MenuItem)sender;
                        IMemberCell cell = mi.ConvertTag<IMemberCell>();
                        cell.Member.Level.Hierarchy.BeginUpdate();
                        IMemberCell nm = cell.NextMember;

                        while (nm != null)
                        {
                            nm.Member.Visible = false;
                            nm = nm.NextMember;
                        }
                        cell.Member.Level.Hierarchy.EndUpdate();
                    };
                }

                // The top/bottom submenus appear only in cube mode, and only when the cube reports
                // that a first-ten value filter is not allowed. Instead of filtering, they reach
                // the same result by hiding sibling members.
                if (Grid.CellsetMode == TCellsetMode.cmCube && !Grid.Cube.IsFilterAllowed(
                        new TFilter(null, TOLAPFilterType.ftOnValue, null,
                                    TOLAPFilterCondition.fcFirstTen, "", "")))
                {
                    MenuItem m = new MenuItem();
                    m.Header = RadarUtils.GetResStr("repShowOnlyTop");
                    APopupMenu.Items.Add(m);

                    MenuItem mi = new MenuItem();
                    m.Items.Add(mi);
                    // Tag holds the count N, and PMShowTopM keeps the N largest siblings.
                    mi.Header = "1";
                    mi.Tag = 1;
                    mi.Click += PMShowTopM;

                    mi = new MenuItem();
                    m.Items.Add(mi);
                    mi.Header = "3";
                    mi.Tag = 3;
                    mi.Click += PMShowTopM;

                    mi = new MenuItem();
                    m.Items.Add(mi);
                    mi.Header = "5";
                    mi.Tag = 5;
                    mi.Click += PMShowTopM;

                    mi = new MenuItem();
                    m.Items.Add(mi);
                    mi.Header = "10";
                    mi.Tag = 10;
                    mi.Click += PMShowTopM;

                    AddSeparator(m);

                    mi = new MenuItem();
                    m.Items.Add(mi);
                    // Tag holds a percentage for PMShowTopPercentM. The value 10 appears twice but
                    // means a count in one item and a percent in the other, depending on which
                    // handler is attached.
                    mi.Header = "10%";
                    mi.Tag = 10;
                    mi.Click += PMShowTopPercentM;

                    mi = new MenuItem();
                    m.Items.Add(mi);
                    mi.Header = "25%";
                    mi.Tag = 25;
                    mi.Click += PMShowTopPercentM;

                    mi = new MenuItem();
                    m.Items.Add(mi);
                    mi.Header = "50%";
                    mi.Tag = 50;
                    mi.Click += PMShowTopPercentM;

                    mi = new MenuItem();
                    m.Items.Add(mi);
                    mi.Header = "75%";
                    mi.Tag = 75;
                    mi.Click += PMShowTopPercentM;

                    AddSeparator(m);

                    mi = new MenuItem();
                    m.Items.Add(mi);
                    mi.Header = RadarUtils.GetResStr("repOther");

                    // Asks for a count, or for a percentage ending in '%'. An empty result or the
                    // text "1" does nothing. Otherwise the number is written into this item's Tag
                    // and the matching handler is called directly. Example: "30%" sets Tag 30 and
                    // calls PMShowTopPercentM; "7" sets Tag 7 and calls PMShowTopM. Text that is
                    // not a whole number makes Convert.ToInt32 throw.
                    mi.Click +=
                        delegate(object sender, RoutedEventArgs e)
                        {
                            string s = "1";

                            s = Windows.InputBox
                                (
                                 RadarUtils.GetResStr("repOtherPrompt"),
                                 "",
                                 "");

                            if (string.IsNullOrEmpty(s) || s.Equals("1"))
                                return;

                            // For a trailing '%', the text before it is trimmed of spaces and
                            // parsed as the percentage.
                            if (s[s.Length - 1] == '%')
                            {
                                ((MenuItem)sender).Tag = Convert.ToInt32(new string(s.ToCharArray(), 0, s.Length - 1).Trim());
                                PMShowTopPercentM(sender, e);
                            }
                            else
                            {
                                ((MenuItem)sender).Tag = Convert.ToInt32(s);
                                PMShowTopM(sender, e);
                            }
                        };

                    // The bottom submenu mirrors the top one, but uses PMShowBottomM for counts
                    // and PMShowBottomPercentM for percentages.
                    m = new MenuItem();
                    APopupMenu.Items.Add(m);
                    m.Header = RadarUtils.GetResStr("repShowOnlyBottom");

                    mi = new MenuItem();
                    m.Items.Add(mi);
                    mi.Header = "1";
                    mi.Tag = 1;
                    mi.Click += PMShowBottomM;

                    mi = new MenuItem();
                    m.Items.Add(mi);
                    mi.Header = "3";
                    mi.Tag = 3;
                    mi.Click += PMShowBottomM;

                    mi = new MenuItem();
                    m.Items.Add(mi);
                    mi.Header = "5";
                    mi.Tag = 5;
                    mi.Click += PMShowBottomM;

                    mi = new MenuItem();
                    m.Items.Add(mi);
                    mi.Header = "10";
                    mi.Tag = 10;
                    mi.Click += PMShowBottomM;

                    AddSeparator(m);

                    mi = new MenuItem();
                    m.Items.Add(mi);
                    mi.Header = "10%";
                    mi.Tag = 10;
                    mi.Click += PMShowBottomPercentM;

                    MenuItem menuItem = new MenuItem();
                    m.Items.Add(menuItem);
                    menuItem.Header = "25%";
                    menuItem.Tag = 25;
                    menuItem.Click += PMShowBottomPercentM;

                    menuItem = new MenuItem();
                    m.Items.Add(menuItem);
                    menuItem.Header = "50%";
                    menuItem.Tag = 50;
                    menuItem.Click += PMShowBottomPercentM;

                    menuItem = new MenuItem();
                    m.Items.Add(menuItem);
                    menuItem.Header = "75%";
                    menuItem.Tag = 75;
                    menuItem.Click += PMShowBottomPercentM;

                    AddSeparator(m);

                    menuItem = new MenuItem();
                    m.Items.Add(menuItem);
                    menuItem.Header = RadarUtils.GetResStr("repOther");
                    menuItem.Click +=
                        delegate(object sender, RoutedEventArgs e)
                        {
                            string s = "1";

                            s = Windows.InputBox
                                (
                                 RadarUtils.GetResStr("repOtherPrompt"),
                                 "",
                                 "");

                            // This prompt trims the input before checking it, so text made only of
                            // whitespace counts as empty and does nothing.
                            s = s.Trim();

                            if (s.Length == 0 || s.Equals("1"))
                                return;

                            if (s[s.Length - 1] == '%')
                            {
                                // TrimEnd removes every trailing '%', so "25%" becomes 25 before
                                // it is converted.
                                s = s.TrimEnd('%');
                                ((MenuItem)sender).Tag = Convert.ToInt32(s);
                                PMShowBottomPercentM(sender, e);
                            }
                            else
                            {
                                ((MenuItem)sender).Tag = Convert.ToInt32(s);
                                PMShowBottomM(sender, e);
                            }
                        };
                }

                // Adds the level filter menu for the member's level with no MDX level name and no
                // measure, so the value filters are built without a measure.
                FillFilterMenu(t.Level, null, null, APopupMenu);
            }

            // Grouping and the comment item are added whether or not filtering is allowed.
            DoFillGroupMenu(APopupMenu, t.Level, t, ACell);
            FillCommentCell(APopupMenu, ACell as ICommentable, wpfcell);
        }

        /// <summary>
        /// Adds nothing unless the hierarchy allows regrouping. GList holds the groups the level
        /// offers under M's parent, and it drives every "move to group" submenu.
        /// </summary>
        private void DoFillGroupMenu(ContextMenu APopupMenu, TLevel L, TMember M, IMemberCell MC)
        {
            if (!L.Hierarchy.AllowRegroup)
                return;

            IList<TGroupMember> GList = M.Level.CreateGroupList(M.Parent);

            AddSeparator(APopupMenu);

            // A new group is offered only when M's parent is not itself a group. It is created on
            // M's level, under M's parent, with no members.
            if (!(M.Parent is TGroupMember))
            {
                MenuItem item = new MenuItem { Header = RadarUtils.GetResStr("repCreateNewGroup"), Icon = fbmpCreateGroup.Value };
                APopupMenu.Items.Add(item);
                item.Click +=
                    delegate
                        {
                            string DefName = RadarUtils.GetResStr("repNewGroupName");
                            string GrName = DefName;
                            GrName = Windows.InputBox
                                (RadarUtils.GetResStr("repEnterGroupName"),
                                 "",
                                 GrName);

                            // Keeping the default name or entering a blank one cancels. A group
                            // is created only under a name the user changed.
                            if (!RadarUtils.GetResStr("repNewGroupName").Equals(GrName) && !string.IsNullOrWhiteSpace(GrName))
                            {
                                M.Level.Hierarchy.CreateGroup(
                                    GrName,
                                    "",
                                    M.Level,
                                    M.Parent,
                                    true, TCustomMemberPosition.cmpGeneralOrder, new TMember[0]);
                            }
                        };
            }

            // The move commands need at least one existing group, and they are not shown for a
            // group member itself.
            if (GList.Count > 0 && M.MemberType != TMemberType.mtGroup)
            {
                MenuItem item = new MenuItem { Header = RadarUtils.GetResStr("repMoveMemberToGroup"), Icon = fbmpGroupThis.Value };
                APopupMenu.Items.Add(item);
                for (int i = 0; i < GList.Count; i++)
                {
                    // G is declared inside the loop body, so each handler captures its own group.
                    // Capturing i instead would leave every handler seeing the final loop value.
                    var G = GList[i];
                    var subItem = new MenuItem { Header = ((TMember)GList[i]).DisplayName };
                    item.Items.Add(subItem);
                    subItem.Click += delegate
                    {
                        M.Level.Hierarchy.MoveToGroup(G, new[] { M });
                    };
                }

                item = new MenuItem { Header = RadarUtils.GetResStr("repMoveExceptToGroup"), Icon = fbmpGroupExcept.Value };
                APopupMenu.Items.Add(item);
                for (int i = 0; i < GList.Count; i++)
                {
                    var G = GList[i];
                    var subItem = new MenuItem { Header = GList[i].DisplayName };
                    item.Items.Add(subItem);
                    subItem.Click +=
                        delegate
                        {
                            // Collects every common-type member in M's sibling collection except
                            // M, so groups and other special members are not moved. The collection
                            // is the level's Members for a root member, otherwise
                            // NextLevelChildren if it contains M, else Children.
                            List<TMember> L0 = new List<TMember>();
                            TMembers MS;
                            if (M.Parent == null)
                            {
                                MS = M.Level.Members;
                            }
                            else
                            {
                                if (M.Parent.NextLevelChildren.Contains(M))
                                    MS = M.Parent.NextLevelChildren;
                                else MS = M.Parent.Children;
                            }

                            foreach (TMember om in MS)
                            {
                                if ((om != M) && (om.MemberType == TMemberType.mtCommon))
                                {
                                    L0.Add(om);
                                }
                            }

                            M.Level.Hierarchy.MoveToGroup(G, L0.ToArray());
                        };
                }

                item = new MenuItem { Header = RadarUtils.GetResStr("repMoveBelowToGroup"), Icon = fbmpGroupBelow.Value };
                APopupMenu.Items.Add(item);
                for (int i = 0; i < GList.Count; i++)
                {
                    var G = GList[i];
                    var subItem = new MenuItem { Header = GList[i].DisplayName };
                    item.Items.Add(subItem);
                    subItem.Click +=
                        delegate
                        {
                            List<TMember> L0 = new List<TMember>();
                            // With a member cell, this takes the common-type siblings after it in
                            // display order. Example: SiblingsOrder 2 and SiblingsCount 5 take
                            // indexes 3 and 4. Without a cell, it walks the sibling collection and
                            // takes the common-type members that come after M.
                            if (MC != null)
                            {
                                for (int j = MC.SiblingsOrder + 1; j < MC.SiblingsCount; j++)
                                {
                                    TMember om = MC.Siblings(j).Member;
                                    if (om.MemberType == TMemberType.mtCommon)
                                    {
                                        L0.Add(om);
                                    }
                                }
                            }
                            else
                            {
                                TMembers MS;
                                if (M.Parent == null)
                                {
                                    MS = M.Level.Members;
                                }
                                else
                                {
                                    if (M.Parent.NextLevelChildren.Contains(M))
                                        MS = M.Parent.NextLevelChildren;
                                    else MS = M.Parent.Children;
                                }

                                bool TakeNext = false;
                                foreach (TMember om in MS)
                                {
                                    if (om == M)
                                    {
                                        TakeNext = true;
                                        continue;
                                    }
                                    if (TakeNext && om.MemberType == TMemberType.mtCommon)
                                    {
                                        L0.Add(om);
                                    }
                                }

                                M.Level.Hierarchy.MoveToGroup(G, L0.ToArray());
                            }

                            M.Level.Hierarchy.MoveToGroup(G, L0.ToArray());
                        };
                }
            }

            // Commands for a group member: delete (only if the group allows it), clear (only if it
            // has children), and rename.
            if (M.MemberType == TMemberType.mtGroup)
            {
                if (((TGroupMember)M).DeleteableByUser)
                {
                    MenuItem item = new MenuItem { Header = RadarUtils.GetResStr("repDeleteGroup"), Icon = fbmpDeleteGroup.Value };
                    APopupMenu.Items.Add(item);
                    item.Click +=
                        delegate
                            {
                                // The group member is passed to the hierarchy for deletion.
                                M.Level.Hierarchy.DeleteGroup((TGroupMember)M);
                            };
                }

                if (M.Children.Count > 0)
                {
                    MenuItem item = new MenuItem { Header = RadarUtils.GetResStr("repClearGroup"), Icon = fbmpClear.Value };
                    APopupMenu.Items.Add(item);
                    item.Click +=
                        delegate
                            {
                                // Offered only while the group has children; the hierarchy clears
                                // the group.
                                M.Level.Hierarchy.ClearGroup((TGroupMember)M);
                            };
                }

                MenuItem item2 = new MenuItem { Header = RadarUtils.GetResStr("repRenameGroup"), Icon = fbmpRename.Value };
                APopupMenu.Items.Add(item2);
                item2.Click +=
                    delegate
                    {
                        TGroupMember G = (TGroupMember)M;
                        string GrName = G.DisplayName;
                        string GrOldName = GrName;
                        GrName = Windows.InputBox
                            (RadarUtils.GetResStr("repEnterGroupName"),
                             "",
                             GrOldName);
                        // The name is set only when it changed and is not blank, so closing the
                        // box with the old name, or cancelling it, writes nothing.
                        if (GrName != G.DisplayName && !string.IsNullOrWhiteSpace(GrName))
                        {
                            G.DisplayName = GrName;
                        }
                    };
            }

            // A member whose parent is a group can be moved back out of it.
            if (M.Parent != null && M.Parent.MemberType == TMemberType.mtGroup)
            {
                MenuItem item2 = new MenuItem { Header = RadarUtils.GetResStr("repMoveFromGroup"), Icon = fbmpRename.Value };
                APopupMenu.Items.Add(item2);
                item2.Click +=
                    delegate
                        {
                            M.Level.Hierarchy.MoveFromGroup(new[] { M });
                        };
            }
        }

        /// <summary>
        /// Keeps the first N entries of the ascending list (the smallest values) and hides entries
        /// from index N upward. Members with no cell value are always hidden. Example: values 4, 1,
        /// 7, 3 sort to 1, 3, 4, 7; with N = 3 only the member with 7 is hidden. When N is at least
        /// the count, no valued member is hidden.
        /// </summary>
        void PMShowBottomM(object sender, EventArgs e)
        {
            List<object> L, LEmpty;
            var SS = GetSortedLists(out L, out LEmpty);
            // A null result means the clicked cell has no measure, and then nothing is hidden.
            if (SS == null)
                return;

            var mc = (IMemberCell)MenuCell;

            // N comes from the clicked item's Tag, which is either a fixed item's value or the
            // number the "Other" prompt wrote there.
            int Index = sender.ConvertTag<int>();

            mc.Member.Level.Hierarchy.BeginUpdate();

            for (int i = Index; i < SS.List.Count; i++)
            {
                SS.List[i].Value.Visible = false;
            }

            foreach (TMember tMember in LEmpty)
            {
                tMember.Visible = false;
            }

            mc.Member.Level.Hierarchy.EndUpdate();
        }

        /// <summary>
        /// Computes a cutoff below = Min + p·(Max − Min), then walks down from the largest value
        /// and hides members while their value is above the cutoff. Example: Min 10, Max 50 and 25%
        /// give a cutoff of 20; with values 10, 15, 30, 50 it hides 50 and 30 and stops at 15. When
        /// all values are equal the range is 0, so the loop hides nothing.
        /// </summary>
        void PMShowBottomPercentM(object sender, EventArgs e)
        {
            List<object> L, LEmpty;
            var SS = GetSortedLists(out L, out LEmpty);
            if (SS == null)
                return;

            double range = SS.Max - SS.Min;
            double val = sender.ConvertTag<int>() / 100d;
            double below = SS.Min + ((val * range));

            var mc = (IMemberCell)MenuCell;
            mc.Member.Level.Hierarchy.BeginUpdate();

            for (int i = SS.List.Count - 1; i > 0; i--)
            {
                var m = SS.List[i];
                // Because the list is ascending, the first value not above the cutoff ends the
                // walk; every smaller value is also within range.
                if (!(m.Key > below))
                    break;

                SS.List[i].Value.Visible = false;
            }

            // Siblings with no value are hidden in every top/bottom mode.
            foreach (TMember tMember in LEmpty)
            {
                tMember.Visible = false;
            }

            mc.Member.Level.Hierarchy.EndUpdate();
        }

        /// <summary>
        /// Computes a cutoff above = Max − p·(Max − Min), then walks up from the smallest value and
        /// hides members while their value is below the cutoff. Example: Min 10, Max 50 and 25%
        /// give a cutoff of 40; with values 10, 15, 30, 50 it hides 10, 15 and 30 and keeps 50.
        /// </summary>
        void PMShowTopPercentM(object sender, EventArgs e)
        {
            List<object> L, LEmpty;
            var SS = GetSortedLists(out L, out LEmpty);
            if (SS == null)
                return;


            double range = SS.Max - SS.Min;
            double val = sender.ConvertTag<int>()/ 100d;
            double above = SS.Max - ((val*range));

            var mc = (IMemberCell)MenuCell;
            mc.Member.Level.Hierarchy.BeginUpdate();

            for (int i = 0; i < SS.List.Count; i++)
            {
                var m = SS.List[i];
                // The first value at or above the cutoff ends the walk, since every later value is
                // at least as large.
                if (!(m.Key < above))
                    break;

                SS.List[i].Value.Visible = false;
            }

            foreach (TMember tMember in LEmpty)
            {
                tMember.Visible = false;
            }

            mc.Member.Level.Hierarchy.EndUpdate();
        }

        /// <summary>
        /// Reads each sibling of MenuCell, the cell itself included, through the engine. Siblings
        /// without a value go to LEmpty; the others are converted to double and go into the
        /// statistic. Returns null when the cell's address has no measure. L receives the members
        /// in ascending order of value.
        /// </summary>
        TStatistic GetSortedLists(out List<object> L, out List<object> LEmpty)
        {
            L = new List<object>();
            LEmpty = new List<object>();

            var SS = new TStatistic();
            var mc = (IMemberCell)MenuCell;
            if (mc.Address.Measure == null)
                return null;

            for (int i = 0; i < mc.SiblingsCount; i++)
            {
                IMemberCell sibling = mc.Siblings(i);
                object value;
                if (!Grid.Engine.GetCellValue(sibling.Address, out value))
                {
                    LEmpty.Add(sibling.Member);
                }
                else
                {
                    SS.AddAndMaximaze(Convert.ToDouble(value), sibling.Member);
                }
            }

            // Sorting happens once, after all values are in, so the handlers can index the list in
            // ascending order.
            SS.DoSort();

            foreach (KeyValuePair<double, TMember> pair in SS.List)
            {
                L.Add(pair.Value);
            }

            return SS;
        }

        /// <summary>
        /// Each icon is loaded on the first read of Value, and that same Image object is returned
        /// on every later read from this provider.
        /// </summary>
        System.Lazy<System.Windows.Controls.Image> fbmpClear = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("FilterNone", ""));
        internal System.Lazy<System.Windows.Controls.Image> fbmpFltrEdit = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("filtr_edit", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpCreateGroup = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("newgroup", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpFltrClock = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("filtr_clock", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpFltrCalc = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("filtr_calc", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpFormula = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("func", ""));
        internal System.Lazy<System.Windows.Controls.Image> fbmpShowModes = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("showmode", ""));

        System.Lazy<System.Windows.Controls.Image> fbmpDeleteGroup = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("delgroup", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpHideBelow = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("hidebelow", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpHideAbove = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("hideabove", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpHideThis = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("hidethis", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpHideExcept = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("hideexcept", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpGroupThis = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("groupthis", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpGroupExcept = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("groupexcept", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpGroupBelow = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("groupbelow", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpRename = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("rename", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpCollapse = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("Collapsed16x16", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpNextHier = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("NextHierarchy16x16", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpNextLevel = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("NextLevel16x16", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpNextChildren = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("ParentChild16x16", ""));
        System.Lazy<System.Windows.Controls.Image> fbmpEditComment = new System.Lazy<System.Windows.Controls.Image>(() => RadarUtils.GetImage("EditComment", ""));
        
        /// <summary>
        /// Set by CreateContextMenu and read by almost every Click handler attached here.
        /// </summary>
        internal TOLAPGridGeneric Grid;

        /// <summary>
        /// The cell under the last menu request. The top/bottom handlers cast it to IMemberCell,
        /// and PMShowAs casts it to IDataCell.
        /// </summary>
        ICell MenuCell;

        TCyriTia.ProgressHelper progressHelper;

        /// <summary>
        /// Hides the first Count − N entries of the ascending list, so the N largest values stay
        /// visible. Math.Max keeps the bound at zero when N exceeds the count. Example: sorted
        /// values 1, 3, 4, 7 with N = 3 hide only 1; with N = 10 no valued member is hidden.
        /// </summary>
        void PMShowTopM(object sender, EventArgs e)
        {
            List<object> L, LEmpty;
            var SS = GetSortedLists(out L, out LEmpty);
            if (SS == null)
                return;

            var mc = (IMemberCell)MenuCell;
            mc.Member.Level.Hierarchy.BeginUpdate();

            int Index = sender.ConvertTag<int>();

            for (int i = 0; i < Math.Max(0, SS.List.Count - Index); i++)
            {
                SS.List[i].Value.Visible = false;
            }

            foreach (TMember tMember in LEmpty)
            {
                tMember.Visible = false;
            }

            mc.Member.Level.Hierarchy.EndUpdate();
        }

        /// <summary>
        /// Uses the same rule as the Show As submenu: showing a mode is always allowed, and hiding
        /// one is allowed only while another mode stays visible. The sender's Tag must hold a
        /// TMeasureShowMode.
        /// </summary>
        internal void PMShowAs(object sender, EventArgs e)
        {
            var mc = (IDataCell)MenuCell;
            if (mc.Address.Measure == null)
                return;

            var item = sender.ConvertTag<TMeasureShowMode>();
            if (!item.Visible)
            {
                item.Visible = true;
            }
            else if (mc.Address.Measure.ShowModes.CountVisible > 1)
            {
                item.Visible = false;
            }
        }

        /// <summary>
        /// For each level in the address, adds that level's hierarchy's intelligence entries. One
        /// dictionary is shared across all hierarchies, so entries with the same group name end up
        /// in a single submenu.
        /// </summary>
        internal void FillIntelligenceMenu(ContextMenu APopupMenu, ICubeAddress a)
        {
            var HI = new Dictionary<string, MenuItem>();

            for (int i = 0; i < a.LevelsCount; i++)
            {
                THierarchy h = a.Levels(i).Hierarchy;
                DoFillIntelligenceMenu(APopupMenu, null, a.Measure, HI, h);
            }
        }

        void DoFillIntelligenceMenu(ContextMenu APopupMenu, MenuItem menuitem, TMeasure m, Dictionary<string, MenuItem> groups, THierarchy h)
        {
            for (int i = 0; i < h.Intelligence.Count; i++)
            {
                var Ti = h.Intelligence[i];
                MenuItem MII = null;
                // A group submenu is created the first time its name appears. It goes on
                // APopupMenu, or under menuitem when APopupMenu is null.
                if (!groups.TryGetValue(Ti.fIntelligenceGroup, out MII))
                {
                    MII = new MenuItem { Header = Ti.fIntelligenceGroup };
                    MII.IsChecked = false;
                    groups.Add(Ti.fIntelligenceGroup, MII);
                    if (APopupMenu != null) APopupMenu.Items.Add(MII);
                    else menuitem.Items.Add(MII);
                }

                var MI1 = new MenuItem { Header = Ti.fDisplayName };
                // Checked when the measure already has a show mode for this intelligence entry;
                // with no measure it is never checked.
                MI1.IsChecked = m != null && Ti.FindShowMode(m) != null;
                MI1.Click += delegate
                {
                    // A click toggles the entry: a checked entry removes the measure from it, an
                    // unchecked one adds the measure.
                    if (MI1.IsChecked)
                        Ti.RemoveMeasure(m);
                    else
                    {
                        Ti.AddMeasure(m);
                        if (this.Grid.CellsetMode == TCellsetMode.cmChart)
                        {
                            // The first visible mode is read before the new mode is shown. In
                            // chart mode the new mode is then made visible and the previously
                            // first visible one hidden, so the chart switches modes instead of
                            // adding one.
                            var sm = m.ShowModes.FirstVisibleMode;
                            Grid.BeginUpdate();
                            Ti.FindShowMode(m).Visible = true;
                            sm.Visible = false;
                            Grid.EndUpdate();
                        }
                    }

                    // The cell set is rebuilt after both adding and removing, so the grid reflects
                    // the change.
                    Grid.CellSet.Rebuild();
                };
                MII.Items.Add(MI1);
            }
        }

        /// <summary>
        /// Adds "hide this member" and "hide all except this member" for member M.
        /// </summary>
        internal void FillMemberFilter(ContextMenu APopupMenu, TMember M)
        {
            MenuItem item = new MenuItem { Header = RadarUtils.GetResStr("repHideMember"), Icon = fbmpHideThis.Value };
            APopupMenu.Items.Add(item);

            item.Click +=
            delegate
            {
                M.Visible = false;
            };


            item = new MenuItem { Header = RadarUtils.GetResStr("repHideExcept"), Icon = fbmpHideExcept.Value };
            APopupMenu.Items.Add(item);

            item.Click +=
            delegate
            {
                TMembers MS;
                if (M.Parent == null)
                {
                    MS = M.Level.Members;
                }
                else
                {
                    // The sibling collection is Level.Members for a root member, otherwise
                    // Children if it contains M, else NextLevelChildren. Every member in it is set
                    // visible exactly when it is M, so this also shows M again if it was hidden.
                    if (M.Parent.Children.Contains(M))
                        MS = M.Parent.Children;
                    else
                        MS = M.Parent.NextLevelChildren;
                }

                M.Level.Hierarchy.BeginUpdate();
                foreach (TMember tMember in MS)
                {
                    tMember.Visible = tMember == M;
                }

                M.Level.Hierarchy.EndUpdate();
            };
        }

        /// <summary>
        /// Adds nothing unless the calculated member has an expression. Edit writes the new
        /// expression only when the editor returns true; delete hands the member to its hierarchy.
        /// </summary>
        private void FillEditCalculatedMember(ContextMenu APopupMenu, TCalculatedMember m)
        {
            if (!string.IsNullOrEmpty(m.Expression))
            {
                MenuItem item = new MenuItem();
                APopupMenu.Items.Add(item);
                item.Header = RadarUtils.GetResStr("rsEditCalcMember");
                item.Icon = fbmpFormula.Value;
                item.Click +=
                delegate
                {
                    string expr = m.Expression;
                    string capt = m.DisplayName;
                    if (FormulaEditor.EditExpression(Grid, ref expr, ref capt))
                    {
                        m.Expression = expr;
                    }
                };

                item = new MenuItem();
                APopupMenu.Items.Add(item);
                item.Header = RadarUtils.GetResStr("rsDeleteCalcMember");
                item.Icon = fbmpDeleteGroup.Value;
                item.Click +=
                delegate
                {
                    m.Level.Hierarchy.DeleteCalculatedMember(m);
                };
            }
        }

        /// <summary>
        /// Applies only to calculated measures that have an expression. Edit writes the format
        /// first and then the expression, and rebuilds the cell set unless the grid is in an
        /// update.
        /// </summary>
        private void FillEditCalculatedMeasure(ContextMenu APopupMenu, TMeasure ms)
        {
            if (ms.AggregateFunction == TFunction.stCalculated && !string.IsNullOrEmpty(ms.Expression))
            {
                MenuItem item = new MenuItem();
                APopupMenu.Items.Add(item);
                item.Header = RadarUtils.GetResStr("rsEditCalcMeasure");
                item.Icon = fbmpFormula.Value;
                item.Click +=
                delegate
                {
                    string expr = ms.Expression;
                    string capt = ms.DisplayName;
                    string fmt = ms.DefaultFormat;
                    if (FormulaEditor.EditExpression(Grid, ref expr, ref capt, ref fmt))
                    {
                        ms.DefaultFormat = fmt;
                        ms.Expression = expr;
                        // While the grid is updating, the rebuild is skipped.
                        if (!Grid.IsUpdating)
                        {
                            Grid.CellSet.Rebuild();
                        }
                    }
                };

                item = new MenuItem();
                APopupMenu.Items.Add(item);
                item.Header = RadarUtils.GetResStr("rsDeleteCalcMeasure");
                item.Icon = fbmpDeleteGroup.Value;
                item.Click +=
                delegate
                {
                    // The measure is taken out of the layout before it is deleted from the
                    // measures collection.
                    Grid.PivotingOutP(ms, true, TLayoutArea.laNone);
                    Grid.Measures.DeleteCalculatedMeasure(ms);
                    if (!Grid.IsUpdating)
                    {
                        Grid.CellSet.Rebuild();
                    }
                };
            }
        }

        private void FillCreateCalcMeasure(ContextMenu APopupMenu)
        {
            // Without a cube the command is not offered.
            if (Grid.Cube == null)
                return;
            var item = new MenuItem();
            APopupMenu.Items.Add(item);
            item.Header = RadarUtils.GetResStr("rsCreateCalcMeasure");
            item.Icon = fbmpFormula.Value;
            // The grid travels in Tag, and the handler uses the grid taken from the sender.
            item.Tag = Grid;
            item.Click += delegate(Object sender, RoutedEventArgs e)
            {
                string expr = "";
                string capt = "";
                // New measures start with the "Standard" format, which the editor can change.
                string format = "Standard";
                TOLAPGridGeneric grd = (TOLAPGridGeneric)((MenuItem)sender).Tag;
                if (FormulaEditor.EditExpression(grd, ref expr, ref capt, ref format))
                {
                    // Adding, formatting, setting the expression and pivoting into the row area
                    // all happen inside one BeginUpdate/EndUpdate pair on the grid.
                    grd.BeginUpdate();
                    TMeasure ms = grd.Measures.AddCalculatedMeasure(capt);
                    ms.DefaultFormat = format;
                    ms.Expression = expr;
                    grd.PivotingP(ms, TLayoutArea.laRow, null, TLayoutArea.laNone);
                    grd.EndUpdate();
                }
            };
        }

        /// <summary>
        /// In order, adds: create calculated member, sorting (if the hierarchy allows resorting),
        /// the aggregation rule, expand/collapse all, the level filter menu, the "show empty"
        /// toggle, and for the first level only, create group.
        /// </summary>
        internal virtual void FillCaptionPopup(THierarchy H, ContextMenu APopupMenu, ICell ACell)
        {
            ILevelCell LC = ACell as ILevelCell;
            TLevel L = LC.Level;
            if (L != null)
            {
                FillCreateCalcMember(APopupMenu, L);
            }

            if (H.AllowResort)
            {
                if (L != null)
                {
                    DoFillSortDirection(APopupMenu, L);
                }
            }

            if (L != null)
            {
                DoFillAggregationRule(APopupMenu, L);
                DoFillExpandAll(APopupMenu, LC, LC.Level);
            }

            FillFilterMenu(LC.Level, null, null, APopupMenu);

            var item = new MenuItem();
            APopupMenu.Items.Add(item);
            item.Header = RadarUtils.GetResStr("repShowEmpty");
            // The hierarchy in Tag is the one the toggle flips; its check mark shows the current
            // ShowEmptyLines value.
            item.Tag = H;
            if (H.ShowEmptyLines)
            {
                item.IsChecked = true;
            }
            item.Click +=
            delegate(Object sender, RoutedEventArgs e)
            {
                THierarchy h = (THierarchy)((MenuItem)sender).Tag;
                h.ShowEmptyLines = !h.ShowEmptyLines;
            };

            AddSeparator(APopupMenu.Items);

            // A new top-level group is offered only on the first level (Index 0) and has no
            // parent. Keeping the default name or entering a blank one cancels it.
            if (H.AllowRegroup && ((ILevelCell)ACell).Level.Index == 0)
            {
                item = new MenuItem();
                APopupMenu.Items.Add(item);
                item.Header = RadarUtils.GetResStr("repCreateNewGroup");
                item.Icon = fbmpCreateGroup.Value;
                item.Tag = ((ILevelCell)ACell).Level;
                item.Click += delegate(Object sender, RoutedEventArgs e)
                {
                    string DefName = RadarUtils.GetResStr("repNewGroupName");

                    string GrName = Windows.InputBox
                        (RadarUtils.GetResStr("repEnterGroupName"),
                         RadarUtils.GetResStr("repEnterGroupName"),
                         DefName);

                    if (DefName == GrName || string.IsNullOrWhiteSpace(GrName))
                        return;

                    var L0 = ((TLevel)((MenuItem)sender).Tag);
                    L0.Hierarchy.CreateGroup(GrName, "", L0, null, true, TCustomMemberPosition.cmpGeneralOrder, new TMember[0]);
                };
            }
        }

        /// <summary>
        /// Convenience overload that works on the control's item collection.
        /// </summary>
        internal void AddSeparator(ItemsControl items)
        {
            AddSeparator(items.Items);
        }
        /// <summary>
        /// Adds a separator only when the collection is non-empty and does not already end in one.
        /// This prevents leading and doubled separators no matter how the sections are combined.
        /// </summary>
        internal void AddSeparator(ItemCollection items)
        {
            if (items.Count > 0 && !(items[items.Count - 1] is Separator))
            {
                items.Add(new Separator());
            }
        }

        /// <summary>
        /// Builds up to three filter submenus (on caption, on date, on value), plus a reset item
        /// when the hierarchy is filtered. When a caller passes existing items in the ref
        /// parameters, they are reused rather than added. Each filled group item is written back to
        /// tsmFilter1, tsmFilter2 or tsmFilter3. Nothing is added unless the hierarchy allows
        /// filtering.
        /// </summary>
        internal virtual void FillFilterMenu(TLevel level, string MDXLevelName, TMeasure measure, ContextMenu popupMenu,
            ref MenuItem tsmReset, ref MenuItem tsmFilter1, ref MenuItem tsmFilter2, ref MenuItem tsmFilter3)
        {
            TCustomOLAPGrid grid = level.Grid;
            THierarchy H = level.Hierarchy;
            int j;
            MenuItem item;
            // Ensures only one separator goes in before the first filter-related item, whichever
            // section comes first.
            bool opened = false;
            if (H.AllowFilter)
            {
                var condi = new TOLAPFilterCondition[] {
                    TOLAPFilterCondition.fcEqual,
                    TOLAPFilterCondition.fcNotEqual,
                    TOLAPFilterCondition.fcStartsWith,
                    TOLAPFilterCondition.fcNotStartsWith,
                    TOLAPFilterCondition.fcEndsWith,
                    TOLAPFilterCondition.fcNotEndsWith,
                    TOLAPFilterCondition.fcContains,
                    TOLAPFilterCondition.fcNotContains,
                    TOLAPFilterCondition.fcLess,
                    TOLAPFilterCondition.fcNotLess,
                    TOLAPFilterCondition.fcGreater,
                    TOLAPFilterCondition.fcNotGreater,
                    TOLAPFilterCondition.fcBetween,
                    TOLAPFilterCondition.fcNotBetween
                };

                // For a parent-child hierarchy with no MDX level name given, the first MDX level
                // name of the cube hierarchy is used for the new filters.
                if (MDXLevelName == null && level.Hierarchy.Origin == THierarchyOrigin.hoParentChild &&
                    level.Hierarchy.CubeHierarchy.FMDXLevelNames.Count > 0)
                {
                    MDXLevelName = level.Hierarchy.CubeHierarchy.FMDXLevelNames[0];
                }


                if (H.Filtered || H.FilteredByLevelFilters)
                {
                    AddSeparator(popupMenu.Items);
                    opened = true;

                    // A passed-in reset item is enabled rather than added to the menu; only a
                    // newly created one is added. Its Click handler resets the hierarchy stored in
                    // Tag.
                    var miReset = (tsmReset != null) ? tsmReset : new MenuItem { Header = RadarUtils.GetResStr("repResetFilter"), Icon = fbmpClear.Value };
                    if (tsmReset == null)
                    {
                        popupMenu.Items.Add(miReset);
                    }
                    else
                    {
                        miReset.IsEnabled = true;
                    }
                    miReset.Tag = H;
                    miReset.Click += delegate(Object sender, RoutedEventArgs e)
                    {
                        THierarchy hh = (THierarchy)((MenuItem)sender).Tag;
                        hh.ResetFilter();
                    };
                }

                MenuItem mg = null;
                int gg = 1;

                #region по значению заголовку
                foreach (TOLAPFilterCondition z in condi)
                {
                    // The level's current filter is reused when its condition and type match. That
                    // makes its item checked, and the dialog opens on the existing settings;
                    // otherwise a blank filter for that condition is built.
                    TFilter f = level.Filter;
                    if (f == null || f.FilterCondition != z || f.FilterType != TOLAPFilterType.ftOnCaption)
                    {
                        f = new TFilter(level, TOLAPFilterType.ftOnCaption, null, z, "", null);
                        f.MDXLevelName = MDXLevelName;
                    }

                    // A condition appears only if the cube accepts the filter. The submenu itself
                    // is created on the first accepted condition, so no empty submenu appears.
                    if (grid.Cube.IsFilterAllowed(f))
                    {
                        if (mg == null)
                        {
                            if (!opened)
                            {
                                AddSeparator(popupMenu.Items);
                                opened = true;
                            }

                            mg = (tsmFilter1 != null) ? tsmFilter1 : new MenuItem { Header = RadarUtils.GetResStr("rsfcFiltersOnCaption"), Icon = fbmpFltrEdit.Value };
                            if (tsmFilter1 == null)
                            {
                                popupMenu.Items.Add(mg);
                            }

                            if (level.Filter != null && level.Filter.FilterType == TOLAPFilterType.ftOnCaption)
                            {
                                mg.IsChecked = true;
                            }

                            tsmFilter1 = mg;
                        }

                        // A separator goes into the submenu when a condition's enum value jumps by
                        // more than one from the previously shown one. Example: a previous value
                        // of 3 and a current value of 6 give 6 − 3 = 3 > 1, so a separator is
                        // added; gg starts at 1.
                        j = (int)z;
                        if (j - gg > 1)
                        {
                            mg.Items.Add(new Separator());
                        }
                        gg = j;
                        item = new MenuItem { Header = RadarUtils.GetResStr("rs" + f.FilterCondition.ToString()) + "..." };
                        mg.Items.Add(item);
                        // Reference equality holds only for the reused current filter, so only the
                        // active condition is checked.
                        item.IsChecked = level.Filter == f;
                        item.Click += delegate(Object sender, RoutedEventArgs e)
                        {
                            HierarchyFilterDialog dlg = new HierarchyFilterDialog();
                            // The dialog gets the level, the filter and this group's full
                            // condition list, so it can offer switching between the conditions.
                            dlg.Show(level, f, condi);
                        };
                    }
                }
                #endregion

                #region по значению заголовку для дат
                // Date filters are offered only for levels of a time dimension, with a shorter
                // condition list than caption filters.
                if (level.Hierarchy.Dimension.CubeDimension.fDimensionType == TDimensionType.dtTime)
                {
                    var condiDT = new TOLAPFilterCondition[] {
                        TOLAPFilterCondition.fcEqual,
                        TOLAPFilterCondition.fcNotEqual,
                        TOLAPFilterCondition.fcLess,
                        TOLAPFilterCondition.fcNotLess,
                        TOLAPFilterCondition.fcGreater,
                        TOLAPFilterCondition.fcNotGreater,
                        TOLAPFilterCondition.fcBetween,
                        TOLAPFilterCondition.fcNotBetween
                    };

                    MenuItem DT = null;
                    int GDT = 1;
                    foreach (TOLAPFilterCondition z in condiDT)
                    {
                        TFilter f = level.Filter;
                        if (f == null || f.FilterCondition != z || f.FilterType != TOLAPFilterType.ftOnDate)
                        {
                            f = new TFilter(level, TOLAPFilterType.ftOnDate, null, z, "", null);
                            f.MDXLevelName = MDXLevelName;
                        }

                        if (grid.Cube.IsFilterAllowed(f))
                        {
                            if (DT == null)
                            {
                                if (!opened)
                                {
                                    AddSeparator(popupMenu.Items);
                                    opened = true;
                                }

                                DT = (tsmFilter2 != null) ? tsmFilter2 : new MenuItem { Header = RadarUtils.GetResStr("rsfcFiltersOnDate"), Icon = fbmpFltrClock.Value };
                                if (tsmFilter2 == null)
                                {
                                    popupMenu.Items.Add(DT);
                                }

                                if (level.Filter != null && level.Filter.FilterType == TOLAPFilterType.ftOnDate)
                                {
                                    DT.IsChecked = true;
                                }

                                tsmFilter2 = DT;
                            }

                            j = (int)z;
                            if (j - GDT > 1)
                            {
                                DT.Items.Add(new Separator());
                            }
                            GDT = j;
                            item = new MenuItem { Header = RadarUtils.GetResStr("rs" + f.FilterCondition.ToString()) + "..." };
                            DT.Items.Add(item);
                            item.IsChecked = level.Filter == f;
                            item.Click += delegate(Object sender, RoutedEventArgs e)
                            {
                                HierarchyFilterDialog dlg = new HierarchyFilterDialog();
                                dlg.Show(level, f, condiDT);
                            };
                        }
                    }
                }
                #endregion

                #region по значению измерения

                // Value filters use the measure passed in, which can be null, and are the only
                // group that includes the first-ten condition.
                var condi1 = new TOLAPFilterCondition[] {
                    TOLAPFilterCondition.fcEqual,
                    TOLAPFilterCondition.fcNotEqual,
                    TOLAPFilterCondition.fcLess,
                    TOLAPFilterCondition.fcNotLess,
                    TOLAPFilterCondition.fcGreater,
                    TOLAPFilterCondition.fcNotGreater,
                    TOLAPFilterCondition.fcBetween,
                    TOLAPFilterCondition.fcNotBetween,
                    TOLAPFilterCondition.fcFirstTen
                };

                mg = null;
                gg = 1;
                foreach (TOLAPFilterCondition z in condi1)
                {
                    TFilter f = level.Filter;
                    if (f == null || f.FilterCondition != z || f.FilterType != TOLAPFilterType.ftOnValue)
                    {
                        f = new TFilter(level, TOLAPFilterType.ftOnValue, measure, z, "", null);
                        f.MDXLevelName = MDXLevelName;
                    }

                    if (grid.Cube.IsFilterAllowed(f))
                    {
                        if (mg == null)
                        {
                            if (!opened)
                            {
                                AddSeparator(popupMenu.Items);
                                opened = true;
                            }

                            mg = (tsmFilter3 != null) ? tsmFilter3 : new MenuItem { Header = RadarUtils.GetResStr("rsfcFiltersOnValue"), Icon = fbmpFltrCalc.Value };
                            if (tsmFilter3 == null)
                            {
                                popupMenu.Items.Add(mg);
                            }

                            if (level.Filter != null && level.Filter.FilterType == TOLAPFilterType.ftOnValue)
                            {
                                mg.IsChecked = true;
                            }

                            tsmFilter3 = mg;
                        }

                        j = (int)z;
                        if (j - gg > 1)
                        {
                            mg.Items.Add(new Separator());
                        }
                        gg = j;
                        item = new MenuItem { Header = RadarUtils.GetResStr("rs" + f.FilterCondition.ToString()) + "..." };
                        mg.Items.Add(item);
                        item.IsChecked = level.Filter == f;
                        item.Click += delegate(Object sender, RoutedEventArgs e)
                        {
                            HierarchyFilterDialog dlg = new HierarchyFilterDialog();
                            dlg.Show(level, f, condi1);
                        };
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Entry point for callers with no existing items: all four refs start null, so every item
        /// is created and added fresh.
        /// </summary>
        internal void FillFilterMenu(TLevel level, String MDXLevelName, TMeasure measure, ContextMenu popupMenu)
        {
            MenuItem tsmReset = null;
            MenuItem tsmFilter1 = null;
            MenuItem tsmFilter2 = null;
            MenuItem tsmFilter3 = null;

            FillFilterMenu(
                level, MDXLevelName, measure,  popupMenu, ref tsmReset, ref tsmFilter1, ref tsmFilter2, ref tsmFilter3);
        }

        /// <summary>
        /// Adds an expand-all submenu with three modes (next hierarchy, next level, parent-child)
        /// and a collapse-all item. Each acts on every node of the level held in Tag through the
        /// grid's cell set.
        /// </summary>
        virtual internal void DoFillExpandAll(ContextMenu APopupMenu, ILevelCell LC, TLevel l)
        {
            AddSeparator(APopupMenu.Items);

            MenuItem item = new MenuItem();
            APopupMenu.Items.Add(item);
            item.Header = RadarUtils.GetResStr("repDrillAll");
            MenuItem subItem = new MenuItem();
            item.Items.Add(subItem);
            subItem.Header = RadarUtils.GetResStr("repDrillAllHierarchy");
            subItem.Tag = l;
            subItem.Click +=
            delegate(Object sender, RoutedEventArgs e)
            {
                MenuItem mi = (MenuItem)sender;
                TLevel lvl = (TLevel)mi.Tag;
                lvl.Grid.CellSet.ExpandAllNodes(TPossibleDrillActions.esNextHierarchy, lvl);
            };
            subItem = new MenuItem();
            item.Items.Add(subItem);
            subItem.Header = RadarUtils.GetResStr("repDrillAllLevel");
            subItem.Tag = l;
            subItem.Click +=
            delegate(Object sender, RoutedEventArgs e)
            {
                MenuItem mi = (MenuItem)sender;
                TLevel lvl = (TLevel)mi.Tag;
                lvl.Grid.CellSet.ExpandAllNodes(TPossibleDrillActions.esNextLevel, lvl);
            };
            subItem = new MenuItem();
            item.Items.Add(subItem);
            subItem.Header = RadarUtils.GetResStr("repDrillAllChildren");
            subItem.Tag = l;
            subItem.Click +=
            delegate(Object sender, RoutedEventArgs e)
            {
                MenuItem mi = (MenuItem)sender;
                TLevel lvl = (TLevel)mi.Tag;
                lvl.Grid.CellSet.ExpandAllNodes(TPossibleDrillActions.esParentChild, lvl);
            };

            item = new MenuItem();
            APopupMenu.Items.Add(item);
            item.Header = RadarUtils.GetResStr("repDrillAllUp");
            item.Tag = l;
            item.Click +=
            delegate(Object sender, RoutedEventArgs e)
            {
                MenuItem mi = (MenuItem)sender;
                TLevel lvl = (TLevel)mi.Tag;
                lvl.Grid.CellSet.CollapseAllNodes(lvl);
            };
        }

        /// <summary>
        /// Two mutually exclusive choices set the hierarchy's TakeFiltersIntoCalculations flag.
        /// Aggregating over all members means false, visible members only means true, and the check
        /// marks follow the current value.
        /// </summary>
        private void DoFillAggregationRule(ContextMenu APopupMenu, TLevel l)
        {
            AddSeparator(APopupMenu.Items);

            MenuItem item = new MenuItem { Header = RadarUtils.GetResStr("rspAggAllMembers") };
            APopupMenu.Items.Add(item);
            item.IsChecked = !l.Hierarchy.TakeFiltersIntoCalculations;
            item.Tag = l.Hierarchy;
            item.Click +=
            delegate(Object sender, RoutedEventArgs e)
            {
                ((THierarchy)((MenuItem)sender).Tag).TakeFiltersIntoCalculations = false;
            };

            item = new MenuItem { Header = RadarUtils.GetResStr("rspAggVisibleMembers") };
            APopupMenu.Items.Add(item);
            item.IsChecked = l.Hierarchy.TakeFiltersIntoCalculations;
            item.Tag = l.Hierarchy;
            item.Click +=
            delegate(Object sender, RoutedEventArgs e)
            {
                ((THierarchy)((MenuItem)sender).Tag).TakeFiltersIntoCalculations = true;
            };
        }

        /// <summary>
        /// Three exclusive sort choices for the level, each checked when it matches the current
        /// SortType. The click only assigns SortType on the level in Tag.
        /// </summary>
        private void DoFillSortDirection(ContextMenu APopupMenu, TLevel l)
        {

            AddSeparator(APopupMenu.Items);

            MenuItem item = new MenuItem();
            item.Header = RadarUtils.GetResStr("rspSortByDefault");
            item.IsChecked = l.SortType == TMembersSortType.msTypeRelated;
            item.Tag = l;
            item.Click +=
            delegate(Object sender, RoutedEventArgs e)
            {
                ((TLevel)((MenuItem)sender).Tag).SortType = TMembersSortType.msTypeRelated;
            };
            APopupMenu.Items.Add(item);

            item = new MenuItem();
            item.Header = RadarUtils.GetResStr("rspSortAscending");
            item.IsChecked = l.SortType == TMembersSortType.msNameAsc;
            item.Tag = l;
            item.Click +=
            delegate(Object sender, RoutedEventArgs e)
            {
                ((TLevel)((MenuItem)sender).Tag).SortType = TMembersSortType.msNameAsc;
            };
            APopupMenu.Items.Add(item);

            item = new MenuItem();
            item.Header = RadarUtils.GetResStr("rspSortDescending");
            item.IsChecked = l.SortType == TMembersSortType.msNameDesc;
            item.Tag = l;
            item.Click +=
            delegate(Object sender, RoutedEventArgs e)
            {
                ((TLevel)((MenuItem)sender).Tag).SortType = TMembersSortType.msNameDesc;
            };
            APopupMenu.Items.Add(item);
        }

        /// <summary>
        /// Opens the formula editor. When the user confirms, it creates a calculated member at the
        /// last position of the level and assigns the expression, all inside a grid update.
        /// </summary>
        private void FillCreateCalcMember(ContextMenu APopupMenu, TLevel l)
        {
            var grid = l.Grid;
            MenuItem item = new MenuItem();
            item.Header = RadarUtils.GetResStr("rsCreateCalcMember");
            item.Icon = fbmpFormula.Value;
            APopupMenu.Items.Add(item);
            item.Tag = l;
            item.Click += delegate(Object sender, RoutedEventArgs e)
            {
                string expr = "";
                string capt = "";
                var lev = (TLevel)((MenuItem)sender).Tag;
                if (FormulaEditor.EditExpression((TOLAPGridGeneric)lev.Grid, ref expr, ref capt))
                {
                    grid.BeginUpdate();
                    TCalculatedMember m = lev.Hierarchy.CreateCalculatedMember(capt, "", lev, null, TCustomMemberPosition.cmpLast);
                    m.Expression = expr;
                    // A null FCubeMember after the expression is set is taken as an invalid
                    // expression: the member is deleted again and an error box is shown.
                    if (m.FCubeMember == null)
                    {
                        lev.Hierarchy.DeleteCalculatedMember(m);
                        Windows.Show("Error! Please enter the right value to calculated member!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    grid.EndUpdate();
                }
            };           
        }

        /// <summary>
        /// The item carries both the data cell and its WPF cell in Tag. The comment is written only
        /// when the dialog reports UserClosed, and then the WPF cell is told the comment changed.
        /// </summary>
        internal void FillCommentCell(ContextMenu APopupMenu, ICommentable cell, Cell wpfcell)
        {
            MenuItem item = new MenuItem { Header = RadarUtils.GetResStr("rsCommentCell"), Icon = fbmpEditComment.Value };
            item.Tag = new System.Tuple<ICommentable, Cell>(cell, wpfcell);
            APopupMenu.Items.Add(item);
            item.Click +=
                delegate(Object sender, RoutedEventArgs e)
                {
                    var data = ((MenuItem)sender).ConvertTag<Tuple<ICommentable, Cell>>();
                    CommentDialog dlg = new CommentDialog();
                    dlg.tbData.Text = data.Item1.Comment;
                    // Checking UserClosed in the Closing handler means closing the dialog any
                    // other way leaves the comment unchanged.
                    dlg.Closing += delegate(object a, System.ComponentModel.CancelEventArgs b)
                    {
                        if (dlg.UserClosed)
                        {
                            data.Item1.Comment = dlg.tbData.Text;
                            data.Item2.CommentChanged();
                        }
                    };
                    dlg.ShowDialog();
                };
        }

        /// <summary>
        /// Needs a hierarchy with at least one level, and only offers creating a calculated member
        /// on its first level.
        /// </summary>
        internal virtual void FillContextMenuForHierarchy(System.Windows.Controls.ContextMenu menu, TLayoutArea area ,THierarchy H)
        {
            if (H == null || H.Levels == null || H.Levels.Count == 0)
                return;
            FillCreateCalcMember(menu, H.Levels[0]);
        }

        /// <summary>
        /// Every area gets the calculated-measure edit and delete items. Only the tree area adds a
        /// filter dialog item, plus a reset item when the measure already has a filter.
        /// </summary>
        internal virtual void FillContextMenuForMeasure(ContextMenu menu, TLayoutArea area, TMeasure m)
        {
            FillEditCalculatedMeasure(menu, m);

            if (area == TLayoutArea.laTree)
            {
                AddSeparator(menu);
                MenuItem item = new MenuItem();
                item.Icon = fbmpFltrEdit.Value;
                item.Header = RadarUtils.GetResStr("rsFilter") + "...";
                menu.Items.Add(item);
                item.Tag = m;
                item.Click += (o, a) =>
                    {
                        var dlg = new MeasureFilterDialog(o.ConvertTag<TMeasure>());
                        dlg.Show();
                    };
                if (m.Filter != null)
                {
                    item = new MenuItem();
                    item.Icon = fbmpClear.Value;
                    item.Header = RadarUtils.GetResStr("repResetFilter");
                    item.Tag = m;
                    item.Click += (o, a) =>
                        {
                            // Resetting clears the filter by assigning null to the measure held in
                            // Tag.
                            o.ConvertTag<TMeasure>().Filter = null;
                        };
                    menu.Items.Add(item);
                }
            }
        }
    }
}
