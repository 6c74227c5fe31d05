/*
 * Describes one hierarchy of a cube dimension: its names, the table and fields it reads, its
 * member type, and, for a user-defined hierarchy, the child hierarchies that each become a level.
 * InitLevels turns these settings into fresh, memberless TCubeLevel objects, which are filled
 * later from the data or from a stream. WriteStream emits a tagged record of settings, children,
 * info attributes and level members, closed by an end tag. ReadStream walks the tags up to that
 * end tag, skips unknown ones, and rebuilds the levels through InitLevels before loading their
 * members, so children must be read before levels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// A hierarchy of a cube dimension. Its source is a column of a table (DataTable, with
    /// DisplayField for names and IDField for keys); a user-defined hierarchy takes one level from
    /// each hierarchy of its ChildrenList instead.
    /// </summary>
    public class TCubeHierarchy : IStreamedObject, IPropertyGridLinker
    {
        /// <summary>
        /// The stream methods neither write nor read this, and Clone hands the copy the same
        /// dictionary instance.
        /// </summary>
        [Browsable(false)]
        public Dictionary<string, IList<string>> TableToIDFields { get; set; }
        internal TCubeDimension FDimension;
        internal string FDisplayName = "";
        internal string FUniqueName;
        internal string FDescription = "";
        internal string FDisplayFolder = "";
        internal string FDataTable;
        internal string FDisplayField;
        internal string FIDField;
        internal string FParentField;
        internal string FFormatString;
        /// <summary>
        /// The hierarchies whose sources become this hierarchy's levels, in order; the list may
        /// include this hierarchy itself.
        /// </summary>
        internal List<TCubeHierarchy> FChildrenList = new List<TCubeHierarchy>();
        internal TInfoAttributes FInfoAttributes = new TInfoAttributes();
        internal List<TCubeLevel> FLevels = new List<TCubeLevel>();
        /// <summary>The MDX names of the levels, where a server cube gives them.</summary>
        internal List<string> FMDXLevelNames = new List<string>();

        public TCubeHierarchy() { }

        public void Init(TCubeDimension Dimension)
        {
            FDimension = Dimension;
        }

        public TCubeDimension Dimension
        {
            get { return FDimension; }
        }

        public string DisplayName
        {
            get { return FDisplayName; }
            set { FDisplayName = value; }
        }

        /// <summary>"[Dimension].[Hierarchy]" unless a unique name was set.</summary>
        public string UniqueName
        {
            get
            {
                // An empty unique name counts as unset, the same as null.
                if (!string.IsNullOrEmpty(FUniqueName)) return FUniqueName;
                // If the dimension's UniqueName is "[Time]" and the display name is "Year", this
                // gives "[Time].[Year]". With no dimension it is just "[Year]".
                return (FDimension == null ? "" : FDimension.UniqueName + ".") + "[" + FDisplayName + "]";
            }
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

        public string DisplayField
        {
            get { return FDisplayField; }
            set { FDisplayField = value; }
        }

        public string IDField
        {
            get { return FIDField; }
            set { FIDField = value; }
        }

        public string ParentField
        {
            get { return FParentField; }
            set { FParentField = value; }
        }

        public string FormatString
        {
            get { return FFormatString; }
            set { FFormatString = value; }
        }

        public Type IDFieldType { get; set; }

        public Type DisplayFieldType { get; set; }

        public THierarchyOrigin Origin { get; set; }

        public THierarchyDataType TypeOfMembers { get; set; }

        public TBIMembersType BIMembersType { get; set; }

        /// <summary>True when the members are computed per row (date parts of a date column).</summary>
        public bool CalculatedByRows { get; set; }

        public List<TCubeHierarchy> ChildrenList
        {
            get { return FChildrenList; }
        }

        public TInfoAttributes InfoAttributes
        {
            get { return FInfoAttributes; }
        }

        /// <summary>Built when the cube is activated: see InitLevels.</summary>
        public List<TCubeLevel> Levels
        {
            get { return FLevels; }
        }

        /// <summary>
        /// A copy with the same settings, children and attributes; it has no levels.
        /// </summary>
        public TCubeHierarchy Clone()
        {
            // MemberwiseClone copies fields by reference, so FDimension, TableToIDFields and
            // FMDXLevelNames stay shared with the original. The next lines give the copy its own
            // children, attributes and levels lists.
            TCubeHierarchy result = (TCubeHierarchy)MemberwiseClone();
            result.FChildrenList = new List<TCubeHierarchy>(FChildrenList);
            result.FInfoAttributes = new TInfoAttributes();
            result.FInfoAttributes.AddRange(FInfoAttributes);
            // The copy has no levels until InitLevels is called on it.
            result.FLevels = new List<TCubeLevel>();
            return result;
        }

        /// <summary>
        /// Makes the levels afresh, without members: one per hierarchy of ChildrenList, or one
        /// sourced from this hierarchy when it has a data table.
        /// </summary>
        internal void InitLevels()
        {
            // Existing levels and their members are discarded, so level objects still held
            // elsewhere no longer belong to FLevels.
            FLevels.Clear();
            // Children take precedence: one level per child, in list order, each sourcing members
            // from that child, and a child equal to this hierarchy gives a self-sourced level.
            // Without children, a data table yields a single self-sourced level. With neither, the
            // hierarchy has no levels.
            if (FChildrenList.Count > 0)
                foreach (TCubeHierarchy child in FChildrenList)
                    FLevels.Add(new TCubeLevel(this, child));
            else if (!string.IsNullOrEmpty(FDataTable))
                FLevels.Add(new TCubeLevel(this, this));
        }

        public override string ToString()
        {
            return FDisplayName;
        }

        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            // The record is a start tag, then tagged values, then an end tag, which lets
            // ReadStream skip tags it does not handle.
            TStreamUtils.WriteTag(writer, Tags.tgCubeHierarchy);
            WriteString(writer, Tags.tgCubeHierarchy_DisplayName, FDisplayName);
            // The raw field is written, not the UniqueName getter, so a computed name is not
            // stored and is rebuilt after reading.
            WriteString(writer, Tags.tgCubeHierarchy_UniqueName, FUniqueName);
            WriteString(writer, Tags.tgCubeHierarchy_Description, FDescription);
            WriteString(writer, Tags.tgCubeHierarchy_DisplayFolder, FDisplayFolder);
            WriteString(writer, Tags.tgCubeHierarchy_DataTable, FDataTable);
            WriteString(writer, Tags.tgCubeHierarchy_DisplayField, FDisplayField);
            WriteString(writer, Tags.tgCubeHierarchy_IDField, FIDField);
            WriteString(writer, Tags.tgCubeHierarchy_ParentField, FParentField);
            WriteString(writer, Tags.tgCubeHierarchy_FormatString, FFormatString);
            TStreamUtils.WriteTag(writer, Tags.tgCubeHierarchy_Origin);
            TStreamUtils.WriteInt32(writer, (int)Origin);
            TStreamUtils.WriteTag(writer, Tags.tgCubeHierarchy_TypeOfMembers);
            TStreamUtils.WriteInt32(writer, (int)TypeOfMembers);
            TStreamUtils.WriteTag(writer, Tags.tgCubeHierarchy_BIType);
            TStreamUtils.WriteInt32(writer, (int)BIMembersType);
            TStreamUtils.WriteTag(writer, Tags.tgCubeHierarchy_CalculatedByRows);
            TStreamUtils.WriteBoolean(writer, CalculatedByRows);
            TStreamUtils.WriteTag(writer, Tags.tgCubeHierarchy_Children);
            TStreamUtils.WriteInt32(writer, FChildrenList.Count);
            foreach (TCubeHierarchy h in FChildrenList)
            {
                // A hierarchy may list itself as its own first level.
                TStreamUtils.WriteBoolean(writer, h == this);
                // Writing this hierarchy's record again here would recurse without end, so only
                // the flag marks it and ReadStream substitutes itself.
                if (h != this) ((IStreamedObject)h).WriteStream(writer, options);
            }
            TStreamUtils.WriteTag(writer, Tags.tgCubeHierarchy_InfoAttributes);
            ((IStreamedObject)FInfoAttributes).WriteStream(writer, options);
            TStreamUtils.WriteTag(writer, Tags.tgCubeHierarchy_Levels);
            // Only the level count and each level's members are written. On reading, the level
            // objects come from InitLevels, so the count must not exceed what InitLevels builds
            // from the saved children and table.
            TStreamUtils.WriteInt32(writer, FLevels.Count);
            foreach (TCubeLevel l in FLevels)
                ((IStreamedObject)l).WriteStream(writer, options);
            TStreamUtils.WriteTag(writer, Tags.tgCubeHierarchy_EOT);
        }

        private static void WriteString(BinaryWriter writer, Tags tag, string value)
        {
            // A null value writes nothing, not even its tag, so on reading the field keeps its
            // current value, such as null for a new hierarchy's FUniqueName. An empty string is
            // still written.
            if (value == null) return;
            TStreamUtils.WriteTag(writer, tag);
            TStreamUtils.WriteString(writer, value);
        }

        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            TStreamUtils.CheckTag(reader, Tags.tgCubeHierarchy);
            // Only the children and levels are reset here; a scalar field whose tag is missing
            // keeps its current value.
            FChildrenList.Clear();
            FLevels.Clear();
            for (Tags tag = TStreamUtils.ReadTag(reader); tag != Tags.tgCubeHierarchy_EOT; tag = TStreamUtils.ReadTag(reader))
            {
                switch (tag)
                {
                    case Tags.tgCubeHierarchy_DisplayName: FDisplayName = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeHierarchy_UniqueName: FUniqueName = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeHierarchy_Description: FDescription = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeHierarchy_DisplayFolder: FDisplayFolder = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeHierarchy_DataTable: FDataTable = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeHierarchy_DisplayField: FDisplayField = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeHierarchy_IDField: FIDField = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeHierarchy_ParentField: FParentField = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeHierarchy_FormatString: FFormatString = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeHierarchy_Origin: Origin = (THierarchyOrigin)TStreamUtils.ReadInt32(reader); break;
                    case Tags.tgCubeHierarchy_TypeOfMembers: TypeOfMembers = (THierarchyDataType)TStreamUtils.ReadInt32(reader); break;
                    case Tags.tgCubeHierarchy_BIType: BIMembersType = (TBIMembersType)TStreamUtils.ReadInt32(reader); break;
                    case Tags.tgCubeHierarchy_CalculatedByRows: CalculatedByRows = TStreamUtils.ReadBoolean(reader); break;
                    case Tags.tgCubeHierarchy_Children:
                        int n = TStreamUtils.ReadInt32(reader);
                        for (int i = 0; i < n; i++)
                        {
                            // A true flag means this child is the hierarchy itself, matching what
                            // WriteStream wrote.
                            TCubeHierarchy h = this;
                            if (!TStreamUtils.ReadBoolean(reader))
                            {
                                h = new TCubeHierarchy();
                                // The child joins this hierarchy's dimension before reading, so
                                // its computed UniqueName resolves under the same dimension.
                                h.Init(FDimension);
                                ((IStreamedObject)h).ReadStream(reader, options);
                            }
                            FChildrenList.Add(h);
                        }
                        break;
                    case Tags.tgCubeHierarchy_InfoAttributes:
                        ((IStreamedObject)FInfoAttributes).ReadStream(reader, options);
                        // Each attribute just read is pointed back at this hierarchy.
                        foreach (TInfoAttribute a in FInfoAttributes) a.FLinkerHierarchy = this;
                        break;
                    case Tags.tgCubeHierarchy_Levels:
                        int m = TStreamUtils.ReadInt32(reader);
                        // Levels are rebuilt from the children and data table already read, since
                        // WriteStream puts those tags before the Levels tag. Their members then
                        // load in place and in order, so each level can find its parents in the
                        // level before it.
                        InitLevels();
                        for (int i = 0; i < m; i++)
                            ((IStreamedObject)FLevels[i]).ReadStream(reader, options);
                        break;
                    // Unknown tags are skipped, so a record with extra tags still reads.
                    default: TStreamUtils.SkipValue(reader); break;
                }
            }
        }
    }
}
