/*
 * Sets up the chart version of the simple sales example. Init activates the cube and then, inside
 * one batched update, puts the Date hierarchy on columns, the Sales measure on rows and the
 * Shippers hierarchy in the page area.
 */
using SydeMex.CyriTia.Demo.WPF.Common;
using SydeMex.CyriTia;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Chart
{
    class SimpleSales : ChartExample
    {
        public SimpleSales(IView view) : base(view)
        {
        }

        public override string DescriptionFile
        {
            get
            {
                return "d_chart_simple_sales.htm";
            }
        }

        public override string DisplayName
        {
            get
            {
                return "Simple Sales";
            }
        }

        protected override void Init()
        {
            this.InitCube();
            this.Chart.BeginUpdate();
            try
            {
                var h1 = this.Chart.Dimensions.FindHierarchyByDisplayName("Date");
                if (h1 != null)
                    this.Chart.PivotingLast(h1, TLayoutArea.laColumn);

                // Makes the level at index 2 of Date visible, so the chart shows that depth of the
                // date hierarchy.
                h1.Levels[2].Visible = true;

                var m = this.Chart.Measures.FindByDisplayName("Sales");
                if (m != null)
                    this.Chart.Pivoting(m, TLayoutArea.laRow);

                var h2 = this.Chart.Dimensions.FindHierarchyByDisplayName("Shippers");
                if (h2 != null)
                    this.Chart.PivotingLast(h2, TLayoutArea.laPage);
            }
            catch
            {

            }
            finally
            {
                // This runs in finally, so the chart leaves update mode even when a step throws.
                // Because the catch is empty, a failure at any step silently drops the remaining
                // layout steps.
                this.Chart.EndUpdate();
            }
        }
    }
}
