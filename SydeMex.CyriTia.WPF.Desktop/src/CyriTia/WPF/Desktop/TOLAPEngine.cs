/*
 * Aggregates measure values from an in-memory fact table into grid lines and copies raw fact rows
 * out for drillthrough. RetrieveLine2 chooses which internal records to scan: every record for
 * variance and standard-deviation functions, otherwise the row list from GetMeasureData, sorted
 * for Median. Each record goes through ReadAndMerge2, which drops it if it fails hierarchy
 * visibility, level filters (via MeetsFilter) or the per-level member restriction, then maps its
 * members to the line's depths and merges its measure value. RemoveFiltered then deletes
 * aggregated cells that fail a View measure filter. Drillthrough dispatches to DrillthroughID or
 * DrillthroughNames, which rebuild the target DataTable and add matching rows, counting them in
 * the shared N1/N2 fields to stop at RowsToFetch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using Common = SydeMex.CyriTia.WPF.Common;

using SydeMex.CyriTia.WPF;

namespace SydeMex.CyriTia.WPF.Desktop
{
    [Serializable()]
    public class TOLAPEngine : TCubeEngine
    {
        [MethodImpl(MethodImplOptions.NoInlining)] internal TOLAPEngine(TCyriTia ACube, TCustomOLAPGrid AGrid) : base(ACube, AGrid) { }
        [MethodImpl(MethodImplOptions.NoInlining)] public TOLAPEngine() { }

        /// <summary>
        /// Ignores the Grid argument and builds the metaline from base.FGrid, so the result is
        /// always bound to the engine's own grid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override TMetaLine CreateMetaline(TCustomOLAPGrid Grid, IList<int> LevelIndexes)
        {
            return new TOLAPMetaLine(base.FGrid, LevelIndexes);
        }

        /// <summary>
        /// Only addresses flagged IsCalculatedByExpression are evaluated, through MDX.Evaluator2
        /// with the supplied context; every other address yields null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override object DoCalculateExpression(TCustomOLAPGrid Grid, ICubeAddress Address, TEvaluator context)
        {
            if (Address.IsCalculatedByExpression)
            {
                return MDX.Evaluator2.Calculate(context);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Tests one member against one filter. Member filters compare DisplayName with FirstValue
        /// (and SecondValue for ranges) using culture-sensitive String.Compare, so ordering is
        /// lexical: "10" counts as less than "9". Date filters ignore the name and compare the
        /// dateTime argument instead. Unknown conditions and filter types pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool MeetsFilter(TMember M, TFilter F, DateTime dateTime)
        {
            if (F.FilterType == SydeMex.CyriTia.WPF.Common.TOLAPFilterType.Member)
            {
                switch (F.FilterCondition)
                {
                    case Common.TOLAPFilterCondition.Equals: return String.Compare(M.DisplayName, F.FirstValue) == 0;
                    case Common.TOLAPFilterCondition.NotEqual: return String.Compare(M.DisplayName, F.FirstValue) != 0;
                    case Common.TOLAPFilterCondition.Less: return String.Compare(M.DisplayName, F.FirstValue) < 0;
                    case Common.TOLAPFilterCondition.GreaterOrEqual: return String.Compare(M.DisplayName, F.FirstValue) >= 0;
                    case Common.TOLAPFilterCondition.Greater: return String.Compare(M.DisplayName, F.FirstValue) > 0;
                    case Common.TOLAPFilterCondition.LessOrEqual: return String.Compare(M.DisplayName, F.FirstValue) <= 0;
                    case Common.TOLAPFilterCondition.StartsWith: return M.DisplayName.StartsWith(F.FirstValue, StringComparison.CurrentCulture);
                    case Common.TOLAPFilterCondition.DoesNotStartWith: return !M.DisplayName.StartsWith(F.FirstValue, StringComparison.CurrentCulture);
                    case Common.TOLAPFilterCondition.EndsWith: return M.DisplayName.EndsWith(F.FirstValue, StringComparison.CurrentCulture);
                    case Common.TOLAPFilterCondition.DoesNotEndWith: return !M.DisplayName.EndsWith(F.FirstValue, StringComparison.CurrentCulture);
                    // Contains is an ordinal, case-sensitive match, unlike the culture-aware
                    // StartsWith/EndsWith checks above.
                    case Common.TOLAPFilterCondition.Contains: return M.DisplayName.Contains(F.FirstValue);
                    case Common.TOLAPFilterCondition.DoesNotContain: return !M.DisplayName.Contains(F.FirstValue);
                    // Inclusive at both ends. With FirstValue "B" and SecondValue "D", "C" and "D"
                    // pass, but "Da" fails because it sorts after "D".
                    case Common.TOLAPFilterCondition.Between:
                        return String.Compare(M.DisplayName, F.FirstValue) >= 0
                            && String.Compare(M.DisplayName, F.SecondValue) <= 0;
                    // Exact complement of Between: passes only names sorting before FirstValue or
                    // after SecondValue.
                    case Common.TOLAPFilterCondition.NotBetween:
                        return String.Compare(M.DisplayName, F.FirstValue) < 0
                            || String.Compare(M.DisplayName, F.SecondValue) > 0;
                    default: return true;
                }
            }
            else if (F.FilterType == SydeMex.CyriTia.WPF.Common.TOLAPFilterType.Date)
            {
                // A Date filter placed on a non-date hierarchy throws instead of passing the
                // member.
                if (!M.Level.Hierarchy.IsDate)
                    throw new InvalidEnumArgumentException("Cannot apply the Date context filter to a non-Date hierarchy.");
                DateTime x = dateTime;
                // A default DateTime is treated as having no date, and the row is accepted under
                // every date condition.
                if (x == default(DateTime)) return true;
                // Parsed with invariant culture on every call, so once per fact row; text that
                // does not parse throws FormatException.
                DateTime y = DateTime.Parse(F.FirstValue, DateTimeFormatInfo.InvariantInfo);
                switch (F.FilterCondition)
                {
                    case Common.TOLAPFilterCondition.Equals: return x == y;
                    case Common.TOLAPFilterCondition.NotEqual: return x != y;
                    case Common.TOLAPFilterCondition.Less: return x < y;
                    case Common.TOLAPFilterCondition.GreaterOrEqual: return x >= y;
                    case Common.TOLAPFilterCondition.Greater: return x > y;
                    case Common.TOLAPFilterCondition.LessOrEqual: return x <= y;
                    // SecondValue is parsed only for the two range conditions; Between includes
                    // both bounds.
                    case Common.TOLAPFilterCondition.Between:
                        {
                            DateTime z = DateTime.Parse(F.SecondValue, DateTimeFormatInfo.InvariantInfo);
                            return x >= y && x <= z;
                        }
                    case Common.TOLAPFilterCondition.NotBetween:
                        {
                            DateTime z = DateTime.Parse(F.SecondValue, DateTimeFormatInfo.InvariantInfo);
                            return !(x >= y && x <= z);
                        }
                    default: return true;
                }
            }
            else return true;
        }

        /// <summary>
        /// Same filtering and merging as ReadAndMerge2, except the restriction is one flat member
        /// list: each restriction member in the same hierarchy as the row's member must be its
        /// ancestor. Members of other hierarchies are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadAndMerge(TInternalFactTableItem InternalFactTableRow, TDataColumn Column, List<TMember> MembersA, TOLAPLine ALine, IList<TMember> Restriction, Dictionary<long, object> CalculatedIndexes)
        {
            // Records flagged fIgnore contribute nothing to the line.
            if (InternalFactTableRow.fIgnore) return;
            Boolean GoodLine = true;
            // For hierarchies whose filters count in calculations, the record is dropped if its
            // member on any level of that hierarchy is hidden.
            foreach (THierarchy FilteredHierarchy in base.FGrid.FFilteredHierarchies)
            {
                if (FilteredHierarchy.FTakeFiltersIntoCalculations)
                {
                    foreach (TLevel LevelA in FilteredHierarchy.FLevels)
                    {
                        // First check members by filters
                        TCubeMember CubeMemberA;
                        TMember GridMemberA;
                        CubeMemberA = InternalFactTableRow.fMembers[LevelA.FCubeLevel.fID];
                        GridMemberA = CubeMemberA.RetrieveGridMember(LevelA);
                        if (!GridMemberA.FVisible)
                        {
                            return;
                        }
                    }
                }
            }
            // Level filters are checked next. The record's date is looked up only for Date
            // filters; other filter types get default(DateTime), which MeetsFilter does not read.
            foreach (TLevel FilteredLevel in base.FGrid.FFilteredLevels)
            {
                if (FilteredLevel.Hierarchy.FTakeFiltersIntoCalculations)
                {
                    TCubeMember CubeMemberA;
                    CubeMemberA = InternalFactTableRow.fMembers[FilteredLevel.FCubeLevel.fID];
                    DateTime dateTime = default(DateTime);
                    if (FilteredLevel.Filter.FilterType == Common.TOLAPFilterType.Date)
                        dateTime = InternalFactTableRow.GetDate(FilteredLevel.FCubeLevel.fID);
                    if (!MeetsFilter(CubeMemberA.RetrieveGridMember(FilteredLevel), FilteredLevel.Filter, dateTime)
                        )
                    {
                        return;
                    }
                }
            }
            // Retrieve row members
            for (Int32 i = 0; i < MembersA.Count; i++)
            {
                // Retrieve level A member
                TLevel LevelA = ALine.Levels[i];
                // fMembers is indexed by cube level ID, so each record holds one cube member per
                // cube level.
                TCubeMember CubeMemberA = InternalFactTableRow.fMembers[LevelA.FCubeLevel.fID];
                TMember GridMemberA = CubeMemberA.RetrieveGridMember(LevelA);
                if (!GridMemberA.FVisible) return; // We are processing a non-visible member (closed)
                // An empty restriction list leaves every member allowed.
                if (Restriction.Count > 0)
                {
                    foreach (TMember RestrictionMember in Restriction)
                    {
                        if (ReferenceEquals(GridMemberA.Level.Hierarchy, RestrictionMember.Level.Hierarchy))
                        {
                            if (!RestrictionMember.IsAncestorFor(GridMemberA))
                                return;
                        }
                    }
                }
                // Retrieve parent member
                Int32 DepthA = ALine.fDepthes[i];
                // MembersA[i] is overwritten with the member's ancestor at this line position's
                // depth. A null ancestor rejects the record. Slots left from a rejected record do
                // no harm, because the next record rewrites every slot before Merge can run.
                GoodLine = (MembersA[i] = GridMemberA.GetParentMember(DepthA)) != null;
                if (!GoodLine) return;
            }
            // The value is read from fMeasures at the cube measure's ID and merged under the
            // collected members. CalculatedIndexes is the one dictionary shared by every record of
            // a single RetrieveLine2 call.
            if (GoodLine)
            {
                // Merge!
                ALine.Merge(MembersA, InternalFactTableRow.fMeasures[ALine.Measure.CubeMeasure.fMeasureID], Column, CalculatedIndexes);
            }
        }

        /// <summary>
        /// Same steps as ReadAndMerge, but restrictions come per line level from src. When src
        /// holds a non-empty list for the level, the record passes if at least one listed member of
        /// the same hierarchy is an ancestor. Example: list {2019, 2020} on a Year level and a
        /// record in 2020: 2019 raises Counter to 1, then 2020 resets it to 0 and breaks, so the
        /// record is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadAndMerge2(TInternalFactTableItem InternalFactTableRow, TDataColumn Column, List<TMember> MembersA, TOLAPLine ALine, Dictionary<TLevel, List<TMember>> src, Dictionary<long, object> CalculatedIndexes)
        {
            if (InternalFactTableRow.fIgnore) return;
            Boolean GoodLine = true;
            foreach (THierarchy FilteredHierarchy in base.FGrid.FFilteredHierarchies)
            {
                if (FilteredHierarchy.FTakeFiltersIntoCalculations)
                {
                    foreach (TLevel LevelA in FilteredHierarchy.FLevels)
                    {
                        // First check members by filters
                        TCubeMember CubeMemberA;
                        TMember GridMemberA;
                        CubeMemberA = InternalFactTableRow.fMembers[LevelA.FCubeLevel.fID];
                        GridMemberA = CubeMemberA.RetrieveGridMember(LevelA);
                        if (!GridMemberA.FVisible)
                            return;
                    }
                }
            }
            foreach (TLevel FilteredLevel in base.FGrid.FFilteredLevels)
            {
                if (FilteredLevel.Hierarchy.FTakeFiltersIntoCalculations)
                {
                    TCubeMember CubeMemberA;
                    CubeMemberA = InternalFactTableRow.fMembers[FilteredLevel.FCubeLevel.fID];
                    DateTime dateTime = default(DateTime);
                    if (FilteredLevel.Filter.FilterType == Common.TOLAPFilterType.Date)
                        dateTime = InternalFactTableRow.GetDate(FilteredLevel.FCubeLevel.fID);
                    if (!MeetsFilter(CubeMemberA.RetrieveGridMember(FilteredLevel), FilteredLevel.Filter, dateTime)
                        )
                    {
                        return;
                    }
                }
            }
            // Retrieve row members
            for (Int32 i = 0; i < MembersA.Count; i++)
            {
                // Retrieve level A member
                TLevel LevelA = ALine.Levels[i];
                TCubeMember CubeMemberA = InternalFactTableRow.fMembers[LevelA.FCubeLevel.fID];
                TMember GridMemberA = CubeMemberA.RetrieveGridMember(LevelA);
                if (!GridMemberA.FVisible) return; // We are processing a non-visible member (closed)
                List<TMember> lmembs;
                // A level missing from src, or mapped to an empty list, is unrestricted.
                if (src.TryGetValue(LevelA, out lmembs))
                {
                    if (lmembs.Count > 0)
                    {
                        Int32 Counter = 0;
                        foreach (var m in lmembs)
                        {
                            if (ReferenceEquals(GridMemberA.Level.Hierarchy, m.Level.Hierarchy))
                            {
                                if (!m.IsAncestorFor(GridMemberA))
                                {
                                    Counter++;
                                }
                                else
                                {
                                    Counter = 0;
                                    break;
                                }
                            }
                        }
                        // Counter is above zero only if some same-hierarchy member was checked and
                        // none was an ancestor. A list with no member of this hierarchy leaves
                        // Counter at 0, and the record passes.
                        if (Counter > 0) return;
                    }
                }
                // Retrieve parent member
                Int32 DepthA = ALine.fDepthes[i];
                GoodLine = (MembersA[i] = GridMemberA.GetParentMember(DepthA)) != null;
                if (!GoodLine) return;
            }
            if (GoodLine)
            {
                // Merge!
                ALine.Merge(MembersA,
                    InternalFactTableRow.fMeasures[ALine.Measure.CubeMeasure.fMeasureID], Column, CalculatedIndexes);
            }
        }

        /// <summary>
        /// Fills one line from the fact table. The source column is the measure's SourceField, or
        /// its display name when SourceField is empty. Every chosen record is run through
        /// ReadAndMerge2 with src as the per-level restriction. Cells failing the measure filter
        /// are then removed. A null line is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void RetrieveLine2(Dictionary<TLevel, List<TMember>> src, TLine ALine)
        {
            if (ALine == null) return;

            // Passed as CalculatedIndexes to every merge in this call, then dropped at the end.
            Dictionary<long, Object> cRow_ = new Dictionary<long, object>();

            TDataTable FactTable = ((TOLAPCube)FCube).fFactTable;
            TInternalFactTable InternalFactTable = ((TOLAPCube)FCube).fInternalFactTable;

            String FieldA = ALine.Measure.CubeMeasure.SourceField;
            if (String.IsNullOrEmpty(FieldA)) FieldA = ALine.Measure.CubeMeasure.FDisplayName;

            // The line's value type is set from this column's data type before any record is
            // merged.
            TDataColumn Column = FactTable.Columns[FieldA];
            ((TOLAPLine)ALine).SetLineType(Column.fDataType);
            Common.TFunction AggFunc = ALine.Measure.AggregateFunction;

            List<THierarchy> FilteredHierarchies = FGrid.FFilteredHierarchies;
            List<TMember> MembersA = new List<TMember>(ALine.Levels.Count);
            // Pre-sizes the merge series to the current cell-set size, for example 10 columns × 20
            // rows gives 200. Any exception while reading the cell set falls back to 0.
            int capacity = 0;
            try
            {
                TCellSet cs = base.Grid.CellSet;
                capacity = cs.ColumnCount * cs.RowCount;
            }
            catch
            {
                capacity = 0;
            }
            ALine.StartMergeSeries(capacity);
            // Pre-filled with nulls so ReadAndMerge2 can assign slots by index.
            for (Int32 i = 0; i < ALine.Levels.Count; i++) MembersA.Add(null);
            // Variance and standard-deviation functions scan every internal record in storage
            // order.
            if (AggFunc == Common.TFunction.VarP || AggFunc == Common.TFunction.Var || AggFunc == Common.TFunction.StdevP || AggFunc == Common.TFunction.Stdev)
            {
                for (int i = 0; i < InternalFactTable.fRecords.Count; i++)
                {
                    TInternalFactTableItem row1 = InternalFactTable.fRecords[i];
                    ReadAndMerge2(row1, Column, MembersA, (TOLAPLine)ALine, src, cRow_);
                }
            }
            else
            {
                // Other functions visit only the row indexes returned by GetMeasureData for this
                // measure. For Median the list is sorted first, using TSortedColumnDataItem's own
                // ordering.
                List<TSortedColumnDataItem> InternalFactTableRowNos = ((TOLAPCube)FCube).GetMeasureData(ALine.Measure.CubeMeasure);
                if (ALine.Measure.AggregateFunction == Common.TFunction.Median)
                    InternalFactTableRowNos.Sort();
                // This branch opens its own series with capacity 0 and closes it after the loop.
                // The EndMergeSeries at the end of the method runs for both branches.
                ALine.StartMergeSeries(0);
                foreach (TSortedColumnDataItem ColumnDataItem in InternalFactTableRowNos)
                {
                    TInternalFactTableItem row1 = InternalFactTable.fRecords[ColumnDataItem.fRowIndex];
                    ReadAndMerge2(row1, Column, MembersA, (TOLAPLine)ALine, src, cRow_);
                }
                ALine.EndMergeSeries();
            }

            // Process filtering upon measures
            RemoveFiltered((TOLAPLine)ALine, Column);
            ALine.EndMergeSeries();
            cRow_ = null;
        }

        /// <summary>
        /// Removes aggregated cells whose value fails the measure's filter. It acts only when the
        /// filter restricts to View and the column is numeric or string. Keys are collected first
        /// and removed afterwards, so the collection is not modified while its keys are being
        /// enumerated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveFiltered(TOLAPLine ALine, TDataColumn Column)
        {
            if (ALine == null) return;
            if (ALine.Measure == null) return;
            if (ALine.Measure.Filter == null) return;
            if (!Column.IsNumeric && !Column.IsString) return;
            TMeasureFilter F = ALine.Measure.Filter;
            // Filters with any other restriction are left in place here.
            if (F.RestrictsTo != Common.TMeasureFilterRestriction.View) return;
            List<Int64> idxToDel = new List<Int64>();
            foreach (Int64 Index in ALine.fLineData.Keys)
            {
                if (!SydeMex.CyriTia.WPF.Info.MeetsMeasureFilter(ALine.fLineData[Index].fValue, Column.fDataType, F))
                {
                    idxToDel.Add(Index);
                }
            }
            foreach(Int64 i in idxToDel)
            {
                ALine.fLineData.Remove(i);
            }
            idxToDel.Clear();
        }

        #region Drillthrough
        /// <summary>
        /// Single-address shortcut that always drills by names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Drillthrough(ICubeAddress Address, DataTable dataTable, int RowsToFetch, ICollection<String> columns)
        {
            Drillthrough(new ICubeAddress[] { Address }, null, dataTable, RowsToFetch, columns, Common.TDrillThroughMethod.ByNames);
        }

        /// <summary>
        /// Single-address shortcut with a caller-chosen method and no measure list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Drillthrough(ICubeAddress Address, DataTable dataTable, int RowsToFetch, ICollection<String> columns, Common.TDrillThroughMethod DrillThroughMethod)
        {
            Drillthrough(new ICubeAddress[] { Address }, null, dataTable, RowsToFetch, columns, DrillThroughMethod);
        }

        /// <summary>
        /// Any method other than ByID or ByNames returns without touching dataTable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Drillthrough(IList<ICubeAddress> addresses, IList<TMeasure> measures, DataTable dataTable, int RowsToFetch, ICollection<String> columns, Common.TDrillThroughMethod DrillThroughMethod)
        {
            switch (DrillThroughMethod)
            {
                case Common.TDrillThroughMethod.ByID:
                    {
                        DrillthroughID(addresses, dataTable, RowsToFetch, columns);
                        break;
                    }
                case Common.TDrillThroughMethod.ByNames:
                    {
                        DrillthroughNames(addresses, dataTable, RowsToFetch, columns);
                        break;
                    }
                default:
                    return;
            }
        }

        /// <summary>
        /// Count of rows added by AddRecordID during the current DrillthroughID call. It is reset
        /// at the start of each call and read there to stop at RowsToFetch.
        /// </summary>
        Int32 N1;
        /// <summary>
        /// Copies raw fact-table columns for rows matching any address. A null or empty columns
        /// list means every column; names not found in the fact table are skipped. If nothing
        /// matches, the method returns with dataTable already cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrillthroughID(IList<ICubeAddress> addresses, DataTable dataTable, Int32 RowsToFetch, ICollection<String> columns)
        {
            if (dataTable == null) return;
            TInternalFactTable internalFactTable = ((TOLAPCube)FCube).InternalFactTable;
            List<THierarchy> FilteredHierarchies = base.Grid.FFilteredHierarchies;
            TDataTable table1 = ((TOLAPCube)FCube).fFactTable;

            dataTable.Clear();
            dataTable.Columns.Clear();

            // Sort out columns to process
            List<TDataColumn> ColumnsToProcess = new List<TDataColumn>();
            if (columns == null || columns.Count == 0)
            {
                for (Int32 i = 0; i < table1.Columns.Count; i++)
                {
                    ColumnsToProcess.Add(table1.Columns[i]);
                }
            }
            else
            {
                foreach (String columnName in columns)
                {
                    TDataColumn col = table1.Columns[columnName];
                    if (col != null)
                        ColumnsToProcess.Add(col);
                }
            }
            if (ColumnsToProcess.Count == 0) return;

            for (Int32 i = 0; i < ColumnsToProcess.Count; i++)
            {
                TDataColumn Column = ColumnsToProcess[i];
                // Columns are named by FullyQualifiedColumnName, which AddRecordID uses as the key
                // when writing values.
                System.Data.DataColumn ndc = new System.Data.DataColumn(Column.FullyQualifiedColumnName, Column.DataType);
                ndc.Caption = Column.FullyQualifiedColumnName;
                if (Column.DataType == typeof(string))
                {
                    // String columns with Size 0 get MaxLength 100; others keep their declared
                    // size.
                    if (Column.Size == 0) ndc.MaxLength = 100; else ndc.MaxLength = Column.Size;
                }
                dataTable.Columns.Add(ndc);
            }


            table1.ReadDataAddress();
            table1.First();

            N1 = 0;
            table1.First();
            TDataRow FactTableRow;
            // Reads until ReadNext returns null and skips ignored rows. With RowsToFetch 50,
            // reading stops right after the 50th added row; 0 or a negative value fetches all
            // matching rows.
            while (true)
            {
                FactTableRow = table1.ReadNext();
                if (FactTableRow == null)
                {
                    break;
                }
                if (!FactTableRow.fIgnore)
                {
                    AddRecordID(addresses, FactTableRow, internalFactTable, FilteredHierarchies, dataTable, ColumnsToProcess);
                    if (RowsToFetch > 0 && N1 >= RowsToFetch) return;
                }
            }
        }

        /// <summary>
        /// Maps the fact row to its internal record through RowIndex and applies the same
        /// hidden-member check as ReadAndMerge. It then adds the row only if it matches at least
        /// one address.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddRecordID(IList<ICubeAddress> addresses, TDataRow row, TInternalFactTable InternalFactTable, List<THierarchy> FilteredHierarchies, DataTable dataTable,
            List<TDataColumn> ColumnsToProcess)
        {
            TInternalFactTableItem InternalFactTableRow = InternalFactTable.fRecords[row.RowIndex];
            TCubeMember CubeMemberA;
            TMember GridMemberA;

            foreach (THierarchy FilteredHierarchy in FilteredHierarchies)
            {
                if (FilteredHierarchy.TakeFiltersIntoCalculations)
                {
                    foreach (var LevelA in FilteredHierarchy.Levels)
                    {
                        // Retrieve level A member
                        CubeMemberA = InternalFactTableRow.fMembers[LevelA.CubeLevel.ID];
                        GridMemberA = CubeMemberA.RetrieveGridMember(LevelA);
                        if (!GridMemberA.Visible) return; // We are processing a non-visible member (closed)
                    }
                }
            }

            // Filter by address and process only selected data into dataset
            bool addr_found = false;
            // An address matches when, for each of its levels, its member is an ancestor of the
            // row's member on that level. The first matching address ends the search. An empty
            // address list never matches, while an address with no levels matches every row.
            foreach (ICubeAddress address in addresses)
            {
                if (addr_found) break;
                addr_found = true;
                for (int i = 0; i < address.LevelsCount; i++)
                {
                    var LevelA = address.Levels(i);
                    CubeMemberA = InternalFactTableRow.fMembers[LevelA.CubeLevel.ID];
                    GridMemberA = CubeMemberA.RetrieveGridMember(LevelA);
                    if (!address.Members(i).IsAncestorFor(GridMemberA))
                    {
                        addr_found = false;
                        break;
                    }
                }
            }
            if (!addr_found) return;

            // Counted before the row is built, so DrillthroughID sees the new total right after
            // this call.
            N1++;
            var row1 = dataTable.NewRow();
            foreach (TDataColumn Column in ColumnsToProcess)
            {
                Object o;
                o = row[Column];
                // Null values are stored as DBNull so the DataRow accepts them.
                if (o != null)
                    row1[Column.FullyQualifiedColumnName] = o;
                else
                    row1[Column.FullyQualifiedColumnName] = DBNull.Value;
            }
            dataTable.Rows.Add(row1);
        }

        /// <summary>
        /// Row counter for DrillthroughNames, with the same role as N1.
        /// </summary>
        Int32 N2;
        /// <summary>
        /// Builds columns for measures first, then one column for each level of every hierarchy
        /// that does not come from the fact table. The columns filter is matched against source
        /// column names, not qualified names. Each column is named FullyQualifiedColumnName and
        /// captioned FullColumnName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrillthroughNames(IList<ICubeAddress> addresses, DataTable dataTable, Int32 RowsToFetch, ICollection<String> columns)
        {
            if (dataTable == null) return;

            TOLAPCube Cube = (TOLAPCube)FCube;
            TInternalFactTable internalFactTable = Cube.InternalFactTable;
            List<THierarchy> FilteredHierarchies = base.Grid.FFilteredHierarchies;
            TDataTable table1 = Cube.fFactTable;

            dataTable.Clear();
            dataTable.Columns.Clear();

            // Sort out columns to process
            List<TCubeLevel> _Levels = new List<TCubeLevel>();
            List<TDataColumn> _Columns = new List<TDataColumn>();
            List<TDataColumn> _MeasureColumns = new List<TDataColumn>();

            // Add measures first (as "title" row)
            foreach (TCubeMeasure Measure in Cube.Measures)
            {
                // A measure's column is looked up in the measure's own DataTable within the cube
                // data set.
                TDataTable dataTable2 = Cube.fDataSet.Tables[Measure.DataTable];
                String columnName = Measure.SourceField;
                if (String.IsNullOrEmpty(columnName)) columnName = Measure.DisplayName;
                TDataColumn Column = dataTable2.Columns[columnName];
                if (columns != null && columns.Count != 0 && !columns.Contains(columnName)) continue;
                _MeasureColumns.Add(Column);
                System.Data.DataColumn ndc = new System.Data.DataColumn(Column.FullyQualifiedColumnName, Column.DataType);
                ndc.Caption = Column.FullColumnName;
                if (Column.DataType == typeof(string))
                {
                    if (Column.Size == 0) ndc.MaxLength = 100; else ndc.MaxLength = Column.Size;
                }
                dataTable.Columns.Add(ndc);
            }
            foreach (TCubeDimension Dimension in Cube.Dimensions)
            {
                foreach (TCubeHierarchy Hierarchy in Dimension.Hierarchies)
                {
                    // Hierarchies taken from the fact table itself are skipped.
                    if (Hierarchy.Origin == Common.THierarchyOrigin.FactTable) continue;
                    foreach (TCubeLevel CubeLevel in Hierarchy.Levels)
                    {
                        TDataTable dataTable2 = Cube.fDataSet.Tables[CubeLevel.SourceHierarchy.DataTable];
                        String columnName;
                        // Hierarchies calculated by rows use the level's display name as the
                        // column name; all others use the hierarchy's DisplayField.
                        if (CubeLevel.SourceHierarchy.CalculatedByRows)
                            columnName = CubeLevel.DisplayName;
                        else
                            columnName = CubeLevel.SourceHierarchy.DisplayField;
                        TDataColumn Column = dataTable2.Columns[columnName];
                        if (columns != null && columns.Count!=0 && !columns.Contains(columnName)) continue;
                        _Columns.Add(Column);
                        _Levels.Add(CubeLevel);
                        System.Data.DataColumn ndc = new System.Data.DataColumn(Column.FullyQualifiedColumnName, Column.DataType);
                        ndc.Caption = Column.FullColumnName;
                        if (Column.DataType == typeof(string))
                        {
                            if (Column.Size == 0) ndc.MaxLength = 100; else ndc.MaxLength = Column.Size;
                        }
                        dataTable.Columns.Add(ndc);
                    }
                }
            }

            table1.ReadDataAddress();
            table1.First();

            N2 = 0;
            TDataRow FactTableRow;
            while (true)
            {
                FactTableRow = table1.ReadNext();
                if (FactTableRow == null)
                {
                    break;
                }
                if (!FactTableRow.fIgnore)
                {
                    AddRecordNames(addresses, FactTableRow, Cube, internalFactTable, FilteredHierarchies, dataTable, _MeasureColumns, _Levels, _Columns);
                    if (RowsToFetch > 0 && N2 >= RowsToFetch) return;
                }
            }
        }

        /// <summary>
        /// Applies the same visibility and address matching as AddRecordID. Measure values are read
        /// straight from the fact row. Level values may live in related tables, so they are reached
        /// through master rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddRecordNames(IList<ICubeAddress> addresses, TDataRow row, TOLAPCube Cube, TInternalFactTable InternalFactTable, List<THierarchy> FilteredHierarchies, DataTable dataTable,
            List<TDataColumn> _MeasureColumns, List<TCubeLevel> _Levels, List<TDataColumn> _Columns)
        {
            TInternalFactTableItem InternalFactTableRow = InternalFactTable.fRecords[row.RowIndex];
            TCubeMember CubeMemberA;
            TMember GridMemberA;

            foreach (THierarchy FilteredHierarchy in FilteredHierarchies)
            {
                if (FilteredHierarchy.TakeFiltersIntoCalculations)
                {
                    foreach (var LevelA in FilteredHierarchy.Levels)
                    {
                        // Retrieve level A member
                        CubeMemberA = InternalFactTableRow.fMembers[LevelA.CubeLevel.ID];
                        GridMemberA = CubeMemberA.RetrieveGridMember(LevelA);
                        if (!GridMemberA.Visible) return; // We are processing a non-visible member (closed)
                    }
                }
            }

            // Filter by address and process only selected data into dataset
            bool addr_found = false;
            foreach (ICubeAddress address in addresses)
            {
                if (addr_found) break;
                addr_found = true;
                for (int i = 0; i < address.LevelsCount; i++)
                {
                    var LevelA = address.Levels(i);
                    CubeMemberA = InternalFactTableRow.fMembers[LevelA.CubeLevel.ID];
                    GridMemberA = CubeMemberA.RetrieveGridMember(LevelA);
                    if (!address.Members(i).IsAncestorFor(GridMemberA))
                    {
                        addr_found = false;
                        break;
                    }
                }
            }
            if (!addr_found) return;

            N2++;
            var ndr = dataTable.NewRow();
            foreach (TDataColumn Column in _MeasureColumns)
            {
                Object o;
                o = row[Column];
                if (o != null)
                    ndr[Column.FullyQualifiedColumnName] = o;
                else
                    ndr[Column.FullyQualifiedColumnName] = DBNull.Value;
            }
            for (Int32 i = 0; i < _Levels.Count; i++)
            {
                TCubeLevel CubeLevel = _Levels[i];
                TDataColumn Column = _Columns[i];
                TDataRow dataRowRow;
                // For a column outside the fact table, the relation path from the fact table to
                // the hierarchy's table is followed to the master row. A missing master row writes
                // DBNull.
                if (!ReferenceEquals(Column.Table, Cube.fFactTable))
                {
                    List<TDataRelation> Path = Cube.GetPathFromFactTable(CubeLevel.SourceHierarchy);
                    dataRowRow = row.GetMasterRow(Path);
                }
                else
                {
                    dataRowRow = row;
                }
                Object o = null;
                if (dataRowRow != null)
                    o = dataRowRow[Column];
                if (o != null)
                    ndr[Column.FullyQualifiedColumnName] = o;
                else
                    ndr[Column.FullyQualifiedColumnName] = DBNull.Value;
            }
            dataTable.Rows.Add(ndr);
        }
        #endregion Drillthrough

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void SetActive(bool Value)
        {
            base.SetActive(Value);
        }

        /// <summary>
        /// Writeback is not supported by this engine and throws on every call; the message points
        /// callers to the grid's OnWriteback event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Writeback(ICubeAddress Address, Object NewValue, Common.TWritebackMethod? Method)
        {
            throw new NotImplementedException("Please handle the TOLAPGrid.OnWriteback event to modify the database manually.");
        }
    }
}
