/*
 * Builds the grid's cell layout from the grid's axes, its visible measures and the drill, paging
 * and sorting states held in the dictionaries below. Layout clears every derived structure and
 * turns each axis into a list of stages. From those stages it derives the fixed header levels,
 * builds the member trees recursively through BuildNodes and AddMembers, gives each node its start
 * and span with Place, and fills the header cell array. Data cells are created lazily by Cells and
 * cached by position, and the visibility of empty rows and columns is worked out once on demand
 * and cached until the next Layout. The drill methods change only the stored states, so the trees
 * show those changes the next time Layout runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// The slice of the cube a grid shows, laid out as cells. Rows and columns each take their
    /// axis's hierarchies crossed in order (each member followed by the members of the next
    /// hierarchy, unless collapsed), members drilled down show their next-level children and a
    /// total, measures and their shown modes make the innermost headers of the measure axis. The
    /// fixed columns are the row levels, the fixed rows the column levels; data cells hold the
    /// engine's values at the crossing of a row and a column header.
    /// </summary>
    public class TCellSet : ICellSet, IStreamedObject
    {
        /// <summary>
        /// The owning grid, set once by the constructor; it supplies the cube, axes layout,
        /// measures and engine that every layout and value lookup reads.
        /// </summary>
        internal TCustomOLAPGrid FGrid;
        /// <summary>
        /// One entry per fixed column, in order. A level may appear several times with different
        /// FDepth values when groups or parent-child members are opened, and the count of entries
        /// becomes FFixedColumns.
        /// </summary>
        internal List<TCellsetLevel> FRowLevels = new List<TCellsetLevel>();
        /// <summary>
        /// One entry per fixed row; the same rules as FRowLevels apply, and the count becomes
        /// FFixedRows.
        /// </summary>
        internal List<TCellsetLevel> FColumnLevels = new List<TCellsetLevel>();
        /// <summary>
        /// Root nodes of the row header tree. Layout replaces this with a new collection rather
        /// than clearing it.
        /// </summary>
        internal TCellSetMembers FRowMembers = new TCellSetMembers();
        internal TCellSetMembers FColumnMembers = new TCellSetMembers();
        internal int FFixedRows;
        internal int FFixedColumns;
        /// <summary>
        /// Page numbers keyed by level unique name, "|" and the parent member's unique name
        /// (nothing after "|" at the top of a level); CurrentPage reads it and clamps the value.
        /// </summary>
        internal Dictionary<string, int> FScrolledNodes = new Dictionary<string, int>();
        /// <summary>
        /// The first visible measure, or null when no measure is visible. It is used for data cells
        /// whose headers name no measure, and for the show mode of root nodes.
        /// </summary>
        internal TMeasure FDefaultMeasure;
        /// <summary>Drill states of members by axis and path ("R|" or "C|" and the members' unique names).</summary>
        internal Dictionary<string, TPossibleDrillActions> FOpenNodes = new Dictionary<string, TPossibleDrillActions>();
        /// <summary>Drill states given to all members of a level by axis ("R|" or "C|" and the level's unique name).</summary>
        internal Dictionary<string, TPossibleDrillActions> FLevelActions = new Dictionary<string, TPossibleDrillActions>();
        /// <summary>
        /// Key/value text pairs carried with the cell set; this class only writes them to and reads
        /// them from the stream.
        /// </summary>
        internal Dictionary<string, string> FComments = new Dictionary<string, string>();
        /// <summary>
        /// Nodes built from a stage that still has further stages after it on its axis, whether or
        /// not they were actually continued.
        /// </summary>
        internal HashSet<TCellsetMember> FHasNextStage = new HashSet<TCellsetMember>();
        /// <summary>
        /// Leaf header nodes in axis order; leaf i is data row FFixedRows + i, and each data cell
        /// looks up its row header here.
        /// </summary>
        internal List<TCellsetMember> FRowLeaves = new List<TCellsetMember>();
        /// <summary>
        /// Leaf column nodes; leaf i is data column FFixedColumns + i. AddMembers reads this when
        /// sorting rows by value, so columns are laid out first.
        /// </summary>
        internal List<TCellsetMember> FColumnLeaves = new List<TCellsetMember>();
        /// <summary>
        /// Indexed [column, row] and sized to the whole grid. Only header positions are filled;
        /// data positions stay null and are served by Cells from fDataCells.
        /// </summary>
        private ICell[,] fFixedCells = new ICell[0, 0];
        /// <summary>
        /// Data cells keyed by Row * ColumnCount + Column, created on first request and cleared on
        /// every Layout.
        /// </summary>
        private Dictionary<long, TDataCell> fDataCells = new Dictionary<long, TDataCell>();
        /// <summary>
        /// Null means visibility has not been computed since the last Layout; EnsureVisibility
        /// fills this and fColVisible together.
        /// </summary>
        private bool[] fRowVisible;
        private bool[] fColVisible;
        /// <summary>
        /// Prefix counts of visible rows, one element longer than the row count; element k is the
        /// number of visible rows before row k.
        /// </summary>
        private int[] fPagedRows;
        private int[] fPagedCols;
        /// <summary>
        /// Cached measures level and synthetic modes level; Layout does not reset them, so the same
        /// level objects are reused across rebuilds.
        /// </summary>
        private TLevel fMeasuresLevel;
        private TLevel fModesLevel;
        /// <summary>
        /// A grid column index; AddMembers sorts only when this falls inside the data columns, so
        /// -1 or a fixed column means no sorting.
        /// </summary>
        private int fValueSortedColumn = -1;
        private TValueSortingDirection fValueSortingDirection = TValueSortingDirection.sdDescending;

        public TCellSet(TCustomOLAPGrid AGrid)
        {
            FGrid = AGrid;
        }

        public TCustomOLAPGrid Grid { get { return FGrid; } }
        public virtual int FixedRows { get { return FFixedRows; } }
        public virtual int FixedColumns { get { return FFixedColumns; } }
        /// <summary>
        /// Fixed rows plus one per row leaf; after Layout returns early (no cube, inactive grid or
        /// no measures) both this and ColumnCount are zero.
        /// </summary>
        public virtual int RowCount { get { return FFixedRows + FRowLeaves.Count; } }
        public virtual int ColumnCount { get { return FFixedColumns + FColumnLeaves.Count; } }

        /// <summary>
        /// The last prefix element, i.e. the number of visible rows, fixed ones included.
        /// </summary>
        public virtual int PagedRowCount { get { EnsureVisibility(); return fPagedRows[fPagedRows.Length - 1]; } }
        public virtual int PagedColumnCount { get { EnsureVisibility(); return fPagedCols[fPagedCols.Length - 1]; } }

        /// <summary>The data column whose values order the row members (-1: none).</summary>
        public int ValueSortedColumn
        {
            get { return fValueSortedColumn; }
            // The new column is stored only here; rows are reordered by it in AddMembers the next
            // time Layout runs, and EndChange is the grid's signal that the order changed.
            set { fValueSortedColumn = value; FGrid.EndChange(TGridEventType.geValueSortingChanged); }
        }

        public TValueSortingDirection ValueSortingDirection
        {
            get { return fValueSortingDirection; }
            set { fValueSortingDirection = value; FGrid.EndChange(TGridEventType.geValueSortingChanged); }
        }

        /// <summary>
        /// Column comes first, matching Cells and the [column, row] order of fFixedCells.
        /// </summary>
        public ICell this[int Column, int Row] { get { return Cells(Column, Row); } }

        #region layout
        /// <summary>
        /// One step of an axis: a hierarchy, the measures or the show modes. StagesOf sets exactly
        /// one of the three.
        /// </summary>
        private class Stage
        {
            internal THierarchy Hierarchy;
            internal bool Measures;
            internal bool Modes;
        }

        /// <summary>
        /// Hierarchies without levels are dropped. The measures stage, then the modes stage, go
        /// before or after all hierarchies depending on fMeasurePosition; for example, a column
        /// axis of Year and Region with two measures and mpFirst gives Measures, Year, Region.
        /// </summary>
        private List<Stage> StagesOf(List<THierarchy> axis, bool measuresHere, bool modesHere)
        {
            List<Stage> r = axis.Where(h => h.Levels != null && h.Levels.Count > 0).Select(h => new Stage { Hierarchy = h }).ToList();
            List<Stage> m = new List<Stage>();
            if (measuresHere) m.Add(new Stage { Measures = true });
            if (modesHere) m.Add(new Stage { Modes = true });
            if (FGrid.FLayout.fMeasurePosition == TMeasurePosition.mpFirst) r.InsertRange(0, m); else r.AddRange(m);
            return r;
        }

        private List<TMeasure> VisibleMeasures()
        {
            // Keeps the order of FGrid.Measures, which fixes the order of the measure headers and
            // makes the first visible measure the default.
            return FGrid.Measures.Where(m => m.Visible).ToList();
        }

        /// <summary>Lays the cells out afresh and tells the grid's views (geRebuildNodes), which redraw from it.</summary>
        public void Rebuild()
        {
            // Layout must finish before CellsRebuilt, because the views redraw from the cells it
            // lays out.
            Layout();
            FGrid.CellsRebuilt();
        }

        /// <summary>Lays the cells out afresh from the grid's axes, measures and drill states.</summary>
        internal virtual void Layout()
        {
            // Every derived structure is reset before the early return below, so an inactive grid
            // or one without a cube leaves an empty cell set with zero counts.
            FRowLevels.Clear();
            FColumnLevels.Clear();
            FRowMembers = new TCellSetMembers();
            FColumnMembers = new TCellSetMembers();
            FRowLeaves.Clear();
            FColumnLeaves.Clear();
            FHasNextStage.Clear();
            fDataCells.Clear();
            fRowVisible = fColVisible = null;
            FFixedRows = FFixedColumns = 0;
            fFixedCells = new ICell[0, 0];
            if (FGrid.Cube == null || !FGrid.Active || FGrid.Measures == null) return;

            List<TMeasure> ms = VisibleMeasures();
            FDefaultMeasure = ms.Count > 0 ? ms[0] : null;
            TAxesLayout l = FGrid.FLayout;
            // A measure header is shown for two or more visible measures, or for a single one
            // unless fHideMeasureIfPossible is set; with no visible measure there is no measures
            // stage.
            bool showMeasures = ms.Count > 1 || (ms.Count == 1 && !l.fHideMeasureIfPossible);
            // A modes stage appears when any visible measure shows more than one visible mode.
            bool showModes = ms.Any(m => m.ShowModes.CountVisible > 1);
            bool measuresOnRows = l.fMeasureLayout == TLayoutArea.laRow;
            // The measures and modes stages go to one axis only, the one chosen by fMeasureLayout.
            List<Stage> cols = StagesOf(l.fColumnAxis, showMeasures && !measuresOnRows, showModes && !measuresOnRows);
            List<Stage> rows = StagesOf(l.fRowAxis, showMeasures && measuresOnRows, showModes && measuresOnRows);

            // Levels must be known before the trees are built, because LevelFor, the next-level
            // check in AddMembers, and Place all look up these lists and the fixed counts.
            FColumnLevels.AddRange(LevelsOf(cols, false));
            FRowLevels.AddRange(LevelsOf(rows, true));
            FFixedRows = FColumnLevels.Count;
            FFixedColumns = FRowLevels.Count;

            // Columns are built and placed before rows because sorting rows by value in AddMembers
            // reads FColumnLeaves and ColumnCount.
            BuildNodes(cols, 0, null, null, FColumnMembers, false, null, -1);
            Place(FColumnMembers, FColumnLeaves, false);
            BuildNodes(rows, 0, null, null, FRowMembers, true, null, -1);
            Place(FRowMembers, FRowLeaves, true);
            // Needs both axes placed, since member cells are put at the starts and spans that
            // Place assigned.
            MakeFixedCells();
        }

        private string AxisKey(bool IsRow)
        {
            // Always two characters long; LastMember relies on this when it strips the prefix.
            return IsRow ? "R|" : "C|";
        }

        private TLevel MeasuresLevel()
        {
            return fMeasuresLevel ?? (fMeasuresLevel = FGrid.Measures.Level);
        }

        private TLevel ModesLevel()
        {
            // Built once: a synthetic hierarchy in the measures' dimension holding one level.
            // Every mode member made in BuildNodes belongs to this level.
            if (fModesLevel == null)
            {
                THierarchy h = new THierarchy(MeasuresLevel().FHierarchy.FDimension);
                h.FUniqueName = "[Measures].[Modes]";
                fModesLevel = new TLevel(h, null, 1);
                h.FLevels = new List<TLevel> { fModesLevel };
            }
            return fModesLevel;
        }

        /// <summary>The levels of the stages: each hierarchy's levels down to the deepest drilled one (with a second column where groups are opened), then measures and modes.</summary>
        private List<TCellsetLevel> LevelsOf(List<Stage> stages, bool IsRow)
        {
            List<TCellsetLevel> r = new List<TCellsetLevel>();
            foreach (Stage s in stages)
            {
                // Measure and mode stages each take exactly one header level.
                if (s.Measures) { r.Add(new TCellsetLevel(MeasuresLevel())); continue; }
                if (s.Modes) { r.Add(new TCellsetLevel(ModesLevel())); continue; }
                List<TLevel> lv = s.Hierarchy.Levels;
                for (int i = 0; i < lv.Count; i++)
                {
                    r.Add(new TCellsetLevel(lv[i]));
                    // An opened group needs a second header at depth 1 for its grouped members.
                    if (lv[i].FMembers.OfType<TGroupMember>().Any(g => StateOf(IsRow, lv[i], g, null) == TPossibleDrillActions.esNextLevel))
                        r.Add(new TCellsetLevel(lv[i]) { FDepth = 1 });
                    // Parent-child: a column (row) more for each depth opened below the level's members.
                    int pc = lv[i].FMembers.Where(m => m.FChildren.Count > 0 && !(m is TGroupMember) && StateOf(IsRow, lv[i], m, null) == TPossibleDrillActions.esParentChild)
                        .Select(m => m.FDepth + 1).DefaultIfEmpty(0).Max();
                    // Depths already present for this level (1, or 2 with a group entry) are
                    // skipped. For example, a level whose opened parent-child member has FDepth 1
                    // gives pc = 2 and adds depths 1 and 2, for three entries in all.
                    for (int d = r.Count(x => x.FLevel == lv[i]); d <= pc; d++) r.Add(new TCellsetLevel(lv[i]) { FDepth = d });
                    // Deeper levels get a header only while the level above is drilled on this
                    // axis; the walk stops at the first level that is not drilled, or at the last
                    // level.
                    if (i + 1 >= lv.Count || !LevelDrilled(IsRow, lv[i])) break;
                }
            }
            return r;
        }

        /// <summary>True when some member of the level may be drilled down on the axis.</summary>
        private bool LevelDrilled(bool IsRow, TLevel l)
        {
            TPossibleDrillActions a;
            // A level-wide next-level action answers at once; otherwise any opened path on this
            // axis whose last member belongs to the level counts.
            if (FLevelActions.TryGetValue(AxisKey(IsRow) + l.UniqueName, out a) && a == TPossibleDrillActions.esNextLevel) return true;
            string prefix = AxisKey(IsRow);
            foreach (KeyValuePair<string, TPossibleDrillActions> p in FOpenNodes)
                if (p.Value == TPossibleDrillActions.esNextLevel && p.Key.StartsWith(prefix))
                {
                    TMember m = l.FindMember(LastMember(p.Key));
                    // Group members are skipped, because their opening adds a depth-1 entry in
                    // LevelsOf rather than the next level.
                    if (m != null && !(m is TGroupMember)) return true;
                }
            return false;
        }

        private static string LastMember(string key)
        {
            // Drops the two-character axis prefix, then keeps the text after the last separator.
            // With a single member in the path LastIndexOf gives -1, so the whole remainder is
            // returned.
            key = key.Substring(2);
            return key.Substring(key.LastIndexOf('\u0001') + 1);
        }

        private static string PathKey(string axis, MetaMember meta, TMember m)
        {
            // The path key lists the parent members of the meta chain outermost first, then m. For
            // example, "R|" with ancestors A and inner B and member C gives "R|A", separator, "B",
            // separator, "C".
            List<string> s = new List<string>();
            for (MetaMember x = meta; x != null; x = x.FMetaParent)
                if (x.FParent != null) s.Insert(0, x.FParent.UniqueName);
            s.Add(m.UniqueName);
            return axis + string.Join("\u0001", s);
        }

        /// <summary>The drill state of a member on the axis: set for its path, else for its level, else open to the next hierarchy.</summary>
        internal TPossibleDrillActions StateOf(bool IsRow, TLevel l, TMember m, MetaMember meta)
        {
            TPossibleDrillActions a;
            if (meta != null || m != null)
            {
                // An exact path match wins over any level-wide action.
                string key = PathKey(AxisKey(IsRow), meta, m);
                if (FOpenNodes.TryGetValue(key, out a)) return a;
                // Without a path, as LevelsOf asks, any stored path on this axis that ends with
                // this member matches, so a member opened under one parent counts wherever it
                // appears.
                if (meta == null)
                    foreach (KeyValuePair<string, TPossibleDrillActions> p in FOpenNodes)
                        if (p.Key.StartsWith(AxisKey(IsRow)) && p.Key.EndsWith("\u0001" + m.UniqueName) || p.Key == key) return p.Value;
            }
            if (FLevelActions.TryGetValue(AxisKey(IsRow) + l.UniqueName, out a)) return a;
            // The default lets every member continue into the next stage of its axis.
            return TPossibleDrillActions.esNextHierarchy;
        }

        private TCellsetLevel LevelFor(bool IsRow, TLevel l, int depth)
        {
            List<TCellsetLevel> ls = IsRow ? FRowLevels : FColumnLevels;
            TCellsetLevel r = ls.FirstOrDefault(x => x.FLevel == l && x.FDepth == depth);
            // Falls back to the first entry for the level when the requested depth has no header
            // of its own. The result is null when the level is not on this axis.
            return r ?? ls.FirstOrDefault(x => x.FLevel == l);
        }

        /// <summary>The members shown under a parent (top members when null), in display order: custom members by their position, hidden and grouped members left out.</summary>
        private List<TMember> Siblings(TLevel l, TMember parent)
        {
            List<TMember> src = l.GetChildren(parent).ToList();
            // Sorting by the hierarchy's comparison comes before filtering; the first and last
            // custom members then keep their sorted relative order.
            Comparison<TMember> c = l.FHierarchy.CompareFor(l);
            if (c != null) src.Sort(c);
            List<TMember> visible = src.Where(m => m.FVisible && m.FGroup == null && FGrid.AllowDisplayMember(m)).ToList();
            if (l.FFilter != null && l.FFilter.FilterType == TOLAPFilterType.ftOnValue) visible = ValueFiltered(l.FFilter, visible);
            List<TMember> first = visible.Where(m => m is TCustomMember && ((TCustomMember)m).fPosition == TCustomMemberPosition.cmpFirst).ToList();
            List<TMember> last = visible.Where(m => m is TCustomMember && ((TCustomMember)m).fPosition == TCustomMemberPosition.cmpLast).ToList();
            return first.Concat(visible.Except(first).Except(last)).Concat(last).ToList();
        }

        /// <summary>The members whose value of the filter's measure meets its condition (for fcFirstTen: the FirstValue greatest).</summary>
        private List<TMember> ValueFiltered(TFilter f, List<TMember> members)
        {
            TMeasure ms = f.AppliesTo;
            if (ms == null) return members;
            // Each member's value is read at an address holding only that member and the filter's
            // measure; members with no numeric value are dropped by both branches below.
            Dictionary<TMember, double?> v = new Dictionary<TMember, double?>();
            foreach (TMember m in members)
            {
                ICubeAddress a = new ICubeAddress(FGrid);
                a.AddMember(m);
                a.Measure = ms;
                object o;
                FGrid.Engine.GetCellValue(a, out o);
                v[m] = TCubeEngine.ToDouble(o);
            }
            if (f.FilterCondition == TOLAPFilterCondition.fcFirstTen)
            {
                int n;
                // A FirstValue that does not parse as an integer means 10. For example, with n = 3
                // and values 5, 9, none, 7, 1, the members valued 5, 9 and 7 are returned in that
                // original order.
                if (!int.TryParse(f.FirstValue, out n)) n = 10;
                HashSet<TMember> top = new HashSet<TMember>(members.Where(m => v[m] != null).OrderByDescending(m => v[m]).Take(n));
                return members.Where(top.Contains).ToList();
            }
            return members.Where(m => v[m] != null && Info.MeetsCondition(v[m].Value, typeof(double), f.FilterCondition, f.FirstValue, f.SecondValue)).ToList();
        }

        /// <summary>
        /// Builds stage si under parent into list. A measures stage adds one node per visible
        /// measure, a modes stage one node per visible mode, and a hierarchy stage its members plus
        /// a total; each node is then followed by the remaining stages.
        /// </summary>
        private void BuildNodes(List<Stage> stages, int si, TCellsetMember parent, MetaMember meta, TCellSetMembers list, bool IsRow, TMeasure measure, int mode)
        {
            if (si >= stages.Count) return;
            Stage s = stages[si];
            if (s.Measures)
            {
                foreach (TMeasure m in VisibleMeasures())
                {
                    TMember mm = MeasuresLevel().FindMember(m.UniqueName);
                    TCellsetMember n = NewNode(mm, parent, LevelFor(IsRow, MeasuresLevel(), 0), IsRow, meta, list);
                    n.FMeasureID = m.UniqueName;
                    // Before any modes stage, the mode is the one passed down, or else the first
                    // visible mode of this measure.
                    n.FModeID = ModeOf(m, mode);
                    BuildNodes(stages, si + 1, n, meta, n.FChildren, IsRow, m, mode);
                }
                list.FSiblingsCount = list.Count;
                return;
            }
            if (s.Modes)
            {
                // When modes come before measures no measure is known yet, so only the modes of
                // the first visible measure are listed.
                List<TMeasure> ms = measure != null ? new List<TMeasure> { measure } : VisibleMeasures().Take(1).ToList();
                foreach (TMeasure m in ms)
                    for (int i = 0; i < m.ShowModes.Count; i++)
                    {
                        if (!m.ShowModes[i].Visible) continue;
                        TMember mm = new TMember(ModesLevel());
                        mm.FDisplayName = m.ShowModes[i].Caption;
                        // A made-up unique name built from the measure and the mode; the member
                        // exists only in this cell set.
                        mm.FUniqueName = m.UniqueName + ".[" + m.ShowModes[i].UniqueName + "]";
                        mm.FMemberType = TMemberType.mtMeasureMode;
                        TCellsetMember n = NewNode(mm, parent, LevelFor(IsRow, ModesLevel(), 0), IsRow, meta, list);
                        n.FMeasureID = m.UniqueName;
                        n.FModeID = i;
                        BuildNodes(stages, si + 1, n, meta, n.FChildren, IsRow, m, i);
                    }
                list.FSiblingsCount = list.Count;
                return;
            }
            AddMembers(stages, si, s.Hierarchy.Levels[0], null, parent, meta, list, IsRow, measure, mode, 0);
            if (s.Hierarchy.TotalAppearance != TTotalAppearance.taInvisible && (parent == null || si > 0))
            {
                // The hierarchy's total has no member and sits on its top level's header. With
                // taFirst it is moved to the front, while its FSiblingsOrder keeps the position it
                // was added at.
                TCellsetMember t = NewNode(null, parent, LevelFor(IsRow, s.Hierarchy.Levels[0], 0), IsRow, meta, list);
                t.FIsTotal = true;
                if (parent != null) { t.FMeasureID = parent.FMeasureID; t.FModeID = parent.FModeID; }
                if (s.Hierarchy.TotalAppearance == TTotalAppearance.taFirst) { list.Remove(t); list.Insert(0, t); }
                TotalChildren(stages, si, t, meta, IsRow, measure, mode);
            }
        }

        /// <summary>Adds the total of a drilled member among its children, on the level cl, unless its hierarchy hides totals.</summary>
        private void AddSubTotal(List<Stage> stages, int si, TCellsetMember n, TMember m, TCellsetLevel cl, bool IsRow, MetaMember mm, TMeasure measure, int mode)
        {
            TTotalAppearance ta = cl.FLevel.FHierarchy.TotalAppearance;
            if (ta == TTotalAppearance.taInvisible) return;
            // Unlike the hierarchy's total, this total carries the drilled member itself;
            // DataAddress adds that member to the address of a total's cells.
            TCellsetMember t = NewNode(m, n, cl, IsRow, mm, n.FChildren);
            t.FIsTotal = true;
            t.FLineID = n.FLineID;
            t.FLineIdx = n.FLineIdx;
            if (ta == TTotalAppearance.taFirst) { n.FChildren.Remove(t); n.FChildren.Insert(0, t); }
            TotalChildren(stages, si, t, mm, IsRow, measure, mode);
        }

        /// <summary>Gives a total the measures and show modes that follow its hierarchy on the axis.</summary>
        private void TotalChildren(List<Stage> stages, int si, TCellsetMember t, MetaMember meta, bool IsRow, TMeasure measure, int mode)
        {
            // Hierarchies after this one are skipped, so a total is broken down only by the
            // measures and modes that follow. FindIndex starts at si + 1 and returns -1 when
            // nothing is found, so any hit is above zero.
            int next = stages.FindIndex(si + 1, x => x.Measures || x.Modes);
            if (next > 0) BuildNodes(stages, next, t, meta, t.FChildren, IsRow, measure, mode);
        }

        private int ModeOf(TMeasure m, int mode)
        {
            // For example, an explicit mode of 2 is kept; with -1 and show modes [hidden, visible]
            // the result is 1, and with none visible it is 0.
            if (mode >= 0) return mode;
            TMeasureShowMode v = m.ShowModes.FirstVisibleMode;
            return v == null ? 0 : m.ShowModes.IndexOf(v);
        }

        private TCellsetMember NewNode(TMember m, TCellsetMember parent, TCellsetLevel l, bool IsRow, MetaMember meta, TCellSetMembers list)
        {
            // Measure and mode come from the parent; root nodes take the default measure's first
            // visible mode.
            TCellsetMember n = new TCellsetMember(m, parent, l, IsRow, meta);
            n.FLevel = l;
            if (parent != null) { n.FMeasureID = parent.FMeasureID; n.FModeID = parent.FModeID; }
            else if (FDefaultMeasure != null) n.FModeID = ModeOf(FDefaultMeasure, -1);
            ICubeAddress a = new ICubeAddress(FGrid);
            // The line ID comes from an address of the ancestors' members. The walk goes from the
            // innermost outward and skips hierarchies already set, so the innermost member of each
            // hierarchy wins.
            for (MetaMember x = meta; x != null; x = x.FMetaParent)
                if (x.FParent != null && a.GetMemberByHierarchy(x.FParent.FLevel.FHierarchy) == null) a.AddMember(x.FParent);
            n.FLineID = a.FLineID;
            n.FLineIdx = a.FLineIdx;
            // The node's position in list before it is added; AddMembers overwrites this with the
            // index among all siblings.
            n.FSiblingsOrder = list.Count;
            list.Add(n);
            return n;
        }

        /// <summary>Adds the members under parentMember (top of the level when null) with what follows each of them.</summary>
        private void AddMembers(List<Stage> stages, int si, TLevel l, TMember parentMember, TCellsetMember parent, MetaMember meta,
            TCellSetMembers list, bool IsRow, TMeasure measure, int mode, int depth)
        {
            List<TMember> sibs = Siblings(l, parentMember);
            // Only rows are sorted, and only while the sorted column lies among the data columns
            // of the column leaves already placed.
            if (IsRow && fValueSortedColumn >= FFixedColumns && fValueSortedColumn < ColumnCount)
                sibs = SortByValue(sibs, meta, parent);
            // Counts all siblings, including those on other pages.
            list.FSiblingsCount = sibs.Count;
            TPagerSettings ps = l.FPagerSettings;
            int from = 0, to = sibs.Count;
            if (ps.AllowPaging && sibs.Count > ps.LinesInPage)
            {
                int page = CurrentPage(l, parentMember);
                // For example, 25 siblings, 10 per page and page 3 give from 20 and to 25.
                from = Math.Min((page - 1) * ps.LinesInPage, sibs.Count);
                to = Math.Min(from + ps.LinesInPage, sibs.Count);
            }
            for (int i = from; i < to; i++)
            {
                TMember m = sibs[i];
                TCellsetMember n = NewNode(m, parent, LevelFor(IsRow, l, depth), IsRow, new MetaMember(meta, m), list);
                // The index in the full sorted sibling list, not the index within the page.
                n.FSiblingsOrder = i;
                MetaMember mm = new MetaMember(meta, m);
                n.FMeta = mm;
                ICubeAddress a = new ICubeAddress(FGrid);
                for (MetaMember x = mm; x != null; x = x.FMetaParent)
                    if (x.FParent != null && a.GetMemberByHierarchy(x.FParent.FLevel.FHierarchy) == null) a.AddMember(x.FParent);
                n.FLineID = a.FLineID;
                n.FLineIdx = a.FLineIdx;
                TPossibleDrillActions st = StateOf(IsRow, l, m, meta);
                TGroupMember g = m as TGroupMember;
                // A group opens only at depth 0. Its visible grouped members go on the level's
                // depth-1 header and continue straight into the next stage, without being drilled
                // any further.
                if (g != null && st == TPossibleDrillActions.esNextLevel && depth == 0)
                {
                    n.FExpandStatus = TPossibleDrillActions.esNextLevel;
                    foreach (TMember x in g.FGroupedMembers.Where(x => x.FVisible).ToList())
                    {
                        TCellsetMember c = NewNode(x, n, LevelFor(IsRow, l, 1), IsRow, new MetaMember(meta, x), n.FChildren);
                        c.FMeta = new MetaMember(meta, x);
                        BuildNodes(stages, si + 1, c, c.FMeta, c.FChildren, IsRow, measure, mode);
                    }
                    n.FChildren.FSiblingsCount = n.FChildren.Count;
                }
                else if (st == TPossibleDrillActions.esParentChild && g == null && m.FChildren.Count > 0)
                {
                    // The member's children on the same level, one column (row) further in, with the member's total.
                    n.FExpandStatus = st;
                    // The member itself does not continue to the next stage; its children and its
                    // subtotal carry that, which is why the loop moves on.
                    AddMembers(stages, si, l, m, n, meta, n.FChildren, IsRow, measure, mode, depth + 1);
                    AddSubTotal(stages, si, n, m, LevelFor(IsRow, l, depth + 1), IsRow, mm, measure, mode);
                    if (si + 1 < stages.Count) FHasNextStage.Add(n);
                    continue;
                }
                else if (st == TPossibleDrillActions.esNextLevel && m.FNextLevelChildren.Count > 0 && l.FIndex + 1 < l.FHierarchy.Levels.Count
                    && (IsRow ? FRowLevels : FColumnLevels).Any(x => x.FLevel == l.FHierarchy.Levels[l.FIndex + 1]))
                {
                    n.FExpandStatus = TPossibleDrillActions.esNextLevel;
                    TLevel next = l.FHierarchy.Levels[l.FIndex + 1];
                    AddMembers(stages, si, next, m, n, meta, n.FChildren, IsRow, measure, mode, 0);
                    AddSubTotal(stages, si, n, m, LevelFor(IsRow, next, 0), IsRow, mm, measure, mode);
                }
                // Next-level nodes skip the next-hierarchy step, because their children and
                // subtotal already continue the path.
                if (si + 1 < stages.Count) FHasNextStage.Add(n);
                if (n.FExpandStatus == TPossibleDrillActions.esNextLevel) continue;
                if (st != TPossibleDrillActions.esCollapsed && si + 1 < stages.Count)
                {
                    n.FExpandStatus = TPossibleDrillActions.esNextHierarchy;
                    BuildNodes(stages, si + 1, n, mm, n.FChildren, IsRow, measure, mode);
                }
                else n.FExpandStatus = TPossibleDrillActions.esCollapsed;
            }
            if (to - from < sibs.Count)
            {
                // A page remains hidden, so a pager node is added on the same header level; it
                // holds the parent member (null at the top of a level).
                TCellsetMember p = NewNode(parentMember, parent, LevelFor(IsRow, l, depth), IsRow, meta, list);
                p.FIsPager = true;
            }
        }

        /// <summary>The page shown of the members of l under parentMember (the key is the one TCellsetMember.PageTo stores).</summary>
        internal int CurrentPage(TLevel l, TMember parentMember)
        {
            string str = l.UniqueName + "|";
            if (parentMember != null) str += parentMember.UniqueName;
            int page;
            // A missing key means page 1.
            if (!FScrolledNodes.TryGetValue(str, out page)) return 1;
            // The page count is taken from all members of the level rather than only these
            // siblings, and the stored page is clamped to it. For example, 25 members at 10 per
            // page give 3 pages, so a stored 5 becomes 3.
            int pages = (l.FMembers.Count - 1) / l.FPagerSettings.LinesInPage + 1;
            return Math.Max(1, Math.Min(page, pages));
        }

        private List<TMember> SortByValue(List<TMember> sibs, MetaMember meta, TCellsetMember parent)
        {
            // The sorted column index is a grid index, so the fixed columns are subtracted to find
            // its leaf.
            TCellsetMember col = FColumnLeaves[fValueSortedColumn - FFixedColumns];
            Dictionary<TMember, double> v = new Dictionary<TMember, double>();
            foreach (TMember m in sibs)
            {
                // Each value is read at the sorted column's address plus the row path ending in
                // this sibling.
                ICubeAddress a = AddressOf(new MetaMember(meta, m), col);
                object o;
                FGrid.Engine.GetCellValue(a, out o);
                double? d = TCubeEngine.ToDouble(o);
                // Members with no value count as double.MinValue, so they come last when sorting
                // descending.
                v[m] = d ?? double.MinValue;
            }
            List<TMember> r = sibs.OrderBy(m => v[m]).ToList();
            // OrderBy keeps ties in input order; reversing the list for descending order reverses
            // the ties too.
            if (fValueSortingDirection == TValueSortingDirection.sdDescending) r.Reverse();
            return r;
        }

        /// <summary>The address of the cell at a row path and a column header.</summary>
        private ICubeAddress AddressOf(MetaMember rowMeta, TCellsetMember col)
        {
            ICubeAddress a = col.GetAddress();
            for (MetaMember x = rowMeta; x != null; x = x.FMetaParent)
                if (x.FParent != null && a.GetMemberByHierarchy(x.FParent.FLevel.FHierarchy) == null) a.AddMember(x.FParent);
            return a;
        }

        /// <summary>Numbers the leaves and gives every node its start and span on the axis.</summary>
        private void Place(TCellSetMembers roots, List<TCellsetMember> leaves, bool IsRow)
        {
            if (roots.Count == 0 && (IsRow ? FRowLevels : FColumnLevels).Count == 0)
            {
                // An axis with neither members nor levels still gets one blank leaf, so the data
                // region keeps one line, which carries the default measure's mode.
                leaves.Add(new TCellsetMember(null, null, null, IsRow, null) { FModeID = FDefaultMeasure == null ? 0 : ModeOf(FDefaultMeasure, -1) });
                return;
            }
            // The header depth of this axis: row levels are fixed columns, column levels fixed
            // rows. Leaves are numbered from the far edge of the opposite fixed area.
            int fixedCount = IsRow ? FFixedColumns : FFixedRows;
            int start = IsRow ? FFixedRows : FFixedColumns;
            PlaceList(roots, leaves, IsRow, fixedCount, start, 0);
        }

        private int PlaceList(TCellSetMembers list, List<TCellsetMember> leaves, bool IsRow, int fixedCount, int pos, byte indent)
        {
            // Depth-first: each parent's span is the number of leaves below it, and pos returns
            // the next free line after the list.
            foreach (TCellsetMember n in list)
            {
                List<TCellsetLevel> levels = IsRow ? FRowLevels : FColumnLevels;
                // A node whose level is not in the list is put at header position 0.
                int lvl = Math.Max(0, levels.IndexOf(n.FLevel));
                int first = pos;
                if (n.FChildren.Count > 0)
                    pos = PlaceList(n.FChildren, leaves, IsRow, fixedCount, pos, 0);
                else
                {
                    leaves.Add(n);
                    pos++;
                }
                int span = Math.Max(pos - first, 1);
                // A node reaches over the columns (rows) of levels its children skip; a leaf reaches to the data.
                int depth = n.FChildren.Count > 0 ? n.FChildren.Min(c => levels.IndexOf(c.FLevel)) - lvl : fixedCount - lvl;
                if (IsRow)
                {
                    n.FStartRow = first;
                    n.FRowSpan = span;
                    n.FStartColumn = lvl;
                    n.FColSpan = Math.Max(depth, 1);
                }
                else
                {
                    n.FStartColumn = first;
                    n.FColSpan = span;
                    n.FStartRow = lvl;
                    n.FRowSpan = Math.Max(depth, 1);
                }
                n.FIndent = indent;
            }
            return pos;
        }

        private void MakeFixedCells()
        {
            int cc = ColumnCount, rc = RowCount;
            // The array is sized to the whole grid so that header cells can be addressed by grid
            // coordinates.
            fFixedCells = new ICell[Math.Max(FFixedColumns, cc), Math.Max(FFixedRows, rc)];
            // The corner: column level captions down its last column above the last row; each row
            // level caption fills its column up to the top (the last one only the last row), so
            // every corner cell has a level.
            if (FFixedColumns > 0 && FFixedRows > 0)
            {
                // For example, with 2 row levels and 3 column levels, row level 0 covers column 0,
                // rows 0 to 2, and row level 1 covers only row 2 of column 1. Column levels 0 and
                // 1 then fill column 1, rows 0 and 1.
                for (int i = 0; i < FFixedColumns; i++)
                {
                    int top = i < FFixedColumns - 1 ? 0 : FFixedRows - 1;
                    TLevelCell c = new TLevelCell(this, FRowLevels[i], i, top, 1, FFixedRows - top);
                    for (int j = top; j < FFixedRows; j++) fFixedCells[i, j] = c;
                }
                for (int j = 0; j < FFixedRows - 1; j++)
                    fFixedCells[FFixedColumns - 1, j] = new TLevelCell(this, FColumnLevels[j], FFixedColumns - 1, j, 1, 1);
            }
            // Member cells are written after the corner and overwrite any header position they
            // cover.
            PutMembers(FRowMembers);
            PutMembers(FColumnMembers);
        }

        private void PutMembers(TCellSetMembers list)
        {
            foreach (TCellsetMember n in list)
            {
                // One cell object is shared by every position the node spans, clipped to the array
                // bounds; the children are placed after it.
                T_MemberCell c = new T_MemberCell(this, n);
                for (int x = n.FStartColumn; x < n.FStartColumn + n.FColSpan && x < fFixedCells.GetLength(0); x++)
                    for (int y = n.FStartRow; y < n.FStartRow + n.FRowSpan && y < fFixedCells.GetLength(1); y++)
                        fFixedCells[x, y] = c;
                PutMembers(n.FChildren);
            }
        }
        #endregion

        /// <summary>The cell covering Column, Row: a level, member or data cell.</summary>
        public virtual ICell Cells(int Column, int Row)
        {
            // Out-of-range coordinates give null, and positions in either fixed band come from the
            // header array.
            if (Column < 0 || Row < 0 || Column >= ColumnCount || Row >= RowCount) return null;
            if (Column < FFixedColumns || Row < FFixedRows) return fFixedCells[Column, Row];
            // For example, with ColumnCount 10, the cell at column 3, row 4 has key 43. A data
            // cell is created once and then returned from the cache until the next Layout.
            long key = (long)Row * ColumnCount + Column;
            TDataCell d;
            if (!fDataCells.TryGetValue(key, out d))
            {
                d = new TDataCell(this, FRowLeaves[Row - FFixedRows], FColumnLeaves[Column - FFixedColumns], Column, Row);
                fDataCells.Add(key, d);
            }
            return d;
        }

        internal ICubeAddress DataAddress(TCellsetMember row, TCellsetMember col)
        {
            // Pager lines have no data.
            if (row.FIsPager || col.FIsPager) return null;
            ICubeAddress a = new ICubeAddress(FGrid);
            foreach (TCellsetMember n in new[] { row, col })
            {
                // The blank leaf from Place has no level and adds no members.
                if (n.FLevel == null) continue;
                ICubeAddress x = n.GetAddress();
                foreach (TMember m in x.FLevelsAndMembers.Values) a.AddMember(m);
                // A total adds its own member (the drilled member of a subtotal) when that
                // member's level belongs to its hierarchy.
                if (n.FIsTotal && n.FMember != null && n.FMember.FLevel.FHierarchy.FLevels.Contains(n.FMember.FLevel)) a.AddMember(n.FMember);
                if (n.FMeasureID != string.Empty)
                {
                    // A measure named by the column overrides the row's, because the column is
                    // handled second.
                    a.Measure = FGrid.Measures.Find(n.FMeasureID);
                    if (a.Measure != null && n.FModeID < a.Measure.ShowModes.Count) a.MeasureMode = a.Measure.ShowModes[n.FModeID];
                }
            }
            if (a.Measure == null)
            {
                a.Measure = FDefaultMeasure;
                // Without a measure header the default measure is used; the row's mode wins when
                // it is above zero, otherwise the column's is taken.
                int mode = row.FModeID > 0 ? row.FModeID : col.FModeID;
                if (a.Measure != null && mode < a.Measure.ShowModes.Count) a.MeasureMode = a.Measure.ShowModes[mode];
            }
            return a.Measure == null ? null : a;
        }

        #region visibility
        private void EnsureVisibility()
        {
            // Computed once per Layout, which resets the array to null.
            if (fRowVisible != null) return;
            // Empty lines are hidden only when the axis has hierarchies and none of them shows
            // empty lines. Fixed lines, pagers and totals always stay visible.
            bool showEmptyRows = FGrid.FLayout.fRowAxis.Count == 0 || FGrid.FLayout.fRowAxis.Any(h => h.ShowEmptyLines);
            bool showEmptyCols = FGrid.FLayout.fColumnAxis.Count == 0 || FGrid.FLayout.fColumnAxis.Any(h => h.ShowEmptyLines);
            fRowVisible = new bool[RowCount];
            fColVisible = new bool[ColumnCount];
            for (int r = 0; r < RowCount; r++)
                fRowVisible[r] = r < FFixedRows || showEmptyRows || FRowLeaves[r - FFixedRows].FIsPager || FRowLeaves[r - FFixedRows].FIsTotal || RowHasData(r);
            for (int c = 0; c < ColumnCount; c++)
                fColVisible[c] = c < FFixedColumns || showEmptyCols || FColumnLeaves[c - FFixedColumns].FIsPager || FColumnLeaves[c - FFixedColumns].FIsTotal || ColumnHasData(c);
            fPagedRows = Prefix(fRowVisible);
            fPagedCols = Prefix(fColVisible);
        }

        private static int[] Prefix(bool[] v)
        {
            // For example, visibility true, false, true gives 0, 1, 1, 2.
            int[] r = new int[v.Length + 1];
            for (int i = 0; i < v.Length; i++) r[i + 1] = r[i] + (v[i] ? 1 : 0);
            return r;
        }

        private bool RowHasData(int r)
        {
            for (int c = FFixedColumns; c < ColumnCount; c++)
                if (((TDataCell)Cells(c, r)).Data != null) return true;
            return false;
        }

        private bool ColumnHasData(int c)
        {
            for (int r = FFixedRows; r < RowCount; r++)
                if (((TDataCell)Cells(c, r)).Data != null) return true;
            return false;
        }

        /// <summary>False for a data row without values when no row hierarchy shows empty lines.</summary>
        public virtual bool IsRowVisible(int Row)
        {
            EnsureVisibility();
            // Indexes out of range give false.
            return Row >= 0 && Row < fRowVisible.Length && fRowVisible[Row];
        }

        public virtual bool IsColumnVisible(int Column)
        {
            EnsureVisibility();
            return Column >= 0 && Column < fColVisible.Length && fColVisible[Column];
        }

        /// <summary>
        /// The index is clamped into range, and the result is the number of visible rows before
        /// Row; with prefix 0, 1, 1, 2, PagedRow(2) is 1.
        /// </summary>
        internal int PagedRow(int Row) { EnsureVisibility(); return fPagedRows[Math.Min(Math.Max(Row, 0), fPagedRows.Length - 1)]; }
        internal int PagedColumn(int Column) { EnsureVisibility(); return fPagedCols[Math.Min(Math.Max(Column, 0), fPagedCols.Length - 1)]; }
        #endregion

        #region drilling
        internal void SetState(TCellsetMember n, TPossibleDrillActions Mode)
        {
            // The key is built by PathKey from the parent of the node's meta path and its member,
            // in the form StateOf looks up. Nothing is rebuilt here.
            MetaMember parentMeta = n.FMeta == null ? null : n.FMeta.FMetaParent;
            FOpenNodes[PathKey(AxisKey(n.FIsRow), parentMeta, n.FMember)] = Mode;
        }

        /// <summary>Gives every member of the level the drill state (on both axes).</summary>
        public void ExpandAllNodes(TPossibleDrillActions Mode, TLevel Level)
        {
            // MemberUp is stored as a collapse.
            if (Mode == TPossibleDrillActions.MemberUp) Mode = TPossibleDrillActions.esCollapsed;
            foreach (string axis in new[] { "R|", "C|" })
            {
                // Paths on this axis that end in a member of the level are removed, so the
                // level-wide state applies to every member again.
                foreach (string k in FOpenNodes.Keys.Where(k => k.StartsWith(axis) && Level.FindMember(LastMember(k)) != null).ToList())
                    FOpenNodes.Remove(k);
                FLevelActions[axis + Level.UniqueName] = Mode;
            }
            // Raised once for each level, after both axes are updated.
            FGrid.EndChange(TGridEventType.geDrillAction, Level);
        }

        public void CollapseAllNodes(TLevel Level)
        {
            ExpandAllNodes(TPossibleDrillActions.esCollapsed, Level);
        }

        /// <summary>Drills all levels of the axis hierarchies (date ones when Dates, others when Others).</summary>
        public void ExpandAllHierarchies(TPossibleDrillActions Mode, bool Dates, bool Others)
        {
            FGrid.BeginUpdate();
            // The level-by-level EndChange calls run between BeginUpdate and EndUpdate, and the
            // finally block ends the update even when a call throws.
            try
            {
                foreach (THierarchy h in FGrid.FLayout.fRowAxis.Concat(FGrid.FLayout.fColumnAxis))
                    if (h.Levels != null && (h.IsDate ? Dates : Others))
                        foreach (TLevel l in h.Levels) ExpandAllNodes(Mode, l);
            }
            finally
            {
                FGrid.EndUpdate();
            }
        }

        /// <summary>Drills the hierarchy's levels above the one at LevelIndex, so its members show down to it.</summary>
        public void ExpandHierarchyTo(THierarchy Hierarchy, int LevelIndex)
        {
            // The hierarchy is initialised first so that Levels is filled. Levels below LevelIndex
            // are drilled to the next level and the rest continue to the next hierarchy; for
            // example, LevelIndex 2 drills levels 0 and 1.
            Hierarchy.InitHierarchy(-1);
            FGrid.BeginUpdate();
            try
            {
                for (int i = 0; i < Hierarchy.Levels.Count; i++)
                    ExpandAllNodes(i < LevelIndex ? TPossibleDrillActions.esNextLevel : TPossibleDrillActions.esNextHierarchy, Hierarchy.Levels[i]);
            }
            finally
            {
                FGrid.EndUpdate();
            }
        }
        #endregion

        /// <summary>The first header cell of the member with this unique or display name; null when none shows.</summary>
        public IMemberCell FindMember(string Name)
        {
            // Unique names are searched first across all nodes; display names are tried, ignoring
            // case, only when no unique name matches. Totals and pagers never match.
            TCellsetMember n = AllNodes().FirstOrDefault(x => x.FMember != null && !x.FIsTotal && !x.FIsPager && x.FMember.UniqueName == Name)
                ?? AllNodes().FirstOrDefault(x => x.FMember != null && !x.FIsTotal && !x.FIsPager && string.Equals(x.FMember.DisplayName, Name, StringComparison.CurrentCultureIgnoreCase));
            // Returns the cell at the node's start position, which PutMembers filled with its
            // member cell.
            return n == null ? null : (IMemberCell)fFixedCells[n.FStartColumn, n.FStartRow];
        }

        public IMemberCell FindMember(TMember Member)
        {
            TCellsetMember n = AllNodes().FirstOrDefault(x => x.FMember == Member && !x.FIsTotal && !x.FIsPager);
            return n == null ? null : (IMemberCell)fFixedCells[n.FStartColumn, n.FStartRow];
        }

        internal IEnumerable<TCellsetMember> AllNodes()
        {
            // Row nodes come before column nodes, so the first match found on the rows wins.
            return FRowMembers.Concat(FColumnMembers).SelectMany(n => n.AllChildren());
        }

        #region streaming
        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            // Each section is preceded by its tag, so the reader can take sections in any order
            // and skip unknown ones; drill states are written as their integer values.
            TStreamUtils.WriteTag(writer, Tags.tgCellset);
            TStreamUtils.WriteTag(writer, Tags.tgCellset_OpenNodes);
            WriteDictionary(writer, FOpenNodes.ToDictionary(p => p.Key, p => (int)p.Value));
            TStreamUtils.WriteTag(writer, Tags.tgCellset_ExpandAllActions);
            WriteDictionary(writer, FLevelActions.ToDictionary(p => p.Key, p => (int)p.Value));
            TStreamUtils.WriteTag(writer, Tags.tgCellset_ScrolledNodes);
            WriteDictionary(writer, FScrolledNodes);
            TStreamUtils.WriteTag(writer, Tags.tgCellset_SortedColumnIndex);
            TStreamUtils.WriteInt32(writer, fValueSortedColumn);
            TStreamUtils.WriteTag(writer, Tags.tgCellset_SortingDirection);
            TStreamUtils.WriteInt32(writer, (int)fValueSortingDirection);
            TStreamUtils.WriteTag(writer, Tags.tgCellset_Comments);
            TStreamUtils.WriteInt32(writer, FComments.Count);
            foreach (KeyValuePair<string, string> p in FComments)
            {
                TStreamUtils.WriteString(writer, p.Key);
                TStreamUtils.WriteString(writer, p.Value);
            }
            TStreamUtils.WriteTag(writer, Tags.tgCellset_EOT);
        }

        private static void WriteDictionary(BinaryWriter writer, Dictionary<string, int> d)
        {
            // A count followed by key/value pairs; ReadDictionary reads the same form.
            TStreamUtils.WriteInt32(writer, d.Count);
            foreach (KeyValuePair<string, int> p in d)
            {
                TStreamUtils.WriteString(writer, p.Key);
                TStreamUtils.WriteInt32(writer, p.Value);
            }
        }

        private static Dictionary<string, int> ReadDictionary(BinaryReader reader)
        {
            Dictionary<string, int> d = new Dictionary<string, int>();
            int n = TStreamUtils.ReadInt32(reader);
            // A repeated key keeps the last value read.
            for (int i = 0; i < n; i++) d[TStreamUtils.ReadString(reader)] = TStreamUtils.ReadInt32(reader);
            return d;
        }

        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            TStreamUtils.CheckTag(reader, Tags.tgCellset);
            // Reads tagged sections until the end tag. Each known section replaces the current
            // state and unknown tags are skipped; nothing is laid out here, so the states apply at
            // the next Layout.
            for (Tags tag = TStreamUtils.ReadTag(reader); tag != Tags.tgCellset_EOT; tag = TStreamUtils.ReadTag(reader))
            {
                switch (tag)
                {
                    case Tags.tgCellset_OpenNodes: FOpenNodes = ReadDictionary(reader).ToDictionary(p => p.Key, p => (TPossibleDrillActions)p.Value); break;
                    case Tags.tgCellset_ExpandAllActions: FLevelActions = ReadDictionary(reader).ToDictionary(p => p.Key, p => (TPossibleDrillActions)p.Value); break;
                    case Tags.tgCellset_ScrolledNodes: FScrolledNodes = ReadDictionary(reader); break;
                    case Tags.tgCellset_SortedColumnIndex: fValueSortedColumn = TStreamUtils.ReadInt32(reader); break;
                    case Tags.tgCellset_SortingDirection: fValueSortingDirection = (TValueSortingDirection)TStreamUtils.ReadInt32(reader); break;
                    case Tags.tgCellset_Comments:
                        // Existing comments are dropped before the streamed ones are read.
                        FComments.Clear();
                        int n = TStreamUtils.ReadInt32(reader);
                        for (int i = 0; i < n; i++) FComments[TStreamUtils.ReadString(reader)] = TStreamUtils.ReadString(reader);
                        break;
                    default: TStreamUtils.SkipValue(reader); break;
                }
            }
        }
        #endregion
    }
}
