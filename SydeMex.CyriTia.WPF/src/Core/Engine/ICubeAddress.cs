using System.Collections.Generic;
using System.Linq;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// The address of a cube cell: one member per level it is restricted on (at most one level
    /// per hierarchy), a measure and a show mode. FLineID names the metaline of its levels and
    /// FLineIdx the cell in that metaline's lines.
    /// </summary>
    public class ICubeAddress
    {
        internal TCustomOLAPGrid FGrid;
        internal string FLineID = "";
        internal int FHierID;
        internal long FLineIdx;
        internal SortedDictionary<TLevel, TMember> FLevelsAndMembers = new SortedDictionary<TLevel, TMember>(LevelComparer.Instance);
        private TMeasure fMeasure;
        private TMeasureShowMode fMode;

        public ICubeAddress(TCustomOLAPGrid AGrid)
        {
            FGrid = AGrid;
        }

        /// <summary>The address of cell LineIdx of the metaline LineID, for the measure with unique name MeasureID and its ModeID-th show mode.</summary>
        public ICubeAddress(TCustomOLAPGrid AGrid, string LineID, int HierID, long LineIdx, string MeasureID, int ModeID, int ATag) : this(AGrid)
        {
            Tag = ATag;
            TMetaLine ml = AGrid.Engine.GetMetaline(LineID);
            int[] ids = ml.DecodeLineIdx(LineIdx);
            for (int i = 0; i < ml.fLevels.Count; i++)
            {
                TLevel l = ml.fLevels[i];
                if (ids[i] < l.FMembers.Count) FLevelsAndMembers.Add(l, l.FMembers[ids[i]]);
            }
            fMeasure = AGrid.Measures.Find(MeasureID);
            if (fMeasure != null && ModeID >= 0 && ModeID < fMeasure.ShowModes.Count) fMode = fMeasure.ShowModes[ModeID];
            FHierID = HierID;
            UpdateLine();
        }

        public TCustomOLAPGrid Grid { get { return FGrid; } }

        /// <summary>Free for the caller: 2 marks a measure header, 3 a measure mode header.</summary>
        public int Tag { get; set; }

        public TMeasure Measure
        {
            get { return fMeasure; }
            set
            {
                if (fMeasure == value) return;
                fMeasure = value;
                fMode = null;
            }
        }

        /// <summary>The show mode; the measure's normal mode unless set.</summary>
        public TMeasureShowMode MeasureMode
        {
            get
            {
                if (fMode == null && fMeasure != null) fMode = fMeasure.ShowModes[0];
                return fMode;
            }
            set { fMode = value; }
        }

        public int LevelsCount { get { return FLevelsAndMembers.Count; } }

        public TLevel Levels(int Index)
        {
            return FLevelsAndMembers.Keys.ElementAt(Index);
        }

        public TMember Members(int Index)
        {
            return FLevelsAndMembers.Values.ElementAt(Index);
        }

        /// <summary>Puts the member in the address, in place of the member of its hierarchy there was.</summary>
        public void AddMember(TMember Member)
        {
            if (Member == null || Member.FLevel == null) return;
            foreach (TLevel l in FLevelsAndMembers.Keys.Where(x => x.FHierarchy == Member.FLevel.FHierarchy).ToList())
                FLevelsAndMembers.Remove(l);
            FLevelsAndMembers.Add(Member.FLevel, Member);
            UpdateLine();
        }

        /// <summary>Takes the hierarchy's member out of the address.</summary>
        public void RemoveHierarchy(THierarchy Hierarchy)
        {
            foreach (TLevel l in FLevelsAndMembers.Keys.Where(x => x.FHierarchy == Hierarchy).ToList())
                FLevelsAndMembers.Remove(l);
            UpdateLine();
        }

        public bool HasMember(TMember Member)
        {
            TMember m;
            return Member != null && Member.FLevel != null && FLevelsAndMembers.TryGetValue(Member.FLevel, out m) && m == Member;
        }

        public TMember GetMemberByHierarchy(THierarchy Hierarchy)
        {
            foreach (KeyValuePair<TLevel, TMember> p in FLevelsAndMembers)
                if (p.Key.FHierarchy == Hierarchy) return p.Value;
            return null;
        }

        /// <summary>True when an expression gives the value: a calculated measure or a calculated member in the address.</summary>
        public bool IsCalculatedByExpression
        {
            get
            {
                if (fMeasure != null && fMeasure.IsCalculated) return true;
                return FLevelsAndMembers.Values.Any(m => m is TCalculatedMember);
            }
        }

        public ICubeAddress Clone()
        {
            ICubeAddress a = new ICubeAddress(FGrid);
            foreach (KeyValuePair<TLevel, TMember> p in FLevelsAndMembers) a.FLevelsAndMembers.Add(p.Key, p.Value);
            a.fMeasure = fMeasure;
            a.fMode = fMode;
            a.Tag = Tag;
            a.FLineID = FLineID;
            a.FLineIdx = FLineIdx;
            a.FHierID = FHierID;
            return a;
        }

        internal void UpdateLine()
        {
            FLineID = TMetaLine.MakeID(FLevelsAndMembers.Keys);
            // The parent-child depths of the members, a base-32 digit per level (the first lowest): the line keeping cells at them.
            FHierID = FLevelsAndMembers.Values.Reverse().Aggregate(0, (h, m) => h * 32 + m.FDepth);
            if (FGrid == null || FGrid.Engine == null) return;
            FLineIdx = FGrid.Engine.GetMetaline(FLineID).GetLineIdx(FLevelsAndMembers.Values.ToList());
        }

        public override string ToString()
        {
            string s = string.Join(", ", FLevelsAndMembers.Values.Select(m => m.UniqueName));
            return fMeasure == null ? s : s + (s.Length > 0 ? ", " : "") + fMeasure.UniqueName;
        }

        /// <summary>Orders levels by their cube level number, so an address and its metaline list levels alike.</summary>
        internal class LevelComparer : IComparer<TLevel>
        {
            internal static readonly LevelComparer Instance = new LevelComparer();

            public int Compare(TLevel x, TLevel y)
            {
                int c = x.ID.CompareTo(y.ID);
                return c != 0 ? c : string.CompareOrdinal(x.UniqueName, y.UniqueName);
            }
        }
    }
}
