/*
 * A cube dimension holds its names, description, type and ordered hierarchies, and belongs to the
 * cube given to Init. It writes itself as a tagged stream: a start tag, a tag before each field,
 * the hierarchy count followed by each hierarchy's own stream, and an end tag. Reading accepts the
 * fields in any order and skips unknown tags. It rebuilds the hierarchies, binding each one to
 * this dimension before it reads itself. The unique name is written only when set, so a dimension
 * read back still falls back to its bracketed display name.
 */
using System.Collections.Generic;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// A dimension of the cube: a named group of hierarchies.
    /// </summary>
    public class TCubeDimension : IStreamedObject
    {
        internal TCyriTia FCube;
        internal string FDisplayName = "";
        internal string FUniqueName;
        internal string FDescription = "";
        internal TDimensionType fDimensionType;
        internal List<TCubeHierarchy> FHierarchies = new List<TCubeHierarchy>();

        public TCubeDimension() { }

        public void Init(TCyriTia Cube)
        {
            // Cube stays null until Init is called.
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

        /// <summary>"[DisplayName]" unless a unique name was set.</summary>
        public string UniqueName
        {
            // A display name of Time with no unique name set gives "[Time]".
            get { return string.IsNullOrEmpty(FUniqueName) ? "[" + FDisplayName + "]" : FUniqueName; }
            set { FUniqueName = value; }
        }

        public string Description
        {
            get { return FDescription; }
            set { FDescription = value; }
        }

        public List<TCubeHierarchy> Hierarchies
        {
            get { return FHierarchies; }
        }

        public bool IsTimeDimension
        {
            get { return fDimensionType == TDimensionType.dtTime; }
        }

        public override string ToString()
        {
            return FDisplayName;
        }

        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            TStreamUtils.WriteTag(writer, Tags.tgCubeDimension);
            TStreamUtils.WriteTag(writer, Tags.tgCubeDimension_DisplayName);
            TStreamUtils.WriteString(writer, FDisplayName);
            // The tag is left out when no unique name was set, so the derived bracketed name is
            // never stored.
            if (!string.IsNullOrEmpty(FUniqueName))
            {
                TStreamUtils.WriteTag(writer, Tags.tgCubeDimension_UniqueName);
                TStreamUtils.WriteString(writer, FUniqueName);
            }
            TStreamUtils.WriteTag(writer, Tags.tgCubeDimension_Description);
            TStreamUtils.WriteString(writer, FDescription);
            TStreamUtils.WriteTag(writer, Tags.tgCubeDimension_DimensionType);
            TStreamUtils.WriteInt32(writer, (int)fDimensionType);
            TStreamUtils.WriteTag(writer, Tags.tgCubeDimension_Hierarchies);
            // The count goes before the hierarchies so the reader knows how many to read.
            TStreamUtils.WriteInt32(writer, FHierarchies.Count);
            foreach (TCubeHierarchy h in FHierarchies)
                ((IStreamedObject)h).WriteStream(writer, options);
            TStreamUtils.WriteTag(writer, Tags.tgCubeDimension_EOT);
        }

        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            TStreamUtils.CheckTag(reader, Tags.tgCubeDimension);
            // Only the hierarchies are cleared; a field whose tag is absent from the stream keeps
            // its current value.
            FHierarchies.Clear();
            for (Tags tag = TStreamUtils.ReadTag(reader); tag != Tags.tgCubeDimension_EOT; tag = TStreamUtils.ReadTag(reader))
            {
                switch (tag)
                {
                    case Tags.tgCubeDimension_DisplayName: FDisplayName = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeDimension_UniqueName: FUniqueName = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeDimension_Description: FDescription = TStreamUtils.ReadString(reader); break;
                    case Tags.tgCubeDimension_DimensionType: fDimensionType = (TDimensionType)TStreamUtils.ReadInt32(reader); break;
                    case Tags.tgCubeDimension_Hierarchies:
                        int n = TStreamUtils.ReadInt32(reader);
                        for (int i = 0; i < n; i++)
                        {
                            TCubeHierarchy h = new TCubeHierarchy();
                            // Init runs before ReadStream so the hierarchy is linked to its
                            // dimension while it reads itself.
                            h.Init(this);
                            ((IStreamedObject)h).ReadStream(reader, options);
                            FHierarchies.Add(h);
                        }
                        break;
                    // Unknown tags have their value skipped, so a stream with extra fields still
                    // loads.
                    default: TStreamUtils.SkipValue(reader); break;
                }
            }
        }
    }
}
