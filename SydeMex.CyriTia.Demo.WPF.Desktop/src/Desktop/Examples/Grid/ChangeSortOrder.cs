/*
 * Grid example that sorts the Date hierarchy in descending order through a custom comparison
 * handler. Init hooks OnMemberSort, puts Date first on rows and shows Sales and Quantity. The
 * button toggles OverrideSortMethods on Date and calls Sort. Clear unhooks the handler.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Grid
{
    class ChangeSortOrder : GridExample
    {
        public ChangeSortOrder(IView view) : base(view) { }

        public override string DisplayName 
        {
            get { return "Change Sorting Order"; }
        }

        public override string DescriptionFile 
        {
			get  { return "d_change_sorting_order.htm"; } 
		}

        protected override IList<Control> MakeContextControls()
        {
            var btn = new Button {Content = "Change sorting order"};
            btn.Click += button_Click;
            return new Control[] { btn };
        }

        protected override void Init()
        {
            InitCube();

            Grid.OnMemberSort += Grid_OnMemberSort;

			Grid.BeginUpdate();
			try
			{
                THierarchy h = Grid.Dimensions.FindHierarchyByDisplayName("Date");
                if (h != null) Grid.PivotingFirst(h, TLayoutArea.laRows);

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

        void button_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button) sender;
            button.IsEnabled = false;

            THierarchy h = Grid.Dimensions.FindHierarchyByDisplayName("Date");
            if (h != null)
            {
                Grid.OnMemberSort += Grid_OnMemberSort;
                // Toggles the flag instead of setting it, then Sort reorders the hierarchy under
                // the new setting.
                h.OverrideSortMethods = !h.OverrideSortMethods;
                h.Sort();
            }
        }

        void Grid_OnMemberSort(object Sender, TEventMemberSortArgs e)
        {
            var d1 = e.MemberLow.CubeMember.BIDate;
            var d2 = e.MemberHigh.CubeMember.BIDate;
            // The lower member's level index selects the comparison: 0 compares years, 1 quarters,
            // 2 months; any other level leaves Result as it was.
            var idx = e.MemberLow.Level.Index;

            if (idx == 0)
            {
                e.Result = d1.Year.CompareTo(d2.Year);
                // Negating reverses the order: 1997 against 1998 compares to -1 and becomes 1, so
                // 1998 sorts first.
                e.Result *= -1;
            }
            if (idx == 1)
            {
                int quarterX = (d1.Month - 1) / 3 + 1;
                int quarterY = (d2.Month - 1) / 3 + 1;
                // Year × 10 plus quarter gives one sortable key; for August 1997, (8-1)/3+1 = 3,
                // so the key is 19973.
                quarterX += d1.Year * 10;
                quarterY += d2.Year * 10;
                e.Result = quarterX.CompareTo(quarterY);
                e.Result *= -1;
            }

            if (idx == 2)
            {
                // Only the month number is compared, so months sort from 12 down to 1 whatever
                // their year.
                e.Result = d1.Month.CompareTo(d2.Month);
                e.Result *= -1;
            }
        }

        public override void Clear()
        {
            Grid.OnMemberSort -= Grid_OnMemberSort;
            base.Clear();
        }
    }
}
