/*
 * Builds the WPF context menus for a pivot grid's cells and hierarchies. CreateContextMenu starts
 * from the base menu and finds the grid Cell the click came from. For a data cell, FillDataPopup
 * then adds sorting, filter and property items, show-as modes, intelligence, drillthrough and
 * comment items, followed by one item per supported cube action. Caption and hierarchy menus add
 * total placement and pivoting items around the base items. Each handler keeps its target in the
 * item's Tag and reads it back with ConvertTag when clicked, and the handlers change the shared
 * Grid and its CellSet.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Threading;
using SydeMex.CyriTia.WPF.Common;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Grid
{
	/// <summary>
	/// Extends the common ContextMenuProvider with grid-specific items; the overrides below are
	/// reached through the base class.
	/// </summary>
	class GridContextMenuProvider : ContextMenuProvider
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
		internal override ContextMenu CreateContextMenu(TOLAPGridGeneric grid, FrameworkElement source)
		{
			// The base items come first, and everything below is appended after them.
			ContextMenu r = base.CreateContextMenu(grid, source);
            // Takes the first Cell in the chain that WalkToParent returns for the source element;
            // if there is none, the menu keeps only the base items and OnGetPopupMenu is not
            // called.
            var x = source.WalkToParent();
            Cell sample = (Cell)x.FirstOrDefault(item => item is Cell);
            if(sample != null && sample.OLAPCell != null)
            {
                // Only data cells get the data items and cube actions, but OnGetPopupMenu below
                // runs for any cell type that has an OLAPCell.
                if (sample.OLAPCell.CellType == TCellType.tcData)
                {
                    FillDataPopup(r, (IDataCell)sample.OLAPCell, sample);

                    IDataCell dcell = (IDataCell)sample.OLAPCell;
                    if (dcell.CubeActions != null && dcell.CubeActions.Count > 0)
                    {
                        AddSeparator(r);
                        if (dcell.CubeActions != null)
                            foreach (var act in dcell.CubeActions)
                                switch (act.ActionType)
                                {
                                    // A Url action opens its Expression through OpenActionUrl,
                                    // which ignores anything that is not an absolute http or https
                                    // address.
                                    case TCubeActionType.Url:
                                        var MIurl = new MenuItem()
                                        {
                                            Header = act.Caption,
                                        };
                                        // The handler captures this local, so each item opens the
                                        // expression of its own action.
                                        var urlAction = act;
                                        MIurl.Click += (e, m) => OpenActionUrl(urlAction.Expression);
                                        r.Items.Add(MIurl);
                                        break;
                                    // Both drillthrough kinds put the cell and the action into the
                                    // Tag for MenuAction_Click; action types not listed here add
                                    // no item, though the separator above is still added.
                                    case TCubeActionType.DrillthroughModel:
                                    case TCubeActionType.DrillthroughMDX:
                                        if(dcell.CellType == TCellType.tcData)
                                        {
                                            var MI = new MenuItem()
                                            {
                                                Header = act.Caption,
                                                Tag = Tuple.Create(dcell, act),
                                            };
                                            MI.Click += MenuAction_Click;
                                            r.Items.Add(MI);
                                        }
                                        break;
                                }
                    }
                }
                // Runs after every item has been added, so the hook sees and can change the
                // finished menu.
                OnGetPopupMenu(r, sample.OLAPCell);
            }

            return r;
		}

        /// <summary>
        /// Returns without doing anything when the expression is null or empty, is not an absolute
        /// URI after trimming, or uses a scheme other than http or https; a mailto or file URI, for
        /// example, is dropped.
        /// </summary>
        private static void OpenActionUrl(string expression)
        {
            Uri uri;
            if (string.IsNullOrEmpty(expression) || !Uri.TryCreate(expression.Trim(), UriKind.Absolute, out uri))
                return;
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                return;
            Process.Start(uri.AbsoluteUri);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MenuAction_Click(object sender, RoutedEventArgs e)
        {
            var mi = (MenuItem)sender;
            var tag = sender.ConvertTag<Tuple<IDataCell, TCubeAction>>();
            switch (tag.Item2.ActionType)
            {
                case TCubeActionType.DrillthroughModel:
                case TCubeActionType.DrillthroughMDX:
                    DataSet ds = new DataSet();
                    DataTable dt = new DataTable();
                    ds.Tables.Add(dt);
                    try
                    {
                        // Any exception from the fill or from showing the result ends here as a
                        // message box with the exception's message, so a failing action never
                        // escapes the click.
                        tag.Item1.Drillthrough(dt, tag.Item2.Expression);
                        if (!Grid.OnDrillthrough(ds))
                            Drillthrough.Show(ds);
                    }
                    catch (System.Exception ex)
                    {
                        Windows.Show(ex.Message, "Action error", MessageBoxButton.OK, MessageBoxImage.None);
                    }
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillDataPopup(ContextMenu ctx, IDataCell ACell, Cell wpfcell)
		{
            var MI = new MenuItem();
			ctx.Items.Add(MI);
			MI.Header = RadarUtils.GetResStr("rspSortAscending");
			// Checked only when this cell's StartColumn is the sorted column and the direction
			// matches; a sort on another column leaves both sort items unchecked.
			if ((Grid.CellSet.ValueSortedColumn == ACell.StartColumn) && (Grid.CellSet.ValueSortingDirection == TValueSortingDirection.vsdAscending))
				MI.IsChecked = true;
			// Keeps the column in the Tag so the handler reads it from the clicked item rather
			// than from ACell.
			MI.Tag = ACell.StartColumn;
			MI.Click += (sender, e) =>
			{
                // Column and direction are both set between BeginUpdate and EndUpdate, so the grid
                // sees them as one change.
                Grid.BeginUpdate();
				Grid.CellSet.ValueSortedColumn = sender.ConvertTag<int>();
				Grid.CellSet.ValueSortingDirection = TValueSortingDirection.vsdAscending;
				Grid.EndUpdate();
			}
				;
			MI = new MenuItem();
			ctx.Items.Add(MI);
			MI.Header = RadarUtils.GetResStr("rspSortDescending");
			if ((Grid.CellSet.ValueSortedColumn == ACell.StartColumn) && (Grid.CellSet.ValueSortingDirection == TValueSortingDirection.vsdDescending))
				MI.IsChecked = true;
			MI.Tag = ACell.StartColumn;
			MI.Click += (sender, e) =>
			{
                Grid.BeginUpdate();
                Grid.CellSet.ValueSortedColumn = sender.ConvertTag<int>();
				Grid.CellSet.ValueSortingDirection = TValueSortingDirection.vsdDescending;
				Grid.EndUpdate();
			}
				;
			MI = new MenuItem();
			ctx.Items.Add(MI);
			MI.Header = RadarUtils.GetResStr("rspSortAbsence");
			// Checked whenever any other column, or none, is sorted; with column 3 sorted and this
			// cell at StartColumn 5 it shows as checked.
			MI.IsChecked = Grid.CellSet.ValueSortedColumn != ACell.StartColumn;
			MI.Click += (e, m) =>
			{
				// Writes -1 directly without a BeginUpdate/EndUpdate pair and leaves
				// ValueSortingDirection as it was.
				Grid.CellSet.ValueSortedColumn = -1;
			}
				;
			// Filter and show-as items need the measure at the cell's address; without one, only
			// the sort, intelligence, drillthrough and comment items are added.
			var measure = ACell.Address.Measure;
			if (measure != null)
			{
				if (ACell.RowMember != null)
				{
					var hmc = ACell.RowMember;
                    // The filter menu is built from the hierarchy member cell behind the row
                    // member, not from the row member itself.
                    hmc = hmc.HierarchyMemberCell;
					if (hmc != null && hmc.Member != null)
					{
						string LevelName = null;
						// The MDX level name is looked up only when there is a cube member with a
						// non-negative level index; otherwise null is passed on.
						if ((hmc.Member.CubeMember != null) && (hmc.Member.CubeMember.FMDXLevelIndex >= 0))
							LevelName = hmc.Member.CubeMember.ParentLevel.Hierarchy.FMDXLevelNames[hmc.Member.CubeMember.FMDXLevelIndex];

						FillFilterMenu(hmc.Member.Level, LevelName, measure, ctx);
					}
				}

				AddSeparator(ctx);

				var tsmiShowAs = new MenuItem();
				ctx.Items.Add(tsmiShowAs);
				tsmiShowAs.Header = RadarUtils.GetResStr("repShowAs");
				tsmiShowAs.Icon = fbmpShowModes.Value;

				// Adds one submenu item per show mode, checked when that mode is Visible; PMShowAs
				// finds the mode through the Tag.
				for (int i = 0; i < measure.ShowModes.Count; i++)
				{
					MenuItem mi = new MenuItem();
					tsmiShowAs.Items.Add(mi);
					mi.Header = measure.ShowModes[i].Caption;
					mi.Tag = measure.ShowModes[i];
					mi.IsChecked = measure.ShowModes[i].Visible;
					mi.Click += PMShowAs;
				}
			}

			FillIntelligenceMenu(ctx, ACell.Address);

           // The plain drillthrough item is added only when the cube does not implement
           // IMSASConnectionInfoProvider.
           if ((Grid.Cube as IMSASConnectionInfoProvider) == null)
           {
                var tsm_dt = new System.Windows.Controls.Separator();
			    ctx.Items.Add(tsm_dt);

			    var tsm_dth = new MenuItem()
                {
                    Header = RadarUtils.GetResStr("rsDrillthrough"),
                };
			    ctx.Items.Add(tsm_dth);
			    tsm_dth.Click += (e, m) =>
			    {
                    // The table is disposed in the finally block after Drillthrough.Show returns.
                    // No catch surrounds this, so an exception here leaves the handler, unlike
                    // MenuAction_Click.
                    var dt = new DataTable("Drillthrough");
                    try
                    {
                        ACell.Drillthrough(dt, 0, TDrillThroughMethod.DBDimensions);
                        Drillthrough.Show(new DataSet()
                        {
                            Tables = { dt },
                        });
                    }
                    finally
                    {
                        dt.Dispose();
                    }
			    };
            }
            // ACell is passed as ICommentable, so a cell that does not implement it arrives as
            // null.
            FillCommentCell(ctx, ACell as ICommentable, wpfcell);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void FillCaptionPopup(THierarchy H, ContextMenu APopupMenu, ICell ACell)
		{
			ILevelCell cell = ACell as ILevelCell;

			#region totals
			if (H.AllowChangeTotalAppearance)
			{
				AddSeparator(APopupMenu);
				var mi = new MenuItem { Header = RadarUtils.GetResStr("rspSbtShowFirst") };
				APopupMenu.Items.Add(mi);
				// The check mark comes from the level's TotalAppearance, while the click sets
				// TotalAppearance on the hierarchy stored in the Tag.
				if (cell.Level.TotalAppearance == TTotalAppearance.taBefore)
					mi.IsChecked = true;
				mi.Tag = cell.Level.FHierarchy;
				mi.Click += (sender, e) =>
				{
					sender.ConvertTag<THierarchy>().TotalAppearance = TTotalAppearance.taBefore;
				};

				mi = new MenuItem { Header = RadarUtils.GetResStr("rspSbtShowLast") };
				APopupMenu.Items.Add(mi);
				mi.Tag = cell.Level.FHierarchy;
				if (cell.Level.TotalAppearance == TTotalAppearance.taAfter)
					mi.IsChecked = true;
				mi.Click += (sender, e) =>
				{
					sender.ConvertTag<THierarchy>().TotalAppearance = TTotalAppearance.taAfter;
				};

				mi = new MenuItem { Header = RadarUtils.GetResStr("rspSbtDontShow") };
				APopupMenu.Items.Add(mi);
				mi.Tag = cell.Level.FHierarchy;
				if (cell.Level.TotalAppearance == TTotalAppearance.taNone)
					mi.IsChecked = true;
				mi.Click += (sender, e) =>
				{
					sender.ConvertTag<THierarchy>().TotalAppearance = TTotalAppearance.taNone;
				};

				AddSeparator(APopupMenu);
			}
			#endregion

			base.FillCaptionPopup(H, APopupMenu, ACell);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void FillFilterMenu(TLevel level, string MDXLevelName, TMeasure measure, ContextMenu popupMenu,
            ref MenuItem tsmReset, ref MenuItem tsmFilter1, ref MenuItem tsmFilter2, ref MenuItem tsmFilter3)
		{
			if (level.CubeLevel != null)
				FillPropertiesMenu(level, popupMenu);
			base.FillFilterMenu(level, MDXLevelName, measure, popupMenu, ref tsmReset, ref tsmFilter1, ref tsmFilter2, ref tsmFilter3);
		}

		#region attribute menu items handlers
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyChangeAttribures(TInfoAttributes ii, string name, AttributeDispalyMode desiredMode)
		{
			if (name == null)
			{
				foreach (TInfoAttribute _a in ii)
					_a.DisplayMode = desiredMode;
			}
			else
			{
				TInfoAttribute _ia = ii.Find(name);
				_ia.DisplayMode = desiredMode;
			}
			// Runs after each change, including bulk ones, so one click causes one rebuild.
			Grid.CellSet.Rebuild();
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillPropertiesMenu(TLevel level, ContextMenu mnu)
		{
			var ii = level.CubeLevel.InfoAttributes;
			if (ii.Count > 0)
			{
                AddSeparator(mnu);
				var MI = new MenuItem { Header = RadarUtils.GetResStr("rsShowPropertiesReport") };

				if (ii.Count > 1)
				{
					var MI1 = new MenuItem { Header = RadarUtils.GetResStr("rsShowAllProperties") };
					MI.Items.Add(MI1);
					MI1.Tag = ii;
					MI1.Click += (e, m) => ApplyChangeAttribures(e.ConvertTag<TInfoAttributes>(), null, AttributeDispalyMode.ShowBoth);
					MI1 = new MenuItem { Header = RadarUtils.GetResStr("rsHideAllProperties") };
					MI.Items.Add(MI1);
					MI1.Tag = ii;
					MI1.Click += (e, m) => ApplyChangeAttribures(e.ConvertTag<TInfoAttributes>(), null, AttributeDispalyMode.Disabled);
					AddSeparator(MI);
				}
				foreach (TInfoAttribute ia in ii)
					{
					// The header is the DisplayName, and the click handler passes that header to
					// ApplyChangeAttribures as the name to find.
					var MI1 = new MenuItem { Header = ia.DisplayName };
					MI1.IsChecked = ia.DisplayMode == AttributeDispalyMode.ShowBoth;
					MI.Items.Add(MI1);
					MI1.Tag = ii;
					MI1.Click += (e, m) =>
					{
						MenuItem tt = (MenuItem)e;
						ApplyChangeAttribures(e.ConvertTag<TInfoAttributes>(), tt.Header.ToString(),
							MI1.IsChecked ? AttributeDispalyMode.Disabled : AttributeDispalyMode.ShowBoth);
					};
				}
                mnu.Items.Add(MI);
				MI = new MenuItem { Header = RadarUtils.GetResStr("rsShowPropertiesTooltip") };
				if (ii.Count > 1)
				{
					var MI1 = new MenuItem { Header = RadarUtils.GetResStr("rsShowAllProperties") };
					MI.Items.Add(MI1);
					MI1.Tag = ii;
					MI1.Click += (e, m) => ApplyChangeAttribures(e.ConvertTag<TInfoAttributes>(), null, AttributeDispalyMode.ShowTooltip);
					MI1 = new MenuItem { Header = RadarUtils.GetResStr("rsHideAllProperties") };
					MI.Items.Add(MI1);
					MI1.Tag = ii;
					MI1.Click += (e, m) => ApplyChangeAttribures(e.ConvertTag<TInfoAttributes>(), null, AttributeDispalyMode.Disabled);
					AddSeparator(MI);
				}
				foreach (TInfoAttribute ia in ii)
				{
					var MI1 = new MenuItem { Header = ia.DisplayName };
					// An attribute has one DisplayMode, so choosing the tooltip for an attribute
					// shown in the report (ShowBoth) replaces that mode with ShowTooltip.
					MI1.IsChecked = ia.DisplayMode == AttributeDispalyMode.ShowTooltip;
					MI.Items.Add(MI1);
					MI1.Tag = ii;
					MI1.Click += (e, m) =>
					{
						MenuItem tt = (MenuItem)e;
						ApplyChangeAttribures(e.ConvertTag<TInfoAttributes>(), tt.Header.ToString(),
							MI1.IsChecked ? AttributeDispalyMode.Disabled : AttributeDispalyMode.ShowTooltip);
					};
				}
                mnu.Items.Add(MI);
				AddSeparator(mnu);
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void FillContextMenuForHierarchy(ContextMenu menu, TLayoutArea area, THierarchy H)
		{
			base.FillContextMenuForHierarchy(menu, area, H);

			MenuItem _menu;

			switch (area)
			{
				case TLayoutArea.laColumns:
				case TLayoutArea.laRows:
				case TLayoutArea.laMeasures:
				case TLayoutArea.laPages:
					// The hierarchy editor is offered outside the measures area and only when the
					// hierarchy allows filtering.
					if (area != TLayoutArea.laMeasures && H.AllowFilter)
					{
						_menu = new MenuItem();
                        _menu.Icon = fbmpFltrEdit.Value;
						_menu.Header = RadarUtils.GetResStr("repHierarhyEditor");
						_menu.Tag = H;
						_menu.Click += (e, m) =>
						{
							HierarchyEditor.ShowEditor(e.ConvertTag<THierarchy>());
						};
						menu.Items.Add(_menu);
						AddSeparator(menu);
					}

					// Each move item is skipped for the area the hierarchy is already in, and its
					// Tag carries both the hierarchy and its source area for PivotingP.
					if (area != TLayoutArea.laColumns)
					{
						_menu = new MenuItem { Header = RadarUtils.GetResStr("repMoveToCol") };
                        _menu.Icon = fbmpPivotColumn.Value;
                        _menu.Tag = Tuple.Create(H, area);
						_menu.Click += (e, m) =>
						{
                            var tag = e.ConvertTag<Tuple<THierarchy, TLayoutArea>>();
							Grid.PivotingP(tag.Item1, TLayoutArea.laColumns, TGridAxes.MakeRest, tag.Item2);
						};
						menu.Items.Add(_menu);
					}

					if (area != TLayoutArea.laRows)
					{
						_menu = new MenuItem { Header = RadarUtils.GetResStr("repMoveToRow") };
                        _menu.Icon = fbmpPivotRow.Value;
                        _menu.Tag = Tuple.Create(H, area);
						_menu.Click += (e, m) =>
						{
							var tag = e.ConvertTag<Tuple<THierarchy, TLayoutArea>>();
							Grid.PivotingP(tag.Item1, TLayoutArea.laRows, TGridAxes.MakeRest, tag.Item2);
						};
						menu.Items.Add(_menu);
					}

					if (area != TLayoutArea.laPages)
					{
						_menu = new MenuItem { Header = RadarUtils.GetResStr("repMoveToPage") };
                        _menu.Icon = fbmpPivotPage.Value;
                        _menu.Tag = Tuple.Create(H, area);
						_menu.Click += (e, m) =>
						{
							var tag = e.ConvertTag<Tuple<THierarchy, TLayoutArea>>();
							// Pivots only when the hierarchy is not yet on the page axis, but
							// always opens the editor afterwards.
							if (!Grid.AxesLayout.PageAxis.Contains(tag.Item1))
								Grid.PivotingP(tag.Item1, TLayoutArea.laPages, TGridAxes.MakeRest, tag.Item2);
							HierarchyEditor.ShowEditor(tag.Item1);
                        };
						menu.Items.Add(_menu);
					}

					// The removal item appears only when the state flags include
					// tpsCalculatedMeasure.
					if ((H.State & THierarchyState.tpsCalculatedMeasure) == THierarchyState.tpsCalculatedMeasure)
					{
						AddSeparator(menu);
						_menu = new MenuItem { Header = RadarUtils.GetResStr("repRemoveToTree") };
                        _menu.Icon = fbmpPivotTree.Value;
                        _menu.Tag = Tuple.Create(H, area);
						_menu.Click += (e, m) =>
						{
							var tag = e.ConvertTag<Tuple<THierarchy, TLayoutArea>>();
							Grid.PivotingOutP(tag.Item1, tag.Item2);
						};
						menu.Items.Add(_menu);
					}
					break;
			}
				
		}
		#endregion

		/// <summary>
		/// Each provider instance loads these icons the first time a menu uses them.
		/// </summary>
		internal readonly Lazy<Image> fbmpPivotColumn = new Lazy<Image>(() => RadarUtils.GetImage("PivotColumn", ".Grid"));
		internal readonly Lazy<Image> fbmpPivotRow = new Lazy<Image>(() => RadarUtils.GetImage("PivotRow", ".Grid"));
		internal readonly Lazy<Image> fbmpPivotPage = new Lazy<Image>(() => RadarUtils.GetImage("PivotPage", ".Grid"));
        internal readonly Lazy<Image> fbmpPivotTree = new Lazy<Image>(() => RadarUtils.GetImage("PivotTree", ".Grid"));
        TCyriTia.ProgressHelper progressHelper;
    }
}
