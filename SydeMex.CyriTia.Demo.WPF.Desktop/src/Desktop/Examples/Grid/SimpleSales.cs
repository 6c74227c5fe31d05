/*
 * Builds the basic sales grid. Inside one batched update it places Categories-Products on rows and
 * Date on columns and makes the Sales measure visible, skipping any of them not found by display
 * name.
 */
using SydeMex.CyriTia.Demo.WPF.Common;
using SydeMex.CyriTia;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Grid
{
    class SimpleSales : GridExample
    {
        public SimpleSales(IView view) : base(view)
        {
        }

        public override string DisplayName
        {
            get
            {
                return "Simple Sales";
            }
        }

        public override string DescriptionFile
        {
            get
            {
                return "d_grid_simple_sales.htm";
            }

        }

        protected override void Init()
        {
            this.InitCube();

	        // BeginUpdate pairs with EndUpdate in finally, so the grid leaves update mode even if
	        // a step throws. The empty catch swallows such an exception and drops the remaining
	        // steps.
	        this.Grid.BeginUpdate();
	        try
	        {
	            var h = this.Grid.Dimensions.FindHierarchyByDisplayName("Categories-Products");
	            if (h != null)
	            {
	                this.Grid.PivotingLast(h, TLayoutArea.laRow);
	            }
	            h = this.Grid.Dimensions.FindHierarchyByDisplayName("Date");
	            if (h != null)
	            {
	                this.Grid.PivotingLast(h, TLayoutArea.laColumn);
	
                }
	
	            var m = this.Grid.Measures.FindByDisplayName("Sales");
	            if (m != null)
	                m.Visible = true;
	        }
        	catch
        	{
        		
        	}
	        finally
	        {
	            this.Grid.EndUpdate();
	        }
        }
    }
}
