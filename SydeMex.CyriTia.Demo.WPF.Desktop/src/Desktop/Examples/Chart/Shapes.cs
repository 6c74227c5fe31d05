/*
 * Sets up a chart example with Date and Quantity on columns and Sales on rows. Categories set the
 * color and quarters set the marker shape. Init loads the cube, then places each item inside one
 * BeginUpdate/EndUpdate pair so the chart is rebuilt once.
 */
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Chart
{
    class Shapes : ChartExample
    {
        public Shapes(IView view) : base(view) { }

        public override string DisplayName 
        {
            get { return "Shapes"; }
        }

        public override string DescriptionFile 
        {
			get  { return "d_shapes.htm"; } 
		}

        protected override void Init()
        {
            InitCube();

            Chart.BeginUpdate();
            try
            {
                THierarchy h = Chart.Dimensions.FindHierarchyByDisplayName("Date");
                if (h != null) Chart.PivotingLast(h, TLayoutArea.laColumns);
                TMeasure mSales = Chart.Measures.FindByDisplayName("Sales");
                if (mSales != null) Chart.Pivoting(mSales, TLayoutArea.laRows);
                TMeasure mQuantity = Chart.Measures.FindByDisplayName("Quantity");
                // Quantity joins Date in the column area, so columns combine the date hierarchy
                // with this measure.
                if (mQuantity != null) Chart.Pivoting(mQuantity, TLayoutArea.laColumns);
                h = Chart.Dimensions.FindHierarchyByDisplayName("Categories");
                if (h != null) Chart.PivotingLast(h, TLayoutArea.laColor);
                // A hierarchy named Quarter is looked up on its own; if the cube has none, nothing
                // is placed in the shape area.
                h = Chart.Dimensions.FindHierarchyByDisplayName("Quarter");
                if (h != null) Chart.PivotingLast(h, TLayoutArea.laShape);
            } 
            catch {}
            finally
            {
				Chart.EndUpdate();
            }
        }
    }
}
