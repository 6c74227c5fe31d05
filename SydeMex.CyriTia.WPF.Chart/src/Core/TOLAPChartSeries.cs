using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>The points of one measure (and one color member, when a hierarchy colors the chart) in a chart.</summary>
    public class TOLAPChartSeries
    {
        internal TMeasure fMeasure;
        internal TMember fColorMember;
        internal TMember fSizeMember;
        internal TMember fShapeMember;
        internal List<TChartCellDetails> fDetails = new List<TChartCellDetails>();

        public TOLAPChartSeries(TMeasure AMeasure, TMember AColorMember)
        {
            fMeasure = AMeasure;
            fColorMember = AColorMember;
        }

        public TMeasure Measure { get { return fMeasure; } }

        public List<TChartCellDetails> Data { get { return fDetails; } }
    }
}
