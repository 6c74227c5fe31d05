using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Computes cell values for a grid from its cube: keeps the metalines (one per set of levels)
    /// with their lines, has the cube-specific subclass fill them, and works out calculated
    /// members and measures, groups and show modes on top.
    /// </summary>
    [Serializable]
    public abstract class TCubeEngine
    {
        [NonSerialized] internal TCyriTia FCube;
        [NonSerialized] internal TCustomOLAPGrid FGrid;
        [NonSerialized] internal Dictionary<string, TMetaLine> fMetaLines = new Dictionary<string, TMetaLine>();

        protected TCubeEngine() { }

        internal TCubeEngine(TCyriTia ACube, TCustomOLAPGrid AGrid)
        {
            FCube = ACube;
            FGrid = AGrid;
        }

        public TCustomOLAPGrid Grid { get { return FGrid; } }
        public TCyriTia Cube { get { return FCube; } }

        /// <summary>Makes the metaline of the levels (cube level numbers).</summary>
        internal virtual TMetaLine CreateMetaline(TCustomOLAPGrid Grid, IList<int> LevelIndexes)
        {
            return new TMetaLine(Grid, LevelIndexes);
        }

        /// <summary>The metaline with this ID (the dot-joined level numbers), made on first use.</summary>
        internal TMetaLine GetMetaline(string LineID)
        {
            TMetaLine ml;
            if (!fMetaLines.TryGetValue(LineID ?? "", out ml))
            {
                List<int> ids = string.IsNullOrEmpty(LineID) ? new List<int>() : LineID.Split('.').Select(int.Parse).ToList();
                ml = CreateMetaline(FGrid, ids);
                fMetaLines.Add(LineID ?? "", ml);
            }
            return ml;
        }

        /// <summary>Drops every line, so values are computed afresh (after filters or members changed).</summary>
        public void ClearLines()
        {
            foreach (TMetaLine ml in fMetaLines.Values) ml.ClearLines();
            fMetaLines.Clear();
        }

        internal virtual void SetActive(bool Value)
        {
            ClearLines();
        }

        /// <summary>True when the cube's data gives the measure (not an expression).</summary>
        internal bool CalculatedByServer(TMeasure Measure)
        {
            return Measure != null && !Measure.IsCalculated;
        }

        /// <summary>Fills ALine with the cells restricted to src's members (all cells for an empty src).</summary>
        internal abstract void RetrieveLine2(Dictionary<TLevel, List<TMember>> src, TLine ALine);

        /// <summary>The value of the address's expression (calculated member or measure).</summary>
        internal abstract object DoCalculateExpression(TCustomOLAPGrid Grid, ICubeAddress Address, TEvaluator context);

        public virtual void Drillthrough(ICubeAddress Address, DataTable dataTable, int RowsToFetch, ICollection<string> columns)
        {
            Drillthrough(new ICubeAddress[] { Address }, null, dataTable, RowsToFetch, columns, TDrillThroughMethod.ByNames);
        }

        public virtual void Drillthrough(ICubeAddress Address, DataTable dataTable, int RowsToFetch, ICollection<string> columns, TDrillThroughMethod DrillThroughMethod)
        {
            Drillthrough(new ICubeAddress[] { Address }, null, dataTable, RowsToFetch, columns, DrillThroughMethod);
        }

        /// <summary>The rows of a cube action's drillthrough Statement; an engine without statements reads the address's rows.</summary>
        public virtual void Drillthrough(ICubeAddress Address, DataTable dataTable, string Statement)
        {
            Drillthrough(Address, dataTable, 0, null);
        }

        /// <summary>Fills dataTable with the fact rows behind the addresses.</summary>
        public abstract void Drillthrough(IList<ICubeAddress> addresses, IList<TMeasure> measures, DataTable dataTable, int RowsToFetch, ICollection<string> columns, TDrillThroughMethod DrillThroughMethod);

        /// <summary>Writes NewValue into the cube at Address.</summary>
        public abstract void Writeback(ICubeAddress Address, object NewValue, TWritebackMethod? Method);

        /// <summary>The line of the address's measure (normal mode unless given), filled from the cube on first use.</summary>
        internal TLine RetrieveLine(ICubeAddress a, TMeasureShowMode Mode = null)
        {
            TMetaLine ml = GetMetaline(a.FLineID);
            TLine line = ml.GetLine(a.FHierID, a.Measure, Mode ?? a.Measure.ShowModes[0]);
            if (line != null && !line.fRetrieved)
            {
                line.fCurrentMap.AddRequest(new Dictionary<TLevel, TMember>(), line);
                line.fCurrentMap.DoRetrieveData(line);
                line.fRetrieved = true;
            }
            return line;
        }

        /// <summary>The value of the cell at the address in its show mode; false when empty.</summary>
        public bool GetCellValue(ICubeAddress Address, out object Value)
        {
            string f;
            return GetCellValue(Address, out Value, out f);
        }

        /// <summary>As GetCellValue; Formatted is the text an event handler gave for the cell (null otherwise).</summary>
        internal bool GetCellValue(ICubeAddress Address, out object Value, out string Formatted)
        {
            Formatted = null;
            Value = null;
            if (Address == null || Address.Measure == null || FCube == null || !FCube.Active) return false;
            TMeasureShowMode mode = Address.MeasureMode;
            if (mode == null || mode.FMode == TMeasureShowModeType.smNormal)
                Value = GetValue(Address, out Formatted);
            else
                Value = ShowModeValue(Address, mode, out Formatted);
            return Value != null;
        }

        /// <summary>The value in the normal show mode.</summary>
        internal object GetValue(ICubeAddress a)
        {
            string f;
            return GetValue(a, out f);
        }

        private object GetValue(ICubeAddress a, out string Formatted)
        {
            Formatted = null;
            foreach (TMember m in a.FLevelsAndMembers.Values)
            {
                TGroupMember g = m as TGroupMember;
                if (g != null) return GroupValue(a, g);
            }
            if (a.IsCalculatedByExpression)
            {
                TEvaluator ev = new TEvaluator(FGrid, a);
                TCalcMemberArgs args = FGrid.DoCalcMember(ev);
                if (args != null && (args.ReturnData != null || args.ReturnValue != null))
                {
                    Formatted = args.ReturnValue;
                    return args.ReturnData ?? args.ReturnValue;
                }
                if (ev.CalculatedMembers.Count == 0 && string.IsNullOrEmpty(a.Measure.Expression)) return null;
                try
                {
                    return DoCalculateExpression(FGrid, a, ev);
                }
                catch (Exception)
                {
                    // A wrong or looping expression shows as an error in its cell instead of stopping the whole grid.
                    Formatted = "#ERR";
                    return null;
                }
            }
            TLine line = RetrieveLine(a);
            object v;
            return line != null && line.GetCell(a, out v) ? v : null;
        }

        /// <summary>
        /// A group's value: its cell in the line where the engine merges the grouped members' rows
        /// into the group (the desktop engine); else its members' values folded by the measure's
        /// aggregate function, where their values are enough for it.
        /// </summary>
        internal virtual object GroupValue(ICubeAddress a, TGroupMember g)
        {
            TLine line = a.IsCalculatedByExpression ? null : RetrieveLine(a);
            object v;
            if (line != null && line.GetCell(a, out v)) return v;
            List<double> d = new List<double>();
            foreach (TMember m in g.FGroupedMembers)
            {
                ICubeAddress a1 = a.Clone();
                a1.AddMember(m);
                double? x = ToDouble(GetValue(a1));
                if (x != null) d.Add(x.Value);
            }
            if (d.Count == 0) return null;
            switch (a.Measure.AggregateFunction)
            {
                case TFunction.Min: return d.Min();
                case TFunction.Max: return d.Max();
                case TFunction.Avg: case TFunction.Median: case TFunction.DistinctCount:
                case TFunction.Var: case TFunction.VarP: case TFunction.StdDev: case TFunction.StdDevP: return null;
                default: return d.Sum();
            }
        }

        internal static double? ToDouble(object v)
        {
            if (v == null) return null;
            try { return Convert.ToDouble(v); }
            catch (Exception) { return null; }
        }

        /// <summary>The normal-mode value of the address with Member put in place of the hierarchy's member (removed when null).</summary>
        internal double? GetDouble(ICubeAddress a, TMember Member, THierarchy Hierarchy)
        {
            ICubeAddress a1 = a.Clone();
            if (Member == null) a1.RemoveHierarchy(Hierarchy); else a1.AddMember(Member);
            return ToDouble(GetValue(a1));
        }

        private ICubeAddress Without(ICubeAddress a, IEnumerable<THierarchy> axis)
        {
            ICubeAddress r = a.Clone();
            foreach (THierarchy h in axis) r.RemoveHierarchy(h);
            return r;
        }

        /// <summary>The address with the axis's innermost member replaced by its parent (or removed at the top).</summary>
        private ICubeAddress ParentOf(ICubeAddress a, List<THierarchy> axis)
        {
            ICubeAddress r = a.Clone();
            for (int i = axis.Count - 1; i >= 0; i--)
            {
                TMember m = r.GetMemberByHierarchy(axis[i]);
                if (m == null) continue;
                if (m.FParent != null) r.AddMember(m.FParent); else r.RemoveHierarchy(axis[i]);
                break;
            }
            return r;
        }

        private object Percent(ICubeAddress a, ICubeAddress total)
        {
            double? v = ToDouble(GetValue(a));
            double? t = ToDouble(GetValue(total));
            if (v == null || t == null || t.Value == 0) return null;
            return v.Value / t.Value;
        }

        /// <summary>The rank (1 for the greatest) of the address's value among its siblings on the axis's innermost hierarchy.</summary>
        private object Rank(ICubeAddress a, List<THierarchy> axis)
        {
            double? v = ToDouble(GetValue(a));
            if (v == null) return null;
            for (int i = axis.Count - 1; i >= 0; i--)
            {
                TMember m = a.GetMemberByHierarchy(axis[i]);
                if (m == null) continue;
                int rank = 1;
                foreach (TMember s in m.FLevel.GetChildren(m.FParent))
                {
                    if (s == m || !s.FVisible) continue;
                    double? d = GetDouble(a, s, axis[i]);
                    if (d != null && d.Value > v.Value) rank++;
                }
                return rank;
            }
            return 1;
        }

        private object ShowModeValue(ICubeAddress a, TMeasureShowMode mode, out string Formatted)
        {
            Formatted = null;
            TAxesLayout l = FGrid.AxesLayout;
            if (mode.fIntelligence != null) return mode.fIntelligence.Calculate(this, a);
            switch (mode.FMode)
            {
                case TMeasureShowModeType.smPercentRowTotal: return Percent(a, Without(a, l.fColumnAxis));
                case TMeasureShowModeType.smPercentColTotal: return Percent(a, Without(a, l.fRowAxis));
                case TMeasureShowModeType.smPercentGrandTotal: return Percent(a, Without(a, l.fRowAxis.Concat(l.fColumnAxis)));
                case TMeasureShowModeType.smPercentParentRowItem: return Percent(a, ParentOf(a, l.fRowAxis));
                case TMeasureShowModeType.smPercentParentColItem: return Percent(a, ParentOf(a, l.fColumnAxis));
                case TMeasureShowModeType.smRowRank: return Rank(a, l.fColumnAxis);
                case TMeasureShowModeType.smColumnRank: return Rank(a, l.fRowAxis);
                case TMeasureShowModeType.smKPIGoal:
                case TMeasureShowModeType.smKPIStatus:
                case TMeasureShowModeType.smKPITrend:
                case TMeasureShowModeType.smKPIWeight:
                    // The cube gives each part of a KPI in a line of its own.
                    TLine line = RetrieveLine(a, mode);
                    object v;
                    return line != null && line.GetCell(a, out v) ? v : null;
                case TMeasureShowModeType.smSpecifiedByEvent:
                    object data = GetValue(a);
                    TShowMeasureArgs args = FGrid.DoShowMeasure(a, mode, data);
                    if (args == null) return data;
                    Formatted = args.ReturnValue;
                    return args.ReturnData ?? (object)args.ReturnValue;
                default: return GetValue(a);
            }
        }
    }
}
