/*
 * Holds a comparison condition with one or two string bounds for a measure and builds a readable
 * description from resource strings; RestrictsTo is View unless set.
 */
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A filter on the values of a measure: on the fact rows or on the aggregated cells.</summary>
    public class TMeasureFilter
    {
        internal TMeasure FMeasure;

        public TMeasureFilter(TMeasure AMeasure, TOLAPFilterCondition ACondition, string AFirstValue, string ASecondValue)
        {
            FMeasure = AMeasure;
            FilterCondition = ACondition;
            FirstValue = AFirstValue;
            SecondValue = ASecondValue;
            RestrictsTo = TMeasureFilterRestriction.View;
        }

        public TMeasure Measure { get { return FMeasure; } }
        public TOLAPFilterCondition FilterCondition { get; set; }
        public string FirstValue { get; set; }
        public string SecondValue { get; set; }
        public TMeasureFilterRestriction RestrictsTo { get; set; }

        public string Description
        {
            get
            {
                // Looks up a resource named "rs" plus the condition's enum name, so fcBetween uses
                // "rsfcBetween"; the second bound and "rsAnd" are appended only for fcBetween and
                // fcNotBetween.
                string s = FMeasure.DisplayName + " " + RadarUtils.GetResStr("rs" + FilterCondition.ToString()) + " " + FirstValue;
                if (FilterCondition == TOLAPFilterCondition.fcBetween || FilterCondition == TOLAPFilterCondition.fcNotBetween)
                    s += " " + RadarUtils.GetResStr("rsAnd") + " " + SecondValue;
                return s;
            }
        }
    }
}
