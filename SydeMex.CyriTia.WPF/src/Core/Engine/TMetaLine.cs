using System;
using System.Collections.Generic;
using System.Linq;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// The lines (one per measure and show mode) over one set of levels. A cell of a line is
    /// numbered by its members' IDs in mixed radix: the first level's ID plus the second's times
    /// the first level's member count, and so on.
    /// </summary>
    [Serializable]
    public class TMetaLine
    {
        [NonSerialized] internal TCustomOLAPGrid FGrid;
        [NonSerialized] internal List<TLevel> fLevels = new List<TLevel>();
        internal string fID = "";
        internal long[] fIdxArray = new long[0];
        [NonSerialized] internal Dictionary<string, TLine> fLines = new Dictionary<string, TLine>();
        [NonSerialized] internal TLine cache_line;

        public TMetaLine() { }

        /// <summary>LevelIndexes are the cube level numbers (TCubeLevel.ID) of the levels.</summary>
        internal TMetaLine(TCustomOLAPGrid Grid, IList<int> LevelIndexes)
        {
            FGrid = Grid;
            foreach (int i in LevelIndexes)
            {
                TLevel l = Grid.FindLevelByID(i);
                if (l != null) fLevels.Add(l);
            }
            fLevels.Sort(ICubeAddress.LevelComparer.Instance);
            fID = MakeID(fLevels);
            fIdxArray = new long[fLevels.Count];
            long ml = 1;
            for (int i = 0; i < fLevels.Count; i++)
            {
                fIdxArray[i] = ml;
                ml *= fLevels[i].CompleteMembersCount;
            }
        }

        public TCustomOLAPGrid Grid { get { return FGrid; } }
        public string ID { get { return fID; } }

        internal static string MakeID(IEnumerable<TLevel> Levels)
        {
            return string.Join(".", Levels.Select(l => l.ID.ToString()));
        }

        /// <summary>The cell number of the members, given in the metaline's level order.</summary>
        internal long GetLineIdx(IList<TMember> Members)
        {
            long r = 0;
            for (int i = 0; i < Members.Count && i < fIdxArray.Length; i++)
                r += Members[i].ID * fIdxArray[i];
            return r;
        }

        /// <summary>The member IDs of a cell number, in the metaline's level order.</summary>
        internal int[] DecodeLineIdx(long LineIdx)
        {
            int[] r = new int[fLevels.Count];
            for (int i = 0; i < fLevels.Count; i++)
            {
                long c = fLevels[i].CompleteMembersCount;
                r[i] = (int)(LineIdx % c);
                LineIdx /= c;
            }
            return r;
        }

        /// <summary>The line last handed out when it is the one asked for; null otherwise (subclasses make lines).</summary>
        internal virtual TLine GetLine(int HierID, TMeasure AMeasure, TMeasureShowMode Mode)
        {
            TLine l = cache_line;
            if (l != null && l.fHierID == HierID && l.Measure == AMeasure && l.fMode == Mode) return l;
            return null;
        }

        internal void ClearLines()
        {
            fLines.Clear();
            cache_line = null;
        }
    }
}
