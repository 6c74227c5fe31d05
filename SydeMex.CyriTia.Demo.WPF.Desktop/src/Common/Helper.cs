/*
 * Assembles the demo's example tree and provides a cube-activation helper. BuildTreeItems returns
 * two categories, grid examples first and chart examples second, and builds every example around
 * the one view instance it is given. InitCube only switches the supplied cube to active.
 */
namespace SydeMex.CyriTia.Demo.WPF.Common
{
    using System.Collections.Generic;
    using SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Chart;
    using SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Grid;
    using SydeMex.CyriTia.WPF;

	static class Helper
	{
		public static void InitCube(TCyriTia cube)
		{
			cube.Active = true;
		}

        public static IList<TreeNode> BuildTreeItems(IView view)
        {
            // The array is of TreeCategory but is returned as IList<TreeNode> through array
            // covariance. The result is therefore fixed-size: Add or Remove on it throws, and
            // storing a node that is not a TreeCategory fails at run time.
            IList<TreeNode> items = new TreeCategory[]{
                new GridCategory()                    
                .Add(new Desktop.Examples.Grid.SimpleSales(view)) 
                .Add(new MeasureModes(view))
                .Add(new ChangeSortOrder(view))
                .Add(new CalculatedMembers(view))
                .Add(new CustomizingContextMenu(view))
                .Add(new ReplaceCellsContent(view))
                .Add(new PaintingWithinCells(view))
                .Add(new GroupMembers(view))
                .Add(new Desktop.Examples.Grid.Drillthrough(view))
                ,
                new ChartCategory()
                .Add(new Desktop.Examples.Chart.SimpleSales(view))
                .Add(new Desktop.Examples.Chart.CrossSales(view))
                .Add(new SalesByCategories(view))
                .Add(new Desktop.Examples.Chart.CompareSalesQuantity(view))
                .Add(new Desktop.Examples.Chart.Shapes(view))
            };
            return items;
        }
	}
}
