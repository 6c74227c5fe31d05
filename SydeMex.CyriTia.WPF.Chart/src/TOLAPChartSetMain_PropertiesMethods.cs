/*
 * Answers pie-chart questions across every chart in every chart set of the main container, looking
 * at the series in each cell. IsPieState combines the all-pie and any-pie checks into a single
 * state.
 */
using System.Windows.Controls.DataVisualization.Charting;
using System.Linq;
using System.Windows.Controls;


namespace SydeMex.CyriTia.WPF.Chart
{
    internal partial class TOLAPChartSetMain
    {
        internal bool IsPieExist
        {
            get
            {
                foreach (TOLAPChartSet cs in this.ChartSets)
                    for (var ac = 0; ac < cs.CountColumns; ac++)
                        for (var ar = 0; ar < cs.CountRows; ar++)
                        {
                            // Any pie series anywhere, not just the first series, makes this true.
                            var pie = cs[ac, ar].Series.Cast<ISeries>().Where(x => x is PieSeries);
                            if (pie.Count() > 0)
                                return true;
                        }
                return false;
            }
        }

        /// <summary>
        /// With no series at all, no non-pie series is found, so this returns true.
        /// </summary>
        internal bool IsPieAll
        {
            get
            {
                foreach (TOLAPChartSet cs in this.ChartSets)
                    for (var ac = 0; ac < cs.CountColumns; ac++)
                        for (var ar = 0; ar < cs.CountRows; ar++)
                        {
                            var pie = cs[ac, ar].Series.Cast<ISeries>().Where(x => !(x is PieSeries));
                            if (pie.Count() > 0)
                                return false;
                        }

                return true;
            }
        }

        /// <summary>
        /// Only column 0 of each chart set is inspected, since the outer column loop breaks after
        /// its first pass. Each chart set counts at most once, when its first row with a pie first
        /// series is found. A second chart set with such a row makes the result false.
        /// </summary>
        internal bool OnePieMeasureGroup
        {
            get
            {
                var seriesCount = 0;
                foreach (var cs in this.ChartSets)
                {
                    for (var ac = 0; ac < cs.CountColumns; ac++)
                    {
                        for (var ar = 0; ar < cs.CountRows; ar++)
                        {
                            if (cs[ac, ar].Series.Count > 0 && cs[ac, ar].Series[0] is PieSeries)
                            {
                                seriesCount++;
                                if (seriesCount > 1) return false;
                                break;
                            }
                        }
                        break;
                    }
                }
                return true;
            }
        }

	    internal TPieState IsPieState
	    {
	        get
	        {
                // The all-pie check comes first, so a grid with no series at all reports IsAllPie
                // rather than No.
                if (this.IsPieAll)
                    return TPieState.IsAllPie;
                if (this.IsPieExist)
                    return TPieState.IsPresentPie;
	            return TPieState.No;
	        }
	    }
    }
}
