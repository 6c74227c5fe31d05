/*
 * Sets up a chart that pivots the Sales Count measure, Time, Product and Customers into its layout
 * areas. It then attaches the measure to one of the Time hierarchy's intelligence entries and
 * changes which of the measure's show modes is visible. Init does all of this between BeginUpdate
 * and EndUpdate. Clear undoes the show-mode and intelligence changes before the base cleanup runs.
 */
using SydeMex.CyriTia;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.MSAS.Examples.Chart
{
    class TimeIntelligence : ChartExample
    {
        public TimeIntelligence(IView view) : base(view) { }
        public override string DisplayName
        {
            get { return "Time intelligence"; }
        }

        public override string DescriptionFile
        {
            get { return "time_intelligence.htm"; }
        }

        protected override void Init()
        {
            InitCube();
            try
            {
                // EndUpdate sits in the finally block, so it runs even when a lookup or pivot
                // throws and the empty catch absorbs the exception; the chart therefore never
                // stays in update mode.
                this.Chart.BeginUpdate();
                TMeasure m1 = this.Chart.Measures.Find("[Measures].[Sales Count]");
                this.Chart.Pivoting(m1, TLayoutArea.la_Rows, null);

                THierarchy h1 = this.Chart.Dimensions.FindHierarchy("[Time]");
                this.Chart.PivotingFirst(h1, TLayoutArea.la_Columns);
                h1.Levels[1].Visible = true;

                h1 = this.Chart.Dimensions.FindHierarchy("[Product]");
                this.Chart.PivotingFirst(h1, TLayoutArea.la_Pages);
                h1 = this.Chart.Dimensions.FindHierarchy("[Product]");
                this.Chart.PivotingFirst(h1, TLayoutArea.la_Rows);

                h1 = this.Chart.Dimensions.FindHierarchy("[Customers]");
                h1.InitHierarchy(1);
                this.Chart.PivotingFirst(h1, TLayoutArea.la_Pages);
                h1.DetailsHierarchyTo(h1.Levels[1]);
                h1.FindMemberByName("").Visible = false;
                h1.FindMemberByName("WA"); // initialize member

                h1 = this.Chart.Dimensions.FindHierarchy("[Time]");
                h1.Intelligence[3].AddMeasure(m1);
                // Turns on the measure's last show mode and turns off the first one; Clear turns
                // index 0 back on before removing the measure from the same intelligence entry.
                m1.ShowModes[m1.ShowModes.Count - 1].Visible = true;
                m1.ShowModes[0].Visible = false;
            }
            catch { }
            finally
            {
                this.Chart.EndUpdate();
            }
        }

        public override void Clear()
        {
            TMeasure m1 = this.Chart.Measures.Find("[Measures].[Sales Count]");
            THierarchy h1 = this.Chart.Dimensions.FindHierarchy("[Time]");
            m1.ShowModes[0].Visible = true;
            h1.Intelligence[3].RemoveMeasure(m1);
            base.Clear();
        }
    }
}
