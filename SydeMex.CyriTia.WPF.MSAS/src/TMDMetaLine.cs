/*
 * Finds or creates the server line of one hierarchy, measure and show mode over this metaline's
 * levels, and keeps the result in cache_line for the next lookup.
 */
using System;
using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF.MSAS
{
    /// <summary>The lines of the server cube over one set of levels, keyed "HierID.measure.mode".</summary>
    [Serializable]
    public class TMDMetaLine : TMetaLine
    {
        public TMDMetaLine() { }

        internal TMDMetaLine(TCustomOLAPGrid Grid, IList<int> LevelIndexes) : base(Grid, LevelIndexes) { }

        internal override TLine GetLine(int HierID, TMeasure AMeasure, TMeasureShowMode Mode)
        {
            TLine line = base.GetLine(HierID, AMeasure, Mode);
            if (line != null) return line;
            // E.g. HierID 2 and measure [Measures].[Sales] give "2.[Measures].[Sales]." followed
            // by the mode's unique name.
            string s = HierID + "." + AMeasure.UniqueName + "." + Mode.fUniqueName;
            if (!fLines.TryGetValue(s, out line))
            {
                line = new TMDLine(this, s, AMeasure.UniqueName, Mode, HierID);
                fLines.Add(s, line);
            }
            // Set only on this path; a line found by the base lookup returns before reaching it.
            cache_line = line;
            return line;
        }
    }
}
