/*
 * Sets up a chart example that shows Sales per category, with columns split by shipper and colors
 * taken from Sales. Once the cube is loaded, all layout changes run between BeginUpdate and
 * EndUpdate.
 */
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Chart
{
    class SalesByCategories : ChartExample
    {
        public SalesByCategories(IView view) : base(view) { }

        public override string DisplayName 
        {
            get { return "Sales by Categories"; }
        }

        public override string DescriptionFile 
        {
			get  { return "d_sales_by_categories.htm"; } 
		}

        protected override void Init()
        {
            InitCube();

            Chart.BeginUpdate();
            try
            {
                TMeasure m = Chart.Measures.FindByDisplayName("Sales");
                if (m != null) 
                {
                    // The one Sales measure is placed in two areas, so its values appear on the
                    // column axis and also set the color.
                    Chart.Pivoting(m, TLayoutArea.laColumns);
                    Chart.Pivoting(m, TLayoutArea.laColor);
                }

                // Shippers is appended to the column area after Sales, so columns combine the
                // measure with the shipper members.
                THierarchy h = Chart.Dimensions.FindHierarchyByDisplayName("Shippers");
                if (h != null) Chart.PivotingLast(h, TLayoutArea.laColumns);
                h = Chart.Dimensions.FindHierarchyByDisplayName("Categories");
                if (h != null) Chart.PivotingLast(h, TLayoutArea.laRows);
            } 
            catch {}
            finally
            {
				Chart.EndUpdate();
            }
        }
    }
}
