/*
 * Builds the chart grid from the axes layout. Layout splits the row and column hierarchies into
 * trellis hierarchies and, where an axis has no measure, a category hierarchy. It crosses the
 * trellis members into header lines, fills a [column, row] table with corner, header and chart
 * cells, and builds each chart's series and points through MakeArea. Points are read through
 * Value, which asks the engine for one measure at a cloned address, and each point widens the
 * shared X, Y, color, size and shape ranges. Layout must run before cells are read; until then the
 * table is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>
    /// The cell set of a chart grid. The row and column hierarchies lay out a table of chart cells
    /// (one chart per Y measure group in each); the last column hierarchy gives the X categories
    /// when no measure is on X, the last row hierarchy the Y categories when no measure is on Y.
    /// Detail hierarchies add points, a color hierarchy splits the series, size and shape
    /// hierarchies mark the points; measures on color and size give each point a value.
    /// </summary>
    public class TChartCellSet : TCellSet
    {
        /// <summary>
        /// One entry per trellis column, each holding the same list of X category members; that
        /// list is empty when no column category hierarchy is in use.
        /// </summary>
        internal List<List<TMember>> fColumnChartMembers = new List<List<TMember>>();
        /// <summary>
        /// One entry per trellis row, each holding the same list of Y category members.
        /// </summary>
        internal List<List<TMember>> fRowChartMembers = new List<List<TMember>>();
        /// <summary>
        /// Indexed [column, row]: the first FFixedColumns columns hold row headers and the first
        /// FFixedRows rows hold column headers.
        /// </summary>
        private ICell[,] fCells = new ICell[0, 0];

        public TChartCellSet(TOLAPChart AGrid)
            : base(AGrid)
        {
            YAxesDescriptor = new TChartAxesDescriptor();
            // The four single axes share one empty descriptor until Layout gives each its own.
            XAxisDescriptor = ColorAxisDescriptor = SizeAxisDescriptor = ShapeAxisDescriptor = new TChartAxisDescriptor(null);
        }

        public List<TMember> ColorChartMembers { get; private set; }
        public List<TMember> SizeChartMembers { get; private set; }
        public List<TMember> ShapeChartMembers { get; private set; }
        public TChartAxisDescriptor XAxisDescriptor { get; private set; }
        public TChartAxesDescriptor YAxesDescriptor { get; private set; }
        public TChartAxisDescriptor ColorAxisDescriptor { get; private set; }
        public TChartAxisDescriptor SizeAxisDescriptor { get; private set; }
        public TChartAxisDescriptor ShapeAxisDescriptor { get; private set; }

        /// <summary>
        /// The table's first dimension counts columns and its second counts rows, so the lengths
        /// are read crosswise here.
        /// </summary>
        public override int RowCount { get { return fCells.GetLength(1); } }
        public override int ColumnCount { get { return fCells.GetLength(0); } }
        public override int PagedRowCount { get { return RowCount; } }
        public override int PagedColumnCount { get { return ColumnCount; } }

        public override ICell Cells(int Column, int Row)
        {
            // Out-of-range positions give null instead of throwing.
            if (Column < 0 || Row < 0 || Column >= ColumnCount || Row >= RowCount) return null;
            return fCells[Column, Row];
        }

        public override bool IsRowVisible(int Row) { return Row >= 0 && Row < RowCount; }
        public override bool IsColumnVisible(int Column) { return Column >= 0 && Column < ColumnCount; }

        /// <summary>
        /// Takes the deepest visible level below the top, falling back to the top level, and
        /// returns that level's visible members. For example, with levels 0 and 1 visible and level
        /// 2 hidden, it lists level 1. A null or level-less hierarchy gives an empty list.
        /// </summary>
        internal static List<TMember> MembersOf(THierarchy h)
        {
            if (h == null) return new List<TMember>();
            h.InitHierarchy(-1);
            if (h.Levels == null || h.Levels.Count == 0) return new List<TMember>();
            int d = 0;
            for (int i = 1; i < h.Levels.Count; i++) if (h.Levels[i].Visible) d = i;
            return h.Levels[d].Members.Where(m => m.Visible).ToList();
        }

        /// <summary>Every combination of one member of each hierarchy, the first hierarchy outermost.</summary>
        internal static List<TMember[]> Cross(IList<THierarchy> hierarchies)
        {
            // Starting from one empty combination makes an empty hierarchy list yield exactly one
            // combination (a single row or column of charts), while a hierarchy with no members
            // yields none. Members a1, a2 crossed with b1, b2, b3 give six arrays ordered a1b1,
            // a1b2, a1b3, a2b1 and so on.
            List<TMember[]> r = new List<TMember[]> { new TMember[0] };
            foreach (THierarchy h in hierarchies)
            {
                List<TMember> ms = MembersOf(h);
                r = r.SelectMany(c => ms.Select(m => c.Concat(new[] { m }).ToArray())).ToList();
            }
            return r;
        }

        private static List<TMember> OrNull(List<TMember> list)
        {
            // An empty list becomes a single null, so the nested point loops still run once and
            // add no member for that axis.
            return list.Count == 0 ? new List<TMember> { null } : list;
        }

        internal double Value(ICubeAddress Address, TMeasure Measure)
        {
            // Working on a clone leaves the caller's address and measure unchanged.
            ICubeAddress a = Address.Clone();
            a.Measure = Measure;
            object v;
            FGrid.Engine.GetCellValue(a, out v);
            double? d = TCubeEngine.ToDouble(v);
            // An empty or non-numeric cell reads as NaN, which the callers treat as no value.
            return d.HasValue ? d.Value : double.NaN;
        }

        internal override void Layout()
        {
            // Everything is reset first, so a missing cube or inactive grid leaves an empty table
            // with empty axis descriptors.
            fCells = new ICell[0, 0];
            FFixedRows = FFixedColumns = 0;
            fColumnChartMembers = new List<List<TMember>>();
            fRowChartMembers = new List<List<TMember>>();
            TAxesLayout l = FGrid.FLayout;
            XAxisDescriptor = new TChartAxisDescriptor(l.fXAxisMeasure);
            YAxesDescriptor = new TChartAxesDescriptor();
            ColorAxisDescriptor = new TChartAxisDescriptor(l.fColorAxisItem);
            SizeAxisDescriptor = new TChartAxisDescriptor(l.fSizeAxisItem);
            ShapeAxisDescriptor = new TChartAxisDescriptor(l.fShapeAxisItem);
            ColorChartMembers = MembersOf(l.fColorAxisItem as THierarchy);
            SizeChartMembers = MembersOf(l.fSizeAxisItem as THierarchy);
            ShapeChartMembers = MembersOf(l.fShapeAxisItem as THierarchy);
            if (FGrid.Cube == null || !FGrid.Active) return;

            bool yMeasures = l.fYAxisMeasures.Count > 0;
            List<THierarchy> rowTrellis = l.fRowAxis.ToList();
            List<THierarchy> colTrellis = l.fColumnAxis.ToList();
            THierarchy yCat = null, xCat = null;
            // The innermost row hierarchy becomes the Y categories only when no measure is on Y,
            // and the innermost column hierarchy becomes the X categories only when no measure is
            // on X; the remaining hierarchies stay as trellis hierarchies.
            if (!yMeasures && rowTrellis.Count > 0) { yCat = rowTrellis.Last(); rowTrellis.Remove(yCat); }
            if (l.fXAxisMeasure == null && colTrellis.Count > 0) { xCat = colTrellis.Last(); colTrellis.Remove(xCat); }
            List<TMember[]> rows = Cross(rowTrellis), cols = Cross(colTrellis);
            List<TMember> xs = MembersOf(xCat), ys = MembersOf(yCat);

            // Each chart cell gets at least one chart, even when only X carries a measure.
            int areas = Math.Max(1, l.fYAxisMeasures.Count);
            for (int i = 0; i < areas; i++) YAxesDescriptor.ChartAreas.Add(new TChartAxisDescriptor(yMeasures ? l.fYAxisMeasures[i] : null));
            // Row headers take one column per row trellis hierarchy, and column headers take one
            // row per column trellis hierarchy.
            FFixedColumns = rowTrellis.Count;
            FFixedRows = colTrellis.Count;
            fCells = new ICell[FFixedColumns + cols.Count, FFixedRows + rows.Count];

            // The bottom corner row names the row hierarchies, one per header column, and the rows
            // above name the column hierarchy of their row. With no column trellis there are no
            // corner cells.
            for (int c = 0; c < FFixedColumns; c++)
                for (int r = 0; r < FFixedRows; r++)
                    fCells[c, r] = new TChartLevelCell(this, r == FFixedRows - 1 ? rowTrellis[c] : colTrellis[r], c, r);
            PutHeaders(cols, false);
            PutHeaders(rows, true);

            // Every trellis column and row gets the same category list.
            for (int ci = 0; ci < cols.Count; ci++) fColumnChartMembers.Add(xs);
            for (int ri = 0; ri < rows.Count; ri++) fRowChartMembers.Add(ys);
            for (int ci = 0; ci < cols.Count; ci++)
                for (int ri = 0; ri < rows.Count; ri++)
                {
                    ICubeAddress a = new ICubeAddress(FGrid);
                    // A chart cell's address holds its row members, then its column members;
                    // category, color and other members are added per point.
                    foreach (TMember m in rows[ri].Concat(cols[ci])) a.AddMember(m);
                    TChartDataCell cell = new TChartDataCell(this, a, FFixedColumns + ci, FFixedRows + ri, xs, ys);
                    for (int i = 0; i < areas; i++) cell.fCharts[i] = MakeArea(a, i, xs, ys);
                    fCells[FFixedColumns + ci, FFixedRows + ri] = cell;
                }
        }

        /// <summary>Header cells of the trellis members; equal outer members merge into one spanning cell.</summary>
        private void PutHeaders(List<TMember[]> lines, bool IsRow)
        {
            // Without trellis hierarchies the only line is empty, so no headers are made.
            int depth = lines.Count == 0 ? 0 : lines[0].Length;
            for (int level = 0; level < depth; level++)
            {
                int start = 0;
                // Running i up to lines.Count closes the last run. Each run of lines that share
                // their first level + 1 members becomes one cell: for (A,x), (A,y), (B,x), level 0
                // gives A spanning 2 and B spanning 1, and level 1 gives three single cells.
                for (int i = 1; i <= lines.Count; i++)
                {
                    if (i < lines.Count && lines[i].Take(level + 1).SequenceEqual(lines[start].Take(level + 1))) continue;
                    ICubeAddress a = new ICubeAddress(FGrid);
                    foreach (TMember m in lines[start].Take(level + 1)) a.AddMember(m);
                    TChartMemberCell cell = IsRow
                        ? new TChartMemberCell(this, lines[start][level], a, level, FFixedRows + start, 1, i - start)
                        : new TChartMemberCell(this, lines[start][level], a, FFixedColumns + start, level, i - start, 1);
                    // The same cell object is stored in every slot it spans.
                    for (int k = start; k < i; k++)
                        if (IsRow) fCells[level, FFixedRows + k] = cell; else fCells[FFixedColumns + k, level] = cell;
                    start = i;
                }
            }
        }

        /// <summary>
        /// Builds the chart of one Y measure group: one series per measure and color member, so two
        /// measures and three colors give up to six series. Each series gets one point per X
        /// category, Y category, detail combination, size member and shape member. With no Y
        /// measures, the single measure is the X measure.
        /// </summary>
        private TChartArea MakeArea(ICubeAddress CellAddress, int Index, List<TMember> xs, List<TMember> ys)
        {
            TAxesLayout l = FGrid.FLayout;
            TChartArea area = new TChartArea();
            List<TMeasure> measures = l.fYAxisMeasures.Count > 0 ? l.fYAxisMeasures[Index].ToList() : new List<TMeasure> { l.fXAxisMeasure };
            // With no detail hierarchies this is one empty combination, so each point is made
            // once.
            List<TMember[]> details = Cross(l.fDetailsAxis);
            TMeasure colorMeasure = l.fColorAxisItem as TMeasure, sizeMeasure = l.fSizeAxisItem as TMeasure, shapeMeasure = l.fShapeAxisItem as TMeasure;
            TChartAxis yAxis = YAxesDescriptor.ChartAreas[Index].Axis;
            foreach (TMeasure m in measures.Where(x => x != null))
                foreach (TMember cm in OrNull(ColorChartMembers))
                {
                    TOLAPChartSeries s = new TOLAPChartSeries(m, cm);
                    foreach (TMember x in OrNull(xs))
                        foreach (TMember y in OrNull(ys))
                            foreach (TMember[] d in details)
                                foreach (TMember sm in OrNull(SizeChartMembers))
                                    foreach (TMember shm in OrNull(ShapeChartMembers))
                                    {
                                        ICubeAddress a = CellAddress.Clone();
                                        foreach (TMember mb in new[] { x, y, cm, sm, shm }.Concat(d).Where(mb => mb != null)) a.AddMember(mb);
                                        a.Measure = m;
                                        TChartCellDetails p = new TChartCellDetails(a) { ColorMember = cm, SizeMember = sm, ShapeMember = shm };
                                        // Points whose X or Y measure value is empty are dropped.
                                        // When no measure is on Y, Y is the category instead and
                                        // only the X measure is read.
                                        if (!SetValue(p, l.fXAxisMeasure, x, true) || !SetValue(p, l.fYAxisMeasures.Count > 0 ? m : null, y, false)) continue;
                                        // A color or size value is kept on the point only when a
                                        // measure is on that axis; a hierarchy there splits series
                                        // or marks points instead.
                                        if (colorMeasure != null) p.ColorValue = Value(a, colorMeasure);
                                        if (sizeMeasure != null) p.SizeValue = Value(a, sizeMeasure);
                                        AddTo(p, colorMeasure, p.ColorValue, ColorAxisDescriptor.Axis);
                                        AddTo(p, sizeMeasure, p.SizeValue, SizeAxisDescriptor.Axis);
                                        // The shape measure value goes into the point's values and
                                        // the shape range, but is not stored on the point itself.
                                        if (shapeMeasure != null) AddTo(p, shapeMeasure, Value(a, shapeMeasure), ShapeAxisDescriptor.Axis);
                                        if (p.XValue is double) XAxisDescriptor.Axis.Add((double)p.XValue);
                                        if (p.YValue is double) yAxis.Add((double)p.YValue);
                                        s.fDetails.Add(p);
                                    }
                    // Series that got no points are left out of the chart.
                    if (s.fDetails.Count > 0) area.SeriesList.Add(s);
                }
            return area;
        }

        /// <summary>Sets X or Y: the measure's value, or the category member's unique name; false for an empty value.</summary>
        private bool SetValue(TChartCellDetails p, TMeasure Measure, TMember Category, bool IsX)
        {
            object v;
            if (Measure != null)
            {
                double d = Value(p.FAddress, Measure);
                if (double.IsNaN(d)) return false;
                // AddValue ignores a measure already recorded, so a measure is listed once in the
                // point's values.
                p.AddValue(Measure, d);
                v = d;
            }
            else
                v = Category == null ? string.Empty : Category.UniqueName;
            // A category value is the member's unique name, or an empty string when that axis has
            // no category hierarchy, so all points then share one category.
            if (IsX) p.XValue = v; else p.YValue = v;
            return true;
        }

        private static void AddTo(TChartCellDetails p, TMeasure Measure, double Value, TChartAxis Axis)
        {
            // No measure or an empty value leaves both the point and the range unchanged.
            if (Measure == null || double.IsNaN(Value)) return;
            p.AddValue(Measure, Value);
            Axis.Add(Value);
        }
    }
}
