/*
 * Holds one extra column of a hierarchy's members: display and unique names, the column of the
 * hierarchy's table it reads, a description and a display mode. It is tied to its hierarchy, which
 * gives the table that the property grid linker sees. WriteStream writes a tagged record closed by
 * an end tag. ReadStream accepts the tags in any order until that end tag and skips the values of
 * tags it does not know, so records carrying other tags still load.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// An extra column shown with the members of a hierarchy (as property or tooltip).
    /// </summary>
    public class TInfoAttribute : IStreamedObject, IPropertyGridLinker
    {
        /// <summary>
        /// The table comes through the linked hierarchy, so it is null until LinkerHierarchy is
        /// set.
        /// </summary>
        string IPropertyGridLinker.DataTable => FLinkerHierarchy?.DataTable;
        /// <summary>
        /// The linker's display field and SourceField are one value; setting either changes both.
        /// </summary>
        string IPropertyGridLinker.DisplayField { get => SourceField; set => SourceField = value; }
        [Browsable(false)]
        public Dictionary<string, IList<string>> TableToIDFields { get; set; }
        internal string FDisplayName = "";
        internal string FUniqueName;
        internal string FSourceField;
        internal string FDescription = "";
        internal TCubeHierarchy FLinkerHierarchy;

        public string DisplayName
        {
            get { return FDisplayName; }
            set { FDisplayName = value; }
        }

        public string UniqueName
        {
            // Falls back to the display name when no unique name was set, so an attribute still
            // has a key: DisplayName "Color" with no unique name gives UniqueName "Color".
            get { return string.IsNullOrEmpty(FUniqueName) ? FDisplayName : FUniqueName; }
            set { FUniqueName = value; }
        }

        /// <summary>The column of the hierarchy's table that holds the values.</summary>
        public string SourceField
        {
            get { return FSourceField; }
            set { FSourceField = value; }
        }

        public string Description
        {
            get { return FDescription; }
            set { FDescription = value; }
        }

        public AttributeDispalyMode DisplayMode { get; set; }

        /// <summary>The hierarchy the attribute belongs to.</summary>
        public TCubeHierarchy LinkerHierarchy
        {
            get { return FLinkerHierarchy; }
            set { FLinkerHierarchy = value; }
        }

        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            TStreamUtils.WriteTag(writer, Tags.tgInfoAttribute);
            TStreamUtils.WriteTag(writer, Tags.tgInfoAttribute_DisplayName);
            TStreamUtils.WriteString(writer, FDisplayName);
            TStreamUtils.WriteTag(writer, Tags.tgInfoAttribute_UniqueName);
            // Writes the resolved UniqueName rather than FUniqueName, so after a reload
            // FUniqueName holds the display name when none had been set.
            TStreamUtils.WriteString(writer, UniqueName);
            TStreamUtils.WriteTag(writer, Tags.tgInfoAttribute_SourceField);
            // A null source field is written as empty text, so it reads back as "" rather than
            // null.
            TStreamUtils.WriteString(writer, FSourceField ?? "");
            TStreamUtils.WriteTag(writer, Tags.tgInfoAttribute_Description);
            TStreamUtils.WriteString(writer, FDescription);
            TStreamUtils.WriteTag(writer, Tags.tgInfoAttribute_DisplayMode);
            TStreamUtils.WriteInt32(writer, (int)DisplayMode);
            TStreamUtils.WriteTag(writer, Tags.tgInfoAttribute_EOT);
        }

        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            TStreamUtils.CheckTag(reader, Tags.tgInfoAttribute);
            // The leading tag is checked once, then tag and value pairs are read until the end
            // tag. TableToIDFields and LinkerHierarchy are not in the stream, so a read leaves
            // them as they were.
            for (Tags tag = TStreamUtils.ReadTag(reader); tag != Tags.tgInfoAttribute_EOT; tag = TStreamUtils.ReadTag(reader))
            {
                switch (tag)
                {
                    case Tags.tgInfoAttribute_DisplayName: FDisplayName = TStreamUtils.ReadString(reader); break;
                    case Tags.tgInfoAttribute_UniqueName: FUniqueName = TStreamUtils.ReadString(reader); break;
                    case Tags.tgInfoAttribute_SourceField: FSourceField = TStreamUtils.ReadString(reader); break;
                    case Tags.tgInfoAttribute_Description: FDescription = TStreamUtils.ReadString(reader); break;
                    case Tags.tgInfoAttribute_DisplayMode: DisplayMode = (AttributeDispalyMode)TStreamUtils.ReadInt32(reader); break;
                    // Skipping the value of an unknown tag keeps the reader in step for the tags
                    // that follow.
                    default: TStreamUtils.SkipValue(reader); break;
                }
            }
        }
    }
}
