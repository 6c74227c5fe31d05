/*
 * Sets up a chart example with the Date hierarchy along columns, the Sales and Quantity measures
 * on rows, and colors by shipper. Init loads the cube first. It then places each hierarchy and
 * measure between BeginUpdate and EndUpdate, so the chart is rebuilt once, after all pivoting is
 * done.
 */
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Chart
{
    class CompareSalesQuantity : ChartExample
    {
        public CompareSalesQuantity(IView view) : base(view) { }

        public override string DisplayName 
        {
            get { return "Compare Sales & Quantity"; }
        }

        public override string DescriptionFile 
        {
			get  { return "d_compare_sales__quantity.htm"; } 
		}

        protected override void Init()
        {
            InitCube();

            // The finally block makes EndUpdate run even when a step throws. The empty catch drops
            // that exception, so whatever layout was placed before it stays.
            Chart.BeginUpdate();
            try
            {
                THierarchy h = Chart.Dimensions.FindHierarchyByDisplayName("Date");
                if (h != null) Chart.PivotingLast(h, TLayoutArea.laColumns);
                // Makes the third level of the Date hierarchy (index 2) visible in the chart.
                h.Levels[2].Visible = true;

                TMeasure mSales = Chart.Measures.FindByDisplayName("Sales");
                if (mSales != null) Chart.Pivoting(mSales, TLayoutArea.laRows);

                h = Chart.Dimensions.FindHierarchyByDisplayName("Shippers");
                if (h != null) Chart.PivotingLast(h, TLayoutArea.laColor);
                h.FindMemberByName("Federal Shipping");

                TMeasure mQuantity = Chart.Measures.FindByDisplayName("Quantity");
                // Quantity is placed in the row area after Sales, so both measures sit on rows.
                if (mQuantity != null) Chart.Pivoting(mQuantity, TLayoutArea.laRows);


            } 
            catch {}
            finally
            {
				Chart.EndUpdate();
            }
        }
    }
}
