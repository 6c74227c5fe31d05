using System;
using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// A member of a cube level: one distinct key of the level's source column.
    /// </summary>
    public class TCubeMember
    {
        internal int FID;
        internal string fKey;
        internal string FDisplayName;
        internal TCubeLevel FParentLevel;
        internal TCubeMember FParent;
        internal List<TCubeMember> FNextLevelChildren = new List<TCubeMember>();
        /// <summary>True when no member of the next level has this one as parent.</summary>
        internal bool fIsLeaf = true;
        internal int FChildrenCount;
        /// <summary>Index of the member's MDX level in its hierarchy's FMDXLevelNames (-1: none).</summary>
        internal int FMDXLevelIndex = -1;
        /// <summary>The unique name a server cube gives the member (null: built from the key).</summary>
        internal string FUniqueName;

        internal TCubeMember(TCubeLevel Level, int ID, string Key, string DisplayName, TCubeMember Parent)
        {
            FParentLevel = Level;
            FID = ID;
            fKey = Key;
            FDisplayName = DisplayName;
            FParent = Parent;
            if (Parent != null)
            {
                Parent.FNextLevelChildren.Add(this);
                Parent.fIsLeaf = false;
                Parent.FChildrenCount = Parent.FNextLevelChildren.Count;
            }
        }

        public int ID
        {
            get { return FID; }
        }

        public string DisplayName
        {
            get { return FDisplayName; }
        }

        /// <summary>The server's unique name, else the level's unique name followed by ".&amp;[key]".</summary>
        public string UniqueName
        {
            get { return FUniqueName ?? (FParent == null ? FParentLevel.UniqueName : FParent.UniqueName) + ".&[" + fKey + "]"; }
        }

        /// <summary>The date a date-part member was made from.</summary>
        public DateTime BIDate { get; internal set; }

        public TCubeLevel ParentLevel
        {
            get { return FParentLevel; }
        }

        public TCubeMember Parent
        {
            get { return FParent; }
        }

        public List<TCubeMember> NextLevelChildren
        {
            get { return FNextLevelChildren; }
        }

        /// <summary>The grid member of this cube member on Level (a grid level of this member's cube level).</summary>
        public TMember RetrieveGridMember(TLevel Level)
        {
            return Level.FMembers[FID];
        }

        /// <summary>The value of an info attribute of the member (its key when the cube reads no attribute values).</summary>
        public string GetAttributeValue(string AttributeName)
        {
            string v;
            return FAttributeValues != null && FAttributeValues.TryGetValue(AttributeName, out v) ? v : fKey;
        }

        /// <summary>Info attribute values by attribute display name, where the cube read them.</summary>
        internal Dictionary<string, string> FAttributeValues;

        public override string ToString()
        {
            return FDisplayName;
        }
    }
}
