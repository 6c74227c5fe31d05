/*
 * Describes a filter on a level: its type, condition, one or two comparison values and, for value
 * filters, the measure compared. Description joins the level name, the measure name, a localized
 * condition word and the values into one readable line.
 */
using System;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// A context filter of a level: on member captions, on dates, or on the values of a measure
    /// (top-N conditions included).
    /// </summary>
    public class TFilter
    {
        internal TLevel FLevel;
        /// <summary>
        /// Only the measure's unique name is kept. AppliesTo looks it up in the level grid's
        /// measures on each read, and it is null without a level or a measure.
        /// </summary>
        internal string fMeasureName;

        public TFilter(TLevel ALevel, TOLAPFilterType AFilterType, TMeasure AMeasure, TOLAPFilterCondition ACondition,
            string AFirstValue, string ASecondValue)
        {
            FLevel = ALevel;
            FilterType = AFilterType;
            fMeasureName = AMeasure == null ? null : AMeasure.UniqueName;
            FilterCondition = ACondition;
            FirstValue = AFirstValue;
            SecondValue = ASecondValue;
        }

        public TLevel Level { get { return FLevel; } }
        public TOLAPFilterType FilterType { get; set; }
        public TOLAPFilterCondition FilterCondition { get; set; }
        public string FirstValue { get; set; }
        public string SecondValue { get; set; }
        public string MDXLevelName { get; set; }

        /// <summary>The measure a value filter compares.</summary>
        public TMeasure AppliesTo
        {
            get { return FLevel == null || fMeasureName == null ? null : FLevel.Grid.Measures.Find(fMeasureName); }
        }

        public string Description
        {
            get
            {
                string s = FLevel == null ? "" : FLevel.DisplayName + " ";
                if (fMeasureName != null) s += fMeasureName + " ";
                // The condition text comes from the resource "rs" plus the enum name, e.g.
                // "rsfcBetween". SecondValue is shown, after a localized "and", only for the two
                // between conditions.
                s += RadarUtils.GetResStr("rs" + FilterCondition.ToString()) + " " + FirstValue;
                if (FilterCondition == TOLAPFilterCondition.fcBetween || FilterCondition == TOLAPFilterCondition.fcNotBetween)
                    s += " " + RadarUtils.GetResStr("rsAnd") + " " + SecondValue;
                return s;
            }
        }
    }
}
