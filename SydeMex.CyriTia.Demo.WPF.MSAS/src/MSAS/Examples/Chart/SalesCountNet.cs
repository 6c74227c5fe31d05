using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.MSAS.Examples.Chart
{
    /// <summary>
    /// Chart of the net sales count: the one total of the whole cube by years, quarters and months,
    /// with no split into series.
    /// </summary>
    class SalesCountNet : ChartExample
    {
        public SalesCountNet(IView view)
            : base(view) { }

        public override string DisplayName
        {
            get { return "Sales Count Net"; }
        }

        public override string DescriptionFile
        {
            get { return "sales_count_net.htm"; }
        }

        protected override void Init()
        {
            InitCube();

            Chart.BeginUpdate();
            try
            {
                TMeasure measure = Chart.Measures.Find("[Measures].[Sales Count]");
                Chart.Pivoting(measure, TLayoutArea.RowArea);

                THierarchy hierarchy = Chart.Dimensions.FindHierarchy("[Time]");
                Chart.PivotingFirst(hierarchy, TLayoutArea.ColumnArea);
                hierarchy.Levels[1].Visible = true;
                hierarchy.Levels[2].Visible = true;

                Chart.CellSet.Rebuild();
            }
            finally { Chart.EndUpdate(); }
        }
    }
}
