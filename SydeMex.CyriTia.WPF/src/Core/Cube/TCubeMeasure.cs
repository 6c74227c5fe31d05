/*
 * Describes one cube measure: its names, the table and column it folds, its aggregate function, an
 * optional MDX expression, visibility and KPI settings. Init binds it to the owning cube, and the
 * measure list calls Init before the measure reads itself. WriteStream emits a start tag, the
 * tagged values and an end tag. ReadStream walks the tags up to the end tag, assigning the known
 * ones and skipping the rest, so fields missing from the stream keep their current values.
 */
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// A measure of the cube: a column (SourceField) of a table (DataTable) folded by
    /// AggregateFunction.
    /// </summary>
    public class TCubeMeasure : IStreamedObject
    {
        internal TCyriTia FCube;
        internal string FDisplayName = "";
        internal string FUniqueName;
        internal string FDescription = "";
        internal string FDisplayFolder = "";
        internal string FDataTable;
        internal string FSourceField;
        internal string FDefaultFormat;
        internal string FExpression;
        /// <summary>
        /// Sum applies until AggregateFunction is set or read from a stream.
        /// </summary>
        internal TFunction FFunction = TFunction.Sum;
        internal bool FVisible = true;
        /// <summary>Index of the measure's value in each internal fact table record.</summary>
        internal int fMeasureID = -1;

        public TCubeMeasure() { }

        public void Init(TCyriTia Cube)
        {
            FCube = Cube;
        }

        public TCyriTia Cube
        {
            get { return FCube; }
        }

        public string DisplayName
        {
            get { return FDisplayName; }
            set { FDisplayName = value; }
        }

        /// <summary>"[Measures].[DisplayName]" unless a unique name was set.</summary>
        public string UniqueName
        {
            // An empty or null unique name falls back to the built one, so DisplayName "Sales"
            // gives "[Measures].[Sales]".
            get { return string.IsNullOrEmpty(FUniqueName) ? "[Measures].[" + FDisplayName + "]" : FUniqueName; }
            set { FUniqueName = value; }
        }

        public string Description
        {
            get { return FDescription; }
            set { FDescription = value; }
        }

        public string DisplayFolder
        {
            get { return FDisplayFolder; }
            // Null is stored as an empty string.
            set { FDisplayFolder = value ?? ""; }
        }

        public string DataTable
        {
            get { return FDataTable; }
            set { FDataTable = value; }
        }

        public string SourceField
        {
            get { return FSourceField; }
            set { FSourceField = value; }
        }

        public string DefaultFormat
        {
            get { return FDefaultFormat; }
            set { FDefaultFormat = value; }
        }

        /// <summary>The MDX expression of a calculated measure.</summary>
        public string Expression
        {
            get { return FExpression; }
            set { FExpression = value; }
        }

        public TFunction AggregateFunction
        {
            get { return FFunction; }
            set { FFunction = value; }
        }

        public bool Visible
        {
            get { return FVisible; }
            set { FVisible = value; }
        }

        /// <summary>True for a calculated measure: its Expression gives it, no column does.</summary>
        public bool CalculatedByRows { get; set; }

        /// <summary>Key performance indicators come from server cubes; the image indexes pick the status and trend images (-1: none).</summary>
        public bool IsKPI { get; set; }
        public int KPIStatusImageIndex { get; set; } = -1;
        public int KPITrendImageIndex { get; set; } = -1;

        public override string ToString()
        {
            return FDisplayName;
        }

        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            TStreamUtils.WriteTag(writer, Tags.tgCubeMeasure);
            Write(writer, Tags.tgCubeMeasure_DisplayName, FDisplayName);
            Write(writer, Tags.tgCubeMeasure_UniqueName, FUniqueName);
            Write(writer, Tags.tgCubeMeasure_Description, FDescription);
            Write(writer, Tags.tgCubeMeasure_DisplayFolder, FDisplayFolder);
            Write(writer, Tags.tgCubeMeasure_DataTable, FDataTable);
            Write(writer, Tags.tgCubeMeasure_SourceField, FSourceField);
            Write(writer, Tags.tgCubeMeasure_DefaultFormat, FDefaultFormat);
            Write(writer, Tags.tgCubeMeasure_Expression, FExpression);
            TStreamUtils.WriteTag(writer, Tags.tgCubeMeasure_AggregateFunction);
            // The function is stored as its integer value, so reordering TFunction's members would
            // change how saved streams read back.
            TStreamUtils.WriteInt32(writer, (int)FFunction);
            TStreamUtils.WriteTag(writer, Tags.tgCubeMeasure_CalculatedByRows);
            TStreamUtils.WriteBoolean(writer, CalculatedByRows);
            TStreamUtils.WriteTag(writer, Tags.tgCubeMeasure_Visible);
            TStreamUtils.WriteBoolean(writer, FVisible);
            TStreamUtils.WriteTag(writer, Tags.tgCubeMeasure_MeasureID);
            // The record index is saved as is, so a reloaded measure keeps the slot it had; it is
            // -1 when none was assigned.
            TStreamUtils.WriteInt32(writer, fMeasureID);
            TStreamUtils.WriteTag(writer, Tags.tgCubeMeasure_EOT);
        }

        private static void Write(BinaryWriter writer, Tags tag, string value)
        {
            // A null value writes nothing, not even its tag, so reading leaves that field
            // unchanged, such as null for a new measure's FUniqueName. An empty string is still
            // written.
            if (value == null) return;
            TStreamUtils.WriteTag(writer, tag);
            TStreamUtils.WriteString(writer, value);
        }

        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            // Nothing is reset first, so a field whose tag is absent keeps its current value; for
            // a new measure that is its initial default.
            TStreamUtils.CheckTag(reader, Tags.tgCubeMeasure);
            for (Tags tag = TStreamUtils.ReadTag(reader); tag != Tags.tgCubeMeasure_EOT; tag = TStreamUtils.ReadTag(reader))
            {
                switch (tag)
                {
                    case Tags.tgCubeMeasure_DisplayName: FDisplayName = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeMeasure_UniqueName: FUniqueName = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeMeasure_Description: FDescription = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeMeasure_DisplayFolder: FDisplayFolder = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeMeasure_DataTable: FDataTable = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeMeasure_SourceField: FSourceField = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeMeasure_DefaultFormat: FDefaultFormat = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeMeasure_Expression: FExpression = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeMeasure_AggregateFunction: FFunction = (TFunction)TStreamUtils.ReadInt32(reader); break;
                    case Tags.tgCubeMeasure_CalculatedByRows: CalculatedByRows = TStreamUtils.ReadBoolean(reader); break;
                    case Tags.tgCubeMeasure_Visible: FVisible = TStreamUtils.ReadBoolean(reader); break;
                    case Tags.tgCubeMeasure_MeasureID: fMeasureID = TStreamUtils.ReadInt32(reader); break;
                    // Unknown tags are skipped, so a record with extra tags still reads.
                    default: TStreamUtils.SkipValue(reader); break;
                }
            }
        }
    }
}
