/*
 * Sets up a chart example that plots Sales against Quantity, with Sales on rows and Quantity on
 * columns. Shipper sets the size of the marks and customer sets their color. Init loads the cube
 * and applies every placement inside one BeginUpdate/EndUpdate pair, skipping each lookup that
 * finds nothing.
 */
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Chart
{
    class CrossSales : ChartExample
    {
        public CrossSales(IView view) : base(view) { }

        public override string DisplayName 
        {
            get { return "Cross Sales vs Quantity"; }
        }

        public override string DescriptionFile 
        {
			get  { return "d_cross_sales_vs_quantity.htm"; } 
		}

        protected override void Init()
        {
            InitCube();

			Chart.BeginUpdate();
			try
			{
                TMeasure mSales = Chart.Measures.FindByDisplayName("Sales");
                if (mSales != null) Chart.Pivoting(mSales, TLayoutArea.laRows);
                
                TMeasure mQuantity = Chart.Measures.FindByDisplayName("Quantity");
                if (mQuantity != null) Chart.Pivoting(mQuantity, TLayoutArea.laColumns);

                // One variable is reused for both hierarchy lookups, and each result is
                // null-checked before it is pivoted.
                THierarchy h;
                h = Chart.Dimensions.FindHierarchyByDisplayName("Shippers");
                if (h != null) Chart.PivotingLast(h, TLayoutArea.laSize);
                h = Chart.Dimensions.FindHierarchyByDisplayName("Customers");
                if (h != null) Chart.PivotingLast(h, TLayoutArea.laColor);
            } 
            catch {}
            finally
            {
				Chart.EndUpdate();
            }
        }
    }
}
