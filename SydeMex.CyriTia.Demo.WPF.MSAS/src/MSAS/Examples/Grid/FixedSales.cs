/*
 * Sets up a grid example with products in rows, time in columns and the Warehouse Sales measure
 * shown in the cells.
 */
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.MSAS.Examples.Grid
{
    class FixedSales : GridExample
    {
        public FixedSales(IView view)
            : base(view) { }

        public override string DisplayName
        {
            get { return "Fixed sales report"; }
        }

        public override string DescriptionFile
        {
            get { return "fixed_sales_report.htm"; }
        }
        
        protected override void Init()
        {
            InitCube();

            // The steps run between BeginUpdate and EndUpdate, and the finally keeps that pair
            // balanced even when a step throws.
            try
            {
                Grid.BeginUpdate();

                //Товары в строках
                THierarchy hierarchy = Grid.Dimensions.FindHierarchy("[Product]");
                Grid.PivotingFirst(hierarchy, TLayoutArea.RowArea);

                //Время в колонках
                hierarchy = Grid.Dimensions.FindHierarchy("[Time]");
                Grid.PivotingFirst(hierarchy, TLayoutArea.ColumnArea);

                //Меры
                TMeasure measure = Grid.Measures.Find("[Measures].[Warehouse Sales]");
                // If Find yields null, the dereference here throws into the empty catch, and the
                // grid keeps the two pivoted hierarchies with no measure shown.
                measure.Visible = true;
            }
            catch { }
            finally { Grid.EndUpdate(); }
        }
    }
}
