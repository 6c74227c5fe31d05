/*
 * Builds a chart of the Sales Count measure, with the Time hierarchy in the column area and
 * Product in the chart rows.
 */
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.MSAS.Examples.Chart
{
    class MountlySales : ChartExample
    {        
        public MountlySales(IView view)
            :base(view) { }

        public override string DisplayName
        {
            get { return "Mountly Sales"; }
        }

        public override string DescriptionFile
        {
            get { return "mountly_sales.htm"; }
        }

        protected override void Init()
        {            
            InitCube();

            // Any exception is swallowed, and the finally still ends the update, so the chart
            // shows whatever was applied before the failure.
            try
            {
                Chart.BeginUpdate();

                // Меры
                TMeasure measure = Chart.Measures.Find("[Measures].[Sales Count]");
                Chart.Pivoting(measure, TLayoutArea.RowArea);                

                // Время. Делаем видимым ещё один уровень.
                THierarchy hierarchy = Chart.Dimensions.FindHierarchy("[Time]");
                Chart.PivotingFirst(hierarchy, TLayoutArea.ColumnArea);
                   // Levels[2] needs the Time hierarchy to have at least three levels; otherwise
                   // the index throws and the Product step and the rebuild are skipped.
                   hierarchy.Levels[2].Visible = true;

                // Товары. По умолчанию будет один уровень.
                hierarchy = Chart.Dimensions.FindHierarchy("[Product]");                                
                Chart.PivotingFirst(hierarchy, TLayoutArea.ChartRows);

                // Rebuilds the cell set explicitly after the level visibility change, while still
                // inside the update block.
                Chart.CellSet.Rebuild();
            }
            catch { }
            finally { Chart.EndUpdate(); }
        }
    }
}
