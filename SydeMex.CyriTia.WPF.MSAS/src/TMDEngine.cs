using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.AnalysisServices.AdomdClient;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.MSAS
{
    /// <summary>
    /// The engine of the server cube: every line, calculated cell, drillthrough and writeback is
    /// an MDX statement sent through ADOMD.NET. Hidden members of hierarchies that take filters
    /// into calculations are left out by subcubes of the visible ones.
    /// </summary>
    [Serializable]
    public class TMDEngine : TCubeEngine
    {
        internal TMDEngine(TCyriTia ACube, TCustomOLAPGrid AGrid) : base(ACube, AGrid) { }

        public TMDEngine() { }

        private TMDCube MDCube
        {
            get { return (TMDCube)FCube; }
        }

        internal override TMetaLine CreateMetaline(TCustomOLAPGrid Grid, IList<int> LevelIndexes)
        {
            return new TMDMetaLine(Grid, LevelIndexes);
        }

        /// <summary>The server unique name of a grid member; null for one the server does not know (group, calculated).</summary>
        private string Name(TMember Member)
        {
            string s;
            return Member != null && Member.FCubeMember != null && MDCube.fMemberNames.TryGetValue(Member.FCubeMember, out s) ? s : null;
        }

        private List<string> Names(IEnumerable<TMember> Members)
        {
            return Members.Select(Name).Where(s => s != null).ToList();
        }

        private static bool AllVisible(TMember m)
        {
            return m.FVisible && m.FChildren.All(AllVisible) && m.FNextLevelChildren.All(AllVisible);
        }

        /// <summary>The highest members that are visible with all their descendants.</summary>
        private void AddVisible(TMember m, List<string> Result)
        {
            if (!m.FVisible) return;
            string s = Name(m);
            if (s != null && AllVisible(m)) { Result.Add(s); return; }
            foreach (TMember c in m.FChildren.Concat(m.FNextLevelChildren)) AddVisible(c, Result);
        }

        /// <summary>
        /// One set of visible members per filtered hierarchy, and one set of the members passing
        /// each caption or date filter, of the hierarchies taking filters into calculations.
        /// </summary>
        private List<ICollection<string>> Filters()
        {
            List<ICollection<string>> r = new List<ICollection<string>>();
            foreach (THierarchy h in FGrid.FFilteredHierarchies)
            {
                if (!h.FTakeFiltersIntoCalculations || h.FLevels == null || h.FLevels.Count == 0) continue;
                List<string> names = new List<string>();
                foreach (TMember m in h.FLevels[0].FMembers)
                    if (m.FParent == null) AddVisible(m, names);
                r.Add(names);
            }
            foreach (TLevel l in FGrid.FFilteredLevels)
            {
                string set = l.Hierarchy.FTakeFiltersIntoCalculations ? TMDXBuilder.FilterSet(l.Filter.MDXLevelName ?? l.UniqueName,
                    l.Filter.FilterType, l.Filter.FilterCondition, l.Filter.FirstValue, l.Filter.SecondValue) : null;
                if (set != null) r.Add(new[] { set });
            }
            return r;
        }

        private CellSet Execute(string mdx)
        {
            using (AdomdCommand c = MDCube.Command(mdx)) return c.ExecuteCellSet();
        }

        /// <summary>
        /// Asks the server for the line's measure over the cross join of its levels (each cut to
        /// src's members of it, when src has some) and stores the non-empty cells that pass the
        /// measure's filter.
        /// </summary>
        internal override void RetrieveLine2(Dictionary<TLevel, List<TMember>> src, TLine ALine)
        {
            TMDLine line = ALine as TMDLine;
            if (line == null || line.Measure == null) return;
            List<string> sets = new List<string>();
            foreach (TLevel l in line.Levels)
            {
                List<TMember> ms;
                // The one level of a parent-child hierarchy holds the members of all its server levels.
                sets.Add(TMDXBuilder.LevelSet(l.Hierarchy.Origin == THierarchyOrigin.hoParentChild ? l.FCubeLevel.FHierarchy.UniqueName : l.FCubeLevel.FSourceHierarchy.UniqueName,
                    src != null && src.TryGetValue(l, out ms) ? Names(ms) : null));
            }
            string measure = line.fMode != null && line.fMode.FMode >= TMeasureShowModeType.smKPIValue ?
                TMDXBuilder.KPIPart(line.Measure.UniqueName, line.fMode.FMode) : line.Measure.UniqueName;
            CellSet cs = Execute(TMDXBuilder.LineQuery(MDCube.CubeName, measure, sets, Filters()));
            line.StartMergeSeries(0);
            if (line.Levels.Count == 0)
                Put(line, 0, cs.Cells[0].Value);
            else
            {
                PositionCollection rows = cs.Axes[1].Positions;
                for (int i = 0; i < rows.Count; i++)
                {
                    List<TMember> members = new List<TMember>();
                    for (int j = 0; j < line.Levels.Count; j++)
                    {
                        TCubeMember cm;
                        if (!MDCube.fMembersByName.TryGetValue(rows[i].Members[j].UniqueName, out cm)) break;
                        // The server totals every member itself: a parent-child member below the line's depth is left out, not put over its ancestor's cell.
                        TMember m = cm.RetrieveGridMember(line.Levels[j]);
                        if (m.FDepth > line.fDepthes[j]) break;
                        members.Add(m);
                    }
                    if (members.Count == line.Levels.Count) Put(line, line.FMetaLine.GetLineIdx(members), cs.Cells[0, i].Value);
                }
            }
            line.EndMergeSeries();
        }

        private static void Put(TMDLine line, long LineIdx, object Value)
        {
            if (Value == null) return;
            TMeasureFilter f = line.Measure.FFilter;
            if (f != null && !Info.MeetsMeasureFilter(Value, Value.GetType(), f)) return;
            line.fData[LineIdx] = Value;
        }

        /// <summary>
        /// Has the server evaluate the MDX expression of the calculated measure, or else of the
        /// first calculated member of the address with an expression, at the address. Each group
        /// of the address is a member of its hierarchy that the server aggregates from the members
        /// the group holds.
        /// </summary>
        internal override object DoCalculateExpression(TCustomOLAPGrid Grid, ICubeAddress Address, TEvaluator context)
        {
            TMeasure measure = Address.Measure;
            List<string> tuple = Names(Address.FLevelsAndMembers.Values);
            Dictionary<string, ICollection<string>> groups = new Dictionary<string, ICollection<string>>();
            foreach (TGroupMember g in Address.FLevelsAndMembers.Values.OfType<TGroupMember>())
            {
                string group = g.FLevel.FHierarchy.UniqueName + ".[__Group]";
                groups.Add(group, Names(g.FGroupedMembers));
                tuple.Add(group);
            }
            string name = null, expression = null, column = measure.UniqueName;
            if (measure.IsCalculated)
            {
                name = column = "[Measures].[__Expression]";
                expression = measure.Expression;
            }
            else if (context != null)
            {
                TCalculatedMember cm = context.CalculatedMembers.FirstOrDefault(c => !string.IsNullOrEmpty(c.Expression));
                if (cm == null) return null;
                name = cm.FLevel.FHierarchy.UniqueName + ".[__Expression]";
                expression = cm.Expression;
                tuple.Add(name);
            }
            return Execute(TMDXBuilder.ExpressionQuery(MDCube.CubeName, groups, name, expression, column, tuple, Filters())).Cells[0].Value;
        }

        /// <summary>
        /// A group's cell is the server's value for the group; with a calculated member that the
        /// program calculates (one without an expression) its members' values are folded.
        /// </summary>
        internal override object GroupValue(ICubeAddress a, TGroupMember g)
        {
            if (!a.IsCalculatedByExpression) return DoCalculateExpression(FGrid, a, null);
            if (a.FLevelsAndMembers.Values.OfType<TCalculatedMember>().Any(c => string.IsNullOrEmpty(c.Expression))) return base.GroupValue(a, g);
            try
            {
                return DoCalculateExpression(FGrid, a, new TEvaluator(FGrid, a));
            }
            catch (Exception)
            {
                // As in any calculated cell, a wrong expression leaves the cell empty instead of stopping the whole grid.
                return null;
            }
        }

        /// <summary>The addresses with each group member replaced by the members it holds.</summary>
        private static IEnumerable<ICubeAddress> Ungrouped(ICubeAddress a)
        {
            TGroupMember g = a.FLevelsAndMembers.Values.OfType<TGroupMember>().FirstOrDefault();
            if (g == null) return new[] { a };
            return g.FGroupedMembers.SelectMany(m =>
            {
                ICubeAddress a1 = a.Clone();
                a1.AddMember(m);
                return Ungrouped(a1);
            });
        }

        /// <summary>
        /// Fills dataTable with the server's DRILLTHROUGH rows of each address (of each given
        /// measure, or the address's own), up to RowsToFetch rows when positive; columns, when
        /// given, are the RETURN columns. Cells of calculated members have no rows.
        /// </summary>
        public override void Drillthrough(IList<ICubeAddress> addresses, IList<TMeasure> measures, DataTable dataTable, int RowsToFetch, ICollection<string> columns, TDrillThroughMethod DrillThroughMethod)
        {
            if (dataTable == null) return;
            dataTable.Clear();
            dataTable.Columns.Clear();
            foreach (ICubeAddress a in addresses.SelectMany(Ungrouped))
            {
                if (a.FLevelsAndMembers.Values.Any(m => m is TCalculatedMember)) continue;
                foreach (TMeasure m in measures != null && measures.Count > 0 ? measures : new List<TMeasure> { a.Measure })
                {
                    int rows = RowsToFetch > 0 ? RowsToFetch - dataTable.Rows.Count : 0;
                    if (RowsToFetch > 0 && rows <= 0) return;
                    List<string> tuple = Names(a.FLevelsAndMembers.Values);
                    if (m != null && !m.IsCalculated) tuple.Add(m.UniqueName);
                    using (AdomdCommand c = MDCube.Command(TMDXBuilder.Drillthrough(MDCube.CubeName, tuple, rows, columns)))
                    using (AdomdDataReader r = c.ExecuteReader())
                        dataTable.Load(r);
                }
            }
        }

        /// <summary>Fills dataTable with the rows of a drillthrough action's Statement (the address's rows when there is none).</summary>
        public override void Drillthrough(ICubeAddress Address, DataTable dataTable, string Statement)
        {
            if (string.IsNullOrEmpty(Statement))
            {
                base.Drillthrough(Address, dataTable, Statement);
                return;
            }
            dataTable.Clear();
            dataTable.Columns.Clear();
            using (AdomdCommand c = MDCube.Command(Statement))
            using (AdomdDataReader r = c.ExecuteReader())
                dataTable.Load(r);
        }

        /// <summary>Writes NewValue into the address's cell with UPDATE CUBE, spread by Method.</summary>
        public override void Writeback(ICubeAddress Address, object NewValue, TWritebackMethod? Method)
        {
            if (Address.IsCalculatedByExpression || Address.FLevelsAndMembers.Values.Any(m => m is TGroupMember))
                throw new InvalidOperationException("Calculated and grouped cells cannot be written back to the server.");
            List<string> tuple = Names(Address.FLevelsAndMembers.Values);
            tuple.Add(Address.Measure.UniqueName);
            using (AdomdCommand c = MDCube.Command(TMDXBuilder.UpdateCube(MDCube.CubeName, tuple, NewValue, Method ?? TWritebackMethod.wmEqualAllocation)))
                c.ExecuteNonQuery();
        }
    }
}
