/*
 * Records which hierarchies sit on the row, column, page and details axes, where the measures go,
 * and which measures or hierarchies drive a chart's X, Y, color, size and shape. Assigning
 * HideMeasureIfPossible tells the grid through LayoutChanged. Clear empties the axes and chart
 * choices. WriteStream saves the layout as tagged values ending with tgLayout_EOT, storing every
 * hierarchy and measure by unique name. ReadStream reads tags until that end tag, looks each name
 * up again in the grid's Dimensions and Measures, drops names it can't find and skips tags it
 * doesn't handle, so the grid's hierarchies and measures must be loaded before it runs.
 */
using System.Collections.Generic;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// What the grid's axes hold: hierarchies on rows, columns and pages, where the measures go,
    /// and for charts the measures on X and Y and the hierarchies or measures coloring, sizing,
    /// shaping and detailing the points.
    /// </summary>
    public class TAxesLayout : IStreamedObject
    {
        /// <summary>
        /// The grid that resolves names while reading and gets LayoutChanged calls; it is set only
        /// by the constructor.
        /// </summary>
        internal TCustomOLAPGrid FGrid;
        internal List<THierarchy> fRowAxis = new List<THierarchy>();
        internal List<THierarchy> fColumnAxis = new List<THierarchy>();
        internal List<THierarchy> fPageAxis = new List<THierarchy>();
        /// <summary>
        /// Has no public property; it is reached through AxisOf(laDetails) and is streamed like the
        /// other three axes.
        /// </summary>
        internal List<THierarchy> fDetailsAxis = new List<THierarchy>();
        /// <summary>The innermost shown levels (or hierarchies) of the column axis, outer first.</summary>
        internal List<IDescriptionable> fColumnLevels = new List<IDescriptionable>();
        /// <summary>
        /// The row counterpart of fColumnLevels; neither level list is streamed, and Clear empties
        /// both.
        /// </summary>
        internal List<IDescriptionable> fRowLevels = new List<IDescriptionable>();
        internal TMeasure fXAxisMeasure;
        /// <summary>
        /// Each group is one Y entry; it is streamed as the group count, then each group's measure
        /// count and measure names.
        /// </summary>
        internal List<TMeasureGroup> fYAxisMeasures = new List<TMeasureGroup>();
        /// <summary>
        /// Each of these three may hold a measure or a hierarchy; FindItem restores either kind by
        /// unique name.
        /// </summary>
        internal IDescriptionable fColorAxisItem;
        internal IDescriptionable fSizeAxisItem;
        internal IDescriptionable fShapeAxisItem;
        internal TLayoutArea fMeasureLayout = TLayoutArea.laColumn;
        internal TMeasurePosition fMeasurePosition = TMeasurePosition.mpLast;
        internal bool fHideMeasureIfPossible = true;

        public TAxesLayout(TCustomOLAPGrid AGrid)
        {
            FGrid = AGrid;
        }

        public TCustomOLAPGrid Grid { get { return FGrid; } }
        public List<THierarchy> RowAxis { get { return fRowAxis; } }
        public List<THierarchy> ColumnAxis { get { return fColumnAxis; } }
        public List<THierarchy> PageAxis { get { return fPageAxis; } }

        /// <summary>When true and only one measure shows, the measure gets no header cells.</summary>
        public bool HideMeasureIfPossible
        {
            get { return fHideMeasureIfPossible; }
            // LayoutChanged runs on every assignment, even when the value does not change.
            set { fHideMeasureIfPossible = value; FGrid.LayoutChanged(); }
        }

        /// <summary>The axis list of an area; null for areas without a hierarchy list.</summary>
        internal List<THierarchy> AxisOf(TLayoutArea Area)
        {
            switch (Area)
            {
                case TLayoutArea.laRow: return fRowAxis;
                case TLayoutArea.laColumn: return fColumnAxis;
                case TLayoutArea.laPage: return fPageAxis;
                case TLayoutArea.laDetails: return fDetailsAxis;
                // Callers must expect null for any area other than the four axes listed.
                default: return null;
            }
        }

        internal void Clear()
        {
            fRowAxis.Clear();
            fColumnAxis.Clear();
            fPageAxis.Clear();
            fDetailsAxis.Clear();
            fColumnLevels.Clear();
            fRowLevels.Clear();
            // Measure layout, measure position and the hide flag are left as they are.
            fXAxisMeasure = null;
            fYAxisMeasures.Clear();
            fColorAxisItem = fSizeAxisItem = fShapeAxisItem = null;
        }

        private static void WriteAxis(BinaryWriter writer, Tags tag, List<THierarchy> axis)
        {
            TStreamUtils.WriteTag(writer, tag);
            // The count goes before the names so ReadAxis knows how many strings follow; two
            // hierarchies give the tag, 2, then two names.
            TStreamUtils.WriteInt32(writer, axis.Count);
            foreach (THierarchy h in axis) TStreamUtils.WriteString(writer, h.UniqueName);
        }

        private void ReadAxis(BinaryReader reader, List<THierarchy> axis)
        {
            // Clearing first makes a read replace the axis instead of appending to it.
            axis.Clear();
            int n = TStreamUtils.ReadInt32(reader);
            for (int i = 0; i < n; i++)
            {
                // A name with no matching hierarchy is dropped, so the restored axis can be
                // shorter than the stored count.
                THierarchy h = FGrid.Dimensions.FindHierarchy(TStreamUtils.ReadString(reader));
                if (h != null) axis.Add(h);
            }
        }

        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            TStreamUtils.WriteTag(writer, Tags.tgLayout);
            WriteAxis(writer, Tags.tgLayout_RowAxis, fRowAxis);
            WriteAxis(writer, Tags.tgLayout_ColumnAxis, fColumnAxis);
            WriteAxis(writer, Tags.tgLayout_PageAxis, fPageAxis);
            WriteAxis(writer, Tags.tgLayout_DetailsAxis, fDetailsAxis);
            TStreamUtils.WriteTag(writer, Tags.tgLayout_MeasureLayout);
            TStreamUtils.WriteInt32(writer, (int)fMeasureLayout);
            TStreamUtils.WriteTag(writer, Tags.tgLayout_MeasurePosition);
            TStreamUtils.WriteInt32(writer, (int)fMeasurePosition);
            // The value under this tag is fHideMeasureIfPossible, and the read side puts it back
            // into that field.
            TStreamUtils.WriteTag(writer, Tags.tgLayout_ShowMeasureIfPossible);
            TStreamUtils.WriteBoolean(writer, fHideMeasureIfPossible);
            // The tag is written only when an X measure is set; with no tag, reading leaves
            // fXAxisMeasure unchanged.
            if (fXAxisMeasure != null)
            {
                TStreamUtils.WriteTag(writer, Tags.tgLayout_XAxisMeasure);
                TStreamUtils.WriteString(writer, fXAxisMeasure.UniqueName);
            }
            TStreamUtils.WriteTag(writer, Tags.tgLayout_YAxisMeasures);
            TStreamUtils.WriteInt32(writer, fYAxisMeasures.Count);
            foreach (TMeasureGroup g in fYAxisMeasures)
            {
                TStreamUtils.WriteInt32(writer, g.Count);
                foreach (TMeasure m in g) TStreamUtils.WriteString(writer, m.UniqueName);
            }
            // A null item writes nothing, so reading leaves that field unchanged.
            WriteItem(writer, Tags.tgLayout_ColorAxis, fColorAxisItem);
            WriteItem(writer, Tags.tgLayout_SizeAxis, fSizeAxisItem);
            WriteItem(writer, Tags.tgLayout_ShapeAxis, fShapeAxisItem);
            TStreamUtils.WriteTag(writer, Tags.tgLayout_EOT);
        }

        private static void WriteItem(BinaryWriter writer, Tags tag, IDescriptionable item)
        {
            if (item == null) return;
            TStreamUtils.WriteTag(writer, tag);
            TStreamUtils.WriteString(writer, item.UniqueName);
        }

        private IDescriptionable FindItem(string UniqueName)
        {
            // Measures are searched first, so a name matching both a measure and a hierarchy gives
            // the measure; null when neither matches.
            return (IDescriptionable)FGrid.Measures.Find(UniqueName) ?? FGrid.Dimensions.FindHierarchy(UniqueName);
        }

        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            TStreamUtils.CheckTag(reader, Tags.tgLayout);
            // Tags may come in any order; a tag not handled below has its value skipped, so the
            // loop continues to the end tag.
            for (Tags tag = TStreamUtils.ReadTag(reader); tag != Tags.tgLayout_EOT; tag = TStreamUtils.ReadTag(reader))
            {
                switch (tag)
                {
                    case Tags.tgLayout_RowAxis: ReadAxis(reader, fRowAxis); break;
                    case Tags.tgLayout_ColumnAxis: ReadAxis(reader, fColumnAxis); break;
                    case Tags.tgLayout_PageAxis: ReadAxis(reader, fPageAxis); break;
                    case Tags.tgLayout_DetailsAxis: ReadAxis(reader, fDetailsAxis); break;
                    case Tags.tgLayout_MeasureLayout: fMeasureLayout = (TLayoutArea)TStreamUtils.ReadInt32(reader); break;
                    case Tags.tgLayout_MeasurePosition: fMeasurePosition = (TMeasurePosition)TStreamUtils.ReadInt32(reader); break;
                    case Tags.tgLayout_ShowMeasureIfPossible: fHideMeasureIfPossible = TStreamUtils.ReadBoolean(reader); break;
                    case Tags.tgLayout_XAxisMeasure: fXAxisMeasure = FGrid.Measures.Find(TStreamUtils.ReadString(reader)); break;
                    case Tags.tgLayout_YAxisMeasures:
                        fYAxisMeasures.Clear();
                        int n = TStreamUtils.ReadInt32(reader);
                        for (int i = 0; i < n; i++)
                        {
                            TMeasureGroup g = new TMeasureGroup();
                            int k = TStreamUtils.ReadInt32(reader);
                            for (int j = 0; j < k; j++)
                            {
                                // Measures whose names are not found are left out of the group.
                                TMeasure m = FGrid.Measures.Find(TStreamUtils.ReadString(reader));
                                if (m != null) g.Add(m);
                            }
                            // A group is kept even when none of its measures were found, so the
                            // number of Y groups always matches the stored count.
                            fYAxisMeasures.Add(g);
                        }
                        break;
                    case Tags.tgLayout_ColorAxis: fColorAxisItem = FindItem(TStreamUtils.ReadString(reader)); break;
                    case Tags.tgLayout_SizeAxis: fSizeAxisItem = FindItem(TStreamUtils.ReadString(reader)); break;
                    case Tags.tgLayout_ShapeAxis: fShapeAxisItem = FindItem(TStreamUtils.ReadString(reader)); break;
                    default: TStreamUtils.SkipValue(reader); break;
                }
            }
        }
    }
}
