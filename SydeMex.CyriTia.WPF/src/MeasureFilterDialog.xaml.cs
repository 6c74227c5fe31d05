/*
 * Edits one measure's value filter in a modal dialog. The dialog offers a combo box of eight
 * comparison conditions, one or two value boxes and, only for the WPF desktop product, a choice
 * between aggregated values and fact table values. Show loads the current filter, or a default of
 * greater than 0, into the controls and opens the dialog. OK validates both numbers and assigns a
 * new TMeasureFilter to the measure, while Clear sets the filter to null, and both end by setting
 * DialogResult to true.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using SydeMex.CyriTia.WPF.Common;
using System.ComponentModel;

namespace SydeMex.CyriTia.WPF
{
    public partial class MeasureFilterDialog : Window
    {
        /// <summary>
        /// Order matters, because the constructor adds items in this order and then selects one by
        /// index.
        /// </summary>
        private static TOLAPFilterCondition[] value_filters = 
			new TOLAPFilterCondition[] {
				TOLAPFilterCondition.fcEqual,
				TOLAPFilterCondition.fcNotEqual,
				TOLAPFilterCondition.fcLess,
				TOLAPFilterCondition.fcNotLess,
				TOLAPFilterCondition.fcGreater,
				TOLAPFilterCondition.fcNotGreater,
				TOLAPFilterCondition.fcBetween,
				TOLAPFilterCondition.fcNotBetween};

        private TMeasure measure;

        public MeasureFilterDialog(TMeasure m)
        {
            InitializeComponent();
            Icon = RadarExtensions.GetAppMainWinIcon(this);
            measure = m;
            this.Title = string.Format(RadarUtils.GetResStr("rsfcTitleValue"), m.DisplayName);
            lbAnd.Text = RadarUtils.GetResStr("rsAnd");
            lbPrompt.Text = RadarUtils.GetResStr("rsfcPrompt");
            foreach(TOLAPFilterCondition fc in value_filters)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Tag = fc;
                // Each item's text comes from a resource key built from the enum name, so
                // fcGreater reads rsfcGreater. Tag keeps the enum value for FindComboItem and OK.
                item.Content = RadarUtils.GetResStr("rs"+fc.ToString());
                cbCondition.Items.Add(item);
            }
            // Index 4 in value_filters is fcGreater.
            cbCondition.SelectedIndex = 4; // fcGreater

            if(m.Grid.Cube.GetProductID() == RadarUtils.rsWpfDesktop)
            {
                lbAggregated.Text = RadarUtils.GetResStr("rsAggregatedValues");
                lbFacts.Text = RadarUtils.GetResStr("rsFactTableValues");
                lbRestricts.Text = RadarUtils.GetResStr("rsRestricts");
            }
            else
            {
                // Other products hide the restriction choice, though Show and OK still set and
                // read its radio buttons.
                pnRestricts.Visibility = Visibility.Collapsed;
            }

        }

        private void DialogWindowPresenter_ClearClick(object sender, EventArgs e)
        {
            measure.Filter = null;
            DialogResult = true;
        }

        public void Show()
        {
            if(measure.Filter != null)
            {
                Show(measure.Filter.FilterCondition,
                     measure.Filter.FirstValue,
                     measure.Filter.SecondValue,
                     measure.Filter.RestrictsTo, // IsAggregatesRestricted
                     measure.UniqueName,
                     measure.DisplayName);
            }
            else
            {
                // With no filter yet, the dialog opens as greater than 0 on aggregated values. The
                // second value also starts at "0", which OK's parse of the second box accepts.
                Show(TOLAPFilterCondition.fcGreater, "0", "0",
                TMeasureFilterRestriction.mfrAggregatedValues, // IsAggregatesRestricted
                     measure.UniqueName,
                     measure.DisplayName);
            }
        }

        public void Show(TOLAPFilterCondition condition, String FirstValue,
            String SecondValue, TMeasureFilterRestriction IsAggregatesRestricted,
            String UniqueName, String DisplayName)
        {
            cbCondition.SelectedItem = FindComboItem(condition);
            tbFirst.Text = FirstValue;
            tbSecond.Text = SecondValue;
            rbFacts.IsChecked = IsAggregatesRestricted == TMeasureFilterRestriction.mfrFactTable;
            Button bt = new Button();
            bt.Margin = new Thickness(0, 0, 10, 5);
            bt.MinWidth = 80; // see ClearClick event
            bt.Content = RadarUtils.GetResStr("repResetFilter");
            // Called directly because assigning a SelectedItem that is already selected raises no
            // SelectionChanged. Without this call, the second box's visibility could stay out of
            // step with the loaded condition.
            cbCondition_SelectionChanged(null, null);
            ShowDialog();
        }

        private ComboBoxItem FindComboItem(TOLAPFilterCondition fc)
        {
            foreach (ComboBoxItem i in cbCondition.Items)
            {
                if ((TOLAPFilterCondition)i.Tag == fc)
                    return i;
            }
            // Returns null when the condition is not one of the eight in value_filters.
            return null;
        }

        private void DialogWindowPresenter_OkClick(object sender, EventArgs e)
        {
            try
            {
                // Both boxes must hold text that double.Parse accepts in the current culture. The
                // parsed numbers are discarded, and the filter stores the strings as typed.
                double.Parse(tbFirst.Text);
            }
            catch (Exception x)
            {
                Windows.Show(x.Message + ":" + tbFirst.Text);
                return;
            }
            try
            {
                // The second box is checked even when it is collapsed for single-value conditions,
                // so it must still hold a number.
                double.Parse(tbSecond.Text);
            }
            catch (Exception x)
            {
                Windows.Show(x.Message + ":" + tbSecond.Text);
                return;
            }
            ComboBoxItem item = (ComboBoxItem)cbCondition.SelectedItem;
            TOLAPFilterCondition fc = (TOLAPFilterCondition)item.Tag;
            // A null IsChecked counts as unchecked, giving mfrFactTable.
            TMeasureFilterRestriction restr = rbAggregated.IsChecked.GetValueOrDefault() 
                    ? TMeasureFilterRestriction.mfrAggregatedValues : TMeasureFilterRestriction.mfrFactTable;
            measure.Filter = new TMeasureFilter(measure, fc, tbFirst.Text,
                tbSecond.Text) { RestrictsTo = restr };
            DialogResult = true;
        }

        private void cbCondition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = (ComboBoxItem)cbCondition.SelectedItem;
            TOLAPFilterCondition fc = (TOLAPFilterCondition)item.Tag;
            // Only the two between conditions use a second value, so the "and" label and second
            // box are shown just for them.
            if (fc == TOLAPFilterCondition.fcBetween ||
                fc == TOLAPFilterCondition.fcNotBetween)
            {
                lbAnd.Visibility = System.Windows.Visibility.Visible;
                tbSecond.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                lbAnd.Visibility = System.Windows.Visibility.Collapsed;
                tbSecond.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }

}
