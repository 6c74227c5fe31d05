/*
 * Turns one cube hierarchy into the levels and members a grid shows, built lazily by
 * InitHierarchy, which most operations call first. Member visibility, level filters, sort order,
 * calculated members and groups all live on those levels and members. Changes end either by
 * clearing the engine's lines and raising a grid event, or by telling the grid its filter or
 * layout changed. BeginUpdate and EndUpdate batch filter notifications into one. WriteStream and
 * ReadStream save and restore level settings, hidden members and custom members as a tagged stream
 * keyed by member unique names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// A grid hierarchy: the levels and members of a cube hierarchy as the grid shows them, with
    /// calculated and group members, filters, sorting and totals.
    /// </summary>
    public class THierarchy : IStreamedObject, IDescriptionable
    {
        internal TDimension FDimension;
        internal TCubeHierarchy FCubeHierarchy;
        internal string FUniqueName;
        internal List<TLevel> FLevels;
        internal bool FTakeFiltersIntoCalculations = true;
        /// <summary>
        /// Becomes hsInitialized once InitHierarchy has built the levels, and goes back to hsNone
        /// in Reset.
        /// </summary>
        internal THierarchyState FState = THierarchyState.hsNone;
        internal TTotalAppearance FTotalAppearance = TTotalAppearance.taLast;
        /// <summary>
        /// Cache of the time-intelligence list. It is made on the first read of Intelligence and
        /// dropped by Reset, so it is rebuilt for the new levels.
        /// </summary>
        internal List<TIntelligence> FIntelligence;
        /// <summary>
        /// Depth of nested BeginUpdate calls. While it is above zero, UpdateFilterState only
        /// records a change in fFilterChanged, and the last EndUpdate reports it once.
        /// </summary>
        private int fUpdateCounter;
        private bool fFilterChanged;

        public THierarchy(TDimension ADimension)
        {
            FDimension = ADimension;
            // A new hierarchy starts visible, shows unfetched members and allows every user
            // action; ShowEmptyLines and OverrideSortMethods start false.
            UnfetchedMembersVisible = true;
            AllowFilter = AllowResort = AllowRegroup = AllowChangeTotalAppearance = AllowPopupOnMembers = AllowPopupOnLevelCaptions = true;
            Visible = true;
        }

        /// <summary>
        /// The unique name is copied from the cube hierarchy here; ReadStream can overwrite it
        /// later.
        /// </summary>
        internal THierarchy(TDimension ADimension, TCubeHierarchy ACubeHierarchy) : this(ADimension)
        {
            FCubeHierarchy = ACubeHierarchy;
            FUniqueName = ACubeHierarchy.UniqueName;
        }

        public TDimension Dimension { get { return FDimension; } }
        public TCubeHierarchy CubeHierarchy { get { return FCubeHierarchy; } }
        public TCustomOLAPGrid Grid { get { return FDimension == null ? null : FDimension.Grid; } }
        public string UniqueName { get { return FUniqueName; } }
        /// <summary>
        /// With no cube hierarchy the unique name serves as the display name, while the other
        /// cube-derived properties fall back to empty, null or default.
        /// </summary>
        public string DisplayName { get { return FCubeHierarchy == null ? FUniqueName : FCubeHierarchy.DisplayName; } }
        public string Description { get { return FCubeHierarchy == null ? "" : FCubeHierarchy.Description; } }
        public THierarchyOrigin Origin { get { return FCubeHierarchy == null ? default(THierarchyOrigin) : FCubeHierarchy.Origin; } }
        public string FormatString { get { return FCubeHierarchy == null ? null : FCubeHierarchy.FormatString; } }
        public THierarchyState State { get { return FState; } }

        /// <summary>Null until InitHierarchy has made the levels.</summary>
        public List<TLevel> Levels { get { return FLevels; } }

        public bool Visible { get; set; }
        public bool UnfetchedMembersVisible { get; set; }
        public bool ShowEmptyLines { get; set; }
        /// <summary>Where the hierarchy's totals show; setting it lays the grid out again.</summary>
        public TTotalAppearance TotalAppearance
        {
            get { return FTotalAppearance; }
            set
            {
                // Setting the same value again does not lay the grid out again.
                if (FTotalAppearance == value) return;
                FTotalAppearance = value;
                if (Grid != null) Grid.LayoutChanged();
            }
        }
        public bool AllowFilter { get; set; }
        public bool AllowResort { get; set; }
        public bool AllowRegroup { get; set; }
        public bool AllowChangeTotalAppearance { get; set; }
        public bool AllowPopupOnMembers { get; set; }
        public bool AllowPopupOnLevelCaptions { get; set; }
        public bool OverrideSortMethods { get; set; }

        public bool TakeFiltersIntoCalculations
        {
            get { return FTakeFiltersIntoCalculations; }
            set
            {
                // Only a real change raises FilterChanged, so repeated sets do not rebuild the
                // grid.
                if (FTakeFiltersIntoCalculations == value) return;
                FTakeFiltersIntoCalculations = value;
                if (Grid != null) Grid.FilterChanged();
            }
        }

        /// <summary>True for a hierarchy of dates or of date parts.</summary>
        public bool IsDate
        {
            get
            {
                // Tests run in order: the hierarchy's own member type, its BI member type, the BI
                // member type of any other hierarchy in its ChildrenList, and lastly whether its
                // dimension is a time dimension. The first true answer wins.
                if (FCubeHierarchy == null) return false;
                if (FCubeHierarchy.TypeOfMembers == THierarchyDataType.htDates) return true;
                if (FCubeHierarchy.BIMembersType != TBIMembersType.bimtNone) return true;
                foreach (TCubeHierarchy h in FCubeHierarchy.ChildrenList)
                    if (h != FCubeHierarchy && h.BIMembersType != TBIMembersType.bimtNone) return true;
                return FDimension != null && FDimension.CubeDimension != null && FDimension.CubeDimension.IsTimeDimension;
            }
        }

        /// <summary>The time-intelligence show modes this hierarchy offers (empty unless it is a date hierarchy).</summary>
        public List<TIntelligence> Intelligence
        {
            get
            {
                if (FIntelligence == null)
                {
                    FIntelligence = new List<TIntelligence>();
                    // Each level of a date hierarchy yields two entries, to-date then growth, so
                    // three levels give six. A non-date hierarchy caches an empty list that stays
                    // until Reset.
                    if (IsDate)
                    {
                        // The levels may not exist yet when Intelligence is first read, so they
                        // are built here before being walked.
                        InitHierarchy(-1);
                        foreach (TLevel l in FLevels)
                        {
                            FIntelligence.Add(new TIntelligence(this, l, TIntelligenceType.itMemberToDate));
                            FIntelligence.Add(new TIntelligence(this, l, TIntelligenceType.itMemberGrowth));
                        }
                    }
                }
                return FIntelligence;
            }
        }

        /// <summary>
        /// Makes the levels and their members from the cube hierarchy (once). Depth is kept for the
        /// callers' sake: all levels are made whatever it says.
        /// </summary>
        public void InitHierarchy(int Depth)
        {
            // Runs only once per Reset and does nothing without a cube hierarchy, in which case
            // Levels stays null.
            if (FLevels != null || FCubeHierarchy == null) return;
            FLevels = new List<TLevel>();
            TLevel prev = null;
            for (int i = 0; i < FCubeHierarchy.Levels.Count; i++)
            {
                TCubeLevel cl = FCubeHierarchy.Levels[i];
                // Each grid level keeps its position i, which matches the cube level's index, so
                // lookups such as FindLevel can map one list onto the other.
                TLevel l = new TLevel(this, cl, i);
                FLevels.Add(l);
                foreach (TCubeMember cm in cl.Members)
                {
                    TMember parent = null;
                    // A parent-child level's parents are on the level itself (made before their children).
                    if (cm.Parent != null) parent = (cm.Parent.FParentLevel == cl ? l : prev).FMembers[cm.Parent.ID];
                    // A parent is found by its cube ID in the already filled member list of this
                    // level or the previous one. So cube members must list parents ahead of
                    // children, with IDs that index that list.
                    l.AddMember(new TMember(l, parent, cm));
                }
                prev = l;
            }
            FState |= THierarchyState.hsInitialized;
            // New levels are put into their SortType order right away, so the first display
            // already uses it.
            SortMembers();
        }

        /// <summary>Drops the levels so the next InitHierarchy reads the (re-read) cube members.</summary>
        internal void Reset()
        {
            // Nulling the levels lets InitHierarchy run again. Hidden flags, groups and calculated
            // members held by the old levels go with them.
            FLevels = null;
            FIntelligence = null;
            FState = THierarchyState.hsNone;
        }

        public TMember FindMemberByUniqueName(string UniqueName)
        {
            // Builds the levels on demand; without a cube hierarchy they stay null and no member
            // is found.
            InitHierarchy(-1);
            if (FLevels == null) return null;
            foreach (TLevel l in FLevels)
            {
                TMember m = l.FindMember(UniqueName);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>The first member with this display name (case-insensitive); unique names are accepted too.</summary>
        public TMember FindMemberByName(string Name)
        {
            // Unique names are tried first. Only then is the name trimmed and one outer pair of
            // brackets removed, so "[Paris]" and " Paris " both match a member shown as Paris,
            // searching level by level in member order.
            TMember m = FindMemberByUniqueName(Name);
            if (m != null || FLevels == null) return m;
            string s = Name.Trim();
            if (s.StartsWith("[") && s.EndsWith("]")) s = s.Substring(1, s.Length - 2);
            foreach (TLevel l in FLevels)
                foreach (TMember x in l.FMembers)
                    if (string.Compare(x.DisplayName, s, StringComparison.CurrentCultureIgnoreCase) == 0) return x;
            return null;
        }

        public void BeginUpdate()
        {
            fUpdateCounter++;
        }

        public void EndUpdate()
        {
            // Extra EndUpdate calls do not push the counter below zero.
            if (fUpdateCounter > 0) fUpdateCounter--;
            // Only the outermost EndUpdate flushes, and only when a filter change was reported
            // inside the batch. It always asks for a full rebuild, even if the batched calls
            // passed false.
            if (fUpdateCounter == 0 && fFilterChanged)
            {
                fFilterChanged = false;
                UpdateFilterState(true);
            }
        }

        #region filters
        /// <summary>True when some member of the hierarchy is hidden.</summary>
        public bool Filtered
        {
            get
            {
                // Before the levels exist, every member counts as visible.
                if (FLevels == null) return false;
                foreach (TLevel l in FLevels)
                    foreach (TMember m in l.FMembers)
                        if (!m.FVisible) return true;
                return false;
            }
        }

        public bool FilteredByLevelFilters
        {
            get { return FLevels != null && FLevels.Any(l => l.FFilter != null); }
        }

        public string FilterDescription
        {
            get
            {
                List<string> s = new List<string>();
                if (FLevels != null)
                    foreach (TLevel l in FLevels)
                    {
                        if (l.FFilter != null) s.Add(l.FFilter.Description);
                        // The count text reads visible over total. For example, a level "City"
                        // with 10 members and 3 hidden adds "City: 7 / 10".
                        int hidden = l.FMembers.Count(m => !m.FVisible);
                        if (hidden > 0)
                            s.Add(l.DisplayName + ": " + (l.FMembers.Count - hidden) + " / " + l.FMembers.Count);
                    }
                return string.Join("; ", s);
            }
        }

        /// <summary>Makes every member visible and drops the level filters.</summary>
        public void ResetFilter()
        {
            if (FLevels == null) return;
            foreach (TLevel l in FLevels)
            {
                l.FFilter = null;
                foreach (TMember m in l.FMembers) m.FVisible = true;
            }
            // Once the levels exist, the grid is told to rebuild whether or not anything was
            // hidden.
            UpdateFilterState(true);
        }

        /// <summary>Shows (true) or hides (false) every member.</summary>
        public void DoSetFilter(bool Visible)
        {
            // Every member in FMembers of every level, custom members included, gets the same
            // visibility.
            InitHierarchy(-1);
            foreach (TLevel l in FLevels)
                foreach (TMember m in l.FMembers) m.FVisible = Visible;
            UpdateFilterState(true);
        }

        /// <summary>Tells the grid the hierarchy's filter changed; Rebuild also rebuilds the cell set.</summary>
        public void UpdateFilterState(bool Rebuild)
        {
            // Inside a BeginUpdate batch the change is only flagged; EndUpdate later calls this
            // again with Rebuild true.
            if (fUpdateCounter > 0)
            {
                fFilterChanged = true;
                return;
            }
            TCustomOLAPGrid g = Grid;
            if (g == null) return;
            // The grid's list of filtered levels is refreshed even when Rebuild is false, which
            // only skips FilterChanged.
            g.UpdateFilteredLevels();
            if (Rebuild) g.FilterChanged();
        }
        #endregion

        #region sorting
        /// <summary>Orders the members of each level by the level's SortType (calculated and group members keep their position).</summary>
        public void Sort()
        {
            SortMembers();
            // The cell set is rebuilt only for an active grid; otherwise the new order shows at
            // its next build.
            if (Grid != null && Grid.Active) Grid.CellSet.Rebuild();
        }

        internal void SortMembers()
        {
            // Two lists are sorted per member: FChildren with its own level's comparison, and
            // FNextLevelChildren with the next level's, reusing the own comparison on the last
            // level. The levels' FMembers lists are not reordered here.
            if (FLevels == null) return;
            foreach (TLevel l in FLevels)
            {
                Comparison<TMember> c = CompareFor(l);
                // The next-level children are members of the next level: its sort type orders them.
                Comparison<TMember> next = l.FIndex + 1 < FLevels.Count ? CompareFor(FLevels[l.FIndex + 1]) : c;
                foreach (TMember m in l.FMembers)
                {
                    m.FChildren.Sort(c);
                    m.FNextLevelChildren.Sort(next);
                }
            }
        }

        /// <summary>
        /// The lambdas capture the level, so the grid handler receives that level's SortType with
        /// each pair.
        /// </summary>
        internal Comparison<TMember> CompareFor(TLevel l)
        {
            // OnMemberSort orders the members only while OverrideSortMethods is set.
            if (OverrideSortMethods && Grid != null && Grid.HasMemberSortHandler)
                return (a, b) => Grid.DoMemberSort(a, b, l.FSortType);
            // Any SortType other than the two name orders falls back to cube order by member ID. A
            // pair where either side lacks a cube member compares as equal.
            switch (l.FSortType)
            {
                case TMembersSortType.msNameAsc:
                    return (a, b) => string.Compare(a.DisplayName, b.DisplayName, StringComparison.CurrentCulture);
                case TMembersSortType.msNameDesc:
                    return (a, b) => string.Compare(b.DisplayName, a.DisplayName, StringComparison.CurrentCulture);
                default:
                    return (a, b) => a.FCubeMember == null || b.FCubeMember == null ? 0 : a.FCubeMember.ID.CompareTo(b.FCubeMember.ID);
            }
        }
        #endregion

        #region calculated members and groups
        public TCalculatedMember CreateCalculatedMember(string DisplayName, string Description, TLevel Level, TMember Parent, TCustomMemberPosition Position)
        {
            // A null Level means the first level, so a calculated member created without a level
            // goes to the top level.
            InitHierarchy(-1);
            if (Level == null) Level = FLevels[0];
            TCalculatedMember m = new TCalculatedMember(Level, Parent, DisplayName, Description, Position);
            Level.AddMember(m);
            Changed(TGridEventType.geAddCalculatedMember, m);
            return m;
        }

        public void DeleteCalculatedMember(TCalculatedMember Member)
        {
            DeleteCustomMember(Member);
        }

        private void DeleteCustomMember(TMember Member)
        {
            // The member leaves its level first, so the grid event fired afterwards already sees
            // the level without it.
            Member.FLevel.RemoveMember(Member);
            if (Grid != null)
            {
                Grid.Engine.ClearLines();
                Grid.EndChange(TGridEventType.geDeleteCustomMember, Member);
            }
        }

        public TGroupMember CreateGroup(string DisplayName, string Description, TLevel Level, TMember Parent, bool DeleteableByUser,
            TCustomMemberPosition Position, IList<TMember> Members)
        {
            InitHierarchy(-1);
            // With no Level given, the group goes on the level of the first listed member, or on
            // the first level when the list is null or empty.
            if (Level == null) Level = Members != null && Members.Count > 0 ? Members[0].FLevel : FLevels[0];
            TGroupMember g = new TGroupMember(Level, Parent, DisplayName, Description, Position, DeleteableByUser);
            Level.AddMember(g);
            // AddGrouped skips other groups, the group itself and duplicates, and pulls each
            // member out of any earlier group.
            if (Members != null)
                foreach (TMember m in Members) g.AddGrouped(m);
            if (Grid != null)
            {
                Grid.Engine.ClearLines();
                Grid.EndChange(TGridEventType.geAddGroup, g);
            }
            return g;
        }

        public TGroupMember CreateGroup(string DisplayName, TCustomMemberPosition Position, IList<TMember> Members)
        {
            // The short overload takes the level and parent from the first member and makes a
            // user-deletable group with an empty description. An empty or null list leaves both
            // null, so the full overload falls back to the first level.
            TMember first = Members != null && Members.Count > 0 ? Members[0] : null;
            return CreateGroup(DisplayName, "", first == null ? null : first.FLevel, first == null ? null : first.FParent, true, Position, Members);
        }

        public void MoveToGroup(TGroupMember Group, IList<TMember> Members)
        {
            // Members already in another group are moved, not copied, by AddGrouped; the event
            // reports the target group.
            foreach (TMember m in Members) Group.AddGrouped(m);
            Changed(TGridEventType.geMoveMemberToGroup, Group);
        }

        public void MoveFromGroup(IList<TMember> Members)
        {
            foreach (TMember m in Members)
            {
                // Members not in a group are passed over, and the event carries only the first
                // listed member, or null for an empty list.
                if (m.FGroup == null) continue;
                m.FGroup.FGroupedMembers.Remove(m);
                m.FGroup = null;
            }
            Changed(TGridEventType.geMoveMemberFromGroup, Members.FirstOrDefault());
        }

        /// <summary>Empties the group; its members show on their own again.</summary>
        public void ClearGroup(TGroupMember Group)
        {
            // Each member's back-reference is cleared before the list is emptied, so no member
            // keeps pointing at the group.
            foreach (TMember m in Group.FGroupedMembers) m.FGroup = null;
            Group.FGroupedMembers.Clear();
            Changed(TGridEventType.geClearGroup, Group);
        }

        public void DeleteGroup(TGroupMember Group)
        {
            // Clears the group as ClearGroup does, then removes the group member itself and raises
            // geDeleteCustomMember instead of geClearGroup.
            foreach (TMember m in Group.FGroupedMembers) m.FGroup = null;
            Group.FGroupedMembers.Clear();
            DeleteCustomMember(Group);
        }

        private void Changed(TGridEventType e, TMember m)
        {
            // Without a grid, the change stays on the members alone and no event is raised.
            if (Grid == null) return;
            Grid.Engine.ClearLines();
            Grid.EndChange(e, m);
        }
        #endregion

        /// <summary>Makes the hierarchy show its members down to Level (drills every member above it).</summary>
        public void DetailsHierarchyTo(TLevel Level)
        {
            if (Grid == null || Level == null) return;
            // Passes the level's index, so the cell set expands by position in Levels.
            Grid.CellSet.ExpandHierarchyTo(this, Level.Index);
        }

        public override string ToString()
        {
            return DisplayName;
        }

        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            // Layout: hierarchy tag, then unique-name tag and string, then an optional flag tag
            // when filters are left out of calculations, then total-appearance tag and int, then
            // an optional levels block, then the end tag.
            TStreamUtils.WriteTag(writer, Tags.tgHierarchy);
            TStreamUtils.WriteTag(writer, Tags.tgHierarchy_UniqueName);
            TStreamUtils.WriteString(writer, FUniqueName);
            if (!FTakeFiltersIntoCalculations) TStreamUtils.WriteTag(writer, Tags.tgHierarchy_NotTakeFiltersIntoCalculations);
            TStreamUtils.WriteTag(writer, Tags.tgHierarchy_TotalAppearance);
            TStreamUtils.WriteInt32(writer, (int)TotalAppearance);
            // The levels block is written only when the levels exist: a count, then per level the
            // sort type, paging flag, lines per page, hidden members' unique names after their
            // count, and custom members after their count.
            if (FLevels != null)
            {
                TStreamUtils.WriteTag(writer, Tags.tgHierarchy_Levels);
                TStreamUtils.WriteInt32(writer, FLevels.Count);
                foreach (TLevel l in FLevels)
                {
                    TStreamUtils.WriteInt32(writer, (int)l.FSortType);
                    TStreamUtils.WriteBoolean(writer, l.FPagerSettings.AllowPaging);
                    TStreamUtils.WriteInt32(writer, l.FPagerSettings.LinesInPage);
                    List<string> hidden = l.FMembers.Where(m => !m.FVisible).Select(m => m.UniqueName).ToList();
                    TStreamUtils.WriteInt32(writer, hidden.Count);
                    foreach (string s in hidden) TStreamUtils.WriteString(writer, s);
                    List<TCustomMember> custom = l.FMembers.OfType<TCustomMember>().ToList();
                    TStreamUtils.WriteInt32(writer, custom.Count);
                    foreach (TCustomMember c in custom)
                    {
                        // Each custom member writes a group flag, display name, description,
                        // parent unique name (or an empty string) and position. A group then
                        // writes its grouped members' unique names; a calculated member writes its
                        // expression, with null stored as empty.
                        TGroupMember g = c as TGroupMember;
                        TStreamUtils.WriteBoolean(writer, g != null);
                        TStreamUtils.WriteString(writer, c.DisplayName);
                        TStreamUtils.WriteString(writer, c.Description);
                        TStreamUtils.WriteString(writer, c.FParent == null ? "" : c.FParent.UniqueName);
                        TStreamUtils.WriteInt32(writer, (int)c.fPosition);
                        if (g != null)
                        {
                            TStreamUtils.WriteInt32(writer, g.FGroupedMembers.Count);
                            foreach (TMember m in g.FGroupedMembers) TStreamUtils.WriteString(writer, m.UniqueName);
                        }
                        else TStreamUtils.WriteString(writer, ((TCalculatedMember)c).Expression ?? "");
                    }
                }
            }
            TStreamUtils.WriteTag(writer, Tags.tgHierarchy_EOT);
        }

        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            TStreamUtils.CheckTag(reader, Tags.tgHierarchy);
            // Reads tags until the end tag; tags not handled here go to SkipValue. When the
            // not-take-filters tag is absent, the current setting is left as it is.
            for (Tags tag = TStreamUtils.ReadTag(reader); tag != Tags.tgHierarchy_EOT; tag = TStreamUtils.ReadTag(reader))
            {
                switch (tag)
                {
                    case Tags.tgHierarchy_UniqueName: FUniqueName = TStreamUtils.ReadString(reader); break;
                    case Tags.tgHierarchy_NotTakeFiltersIntoCalculations: FTakeFiltersIntoCalculations = false; break;
                    // Fields are set directly, so reading raises no LayoutChanged or
                    // FilterChanged.
                    case Tags.tgHierarchy_TotalAppearance: FTotalAppearance = (TTotalAppearance)TStreamUtils.ReadInt32(reader); break;
                    case Tags.tgHierarchy_Levels: ReadLevels(reader); break;
                    default: TStreamUtils.SkipValue(reader); break;
                }
            }
        }

        private void ReadLevels(BinaryReader reader)
        {
            // Levels are matched by position: saved level i applies to FLevels[i]. Every value is
            // still read for levels that do not exist here, keeping the stream aligned.
            int n = TStreamUtils.ReadInt32(reader);
            InitHierarchy(-1);
            for (int i = 0; i < n; i++)
            {
                TLevel l = FLevels != null && i < FLevels.Count ? FLevels[i] : null;
                TMembersSortType st = (TMembersSortType)TStreamUtils.ReadInt32(reader);
                bool paging = TStreamUtils.ReadBoolean(reader);
                int lines = TStreamUtils.ReadInt32(reader);
                if (l != null)
                {
                    l.FSortType = st;
                    l.FPagerSettings.AllowPaging = paging;
                    l.FPagerSettings.LinesInPage = lines;
                }
                int h = TStreamUtils.ReadInt32(reader);
                for (int j = 0; j < h; j++)
                {
                    string un = TStreamUtils.ReadString(reader);
                    // Saved hidden members are hidden again by unique name, and names no longer
                    // found are ignored. Nothing is made visible here, so members hidden before
                    // reading stay hidden.
                    TMember m = l == null ? null : l.FindMember(un);
                    if (m != null) m.FVisible = false;
                }
                int c = TStreamUtils.ReadInt32(reader);
                for (int j = 0; j < c; j++)
                {
                    bool group = TStreamUtils.ReadBoolean(reader);
                    string name = TStreamUtils.ReadString(reader);
                    string descr = TStreamUtils.ReadString(reader);
                    // The parent is looked up across all levels of the hierarchy, not only the
                    // level being read.
                    TMember parent = FindMemberByUniqueName(TStreamUtils.ReadString(reader));
                    TCustomMemberPosition pos = (TCustomMemberPosition)TStreamUtils.ReadInt32(reader);
                    if (group)
                    {
                        int k = TStreamUtils.ReadInt32(reader);
                        // Restored groups are always deletable by the user, since the stream does
                        // not carry that flag.
                        TGroupMember g = l == null ? null : new TGroupMember(l, parent, name, descr, pos, true);
                        if (g != null) l.AddMember(g);
                        for (int x = 0; x < k; x++)
                        {
                            string un = TStreamUtils.ReadString(reader);
                            TMember m = l == null ? null : l.FindMember(un);
                            if (m != null) g.AddGrouped(m);
                        }
                    }
                    else
                    {
                        string exp = TStreamUtils.ReadString(reader);
                        // The expression is read before the level check, so the stream stays in
                        // step when the level is missing.
                        if (l == null) continue;
                        TCalculatedMember cm = new TCalculatedMember(l, parent, name, descr, pos);
                        cm.FExpression = exp;
                        l.AddMember(cm);
                    }
                }
            }
            // Re-sorts once the saved sort types and custom members are in place.
            SortMembers();
        }
    }
}
