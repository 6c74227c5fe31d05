/*
 * Edits the filter of one OLAP grid level in a modal window. Show fills the controls from the
 * level's TFilter and opens the dialog. The first-ten layout offers a top/bottom choice, a count
 * and a mode, and the condition layout offers a list of allowed conditions, one or two values, and
 * date pickers for date filters. OK checks the input, writes it back into the same TFilter inside
 * a hierarchy update and reassigns it to the level. Clear removes the level's filter.
 */
using SydeMex.CyriTia.WPF.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace SydeMex.CyriTia.WPF
{
    public partial class HierarchyFilterDialog : Window
    {
        /// <summary>
        /// The filter being edited and its level, both set by Show; the Condition property, the
        /// selection handler and both button handlers read them.
        /// </summary>
        TFilter _filter;
        TLevel _lvl;

        /// <summary>
        /// Loads the window icon and the localized prompt and "and" labels; everything that depends
        /// on the filter is set later in Show.
        /// </summary>
        public HierarchyFilterDialog()
        {
            InitializeComponent();

            Icon = this.GetAppMainWinIcon();

            lbPrompt.Text = RadarUtils.GetResStr("rsfcPrompt");
            lbAnd.Text = RadarUtils.GetResStr("rsAnd");
        }

        /// <summary>
        /// Fields are stored first because Condition and the handlers read them while controls are
        /// filled. Controls that do not apply to the filter's type or condition are collapsed here.
        /// The method returns only after the dialog closes.
        /// </summary>
        public void Show(TLevel lvl, TFilter cl, TOLAPFilterCondition[] allowedConditions)
        {
            _filter = cl;
            _lvl = lvl;

            // Measure filters use the value title and all other types use the caption title, each
            // formatted with the level's display name.
            string caption = cl.FilterType != TOLAPFilterType.ftMeasure ? "rsfcTitleCaption" : "rsfcTitleValue";
            Title = string.Format(RadarUtils.GetResStr(caption), lvl.DisplayName) ?? "";

            lbAnd.Text = RadarUtils.GetResStr("rsAnd");

            // The first-ten layout stores the count in FirstValue and encodes both combos in
            // SecondValue as "topTag.modeTag", for example "[1].[2]".
            if (cl.FilterCondition == TOLAPFilterCondition.fcFirstTen)
            {
                TextBlock tb = new TextBlock();
                tb.Text = RadarUtils.GetResStr("rsTop");
                tb.Tag = "[0]";
                cbTopBottom.Items.Add(tb);

                tb = new TextBlock();
                tb.Text = RadarUtils.GetResStr("rsBottom");
                tb.Tag = "[1]";
                cbTopBottom.Items.Add(tb);

                // Bottom is selected only when SecondValue starts with "[1]."; an empty value or
                // any other prefix selects Top. For example, "[1].[2]" selects Bottom.
                cbTopBottom.SelectedIndex = string.IsNullOrEmpty(cl.SecondValue) || !cl.SecondValue.StartsWith("[1].") ? 0 : 1;



                // An empty FirstValue defaults the count to 10.
                tbFirstCount.Text = string.IsNullOrEmpty(cl.FirstValue) ? "10" : cl.FirstValue;

                tb = new TextBlock();
                tb.Text = RadarUtils.GetResStr("rsItems");
                tb.Tag = "[0]";
                cbCondition2.Items.Add(tb);

                tb = new TextBlock();
                tb.Text = RadarUtils.GetResStr("rsPercentFromItemsCount");
                tb.Tag = "[1]";
                cbCondition2.Items.Add(tb);

                tb = new TextBlock();
                tb.Text = RadarUtils.GetResStr("rsSumma");
                tb.Tag = "[2]";
                cbCondition2.Items.Add(tb);


                // The mode is read from the suffix: ".[1]" selects percent of item count, ".[2]"
                // selects sum, and anything else stays on items. For example, "[1].[2]" selects
                // sum.
                cbCondition2.SelectedIndex = 0;
                if (!string.IsNullOrEmpty(cl.SecondValue))
                {
                    if (cl.SecondValue.EndsWith(".[1]"))
                        cbCondition2.SelectedIndex = 1;
                    else if (cl.SecondValue.EndsWith(".[2]"))
                        cbCondition2.SelectedIndex = 2;
                }

                lbIn.Text = RadarUtils.GetResStr("rsIn");
            }
            else
                this.spFirstTen.Visibility = Visibility.Collapsed;

            if (cl.FilterType == TOLAPFilterType.ftMeasure)
            {
                int i = 0;
                // Only measures visible in the tree are listed, sorted by display name. The
                // counter i is the position in that sorted list, so SelectedIndex points at the
                // item just added. If no UniqueName matches fMeasureName, nothing is selected and
                // OK will ask for a measure.
                foreach (var cm in lvl.Grid.Measures.Where(item => item.VisibleInTree)
                    .OrderBy(cm => cm.DisplayName))
                {
                    TextBlock tb = new TextBlock();
                    tb.Text = cm.DisplayName;
                    tb.Tag = cm.UniqueName;
                    cbMeasures.Items.Add(tb);

                    if (cl.fMeasureName == cm.UniqueName)
                        cbMeasures.SelectedIndex = i;

                    i++;
                }
            }
            else
                cbMeasures.Visibility = Visibility.Collapsed;

            if (cl.FilterCondition != TOLAPFilterCondition.fcFirstTen)
            {
                // Each item's Tag holds the enum value that Condition reads back. The resource key
                // is "rs" plus the enum name, so fcBetween uses "rsfcBetween".
                foreach (TOLAPFilterCondition fConditions in allowedConditions)
                {
                    TextBlock tb = new TextBlock();
                    tb.Tag = fConditions;
                    tb.Text = RadarUtils.GetResStr("rs" + fConditions.ToString());
                    cbCondition.Items.Add(tb);

                    if (cl.FilterCondition == fConditions)
                        cbCondition.SelectedItem = tb;
                }

                if (cl.FilterType == TOLAPFilterType.ftOnDate)
                {
                    try
                    {
                        // The value is parsed with the invariant culture, the same format OK
                        // writes. Parsing a null or malformed value throws, and the catch falls
                        // back to the current time.
                        tbFirstDate.SelectedDate = DateTime.Parse(cl.FirstValue, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        tbFirstDate.SelectedDate = DateTime.Now;
                    }

                    tbFirst.Visibility = Visibility.Collapsed;
                }
                else
                {
                    tbFirst.Text = cl.FirstValue;
                    tbFirstDate.Visibility = Visibility.Collapsed;
                }

                // Only Between and NotBetween use a second value; for the other conditions the
                // "and" label and both second-value controls are hidden.
                if (cl.FilterCondition == TOLAPFilterCondition.fcNotBetween ||
                    cl.FilterCondition == TOLAPFilterCondition.fcBetween)
                {
                    if (cl.FilterType == TOLAPFilterType.ftOnDate)
                    {
                        try
                        {
                            tbSecondDate.SelectedDate = DateTime.Parse(cl.SecondValue, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                            tbSecondDate.SelectedDate = DateTime.Now;
                        }

                        tbSecond.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        tbSecond.Text = cl.SecondValue;
                        tbSecondDate.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    lbAnd.Visibility = Visibility.Collapsed;
                    tbSecond.Visibility = Visibility.Collapsed;
                    tbSecondDate.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                spNotFirstTen.Visibility = Visibility.Collapsed;
            }



            // ShowDialog blocks until an OK or Clear handler sets DialogResult.
            this.ShowDialog();
        }

        /// <summary>
        /// Shows the "and" label and the second-value control, or hides them, to match the
        /// condition now selected. The date picker is used for date filters and the text box for
        /// all other types.
        /// </summary>
        private void cbCondition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Condition == TOLAPFilterCondition.fcBetween || Condition == TOLAPFilterCondition.fcNotBetween)
            {
                lbAnd.Visibility = Visibility.Visible;
                if (_filter.FilterType == TOLAPFilterType.ftOnDate)
                    tbSecondDate.Visibility = Visibility.Visible;
                else
                    tbSecond.Visibility = Visibility.Visible;
            }
            else
            {
                lbAnd.Visibility = Visibility.Collapsed;
                if (_filter.FilterType == TOLAPFilterType.ftOnDate)
                    tbSecondDate.Visibility = Visibility.Collapsed;
                else
                    tbSecond.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A first-ten filter always reports fcFirstTen, because its layout has no condition list.
        /// Otherwise the value comes from the Tag of the selected item in the condition list.
        /// </summary>
        public TOLAPFilterCondition Condition
        {
            get
            {
                if (_filter.FilterCondition == TOLAPFilterCondition.fcFirstTen)
                    return TOLAPFilterCondition.fcFirstTen;

                TextBlock tb = (TextBlock)cbCondition.SelectedItem;
                return (TOLAPFilterCondition)tb.Tag;
            }
        }
        private void DialogWindowPresenter_OkClick(object sender, EventArgs e)
        {
            // A red brush at alpha 50 is used to mark the invalid field before focus moves to it
            // and the dialog stays open.
            var color = System.Windows.Media.Colors.Red;
            color.A = 50;
            System.Windows.Media.SolidColorBrush b = new System.Windows.Media.SolidColorBrush(color);

            if (_filter.FilterType == TOLAPFilterType.ftMeasure && cbMeasures.SelectedItem == null)
            {
                Windows.Show("Measure must be defined.", null, MessageBoxButton.OK, MessageBoxImage.None);
                cbMeasures.Focus();
                return;
            }

            // The first-ten count must parse as an integer greater than zero, so "0", "-3" and
            // "abc" are all rejected.
            if (Condition == TOLAPFilterCondition.fcFirstTen)
            {
                int i;
                var result = int.TryParse(tbFirstCount.Text, out i);
                result = result && i > 0;
                if (!result)
                {
                    tbFirstCount.Background = b;
                    tbFirstCount.Focus();
                    return;
                }
            }
            else
            {
                if (_filter.FilterType == TOLAPFilterType.ftOnDate)
                {
                    if (tbFirstDate.SelectedDate == null)
                    {
                        tbFirstDate.Background = b;
                        tbFirstDate.Focus();
                        return;
                    }
                }
                else if (_filter.FilterType == TOLAPFilterType.ftMeasure)
                {
                    // Only measure filters must hold a number; text for other non-date types is
                    // accepted as typed.
                    double i;
                    if (!double.TryParse(tbFirst.Text, out i))
                    {
                        tbFirst.Background = b;
                        tbFirst.Focus();
                        return;
                    }
                }

                if (Condition == TOLAPFilterCondition.fcNotBetween ||
                    Condition == TOLAPFilterCondition.fcBetween)
                {
                    if (_filter.FilterType == TOLAPFilterType.ftOnDate)
                    {
                        if (tbSecondDate.SelectedDate == null)
                        {
                            tbSecondDate.Background = b;
                            tbSecondDate.Focus();
                            return;
                        }
                    }
                    else if (_filter.FilterType == TOLAPFilterType.ftMeasure)
                    {
                        double i;
                        if (!double.TryParse(tbSecond.Text, out i))
                        {
                            tbSecond.Background = b;
                            tbSecond.Focus();
                            return;
                        }
                    }
                }
            }

            // All filter fields change between BeginUpdate and EndUpdate, and the level's Filter
            // is reassigned inside that bracket.
            _lvl.Hierarchy.BeginUpdate();
            if (_filter.FilterType == TOLAPFilterType.ftMeasure)
                _filter.fMeasureName = (string)((TextBlock)cbMeasures.SelectedItem).Tag;
            _filter.FilterCondition = Condition;
            if (Condition == TOLAPFilterCondition.fcFirstTen)
            {
                _filter.FirstValue = tbFirstCount.Text;
                // Joins the two tags with a dot, giving for example "[0]" + "." + "[1]" =
                // "[0].[1]", the form Show decodes.
                _filter.SecondValue = ((TextBlock)cbTopBottom.SelectedItem).Tag + "." + ((TextBlock)cbCondition2.SelectedItem).Tag;
            }
            else if (_filter.FilterType == TOLAPFilterType.ftOnDate)
            {
                // Dates are written with the invariant culture so that the DateTime.Parse calls in
                // Show can read them back. SecondValue changes only when the second picker has a
                // date.
                _filter.FirstValue = tbFirstDate.SelectedDate
                    .Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (tbSecondDate.SelectedDate != null)
                {
                    _filter.SecondValue = tbSecondDate.SelectedDate
                        .Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            else
            {
                // Both text boxes are copied even when the second one is hidden.
                _filter.FirstValue = tbFirst.Text;
                _filter.SecondValue = tbSecond.Text;
            }
            _lvl.Filter = _filter;
            _lvl.Hierarchy.EndUpdate();

            // Setting DialogResult closes the window and returns control from ShowDialog in Show.
            this.DialogResult = true;
        }

        private void DialogWindowPresenter_ClearClick(object sender, EventArgs e)
        {
            // Clearing also sets DialogResult to true, so the caller gets the same result for
            // applying a filter and for removing it.
            _lvl.Filter = null;
            this.DialogResult = true;
        }
    }
}
