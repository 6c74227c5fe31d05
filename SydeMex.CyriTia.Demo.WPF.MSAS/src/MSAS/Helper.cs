/*
 * Setup for the MSAS demo. InitCube points a cube at a local cube file under the application's
 * startup folder and activates it. BuildTreeItems assembles the grid, chart and browse sample
 * categories, building every example with the same view.
 */
using System.Collections.Generic;
using SydeMex.CyriTia.Demo.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.MSAS.Examples.Chart;
using SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Chart;
using SydeMex.CyriTia.WPF;
using MSTC = SydeMex.CyriTia.WPF.MSAS.TMDCube;
using Grid = SydeMex.CyriTia.Demo.WPF.MSAS.Examples.Grid;

namespace SydeMex.CyriTia.Demo.WPF.MSAS
{
	static class Helper
	{
		public static void InitCube(TCyriTia cube)
		{
      // This direct cast throws InvalidCastException when the cube passed in is not a TMDCube.
      MSTC msCube = (MSTC)cube;
      // For example, a startup path C:\App gives Data Source='C:\App\Data\WarehouseAndSales.cub'.
      msCube.ConnectionString = string.Format(@"Provider=MSOLAP.3;Data Source='{0}'", System.Windows.Forms.Application.StartupPath + @"\Data\WarehouseAndSales.cub");
      msCube.CubeName = "Warehouse and Sales";
      // Active is set last, after the connection string and cube name it depends on.
      msCube.Active = true;
		}

		public static IList<TreeNode> BuildTreeItems(IView view)
		{
			// Each Add returns a category that accepts the next Add, which lets the examples be
			// chained here.
			var grid = new GridCategory()
				.Add(new Grid.FixedSales(view))
				.Add(new Grid.MeasureModes(view))
				.Add(new Grid.SortingOrder(view))
				.Add(new Grid.Grouping(view))
				.Add(new Grid.CalculatedMembers(view))
				.Add(new Grid.ReplacingCellContent(view))
			  .Add(new Grid.PaintCell(view))
        .Add(new Grid.AddingItems(view));

      var chart = new ChartCategory()
				.Add(new MountlySales(view))
				.Add(new CrossSales(view))
				.Add(new SalesCount(view))
				.Add(new TimeIntelligence(view))
				.Add(new SalesCountNet(view))
				.Add(new Shapes(view));

			var browse = new BrowseCategory()
				.Add(new Grid.BrowseCube(view));

			return new TreeCategory [] { grid, chart, browse };
		}
	}
}
