/*
 * Builds a measure's fixed set of show modes on construction, lets callers add event-given modes,
 * and looks modes up by caption, unique name or type.
 */
using System.Collections.Generic;
using System.Linq;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>The show modes of a measure; the first one (smNormal) is visible at the start.</summary>
    public class TMeasureShowModes : List<TMeasureShowMode>
    {
        internal TMeasure FMeasure;

        internal TMeasureShowModes(TMeasure AMeasure)
        {
            FMeasure = AMeasure;
            // Only smNormal starts visible. The seven percent and rank modes follow hidden, and a
            // KPI measure gets five more hidden KPI modes, so a new list has 8 or 13 entries.
            Add(new TMeasureShowMode(AMeasure, TMeasureShowModeType.smNormal, AMeasure.DisplayName, true));
            foreach (TMeasureShowModeType t in new[] { TMeasureShowModeType.smPercentRowTotal, TMeasureShowModeType.smPercentColTotal,
                TMeasureShowModeType.smPercentParentRowItem, TMeasureShowModeType.smPercentParentColItem, TMeasureShowModeType.smPercentGrandTotal,
                TMeasureShowModeType.smRowRank, TMeasureShowModeType.smColumnRank })
                Add(new TMeasureShowMode(AMeasure, t, AMeasure.DisplayName + " (" + RadarUtils.GetResStr("rs" + t.ToString()) + ")", false));
            if (AMeasure.IsKPI)
                foreach (TMeasureShowModeType t in new[] { TMeasureShowModeType.smKPIValue, TMeasureShowModeType.smKPIGoal,
                    TMeasureShowModeType.smKPIStatus, TMeasureShowModeType.smKPITrend, TMeasureShowModeType.smKPIWeight })
                    Add(new TMeasureShowMode(AMeasure, t, AMeasure.DisplayName + " (" + RadarUtils.GetResStr("rs" + t.ToString()) + ")", false));
        }

        /// <summary>Adds a hidden mode whose values the grid's OnShowMeasure event gives.</summary>
        public TMeasureShowMode Add(string Caption)
        {
            // Each call appends, even when a mode with this caption already exists; the stream
            // readers call Find first so they don't add a second one.
            TMeasureShowMode m = new TMeasureShowMode(FMeasure, TMeasureShowModeType.smSpecifiedByEvent, Caption, false);
            Add(m);
            return m;
        }

        public TMeasureShowMode Find(string Caption)
        {
            // Matches the caption or the unique name, so "smRowRank" finds the rank mode even
            // after its caption was changed.
            return this.FirstOrDefault(m => m.Caption == Caption || m.fUniqueName == Caption);
        }

        public TMeasureShowMode Find(TMeasureShowModeType Mode)
        {
            return this.FirstOrDefault(m => m.FMode == Mode);
        }

        public TMeasureShowMode FirstVisibleMode
        {
            // Null when every mode is hidden.
            get { return this.FirstOrDefault(m => m.FVisible); }
        }

        public int CountVisible
        {
            get { return this.Count(m => m.FVisible); }
        }
    }
}
