/*
 * Grid example that adds a calculated 3rd-quarter forecast to the Date hierarchy and shows in bold
 * every cell whose address includes a calculated member. Init loads the cube, hooks DrawCell, lays
 * out products by date with Sales, and drills into 1998. The Calculated button later creates the
 * member and hooks OnCalcMember. That handler fills the member's value by fitting a linear trend
 * to the non-calculated level-1 values. Clear unhooks both handlers before the base cleanup.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;


namespace SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Grid
{
    class CalculatedMembers : GridExample
    {
        /// <summary>
        /// Set once the calculated member exists, so a later click adds no second copy; Init resets
        /// it to false.
        /// </summary>
        private bool ForecastedCreated;

        public CalculatedMembers(IView view) : base(view) { }

        public override string DisplayName 
        {
            get { return "Calculated Members"; }
        }

        public override string DescriptionFile 
        {
			get  { return "d_calculated_members.htm"; } 
		}

        protected override IList<Control> MakeContextControls()
        {
            var btn = new Button {Content = "Calculated"};
            btn.Click += button_Click;
            return new Control[] { btn };
        }

        protected override void Init()
        {
            InitCube();

			// Hooked here and removed in Clear, so the bold styling lasts as long as this example
			// is active.
			Grid.DrawCell += Grid_DrawCell;

			Grid.BeginUpdate();
			try
			{
                THierarchy h;
                h = Grid.Dimensions.FindHierarchyByDisplayName("Categories-Products");
                if (h != null) Grid.PivotingLast(h, TLayoutArea.laRows);
                h = Grid.Dimensions.FindHierarchyByDisplayName("Date");
                if (h != null) Grid.PivotingLast(h, TLayoutArea.laColumns);

                TMeasure m = Grid.Measures.FindByDisplayName("Sales");
                if (m != null) m.Visible = true;
                
                // The cell set is rebuilt before the search so FindMember sees the cells of the
                // layout just placed.
                Grid.CellSet.Rebuild();
                IMemberCell cell = Grid.CellSet.FindMember("1998");
                
                if (cell != null)
                {
                    cell.DrillAction(TPossibleDrillActions.daDrilldown);
                }

                ForecastedCreated = false;
            } 
            catch {}
            finally
            {
				Grid.EndUpdate();
            }
        }

        void button_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button) sender;
            button.IsEnabled = false;

            // The button is already disabled before this check, so it cannot be clicked again
            // whatever the flag says.
            if (ForecastedCreated) return;

            THierarchy h = Grid.Dimensions.FindHierarchyByDisplayName("Date");
            if (h != null)
            {
                Grid.OnCalcMember += Grid_OnCalcMember;
                // Adds the member on level 1, after the 1998 member; its value comes from
                // Grid_OnCalcMember, hooked just above.
                h.CreateCalculatedMember("3rd Quarter", "This calculated member displays the forecasted values for the 3rd quarter of 1998", 
					h.Levels[1], h.FindMemberByName("1998"), TCustomMemberPosition.laAfter);
				ForecastedCreated = true;
			}
        }

        void Grid_OnCalcMember(object Sender, TCalcMemberArgs e)
        {
            if (string.Compare(e.Evaluator.CalculatedMembers[0].DisplayName, "3rd Quarter", true) == 0)
            {
                THierarchy h;
                h = Grid.Dimensions.FindHierarchyByDisplayName("Date");
                if (h != null)
                {
                    var parr = new List<double>();

                    TLevel l = h.Levels[1];
                    foreach (TMember m in l.Members)
                    {
                        if (m.MemberType != TMemberType.mtCalculated)
                        {
                            // Only non-calculated members feed the trend; each value is read as a
                            // sibling value, and null counts as 0.
                            object obj = e.Evaluator.SiblingValue(new[] { m });
                            parr.Add(obj == null ? 0 : System.Convert.ToDouble(obj));
                        }
                    }

                    double intercept, slope;
                    TEvaluator.LinearTrend(parr, out intercept, out slope);
                    // Evaluates intercept + slope × Count; for example four values with intercept
                    // 100 and slope 5 give 100 + 5 × 4 = 120.
                    var quantity = intercept + slope * parr.Count;
                    e.ReturnData = quantity;
                    // A nonzero forecast is shown with digit grouping and two decimals, e.g.
                    // 1234.5 as 1,234.50, while a zero forecast gets no display text.
                    if (quantity != 0) e.ReturnValue = quantity.ToString("#,0.00");
                    else e.ReturnValue = null;
                }
            }
        }

		void Grid_DrawCell(object sender, DrawCellEventArgs e)
		{
		    ICubeAddress ca;
            ICell cell = e.Cell.OLAPCell;
            if (cell.CellType == TCellType.ctMetadata) ca = ((IMemberCell)cell).Address;
            else if (cell.CellType == TCellType.ctData) ca = ((IDataCell) cell).Address;
			else return;

			if (ca != null)
			{
				// A calculated member at any level of the address makes the whole cell bold.
				for (int i = 0; i < ca.LevelsCount; i++)
				{
					if (ca.Members(i).MemberType == TMemberType.mtCalculated)
					{
						e.Cell.FontWeight = FontWeights.Bold;
					}
				}
			}
		}

		public override void Clear()
		{
			Grid.DrawCell -= Grid_DrawCell;
			Grid.OnCalcMember -= Grid_OnCalcMember;
			base.Clear();
		}
    }
}
