using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// The base of every pivot view: holds the cube, the grid-side model made from it (dimensions,
    /// measures, the axes layout), the engine computing the values and the cell set laid out
    /// from them; pivoting, filtering and drilling change the model and rebuild the cell set.
    /// </summary>
    public class TCustomOLAPGrid : Control
    {
        internal TDimensions FDimensions;
        internal TMeasures FMeasures;
        internal TCubeEngine FEngine;
        internal TCellSet FCellSet;
        internal TAxesLayout FLayout;
        internal string FCurrencyFormatString = "$#,0.00";
        internal List<THierarchy> FFilteredHierarchies = new List<THierarchy>();
        internal List<TLevel> FFilteredLevels = new List<TLevel>();
        private Dictionary<int, TLevel> fLevelsByID = new Dictionary<int, TLevel>();
        private int fUpdateCounter;
        private bool fChanged;
        private SeriesType[] fChartsType = new SeriesType[0];
        private TOLAPGridSerializer fSerializer;

        public TCustomOLAPGrid()
        {
            FLayout = new TAxesLayout(this);
        }

        #region Cube
        public static readonly DependencyProperty CubeProperty = DependencyProperty.Register("Cube", typeof(TCyriTia), typeof(TCustomOLAPGrid),
            new FrameworkPropertyMetadata(null, (d, e) => ((TCustomOLAPGrid)d).OnCubeProperyChanged((TCyriTia)e.NewValue, (TCyriTia)e.OldValue)));

        /// <summary>The cube the grid shows.</summary>
        [Category("Data")]
        public TCyriTia Cube
        {
            get { return (TCyriTia)GetValue(CubeProperty); }
            set { SetValue(CubeProperty, value); }
        }

        internal virtual void OnCubeProperyChanged(TCyriTia newValue, TCyriTia oldValue)
        {
            if (oldValue != null) oldValue.ActiveChanged -= Cube_ActiveChanged;
            ClearModel();
            if (newValue != null)
            {
                newValue.ActiveChanged += Cube_ActiveChanged;
                if (newValue.Active) InitModel();
            }
        }

        private void Cube_ActiveChanged(object sender, EventArgs e)
        {
            if (Cube != null && Cube.Active) InitModel(); else ClearModel();
        }

        /// <summary>True when the grid shows an active cube.</summary>
        [Browsable(false)]
        public bool Active
        {
            get { return Cube != null && Cube.Active && FDimensions != null; }
            set { if (Cube != null) Cube.Active = value; }
        }

        /// <summary>Makes dimensions, measures, engine and cell set from the active cube.</summary>
        private void InitModel()
        {
            TCyriTia cube = Cube;
            FDimensions = new TDimensions(this);
            FMeasures = new TMeasures(this);
            fLevelsByID.Clear();
            foreach (TCubeDimension d in cube.Dimensions)
            {
                TDimension gd = new TDimension(this, d);
                FDimensions.Add(gd);
                foreach (THierarchy h in gd.Hierarchies)
                {
                    h.InitHierarchy(-1);
                    if (h.Levels != null)
                        foreach (TLevel l in h.Levels) fLevelsByID[l.ID] = l;
                }
            }
            foreach (TCubeMeasure m in cube.Measures)
                FMeasures.Add(new TMeasure(this, m));
            FLayout.Clear();
            FFilteredHierarchies.Clear();
            FFilteredLevels.Clear();
            FEngine = cube.CreateEngine(this);
            FEngine.SetActive(true);
            FCellSet = CreateCellset();
            if (fOnInitMeasures != null) fOnInitMeasures(this, EventArgs.Empty);
            FCellSet.Rebuild();
            // Subclasses take their template parts only with an active cube: take them now when the template is already in place.
            if (System.Windows.Media.VisualTreeHelper.GetChildrenCount(this) > 0) OnApplyTemplate();
            EndChange(TGridEventType.geActiveChanged);
        }

        private void ClearModel()
        {
            bool was = FDimensions != null;
            FDimensions = null;
            FMeasures = null;
            FEngine = null;
            FCellSet = null;
            fLevelsByID.Clear();
            FLayout.Clear();
            FFilteredHierarchies.Clear();
            FFilteredLevels.Clear();
            if (!was) return;
            CellsRebuilt();
            EndChange(TGridEventType.geActiveChanged);
        }

        internal TLevel FindLevelByID(int ID)
        {
            TLevel l;
            return fLevelsByID.TryGetValue(ID, out l) ? l : null;
        }
        #endregion

        #region model
        [Browsable(false)] public TDimensions Dimensions { get { return FDimensions; } }
        [Browsable(false)] public TMeasures Measures { get { return FMeasures; } }
        [Browsable(false)] public TCubeEngine Engine { get { return FEngine; } }
        [Browsable(false)] public TAxesLayout AxesLayout { get { return FLayout; } }

        /// <summary>The cell set (made by CreateCellset when the grid activates).</summary>
        [Browsable(false)]
        public TCellSet CellSet
        {
            get
            {
                if (FCellSet == null) FCellSet = CreateCellset();
                return FCellSet;
            }
        }

        internal virtual TCellSet CreateCellset()
        {
            return new TCellSet(this);
        }

        internal virtual TCellsetMode CellsetMode
        {
            get { return TCellsetMode.cmGrid; }
        }

        internal virtual SeriesType[] ChartsType
        {
            get { return fChartsType; }
            set { fChartsType = value ?? new SeriesType[0]; }
        }

        /// <summary>Takes the series types again from the grid's state: one per Y-axis measure group.</summary>
        internal virtual void RefreshChartsType()
        {
            SeriesType[] t = new SeriesType[FLayout.fYAxisMeasures.Count];
            for (int i = 0; i < t.Length; i++) t[i] = i < fChartsType.Length ? fChartsType[i] : SeriesType.USUAL;
            fChartsType = t;
        }

        /// <summary>Gives every level the paging settings and shows the result.</summary>
        public void UpdateLevelsPageStatus(bool AllowPaging, int LinesInPage)
        {
            if (FDimensions == null) return;
            foreach (THierarchy h in FDimensions.SelectMany(d => d.Hierarchies))
                if (h.Levels != null)
                    foreach (TLevel l in h.Levels)
                    {
                        l.FPagerSettings.AllowPaging = AllowPaging;
                        l.FPagerSettings.LinesInPage = LinesInPage;
                    }
            LayoutChanged();
        }

        /// <summary>The least and greatest value of the address's measure over the cells of its line; null when unknown.</summary>
        internal Dual<double> GetMeasureRange(ICubeAddress Address)
        {
            if (FEngine == null || Address == null || Address.Measure == null || Address.IsCalculatedByExpression) return null;
            TLine line = FEngine.RetrieveLine(Address);
            return line == null ? null : line.GetRange();
        }

        /// <summary>The first member (of any hierarchy) with this unique or display name; null when none.</summary>
        public TMember FindMemberByName(string Name)
        {
            if (FDimensions == null || string.IsNullOrEmpty(Name)) return null;
            double d;
            if (double.TryParse(Name, out d)) return null;
            foreach (TDimension dim in FDimensions)
                foreach (THierarchy h in dim.Hierarchies)
                {
                    TMember m = h.FindMemberByUniqueName(Name);
                    if (m != null) return m;
                }
            string[] parts = System.Text.RegularExpressions.Regex.Matches(Name, @"\[([^\]]*)\]").Cast<System.Text.RegularExpressions.Match>()
                .Select(x => x.Groups[1].Value).ToArray();
            if (parts.Length == 0) parts = new[] { Name.Trim() };
            string last = parts[parts.Length - 1];
            THierarchy only = parts.Length > 1 ? FDimensions.FindHierarchy("[" + parts[0] + "]") : null;
            if (only == null && parts.Length > 2) only = FDimensions.FindHierarchy("[" + parts[0] + "].[" + parts[1] + "]");
            foreach (TDimension dim in FDimensions)
                foreach (THierarchy h in dim.Hierarchies)
                {
                    if (only != null && h != only) continue;
                    if (h.Levels == null) continue;
                    foreach (TLevel l in h.Levels)
                        foreach (TMember m in l.FMembers)
                            if (string.Equals(m.DisplayName, last, StringComparison.CurrentCultureIgnoreCase)) return m;
                }
            return null;
        }
        #endregion

        #region updating and events
        public void BeginUpdate()
        {
            fUpdateCounter++;
        }

        public void EndUpdate()
        {
            if (fUpdateCounter > 0) fUpdateCounter--;
            if (fUpdateCounter == 0 && fChanged)
            {
                fChanged = false;
                EndChange(TGridEventType.geEndUpdate);
            }
        }

        [Browsable(false)]
        public bool IsUpdating { get { return fUpdateCounter > 0; } }

        /// <summary>Raised after every change of the grid's state.</summary>
        public event EventHandler<TGridEventArgs> OnGridEvent;
        /// <summary>Gives the values of calculated members (and measures) before their expressions do.</summary>
        public event EventHandler<TCalcMemberArgs> OnCalcMember;
        /// <summary>Gives the values of cells shown in a show mode added by caption (ShowModes.Add).</summary>
        public event EventHandler<TShowMeasureArgs> OnShowMeasure;
        /// <summary>Raised when the grid has made its measures from the cube (add show modes here); a handler added to an active grid is called at once.</summary>
        public event EventHandler OnInitMeasures
        {
            add { fOnInitMeasures += value; if (Active && value != null) value(this, EventArgs.Empty); }
            remove { fOnInitMeasures -= value; }
        }
        private EventHandler fOnInitMeasures;
        /// <summary>Compares two members of a level for its sort order.</summary>
        public event EventHandler<TEventMemberSortArgs> OnMemberSort;
        /// <summary>Lets a handler hide members from the axes.</summary>
        public event EventHandler<TAllowDisplayMemberArgs> OnAllowDisplayMember;
        /// <summary>Raised before a cell's context menu shows.</summary>
        public event EventHandler<GetPopupMenuEventArgs> GetPopupMenu;
        /// <summary>Raised with drillthrough results; a handler that shows them itself sets Handled.</summary>
        public event EventHandler<TDrillthroughEventArgs> Drillthrough;

        /// <summary>
        /// Ends a change: rebuilds the cell set when the change alters the layout (unless inside
        /// BeginUpdate/EndUpdate, where it is done at the end), which raises geRebuildNodes, then raises OnGridEvent.
        /// </summary>
        public virtual void EndChange(TGridEventType EventType, params object[] Data)
        {
            if (fUpdateCounter > 0 && EventType != TGridEventType.geActiveChanged)
            {
                fChanged = true;
                return;
            }
            bool rebuild = Active && EventType != TGridEventType.geActiveChanged;
            if (rebuild) CellSet.Rebuild();
            if (OnGridEvent != null && !(rebuild && EventType == TGridEventType.geRebuildNodes)) OnGridEvent(this, new TGridEventArgs(this, EventType, Data));
        }

        /// <summary>Tells the views that the cell set was laid out afresh (or is gone): they redraw on geRebuildNodes.</summary>
        internal void CellsRebuilt()
        {
            if (OnGridEvent != null) OnGridEvent(this, new TGridEventArgs(this, TGridEventType.geRebuildNodes));
        }

        internal void LayoutChanged()
        {
            EndChange(TGridEventType.geRebuildNodes);
        }

        internal void MeasureVisibilityChanged(TMeasure m)
        {
            if (m.Visible && FLayout.fYAxisMeasures.Count == 0 && CellsetMode == TCellsetMode.cmChart)
                FLayout.fYAxisMeasures.Add(new TMeasureGroup { m });
            EndChange(TGridEventType.gePivotAction, m);
        }

        /// <summary>Recomputes after a filter changed.</summary>
        internal void FilterChanged()
        {
            if (FEngine != null) FEngine.ClearLines();
            UpdateFilteredLevels();
            EndChange(TGridEventType.geFilterAction);
        }

        /// <summary>Lists the hierarchies with hidden members and the levels with context filters, which the engine checks per fact row.</summary>
        internal void UpdateFilteredLevels()
        {
            FFilteredHierarchies.Clear();
            FFilteredLevels.Clear();
            if (FDimensions == null) return;
            foreach (TDimension d in FDimensions)
                foreach (THierarchy h in d.Hierarchies)
                {
                    if (h.Levels == null) continue;
                    if (h.Filtered) FFilteredHierarchies.Add(h);
                    foreach (TLevel l in h.Levels)
                        if (l.FFilter != null && l.FFilter.FilterType != TOLAPFilterType.ftOnValue) FFilteredLevels.Add(l);
                }
        }

        internal TCalcMemberArgs DoCalcMember(TEvaluator Evaluator)
        {
            if (OnCalcMember == null) return null;
            TCalcMemberArgs e = new TCalcMemberArgs();
            e.fEvaluator = Evaluator;
            OnCalcMember(this, e);
            return e;
        }

        internal TShowMeasureArgs DoShowMeasure(ICubeAddress Address, TMeasureShowMode Mode, object Data)
        {
            if (OnShowMeasure == null) return null;
            TShowMeasureArgs e = new TShowMeasureArgs(new TEvaluator(this, Address), Mode, Data,
                SiblingsOf(Address, FLayout.fColumnAxis));
            OnShowMeasure(this, e);
            return e;
        }

        private static IList<TMember> SiblingsOf(ICubeAddress a, List<THierarchy> axis)
        {
            for (int i = axis.Count - 1; i >= 0; i--)
            {
                TMember m = a.GetMemberByHierarchy(axis[i]);
                if (m != null) return m.FLevel.GetChildren(m.FParent).Where(x => x.FVisible).ToList();
            }
            return new List<TMember>();
        }

        internal bool HasMemberSortHandler { get { return OnMemberSort != null; } }

        internal int DoMemberSort(TMember a, TMember b, TMembersSortType Method)
        {
            int d = a.FCubeMember == null || b.FCubeMember == null ? 0 : a.FCubeMember.ID.CompareTo(b.FCubeMember.ID);
            if (Method == TMembersSortType.msNameAsc) d = string.Compare(a.DisplayName, b.DisplayName, StringComparison.CurrentCulture);
            if (Method == TMembersSortType.msNameDesc) d = string.Compare(b.DisplayName, a.DisplayName, StringComparison.CurrentCulture);
            TEventMemberSortArgs e = new TEventMemberSortArgs(a, b, Method, d);
            OnMemberSort(this, e);
            return e.Result;
        }

        internal bool AllowDisplayMember(TMember m)
        {
            if (OnAllowDisplayMember == null) return true;
            ICubeAddress a = new ICubeAddress(this);
            a.AddMember(m);
            TAllowDisplayMemberArgs e = new TAllowDisplayMemberArgs(a, m, false);
            OnAllowDisplayMember(this, e);
            return e.Allow;
        }

        internal void DoGetPopupMenu(GetPopupMenuEventArgs e)
        {
            if (GetPopupMenu != null) GetPopupMenu(this, e);
        }

        /// <summary>Offers drillthrough results to the Drillthrough handlers; true when one of them showed them.</summary>
        internal bool OnDrillthrough(System.Data.DataSet Data)
        {
            if (Drillthrough == null) return false;
            TDrillthroughEventArgs e = new TDrillthroughEventArgs(Data);
            Drillthrough(this, e);
            return e.Handled;
        }
        #endregion

        #region pivoting
        private void RemoveEverywhere(THierarchy h)
        {
            FLayout.fRowAxis.Remove(h);
            FLayout.fColumnAxis.Remove(h);
            FLayout.fPageAxis.Remove(h);
            FLayout.fDetailsAxis.Remove(h);
            if (FLayout.fColorAxisItem == h) FLayout.fColorAxisItem = null;
            if (FLayout.fSizeAxisItem == h) FLayout.fSizeAxisItem = null;
            if (FLayout.fShapeAxisItem == h) FLayout.fShapeAxisItem = null;
        }

        private void UpdateColumnLevels()
        {
            FLayout.fColumnLevels.Clear();
            foreach (THierarchy h in FLayout.fColumnAxis) FLayout.fColumnLevels.Add(h.Levels != null && h.Levels.Count > 0 ? (IDescriptionable)h.Levels[0] : h);
            FLayout.fRowLevels.Clear();
            foreach (THierarchy h in FLayout.fRowAxis) FLayout.fRowLevels.Add(h.Levels != null && h.Levels.Count > 0 ? (IDescriptionable)h.Levels[0] : h);
        }

        /// <summary>Puts the hierarchy on an area (rows, columns, pages, details, color, size, shape; laTree the rows, laDimGroup the columns) at Position (an index; the end otherwise); other areas take it off the axes.</summary>
        public void PivotingP(THierarchy Source, TLayoutArea DestArea, object Position, TLayoutArea From)
        {
            if (Source == null) return;
            Source.InitHierarchy(-1);
            // Dropped from the tree on the grid body (laTree, laDimGroup for dates): dates go to the columns, the others to the rows.
            if (DestArea == TLayoutArea.laTree) DestArea = TLayoutArea.laRow;
            if (DestArea == TLayoutArea.laDimGroup) DestArea = TLayoutArea.laColumn;
            RemoveEverywhere(Source);
            List<THierarchy> axis = FLayout.AxisOf(DestArea);
            if (axis != null)
            {
                int i = Position is int ? Math.Max(0, Math.Min((int)Position, axis.Count)) : axis.Count;
                axis.Insert(i, Source);
            }
            else if (DestArea == TLayoutArea.laColor) FLayout.fColorAxisItem = Source;
            else if (DestArea == TLayoutArea.laSize) FLayout.fSizeAxisItem = Source;
            else if (DestArea == TLayoutArea.laShape) FLayout.fShapeAxisItem = Source;
            UpdateColumnLevels();
            EndChange(TGridEventType.gePivotAction, Source, DestArea);
        }

        /// <summary>Puts the measure on an area: shown values (rows, columns or values area; the Y axis in a group for charts), the X axis (columns of a chart), color, size or shape; laNone and laTree hide it. Returns the measure's group.</summary>
        public TMeasureGroup PivotingP(TMeasure Source, TLayoutArea DestArea, TMeasureGroup DestGroup, TLayoutArea From)
        {
            if (Source == null) return null;
            BeginUpdate();
            try
            {
                TMeasureGroup result = null;
                RemoveMeasure(Source, From);
                switch (DestArea)
                {
                    case TLayoutArea.laNone:
                    case TLayoutArea.laTree:
                        Source.Visible = false;
                        break;
                    case TLayoutArea.laColor: FLayout.fColorAxisItem = Source; break;
                    case TLayoutArea.laSize: FLayout.fSizeAxisItem = Source; break;
                    case TLayoutArea.laShape: FLayout.fShapeAxisItem = Source; break;
                    case TLayoutArea.laColumn:
                        if (CellsetMode == TCellsetMode.cmChart) FLayout.fXAxisMeasure = Source;
                        Source.Visible = true;
                        break;
                    default:
                        if (CellsetMode == TCellsetMode.cmChart)
                        {
                            result = DestGroup ?? new TMeasureGroup();
                            if (!FLayout.fYAxisMeasures.Contains(result)) FLayout.fYAxisMeasures.Add(result);
                            if (!result.Contains(Source)) result.Add(Source);
                        }
                        Source.Visible = true;
                        break;
                }
                EndChange(TGridEventType.gePivotAction, Source, DestArea);
                return result;
            }
            finally
            {
                EndUpdate();
            }
        }

        private void RemoveMeasure(TMeasure m, TLayoutArea From)
        {
            foreach (TMeasureGroup g in FLayout.fYAxisMeasures) g.Remove(m);
            FLayout.fYAxisMeasures.RemoveAll(g => g.Count == 0);
            if (FLayout.fXAxisMeasure == m) FLayout.fXAxisMeasure = null;
            if (FLayout.fColorAxisItem == m) FLayout.fColorAxisItem = null;
            if (FLayout.fSizeAxisItem == m) FLayout.fSizeAxisItem = null;
            if (FLayout.fShapeAxisItem == m) FLayout.fShapeAxisItem = null;
        }

        public void PivotingFirst(THierarchy Source, TLayoutArea DestArea)
        {
            PivotingP(Source, DestArea, 0, TLayoutArea.laNone);
        }

        public void PivotingLast(THierarchy Source, TLayoutArea DestArea)
        {
            PivotingP(Source, DestArea, null, TLayoutArea.laNone);
        }

        /// <summary>Takes the hierarchy off the grid's areas.</summary>
        public void PivotingOutP(THierarchy Source, TLayoutArea From)
        {
            if (Source == null) return;
            RemoveEverywhere(Source);
            UpdateColumnLevels();
            EndChange(TGridEventType.gePivotAction, Source, TLayoutArea.laNone);
        }

        /// <summary>Takes the measure off an area; Hide also hides it.</summary>
        public void PivotingOutP(TMeasure Source, bool Hide, TLayoutArea From)
        {
            if (Source == null) return;
            BeginUpdate();
            try
            {
                RemoveMeasure(Source, From);
                if (Hide) Source.Visible = false;
                EndChange(TGridEventType.gePivotAction, Source, TLayoutArea.laNone);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>Whether moving a hierarchy from an area recalculates at once (always for the desktop engine).</summary>
        internal TCalcBeh CalcBehavior(TLayoutArea From)
        {
            return TCalcBeh.cbAuto;
        }

        /// <summary>Shows only the given cells' members on the column and row axes (the others are hidden).</summary>
        public void FilterPoints(IList<ICubeAddress> Addresses)
        {
            BeginUpdate();
            try
            {
                foreach (THierarchy h in FLayout.fRowAxis.Concat(FLayout.fColumnAxis).Concat(FLayout.fDetailsAxis))
                {
                    HashSet<TMember> keep = new HashSet<TMember>();
                    foreach (ICubeAddress a in Addresses)
                    {
                        TMember m = a.GetMemberByHierarchy(h);
                        for (; m != null; m = m.FParent) keep.Add(m);
                    }
                    if (keep.Count == 0) continue;
                    h.BeginUpdate();
                    foreach (TLevel l in h.Levels)
                        foreach (TMember m in l.FMembers)
                            if (!keep.Contains(m) && !keep.Any(k => m.IsAncestorFor(k) || k.IsAncestorFor(m))) m.Visible = false;
                    h.EndUpdate();
                }
                FilterChanged();
            }
            finally
            {
                EndUpdate();
            }
        }
        #endregion

        #region saving and loading
        /// <summary>Saves the grid's state (layout, measures, filters, drill state) to the stream, after the cube's structure and data when Content has CubeData.</summary>
        public void SaveUncompressed(Stream Stream, TStreamContent Content)
        {
            BinaryWriter w = new BinaryWriter(Stream);
            TStreamUtils.WriteTag(w, Tags.tgOLAPGrid);
            TStreamUtils.WriteTag(w, Tags.tgOLAPGrid_Mode);
            TStreamUtils.WriteInt32(w, (int)Content);
            if ((Content & TStreamContent.CubeData) != 0)
            {
                MemoryStream cube = new MemoryStream();
                Cube.SaveToStream(cube);
                TStreamUtils.WriteStream(w, cube, Tags.tgOLAPCube);
            }
            if (Active && (Content & TStreamContent.GridState) != 0)
            {
                TStreamUtils.WriteTag(w, Tags.tgOLAPGrid_Dimensions);
                List<THierarchy> hs = FDimensions.SelectMany(d => d.Hierarchies).ToList();
                TStreamUtils.WriteInt32(w, hs.Count);
                foreach (THierarchy h in hs) TStreamUtils.WriteStreamedObject(w, h, Tags.tgHierarchy);
                TStreamUtils.WriteStreamedObject(w, FMeasures, Tags.tgOLAPGrid_Measures);
                TStreamUtils.WriteStreamedObject(w, FLayout, Tags.tgOLAPGrid_Layout);
                TStreamUtils.WriteStreamedObject(w, CellSet, Tags.tgOLAPGrid_Cellset);
            }
            if ((Content & TStreamContent.GridAppearance) != 0)
            {
                TStreamUtils.WriteTag(w, Tags.tgOLAPGrid_XMLStream);
                TStreamUtils.WriteString(w, FCurrencyFormatString);
            }
            TStreamUtils.WriteTag(w, Tags.tgOLAPGrid_EOT);
            w.Flush();
        }

        public void SaveUncompressed(string FileName, TStreamContent Content)
        {
            using (FileStream f = File.Create(FileName)) SaveUncompressed(f, Content);
        }

        /// <summary>Restores a state saved by SaveUncompressed (the cube must be active for the grid state, or saved with it).</summary>
        public void Load(Stream Stream)
        {
            BinaryReader r = new BinaryReader(Stream);
            TStreamUtils.CheckTag(r, Tags.tgOLAPGrid);
            BeginUpdate();
            try
            {
                for (Tags tag = TStreamUtils.ReadTag(r); tag != Tags.tgOLAPGrid_EOT; tag = TStreamUtils.ReadTag(r))
                {
                    switch (tag)
                    {
                        case Tags.tgOLAPCube:
                            MemoryStream cube = new MemoryStream();
                            TStreamUtils.ReadStream(r, cube);
                            cube.Position = 0;
                            Cube.LoadFromStream(cube);
                            Cube_ActiveChanged(Cube, EventArgs.Empty);
                            break;
                        case Tags.tgOLAPGrid_Dimensions:
                            int n = TStreamUtils.ReadInt32(r);
                            for (int i = 0; i < n; i++)
                            {
                                TStreamUtils.CheckTag(r, Tags.tgHierarchy);
                                THierarchy tmp = new THierarchy(new TDimension(this, null));
                                MemoryStream body = CopyBody(r);
                                TStreamUtils.ReadStreamedObject(new BinaryReader(body), tmp);
                                THierarchy h = FDimensions == null ? null : FDimensions.FindHierarchy(tmp.UniqueName);
                                if (h == null) continue;
                                body.Position = 0;
                                h.ResetFilter();
                                foreach (TLevel l in h.Levels)
                                    foreach (TCustomMember c in l.FMembers.OfType<TCustomMember>().ToList()) l.RemoveMember(c);
                                TStreamUtils.ReadStreamedObject(new BinaryReader(body), h);
                            }
                            break;
                        case Tags.tgOLAPGrid_Measures: if (FMeasures != null) TStreamUtils.ReadStreamedObject(r, FMeasures); else TStreamUtils.SkipValue(r); break;
                        case Tags.tgOLAPGrid_Layout:
                            if (!Active) { TStreamUtils.SkipValue(r); break; }
                            TStreamUtils.ReadStreamedObject(r, FLayout);
                            UpdateColumnLevels();
                            break;
                        case Tags.tgOLAPGrid_Cellset: if (Active) TStreamUtils.ReadStreamedObject(r, CellSet); else TStreamUtils.SkipValue(r); break;
                        case Tags.tgOLAPGrid_XMLStream: FCurrencyFormatString = TStreamUtils.ReadString(r); break;
                        default: TStreamUtils.SkipValue(r); break;
                    }
                }
                if (FEngine != null) FEngine.ClearLines();
                UpdateFilteredLevels();
                EndChange(TGridEventType.gePivotAction);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>The bytes of the streamed value at the reader (kind, length and body) as a stream of their own.</summary>
        private static MemoryStream CopyBody(BinaryReader r)
        {
            byte kind = r.ReadByte();
            long length = r.ReadInt64();
            MemoryStream m = new MemoryStream();
            BinaryWriter w = new BinaryWriter(m);
            w.Write(kind);
            w.Write(length);
            w.Write(r.ReadBytes((int)length));
            w.Flush();
            m.Position = 0;
            return m;
        }

        public void Load(string FileName)
        {
            using (FileStream f = File.OpenRead(FileName)) Load(f);
        }

        /// <summary>Saves and loads the grid state as XML files.</summary>
        [Browsable(false)]
        public TOLAPGridSerializer Serializer
        {
            get { return fSerializer ?? (fSerializer = new TOLAPGridSerializer(this)); }
        }
        #endregion
    }
}
