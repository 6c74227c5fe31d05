using System;
using System.Collections.Generic;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// A grid level: the members of one cube level as the grid shows them (with calculated and
    /// group members appended), its context filter, sorting and paging.
    /// </summary>
    public class TLevel : IDescriptionable
    {
        internal THierarchy FHierarchy;
        internal TCubeLevel FCubeLevel;
        internal TMembers FMembers = new TMembers();
        internal Dictionary<string, TMember> FUniqueNamesArray = new Dictionary<string, TMember>();
        internal TFilter FFilter;
        internal TMembersSortType FSortType = TMembersSortType.msTypeRelated;
        internal TPagerSettings FPagerSettings = new TPagerSettings();
        internal string FTotalCaption;
        internal bool FVisible = true;
        internal int FIndex;

        internal TLevel(THierarchy AHierarchy, TCubeLevel ACubeLevel, int AIndex)
        {
            FHierarchy = AHierarchy;
            FCubeLevel = ACubeLevel;
            FIndex = AIndex;
            // Charts show a hierarchy down to its deepest visible level: the first one unless set.
            FVisible = AIndex == 0;
        }

        public THierarchy Hierarchy { get { return FHierarchy; } }
        public TCubeLevel CubeLevel { get { return FCubeLevel; } }
        public TCustomOLAPGrid Grid { get { return FHierarchy.Grid; } }
        internal TCustomOLAPGrid GetGrid() { return FHierarchy.Grid; }
        /// <summary>Position of the level in its hierarchy.</summary>
        public int Index { get { return FIndex; } }
        public int ID { get { return FCubeLevel == null ? -1 : FCubeLevel.ID; } }
        public string DisplayName { get { return FCubeLevel == null ? FHierarchy.DisplayName : FCubeLevel.DisplayName; } }
        public string UniqueName { get { return FCubeLevel == null ? FHierarchy.UniqueName : FCubeLevel.UniqueName; } }
        public string Description { get { return FHierarchy.Description; } }
        public TMembers Members { get { return FMembers; } }
        /// <summary>All members, the calculated and group ones included: the radix of line indexes.</summary>
        public int CompleteMembersCount { get { return Math.Max(FMembers.Count, 1); } }
        public THierarchyDataType LevelType { get { return FCubeLevel == null ? THierarchyDataType.htMeasures : FCubeLevel.FLevelType; } }
        public TPagerSettings PagerSettings { get { return FPagerSettings; } }

        public bool Visible
        {
            get { return FVisible; }
            set { FVisible = value; }
        }

        public string TotalCaption
        {
            get { return string.IsNullOrEmpty(FTotalCaption) ? DisplayName + " " + RadarUtils.GetResStr("rsTotal") : FTotalCaption; }
            set { FTotalCaption = value; }
        }

        public TTotalAppearance TotalAppearance
        {
            get { return FHierarchy.TotalAppearance; }
        }

        /// <summary>The context filter of the level; setting it refilters the grid.</summary>
        public TFilter Filter
        {
            get { return FFilter; }
            set
            {
                FFilter = value;
                TCustomOLAPGrid g = Grid;
                if (g != null)
                {
                    g.UpdateFilteredLevels();
                    g.FilterChanged();
                }
            }
        }

        public TMembersSortType SortType
        {
            get { return FSortType; }
            set
            {
                if (FSortType == value) return;
                FSortType = value;
                FHierarchy.Sort();
            }
        }

        /// <summary>The member with this unique name; null when there is none.</summary>
        public TMember FindMember(string UniqueName)
        {
            TMember m;
            if (UniqueName != null && FUniqueNamesArray.TryGetValue(UniqueName, out m)) return m;
            return null;
        }

        internal void AddMember(TMember m)
        {
            m.FID = FMembers.Count;
            FMembers.Add(m);
            if (m.FUniqueName != null) FUniqueNamesArray[m.FUniqueName] = m;
        }

        internal void RemoveMember(TMember m)
        {
            FMembers.Remove(m);
            if (m.FUniqueName != null) FUniqueNamesArray.Remove(m.FUniqueName);
            for (int i = 0; i < FMembers.Count; i++) FMembers[i].FID = i;
            if (m.FParent != null)
            {
                m.FParent.FChildren.Remove(m);
                m.FParent.FNextLevelChildren.Remove(m);
            }
        }

        /// <summary>The group members under AParent (at the top of the level for null).</summary>
        public IList<TGroupMember> CreateGroupList(TMember AParent)
        {
            List<TGroupMember> result = new List<TGroupMember>();
            foreach (TMember m in FMembers)
                if (m is TGroupMember && m.FParent == AParent) result.Add((TGroupMember)m);
            return result;
        }

        /// <summary>The members at the top of this level under AParent, in display order.</summary>
        internal IList<TMember> GetChildren(TMember AParent)
        {
            if (AParent != null && AParent.FLevel != this) return AParent.FNextLevelChildren;
            if (AParent != null) return AParent.FChildren;
            TMembers result = new TMembers();
            foreach (TMember m in FMembers)
                if (m.FParent == null || m.FParent.FLevel != this) result.Add(m);
            return result;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
