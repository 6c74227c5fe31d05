/*
 * Grid example that groups product categories. Init shows Categories-Products on rows with Sales.
 * The Grouping button collects each top-level member that is neither a summary member nor
 * Beverages into one group named All but Beverages, placed after them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Grid
{
    class GroupMembers : GridExample
    {
        public GroupMembers(IView view) : base(view) { }

        public override string DisplayName 
        {
            get { return "Group Members"; }
        }

        public override string DescriptionFile 
        {
			get  { return "d_group_members.htm"; } 
		}

        protected override IList<Control> MakeContextControls()
        {
            var btn = new Button { Content = "Grouping" };
            btn.Click += button_Click;
            return new Control[] { btn };
        }

        protected override void Init()
        {
            InitCube();

			Grid.BeginUpdate();
			try
			{
                THierarchy h = Grid.Dimensions.FindHierarchyByDisplayName("Categories-Products");
                if (h != null) Grid.PivotingFirst(h, TLayoutArea.laRows);

                TMeasure m = Grid.Measures.FindByDisplayName("Sales");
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
            // The button disables itself on the first click, so this button creates the group at
            // most once.
            button.IsEnabled = false;

            THierarchy h = Grid.Dimensions.FindHierarchyByDisplayName("Categories-Products");
            if (h != null)
            {
                TLevel l = h.Levels[0];
                var MemberList = new List<TMember>();
                foreach (TMember m in l.Members)
                {
                    // string.Compare here is case-sensitive, so only a member whose display name
                    // is exactly Beverages is left out.
                    if (m.MemberType != TMemberType.mtSummary && string.Compare(m.DisplayName, "Beverages") != 0)
                        MemberList.Add(m);

                }
                // When no member qualifies, no group is created.
                if (MemberList.Count > 0)
                    h.CreateGroup("All but Beverages", TCustomMemberPosition.laAfter, MemberList);
            }
        }
    }
}
