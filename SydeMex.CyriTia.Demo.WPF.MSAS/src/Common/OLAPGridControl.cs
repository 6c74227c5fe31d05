/*
 * Hosts an OLAP grid beside controls for its pivoting behavior, hierarchy display mode, paging
 * flag and lines per page. The constructor fills the combo boxes with enum names, binds the paging
 * checkbox once and seeds the other controls from the grid. Each handler writes the chosen value
 * to the grid and, only when a cell set is loaded, rebuilds it so the view reflects the change.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;


namespace SydeMex.CyriTia.Demo.WPF.Common
{
    public partial class OLAPGridControl : UserControl, IOLAPControl
    {
        public OLAPGridControl()
        {
            InitializeComponent();

            // Items are enum names as strings, so the selection handlers below map them back by
            // string comparison rather than by enum value.
            cbBehaviors.ItemsSource = new[] { SydeMex.CyriTia.WPF.Common.PivotingBehavior.PerspectiveHierarchyOfThisDimension.ToString(), SydeMex.CyriTia.WPF.Common.PivotingBehavior.ActiveHierarchy.ToString() };
            cbHDspModes.ItemsSource = new[] { SydeMex.CyriTia.WPF.Common.HierarchiesDisplayMode.FirstLevelAndAllNodes.ToString(), SydeMex.CyriTia.WPF.Common.HierarchiesDisplayMode.AllLevels.ToString() };

            SetBindings();

            cbAllowPaging.ToolTip = "The declarative setting of the paging option for the whole Grid is performed with the TOLAPGrid";
            cbBehaviors.ToolTip = "Defines, if the automatic drilling down to the nodes of a new hierarchy pivoted to the active area is performed";
            cbHDspModes.ToolTip = "Appearance";


            // Settings are copied into the controls only before any cell set exists; with data
            // loaded the controls keep their own values.
            if (grid.CellSet == null)
            {
                cbBehaviors.SelectedValue = grid.PivotingBehavior.ToString();
                cbHDspModes.SelectedValue = grid.HierarchiesDisplayMode.ToString();
                tbNums.Text = grid.LinesInPage.ToString();
            }

            grid.OnWriteback += new SydeMex.CyriTia.WPF.TOLAPGridGeneric.WritebackHandler(grid_OnWriteback);
        }

        void grid_OnWriteback(object sender, SydeMex.CyriTia.WPF.WritebackArgs e)
        {
            e.AllowWriteback = true;
        }

        public SydeMex.CyriTia.WPF.TOLAPGridGeneric GridGeneric
        {
            get { return grid; }
        }

        public Control Self { get { return this; } }

        private void cbAllowPaging_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            grid.AllowPaging = ((CheckBox)e.OriginalSource).IsChecked.Value;

            if (grid.CellSet != null)
            {
                // Page status is refreshed with the new flag before Rebuild, so the rebuilt cell
                // set uses the current paging settings.
                grid.UpdateLevelsPageStatus(grid.AllowPaging, grid.LinesInPage);
                grid.CellSet.Rebuild();
            }

        }

        private void cbBehaviors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string val = (string)((ComboBox) e.OriginalSource).SelectedValue;

            if (SydeMex.CyriTia.WPF.Common.PivotingBehavior.ActiveHierarchy.ToString() == val)
                grid.PivotingBehavior = SydeMex.CyriTia.WPF.Common.PivotingBehavior.ActiveHierarchy;
            if (SydeMex.CyriTia.WPF.Common.PivotingBehavior.PerspectiveHierarchyOfThisDimension.ToString() == val)
                grid.PivotingBehavior = SydeMex.CyriTia.WPF.Common.PivotingBehavior.PerspectiveHierarchyOfThisDimension;

            // A null or empty value, as when the selection is cleared, matches neither name,
            // leaves the behavior unchanged and skips the rebuild.
            if (grid.CellSet != null && !string.IsNullOrEmpty(val))
                grid.CellSet.Rebuild();
        }

        private void cbHDspModes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string val = (string)((ComboBox)e.OriginalSource).SelectedValue;

            if (SydeMex.CyriTia.WPF.Common.HierarchiesDisplayMode.FirstLevelAndAllNodes.ToString() == val)
                grid.HierarchiesDisplayMode = SydeMex.CyriTia.WPF.Common.HierarchiesDisplayMode.FirstLevelAndAllNodes;
            if (SydeMex.CyriTia.WPF.Common.HierarchiesDisplayMode.AllLevels.ToString() == val)
                grid.HierarchiesDisplayMode = SydeMex.CyriTia.WPF.Common.HierarchiesDisplayMode.AllLevels;

            if (grid.CellSet != null && !string.IsNullOrEmpty(val))
                grid.CellSet.Rebuild();
        }

        private void SetBindings()
        {
            Binding binding = new Binding();

            // OneTime copies the grid's AllowPaging value into the checkbox once; later changes to
            // the grid are not pushed to it.
            binding.Source = grid.AllowPaging;
            binding.Mode = BindingMode.OneTime;
                    
            cbAllowPaging.SetBinding(CheckBox.IsCheckedProperty, binding);
        }


        /// <summary>
        /// Bounds for lines per page used by the step buttons and the text box: 5 to 50 inclusive.
        /// </summary>
        int maxLinesInPage = 50;
        int minLinesInPage = 5;
        private void btNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Steps up by one only below the maximum, so at 50 a click changes nothing and no
            // rebuild happens.
            if (grid.LinesInPage < maxLinesInPage)
            {
                grid.LinesInPage++;
                tbNums.Text = grid.LinesInPage.ToString();

                if (grid.CellSet != null)
                {
                    grid.UpdateLevelsPageStatus(grid.AllowPaging, grid.LinesInPage);
                    grid.CellSet.Rebuild();
                }
            }
        }

        private void btPrev_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (grid.LinesInPage > minLinesInPage)
            {
                grid.LinesInPage--;
                tbNums.Text = grid.LinesInPage.ToString();

                if (grid.CellSet != null)
                {
                    grid.UpdateLevelsPageStatus(grid.AllowPaging, grid.LinesInPage);
                    grid.CellSet.Rebuild();
                }
            }
        }

        private void tbNums_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            string str = tbNums.Text.Trim();

            string numstr;
            int num;

            // Text that does not parse, including an empty box, becomes 5; a number above 50 is
            // clamped, e.g. 80 becomes 50; other parsed numbers are kept as typed.
            if (!int.TryParse(str, out num))
                numstr = minLinesInPage.ToString();
            else if (num < minLinesInPage && tbNums.Text.Trim().Length < 1)
                numstr = minLinesInPage.ToString();
            else if (num > maxLinesInPage)
                numstr = maxLinesInPage.ToString();
            else
                numstr = tbNums.Text.Trim();

            // Writing back corrected text can raise TextChanged again; that pass finds an in-range
            // number and keeps it.
            tbNums.Text = numstr;
            // numstr always parses here because every branch produces either a bound or text that
            // already parsed.
            grid.LinesInPage = int.Parse(numstr);

            if (grid.CellSet != null)
            {
                grid.UpdateLevelsPageStatus(grid.AllowPaging, grid.LinesInPage);
                grid.CellSet.Rebuild();
            }
        }

    }
}
