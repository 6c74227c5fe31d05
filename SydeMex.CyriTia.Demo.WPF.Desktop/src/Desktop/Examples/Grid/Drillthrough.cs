/*
 * Grid example that only sets a starting layout: categories on rows, Date on columns, and Sales
 * and Quantity visible. It adds no handlers or controls. Init loads the cube and applies the
 * layout between BeginUpdate and EndUpdate.
 */
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;


namespace SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Grid
{
    class Drillthrough : GridExample
    {
        public Drillthrough(IView view) : base(view) { }

        public override string DisplayName 
        {
            get { return "Drillthrough"; }
        }

        public override string DescriptionFile 
        {
			get  { return "d_drillthrough.htm"; } 
		}

        protected override void Init()
        {
            InitCube();

			Grid.BeginUpdate();
			try
			{
                // A hierarchy or measure that is not found is skipped, and the rest of the layout
                // is still applied.
                THierarchy h = Grid.Dimensions.FindHierarchyByDisplayName("Categories");
                if (h != null) Grid.PivotingFirst(h, TLayoutArea.laRows);
                h = Grid.Dimensions.FindHierarchyByDisplayName("Date");
                if (h != null) Grid.PivotingFirst(h, TLayoutArea.laColumns);

                TMeasure m = Grid.Measures.FindByDisplayName("Sales");
                if (m != null) m.Visible = true;

                m = Grid.Measures.FindByDisplayName("Quantity");
                if (m != null) m.Visible = true;
            } 
            catch {}
            finally
            {
				Grid.EndUpdate();
            }
        }
    }
}
