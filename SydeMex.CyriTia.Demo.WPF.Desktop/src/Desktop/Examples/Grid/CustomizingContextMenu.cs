/*
 * Grid example that adds a Cell Details submenu to the context menu of data cells. The submenu
 * lists the cell's measure and the member it has on each level of its address. Init hooks
 * GetPopupMenu and lays out categories by date with Sales and Quantity, and Clear unhooks the
 * handler.
 */
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;
using System.Windows.Controls;


namespace SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Grid
{
    class CustomizingContextMenu : GridExample
    {
        public CustomizingContextMenu(IView view) : base(view) { }

        public override string DisplayName 
        {
            get { return "Customizing Context Menu"; }
        }

        public override string DescriptionFile 
        {
			get  { return "d_customizing_context_menu.htm"; } 
		}

        protected override void Init()
        {
            InitCube();

            Grid.GetPopupMenu += Grid_GetPopupMenu;

			Grid.BeginUpdate();
			try
			{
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

        void Grid_GetPopupMenu(object sender, GetPopupMenuEventArgs e)
        {
            // The cell under the menu is found by the event's column and row; any cell that is not
            // a data cell keeps the default menu.
            ICell cell = Grid.CellSet.Cells(e.Column, e.Row);
            if (cell.CellType == TCellType.ctData)
            {
                IDataCell dc = (IDataCell)cell;
                    
                e.Menu.Items.Add(new Separator());

                var it1 = new MenuItem { Header = "Cell Details" };
                e.Menu.Items.Add(it1);

                // The measure line is left out when the address carries no measure.
                if (dc.Address.Measure != null)
                {
                    var sit = new MenuItem { Header = "Measure: " + dc.Address.Measure.DisplayName };
                    it1.Items.Add(sit);
                }

                // Adds one entry per level of the address, joining the level's display name and
                // its member's display name with ": ".
                for (int i = 0; i < dc.Address.LevelsCount; i++)
                {
                    var sit = new MenuItem();
                    sit.Header = dc.Address.Levels(i).DisplayName + ": " + dc.Address.Members(i).DisplayName;
                    it1.Items.Add(sit);
                }
            }
        }

        public override void Clear()
        {
            Grid.GetPopupMenu -= Grid_GetPopupMenu;
            base.Clear();
        }
    }
}
