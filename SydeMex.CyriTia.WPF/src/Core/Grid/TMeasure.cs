/*
 * Wraps a cube measure, or a calculated measure with no cube measure behind it, in the state the
 * grid keeps for it, and saves and loads that state through tagged binary streams. The setters
 * push changes to the grid: format and show-mode changes call LayoutChanged, while expression and
 * filter changes clear the engine's lines. Show modes are built lazily on first access. ReadStream
 * fills a temporary measure, and TMeasures passes its state to an existing measure through
 * AssignState.
 */
using System.Collections.Generic;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// A measure as the grid shows it: a cube measure, or a calculated measure given by an MDX
    /// expression, with its format, filter and show modes.
    /// </summary>
    public class TMeasure : IStreamedObject, IDescriptionable
    {
        internal TCustomOLAPGrid FGrid;
        internal TCubeMeasure FCubeMeasure;
        internal string FUniqueName;
        internal string FDisplayName;
        internal string FDescription = "";
        internal string FDisplayFolder = "";
        internal string FDefaultFormat;
        internal string FExpression;
        internal TFunction FFunction = TFunction.Sum;
        /// <summary>
        /// False by default, so a new measure, cube or calculated, starts off the measure axis
        /// until Visible is set.
        /// </summary>
        internal bool FVisible;
        internal bool FVisibleInTree = true;
        internal TMeasureFilter FFilter;
        internal TMeasureShowModes FShowModes;

        /// <summary>
        /// Copies the cube measure's names, format, expression, aggregate function and tree
        /// visibility; with a null cube measure only the field initialisers apply, such as Sum and
        /// an empty description.
        /// </summary>
        internal TMeasure(TCustomOLAPGrid AGrid, TCubeMeasure ACubeMeasure)
        {
            FGrid = AGrid;
            FCubeMeasure = ACubeMeasure;
            if (ACubeMeasure != null)
            {
                FUniqueName = ACubeMeasure.UniqueName;
                FDisplayName = ACubeMeasure.DisplayName;
                FDescription = ACubeMeasure.Description;
                FDisplayFolder = ACubeMeasure.DisplayFolder;
                FDefaultFormat = ACubeMeasure.DefaultFormat;
                FExpression = ACubeMeasure.Expression;
                FFunction = ACubeMeasure.AggregateFunction;
                FVisibleInTree = ACubeMeasure.Visible;
            }
        }

        /// <summary>
        /// Builds the unique name from the display name: "Profit" gives "[Measures].[Profit]". The
        /// chained constructor runs first with a null cube measure, then these lines overwrite its
        /// defaults and set the function to stCalculated.
        /// </summary>
        internal TMeasure(TCustomOLAPGrid AGrid, string ADisplayName) : this(AGrid, (TCubeMeasure)null)
        {
            FDisplayName = ADisplayName;
            FUniqueName = "[Measures].[" + ADisplayName + "]";
            FFunction = TFunction.stCalculated;
        }

        public TCustomOLAPGrid Grid { get { return FGrid; } }
        public TCubeMeasure CubeMeasure { get { return FCubeMeasure; } }
        public string UniqueName { get { return FUniqueName; } }
        public string DisplayName { get { return FDisplayName; } set { FDisplayName = value; } }
        public string Description { get { return FDescription; } set { FDescription = value ?? ""; } }
        public string DisplayFolder { get { return FDisplayFolder; } set { FDisplayFolder = value ?? ""; } }
        public TFunction AggregateFunction { get { return FFunction; } }
        public bool VisibleInTree { get { return FVisibleInTree; } set { FVisibleInTree = value; } }
        /// <summary>Key performance indicators come from server cubes; a desktop measure is none.</summary>
        public bool IsKPI { get { return FCubeMeasure != null && FCubeMeasure.IsKPI; } }

        public TMeasureShowModes ShowModes
        {
            get
            {
                // Created on first read, so the captions use the display name and IsKPI value of
                // that moment; renaming the measure later leaves the captions as they were.
                if (FShowModes == null) FShowModes = new TMeasureShowModes(this);
                return FShowModes;
            }
        }

        public string DefaultFormat
        {
            get { return FDefaultFormat; }
            // Only the layout is redone here; unlike Expression and Filter, the engine's lines are
            // not cleared.
            set
            {
                FDefaultFormat = value;
                if (FGrid != null) FGrid.LayoutChanged();
            }
        }

        /// <summary>The MDX expression of a calculated measure.</summary>
        public string Expression
        {
            get { return FExpression; }
            // Any assignment, even one equal to the old expression, clears the engine's lines.
            set
            {
                FExpression = value;
                if (FGrid != null && FGrid.Engine != null) FGrid.Engine.ClearLines();
            }
        }

        /// <summary>True when the measure's values come from its expression, not from the cube's data.</summary>
        public bool IsCalculated
        {
            // Needs a non-empty expression plus one of these: no cube measure, a cube measure
            // calculated by rows, or one with no source field. A cube measure with source field
            // "Amount" that is not calculated by rows stays uncalculated whatever its expression.
            get { return !string.IsNullOrEmpty(FExpression) && (FCubeMeasure == null || FCubeMeasure.CalculatedByRows || string.IsNullOrEmpty(FCubeMeasure.SourceField)); }
        }

        /// <summary>Showing or hiding a measure puts it on or takes it off the grid's measure axis.</summary>
        public bool Visible
        {
            get { return FVisible; }
            set
            {
                if (FVisible == value) return;
                FVisible = value;
                if (FGrid != null) FGrid.MeasureVisibilityChanged(this);
            }
        }

        /// <summary>True while the measure is shown (the chart reads it for measures on no chart axis).</summary>
        public bool IsActive { get { return FVisible; } }

        public TMeasureFilter Filter
        {
            get { return FFilter; }
            // There is no equality check, so each assignment, null included, clears the engine's
            // lines and raises FilterChanged.
            set
            {
                FFilter = value;
                if (FGrid != null)
                {
                    if (FGrid.Engine != null) FGrid.Engine.ClearLines();
                    FGrid.FilterChanged();
                }
            }
        }

        /// <summary>The value formatted by Format (the measure's default format when null).</summary>
        public string FormatValue(object Value, string Format)
        {
            // A null Format falls back to FDefaultFormat, which is also passed as the default
            // format; a currency format is passed only when a grid is attached.
            string cf = FGrid == null ? null : FGrid.FCurrencyFormatString;
            return RadarUtils.InternalFormatValue(Value, Format ?? FDefaultFormat, FDefaultFormat, cf, "");
        }

        /// <summary>Takes the user-set state (format, expression, visibility, show modes, filter) of a measure read from a stream.</summary>
        internal void AssignState(TMeasure Source)
        {
            // Fields are set directly, so unlike the Visible and DefaultFormat setters no grid
            // notification fires. A null source expression keeps the current one, so a cube
            // measure keeps its own expression when the stream had none.
            FDisplayName = Source.FDisplayName;
            FDefaultFormat = Source.FDefaultFormat;
            if (Source.FExpression != null) FExpression = Source.FExpression;
            FVisible = Source.FVisible;
            foreach (TMeasureShowMode sm in Source.ShowModes)
            {
                // Event-given modes are matched by caption and created when absent; other modes
                // are matched by type, and a type this measure lacks, such as a KPI mode on a
                // non-KPI measure, is passed over.
                TMeasureShowMode m = sm.FMode == TMeasureShowModeType.smSpecifiedByEvent ? (ShowModes.Find(sm.FCaption) ?? ShowModes.Add(sm.FCaption)) : ShowModes.Find(sm.FMode);
                if (m != null) m.FVisible = sm.FVisible;
            }
            // The filter is rebuilt for this measure, so its Measure points here and not at the
            // temporary source.
            FFilter = Source.FFilter == null ? null : new TMeasureFilter(this, Source.FFilter.FilterCondition, Source.FFilter.FirstValue, Source.FFilter.SecondValue) { RestrictsTo = Source.FFilter.RestrictsTo };
        }

        public override string ToString()
        {
            return FDisplayName;
        }

        /// <summary>
        /// Writes a tag before each value, so ReadStream can take them in any order; format,
        /// expression and filter are left out when null.
        /// </summary>
        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            TStreamUtils.WriteTag(writer, Tags.tgMeasure);
            TStreamUtils.WriteTag(writer, Tags.tgMeasure_UniqueName);
            TStreamUtils.WriteString(writer, FUniqueName);
            TStreamUtils.WriteTag(writer, Tags.tgMeasure_DisplayName);
            TStreamUtils.WriteString(writer, FDisplayName);
            if (FDefaultFormat != null)
            {
                TStreamUtils.WriteTag(writer, Tags.tgMeasure_DefaultFormat);
                TStreamUtils.WriteString(writer, FDefaultFormat);
            }
            if (FExpression != null)
            {
                TStreamUtils.WriteTag(writer, Tags.tgMeasure_Expression);
                TStreamUtils.WriteString(writer, FExpression);
            }
            TStreamUtils.WriteTag(writer, Tags.tgMeasure_Visible);
            TStreamUtils.WriteBoolean(writer, FVisible);
            TStreamUtils.WriteTag(writer, Tags.tgMeasure_ShowModes);
            // Each show mode is written as type, caption and visibility, the order in which
            // ReadStream reads them back.
            TStreamUtils.WriteInt32(writer, ShowModes.Count);
            foreach (TMeasureShowMode m in ShowModes)
            {
                TStreamUtils.WriteInt32(writer, (int)m.FMode);
                TStreamUtils.WriteString(writer, m.FCaption);
                TStreamUtils.WriteBoolean(writer, m.FVisible);
            }
            if (FFilter != null)
            {
                TStreamUtils.WriteTag(writer, Tags.tgMeasure_Filter);
                TStreamUtils.WriteInt32(writer, (int)FFilter.FilterCondition);
                // Null bounds are written as empty strings, so after a round trip an unused
                // SecondValue reads back as "" rather than null.
                TStreamUtils.WriteString(writer, FFilter.FirstValue ?? "");
                TStreamUtils.WriteString(writer, FFilter.SecondValue ?? "");
                TStreamUtils.WriteInt32(writer, (int)FFilter.RestrictsTo);
            }
            TStreamUtils.WriteTag(writer, Tags.tgMeasure_EOT);
        }

        /// <summary>
        /// Expects the tgMeasure tag, then reads tag-value pairs until tgMeasure_EOT; an unknown
        /// tag has its value skipped, so the loop stays in step.
        /// </summary>
        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            TStreamUtils.CheckTag(reader, Tags.tgMeasure);
            for (Tags tag = TStreamUtils.ReadTag(reader); tag != Tags.tgMeasure_EOT; tag = TStreamUtils.ReadTag(reader))
            {
                switch (tag)
                {
                    case Tags.tgMeasure_UniqueName: FUniqueName = TStreamUtils.ReadString(reader); break;
                    case Tags.tgMeasure_DisplayName: FDisplayName = TStreamUtils.ReadString(reader); break;
                    case Tags.tgMeasure_DefaultFormat: FDefaultFormat = TStreamUtils.ReadString(reader); break;
                    case Tags.tgMeasure_Expression: FExpression = TStreamUtils.ReadString(reader); break;
                    case Tags.tgMeasure_Visible: FVisible = TStreamUtils.ReadBoolean(reader); break;
                    case Tags.tgMeasure_ShowModes:
                        int n = TStreamUtils.ReadInt32(reader);
                        for (int i = 0; i < n; i++)
                        {
                            TMeasureShowModeType t = (TMeasureShowModeType)TStreamUtils.ReadInt32(reader);
                            string c = TStreamUtils.ReadString(reader);
                            bool v = TStreamUtils.ReadBoolean(reader);
                            TMeasureShowMode m = t == TMeasureShowModeType.smSpecifiedByEvent ? (ShowModes.Find(c) ?? ShowModes.Add(c)) : ShowModes.Find(t);
                            if (m != null) m.FVisible = v;
                        }
                        break;
                    case Tags.tgMeasure_Filter:
                        TOLAPFilterCondition fc = (TOLAPFilterCondition)TStreamUtils.ReadInt32(reader);
                        // C# evaluates arguments left to right, so the first string read becomes
                        // FirstValue and the second SecondValue, matching the write order.
                        FFilter = new TMeasureFilter(this, fc, TStreamUtils.ReadString(reader), TStreamUtils.ReadString(reader));
                        FFilter.RestrictsTo = (TMeasureFilterRestriction)TStreamUtils.ReadInt32(reader);
                        break;
                    default: TStreamUtils.SkipValue(reader); break;
                }
            }
        }
    }
}
