using System.Collections.Generic;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// A level of a cube hierarchy with the members read from the data. A member's ID is its
    /// index in Members.
    /// </summary>
    public class TCubeLevel : IStreamedObject
    {
        /// <summary>Index of the level in the cube's FLevelsList.</summary>
        internal int fID = -1;
        internal TCubeHierarchy FHierarchy;
        internal TCubeHierarchy FSourceHierarchy;
        internal THierarchyDataType FLevelType;
        internal List<TCubeMember> FMembers = new List<TCubeMember>();
        private Dictionary<string, TCubeMember> fKeys = new Dictionary<string, TCubeMember>();
        /// <summary>The unique name a server cube gives the level (null: built from the captions).</summary>
        internal string FUniqueName;

        internal TCubeLevel(TCubeHierarchy Hierarchy, TCubeHierarchy SourceHierarchy)
        {
            FHierarchy = Hierarchy;
            FSourceHierarchy = SourceHierarchy;
            FLevelType = SourceHierarchy.TypeOfMembers;
        }

        public int ID
        {
            get { return fID; }
        }

        public TCubeHierarchy Hierarchy
        {
            get { return FHierarchy; }
        }

        /// <summary>The hierarchy whose table and fields give this level's members.</summary>
        public TCubeHierarchy SourceHierarchy
        {
            get { return FSourceHierarchy; }
        }

        public string DisplayName
        {
            get { return FSourceHierarchy.DisplayName; }
        }

        public string UniqueName
        {
            get { return FUniqueName ?? FHierarchy.UniqueName + ".[" + DisplayName + "]"; }
        }

        public TBIMembersType BIMembersType
        {
            get { return FSourceHierarchy.BIMembersType; }
        }

        public TInfoAttributes InfoAttributes
        {
            get { return FSourceHierarchy.InfoAttributes; }
        }

        public List<TCubeMember> Members
        {
            get { return FMembers; }
        }

        public TCubeMember GetMemberByID(int ID)
        {
            return FMembers[ID];
        }

        /// <summary>
        /// The member with this key under this parent; a new one named Name when there is none yet.
        /// </summary>
        internal TCubeMember FindOrAddMember(string Key, string Name, TCubeMember Parent)
        {
            string k = Parent == null ? Key : Parent.ID + "|" + Key;
            TCubeMember result;
            if (!fKeys.TryGetValue(k, out result))
            {
                result = new TCubeMember(this, FMembers.Count, Key, Name, Parent);
                FMembers.Add(result);
                fKeys.Add(k, result);
            }
            return result;
        }

        internal void ClearMembers()
        {
            FMembers.Clear();
            fKeys.Clear();
        }

        public override string ToString()
        {
            return DisplayName;
        }

        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            TStreamUtils.WriteTag(writer, Tags.tgCubeLevel);
            TStreamUtils.WriteTag(writer, Tags.tgCubeLevel_MembersCount);
            TStreamUtils.WriteInt32(writer, FMembers.Count);
            foreach (TCubeMember m in FMembers)
            {
                TStreamUtils.WriteString(writer, m.fKey);
                TStreamUtils.WriteString(writer, m.FDisplayName);
                TStreamUtils.WriteInt32(writer, m.FParent == null ? -1 : m.FParent.ID);
            }
            TStreamUtils.WriteTag(writer, Tags.tgCubeLevel_EOT);
        }

        /// <summary>
        /// Members name their parent by ID in the level above, which must be read already (in this
        /// level, before them, on a parent-child level).
        /// </summary>
        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            TStreamUtils.CheckTag(reader, Tags.tgCubeLevel);
            ClearMembers();
            int index = FHierarchy.FLevels.IndexOf(this);
            for (Tags tag = TStreamUtils.ReadTag(reader); tag != Tags.tgCubeLevel_EOT; tag = TStreamUtils.ReadTag(reader))
            {
                if (tag != Tags.tgCubeLevel_MembersCount)
                {
                    TStreamUtils.SkipValue(reader);
                    continue;
                }
                int n = TStreamUtils.ReadInt32(reader);
                for (int i = 0; i < n; i++)
                {
                    string key = TStreamUtils.ReadString(reader);
                    string name = TStreamUtils.ReadString(reader);
                    int parent = TStreamUtils.ReadInt32(reader);
                    FindOrAddMember(key, name, parent < 0 ? null
                        : (string.IsNullOrEmpty(FSourceHierarchy.FParentField) ? FHierarchy.FLevels[index - 1] : this).FMembers[parent]);
                }
            }
        }
    }
}
