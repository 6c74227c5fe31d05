/*
 * Sets up a chart example that plots the Sales Count measure against Warehouse Sales over time,
 * split by product.
 */
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.MSAS.Examples.Chart
{
    class CrossSales : ChartExample
    {
        public CrossSales(IView view)
            : base(view) { }

        public override string DisplayName
        {
            get { return "Cross Sales Count vs Warehouse Sales"; }
        }

        public override string DescriptionFile
        {
            get { return "cross_sales_count_vs_warehouse.htm"; }
        }
        
        protected override void Init()
        {
            InitCube();

            // The layout steps run inside one BeginUpdate/EndUpdate pair. The finally closes it
            // even when a step throws, and the empty catch swallows the error, so the steps that
            // already succeeded are kept.
            try
            {
                Chart.BeginUpdate();

                //Меры
                TMeasure measure = Chart.Measures.Find("[Measures].[Sales Count]");
                Chart.Pivoting(measure, TLayoutArea.RowArea);

                measure = Chart.Measures.Find("[Measures].[Warehouse Sales]");
                Chart.Pivoting(measure, TLayoutArea.ColumnArea);

                //Время
                THierarchy hierarchy = Chart.Dimensions.FindHierarchy("[Time]");
                Chart.PivotingFirst(hierarchy, TLayoutArea.ColumnArea);

                //Товары. По умолчанию будет один уровень. Добавляем все остальные сразу.
                hierarchy = Chart.Dimensions.FindHierarchy("[Product]");
                Chart.PivotingFirst(hierarchy, TLayoutArea.ChartRows);
                // Details the product hierarchy to its fifth level, index 4. With fewer levels the
                // index throws and the chart keeps the earlier steps.
                hierarchy.DetailsHierarchyTo(hierarchy.Levels[4]);
            }
            catch { }
            finally { Chart.EndUpdate(); }
        }        
    }
}
