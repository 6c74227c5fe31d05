/*
 * Lays out the chart inside one BeginUpdate and EndUpdate pair: after the cube is opened, it
 * places the measure, the time hierarchy and the customer hierarchy, then rebuilds the cells.
 */
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.MSAS.Examples.Chart
{
    /// <summary>
    /// Chart of the sales count by years and quarters, one chart row per customer country.
    /// </summary>
    class SalesCount : ChartExample
    {
        public SalesCount(IView view)
            : base(view) { }

        public override string DisplayName
        {
            get { return "Sales Count"; }
        }

        public override string DescriptionFile
        {
            get { return "sales_count.htm"; }
        }

        protected override void Init()
        {
            // Opens the shared cube if no earlier example has done so, before any member is looked
            // up.
            InitCube();

            Chart.BeginUpdate();
            try
            {
                TMeasure measure = Chart.Measures.Find("[Measures].[Sales Count]");
                Chart.Pivoting(measure, TLayoutArea.RowArea);

                THierarchy hierarchy = Chart.Dimensions.FindHierarchy("[Time]");
                Chart.PivotingFirst(hierarchy, TLayoutArea.ColumnArea);
                // Levels[1] is the level below the top one; making it visible adds the quarter
                // level under each year.
                hierarchy.Levels[1].Visible = true;

                hierarchy = Chart.Dimensions.FindHierarchy("[Customers]");
                Chart.PivotingFirst(hierarchy, TLayoutArea.ChartRows);

                // The cells are rebuilt once after all three pivots; the finally block closes the
                // update even if a lookup throws.
                Chart.CellSet.Rebuild();
            }
            finally { Chart.EndUpdate(); }
        }
    }
}
