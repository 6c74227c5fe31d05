/*
 * Lets the user narrow one grid measure at a time to a band of values, using a two-thumb slider, a
 * combo box of measures and two value boxes that can be edited. OnApplyTemplate reads the named
 * template parts and wires their handlers, then calls InitFilter. InitFilter fills the combo box
 * from the grid's visible measures and restores the band saved for the selected measure. Thumb
 * moves and selection changes send the thumb positions to Grid.ApplyQuickFilter as fractions, then
 * refresh the tooltips and boxes from Grid.QuickFilterRange; a typed value moves a thumb and so
 * takes the same path. The filters dictionary keeps one position pair per measure unique name, and
 * both boxes share one EditMode flag for edits in progress.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia.WPF.Common;
using System.Linq;
using System.Windows.Media;
using System.Windows.Input;
using System.Collections.Generic;


namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Filter bar over a TOLAPGridGeneric. Each slider thumb position runs from 0 to
    /// rSlider.Maximum and is sent to the grid as a fraction of that Maximum. For display, a
    /// position is mapped linearly onto the grid range Grid.QuickFilterRange (Item1 to Item2).
    /// </summary>
    public class QuickFilter : Control
    {
        /// <summary>
        /// The grid being filtered. InitFilter sets it only once the template parts exist: while
        /// cbMeasures is null, InitFilter returns before storing it.
        /// </summary>
        private TOLAPGridGeneric Grid;
        /// <summary>
        /// Index of the combo box selection, copied along with SelectedMeasure when the selection
        /// changes or the combo box loads.
        /// </summary>
        private int SelectedIndex;

        /// <summary>
        /// Lists the grid's visible measures. Each item's Content is the display name and its Tag
        /// is the unique name, which serves as the key into filters and as the argument to
        /// Grid.Measures.Find.
        /// </summary>
        private ComboBox cbMeasures;
        /// <summary>
        /// Lower-bound value box. It shows read-only text that mirrors the lower thumb and becomes
        /// editable on a left press. While editing, its Tag holds the thumb position to restore on
        /// Escape or on a rejected value.
        /// </summary>
        private TextBox tbDataMin;
        private System.Windows.Controls.Primitives.TabPanel minPanel;
        /// <summary>
        /// Upper-bound value box, handled the same way as tbDataMin but for the upper thumb.
        /// </summary>
        private TextBox tbDataMax;
        private System.Windows.Controls.Primitives.TabPanel maxPanel;
        /// <summary>
        /// True while either value box is being edited. The flag is shared by both boxes: their
        /// TextChanged filters run only while it is set, and each LostFocus hands it on to the
        /// other box if that box shows the sky-blue edit border.
        /// </summary>
        bool EditMode;

        /// <summary>
        /// Two-thumb slider. The ValueChanged handlers keep the lower thumb at or below the upper
        /// one.
        /// </summary>
        RangeSlider rSlider;

        static QuickFilter()
        {
            // Makes the control look up its template in a style keyed by the QuickFilter type,
            // which is where the named parts read in OnApplyTemplate come from.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(QuickFilter), new FrameworkPropertyMetadata(typeof(QuickFilter)));
        }

        /// <summary>
        /// Saved thumb positions per measure unique name, with Item1 as the lower and Item2 as the
        /// upper position. An entry is created as (0, Maximum) the first time a measure is selected
        /// and is updated while a thumb moves, so switching back to a measure restores its band.
        /// Positions are stored as long, so a fractional position is truncated, e.g. 2500.7 is kept
        /// as 2500.
        /// </summary>
        private Dictionary<string, Dual<long>> filters = new Dictionary<string, Dual<long>>();
        public QuickFilter()
        {
            // Starts with no measure, so the first InitFilter that finds measures selects the
            // first one listed and spans the full range.
            SelectedMeasure = null;
        }

        /// <summary>
        /// Rebinds the bar to a grid. It repopulates the combo box and reselects the previous
        /// measure if that measure is still listed. It then restores or resets the slider, applies
        /// the filter and refreshes the shown values. It ends by reapplying every entry in filters
        /// with each position divided by 10000, e.g. a stored (2500, 7500) gives 0.25 and 0.75.
        /// </summary>
        internal void InitFilter(TOLAPGridGeneric grid)
        {
            // Before OnApplyTemplate there are no parts, so the call has no effect and the grid is
            // not stored.
            if (cbMeasures == null) return;
            // The handler is detached while the list is rebuilt, so Clear, the reselection and the
            // forced SelectedIndex below do not run cbMeasures_SelectionChanged. It is attached
            // again at the end.
            cbMeasures.SelectionChanged -= cbMeasures_SelectionChanged;
            cbMeasures.Items.Clear();
            this.Grid = grid;

            if (Grid == null) return;
            // Simple mode hides the value boxes and chart mode shows them; any other mode leaves
            // their visibility unchanged.
            if (Grid.CellsetMode == TCellsetMode.cmSimple)
            {
                tbDataMin.Visibility = Visibility.Collapsed;
                tbDataMax.Visibility = Visibility.Collapsed;
            }

            if (Grid.CellsetMode == TCellsetMode.cmChart)
            {
                tbDataMin.Visibility = Visibility.Visible;
                tbDataMax.Visibility = Visibility.Visible;
            }
                
            // Only visible measures are offered, ordered by display name.
            foreach (var measure in Grid.Measures.Where(item => item.Visible).OrderBy(item => item.DisplayName))
                cbMeasures.Items.Add(new ComboBoxItem
                {
                        Content = measure.DisplayName,
                        Tag = measure.UniqueName
                    });

            // Reselects the prior measure by unique name. If it is no longer offered, nothing is
            // selected and the first item is chosen below.
            if (SelectedMeasure != null)
            foreach (ComboBoxItem item in cbMeasures.Items)
            {
                if (item.Tag != null && (string) item.Tag == SelectedMeasure)
                    cbMeasures.SelectedItem = item;
            }

            // With no measures, the thumbs go to the full range, the boxes are cleared and the
            // slider is disabled; no per-measure filter is applied here.
            if (cbMeasures.Items.Count == 0) {
                rSlider.LowerSlider.Value = rSlider.Minimum;
                rSlider.UpperSlider.Value = rSlider.Maximum;
                tbDataMin.Text = "";
                tbDataMax.Text = "";
                rSlider.IsEnabled = false;                        
            }
            else
            {
                if (cbMeasures.Items.Count > 0){
                    // The prior measure was found, so its saved positions, if any, are put back on
                    // the slider.
                    if (cbMeasures.SelectedItem != null){
                        SelectedMeasure = (string)((ComboBoxItem)cbMeasures.SelectedItem).Tag;
                        Dual<long> d;
                        filters.TryGetValue(SelectedMeasure, out d);
                        if (d != null){
                            rSlider.LowerValue = d.Item1;
                            rSlider.UpperValue = d.Item2;
                        }
                    }
                    else{
                        // Otherwise the first measure is taken and the band spans the full range.
                        cbMeasures.SelectedIndex = 0;
                        SelectedMeasure = (string)((ComboBoxItem)cbMeasures.Items[0]).Tag;
                        rSlider.LowerValue = rSlider.Minimum;
                        rSlider.UpperValue = rSlider.Maximum;
                    }
                }
                if (SelectedMeasure != null && !String.IsNullOrEmpty(SelectedMeasure))
                {
                    rSlider.IsEnabled = true;
                    Dual<long> data;
                    // Makes sure an entry exists, because the ValueChanged handlers update only
                    // existing entries; without it, thumb moves for this measure would not be
                    // recorded.
                    if (!filters.TryGetValue(SelectedMeasure, out data))
                    {
                        data = new Dual<long>(0, (long)rSlider.Maximum);
                        filters.Add(SelectedMeasure, data);
                    }
                    if (cbMeasures.SelectedItem != null && ((ComboBoxItem)cbMeasures.SelectedItem).Tag!=null)
                        format = Grid.Measures.Find((string) ((ComboBoxItem) cbMeasures.SelectedItem).Tag).DefaultFormat;
                    // Positions go to the grid as fractions of Maximum, e.g. positions 2500 and
                    // 10000 with Maximum 10000 give 0.25 and 1.
                    Grid.ApplyQuickFilter(Grid.Measures.Find(SelectedMeasure), rSlider.LowerValue / (double)rSlider.Maximum, rSlider.UpperValue / (double)rSlider.Maximum);

                    // Grid.QuickFilterRange is the data range of the filtered measure. Without it no value can be
                    // shown, so the tooltips and bounds keep their old text.
                    if (Grid.QuickFilterRange != null)
                    {

                    // Position to value example: QuickFilterRange = (100, 300), Maximum 10000, position 2500
                    // gives 200/10000*2500 + 100 = 150.
                    tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2-Grid.QuickFilterRange.Item1)/rSlider.Maximum)*rSlider.LowerValue+Grid.QuickFilterRange.Item1,
                                                         format,
                                                         format,
                                                         Grid.FCurrencyFormatString,
                                                         "");
                    rSlider.LowerSlider.ToolTip = tmp;

                    tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.UpperValue + Grid.QuickFilterRange.Item1,
                                                         format,
                                                         format,
                                                         Grid.FCurrencyFormatString,
                                                         "");
                    rSlider.UpperSlider.ToolTip = tmp;
                    tbDataMin.Text = rSlider.LowerSlider.ToolTip.ToString();
                    // Tag keeps the thumb position behind the shown text; the edit handlers read
                    // it back to restore the thumb.
                    tbDataMin.Tag = rSlider.LowerValue;
                    tbDataMax.Text = rSlider.UpperSlider.ToolTip.ToString();
                    tbDataMax.Tag = rSlider.UpperValue;
                    }
                }
            }

            // применяем фильтры для всех ранее существовавших мер
            foreach (var item in filters)
                Grid.ApplyQuickFilter(Grid.Measures.Find(item.Key), item.Value.Item1 / 10000d, item.Value.Item2 / 10000d);

            // Reattached last, so later selection changes reach the handler again.
            cbMeasures.SelectionChanged += cbMeasures_SelectionChanged;
        }

        /// <summary>
        /// Unique name (combo item Tag) of the measure whose band the slider shows; it is also the
        /// key into filters.
        /// </summary>
        public string SelectedMeasure { get; private set; }

        /// <summary>
        /// Last text of the lower box that parsed as a number. tbDataMin_TextChanged uses it to
        /// undo a keystroke that makes the text unparseable.
        /// </summary>
        protected string oldText;
        /// <summary>
        /// Last text of the upper box that parsed as a number, used the same way by
        /// tbDataMax_TextChanged.
        /// </summary>
        protected string oldTextM;


        /// <summary>
        /// The template must supply every named part with these types; a missing part is null and
        /// the handler wiring below throws. The value boxes enter edit mode on
        /// PreviewMouseLeftButtonDown, so any left press starts an edit, not only a double click.
        /// InitFilter runs last with the stored grid, so a reapplied template gets its list and
        /// slider filled again.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            cbMeasures = (ComboBox)GetTemplateChild("cbMeasures");            
            cbMeasures.SelectionChanged += cbMeasures_SelectionChanged;
            cbMeasures.Loaded += new RoutedEventHandler(cbMeasures_Loaded);

            tbDataMin = (TextBox)GetTemplateChild("tbDataMin");
            minPanel = (System.Windows.Controls.Primitives.TabPanel)GetTemplateChild("minPanel");
            tbDataMin.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(tbDataMin_MouseDoubleClick);
            tbDataMin.PreviewKeyDown += new KeyEventHandler(tbDataMin_PreviewKeyDown);
            tbDataMin.LostFocus += new RoutedEventHandler(tbDataMin_LostFocus);
            tbDataMin.TextChanged += new TextChangedEventHandler(tbDataMin_TextChanged);
            
            tbDataMax = (TextBox)GetTemplateChild("tbDataMax");
            maxPanel = (System.Windows.Controls.Primitives.TabPanel)GetTemplateChild("maxPanel");
            tbDataMax.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(tbDataMax_MouseDoubleClick);
            tbDataMax.PreviewKeyDown += new KeyEventHandler(tbDataMax_PreviewKeyDown);
            tbDataMax.LostFocus += new RoutedEventHandler(tbDataMax_LostFocus);
            tbDataMax.TextChanged += new TextChangedEventHandler(tbDataMax_TextChanged);

            rSlider = (RangeSlider)GetTemplateChild("rSlider");
            // The thumb ValueChanged handlers are attached only once the slider has loaded. Thumb
            // moves before that update neither filters nor the grid.
            rSlider.Loaded += new RoutedEventHandler(Slider_Loaded);

            InitFilter(Grid);
        }

        /// <summary>
        /// While editing, keeps the upper box to text that parses as a double under the current
        /// culture. An unparseable edit is replaced by the last accepted text, e.g. typing a letter
        /// after "12" puts "12" back. Empty text is allowed and resets the remembered text. The
        /// caret index is saved and restored because assigning Text moves the caret.
        /// </summary>
        private void tbDataMax_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (EditMode) {
                int caretIndex = tbDataMax.CaretIndex;
                string txt = tbDataMax.Text.Trim();
                if (string.IsNullOrEmpty(txt))
                    oldTextM = string.Empty;
                double d;
                if (tbDataMax.Text == null || !Double.TryParse(txt, out d)) tbDataMax.Text = oldTextM ?? string.Empty;
                else { oldTextM = txt; }
                tbDataMax.CaretIndex = caretIndex;
            }
        }

        /// <summary>
        /// The same keystroke filter for the lower box, using oldText as the fallback.
        /// </summary>
        private void tbDataMin_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (EditMode) {
                int caretIndex = tbDataMin.CaretIndex;
                string txt = tbDataMin.Text.Trim();
                if (string.IsNullOrEmpty(txt))
                    oldText = string.Empty;
                double d;
                if (tbDataMin.Text == null || !Double.TryParse(txt, out d)) tbDataMin.Text = oldText ?? string.Empty;
                else { oldText = txt; }
                tbDataMin.CaretIndex = caretIndex;
            }
        }

        /// <summary>
        /// Holds the most recently formatted value before it is placed in a tooltip.
        /// </summary>
        string tmp;
        /// <summary>
        /// DefaultFormat of the selected measure, passed as both format arguments of
        /// RadarUtils.InternalFormatValue.
        /// </summary>
        string format;
        /// <summary>
        /// Ends an edit. A parsed value inside Grid.QuickFilterRange moves the thumb. A value outside it, or empty
        /// text, puts the thumb back to the position saved in Tag. The box always goes back to a
        /// thin grey, read-only look.
        /// </summary>
        private void tbDataMin_LostFocus(object sender, RoutedEventArgs e)
        {
            double num;
            if (EditMode) {
                // Cleared before any Text write, so tbDataMin_TextChanged does not filter the
                // formatted text, which may not parse as a plain number.
                EditMode = false;
                // The key handlers call this with null arguments after clearing EditMode, so for
                // them only the restyling at the end runs. This check also skips the value
                // handling for any null call.
                if (e != null) {
                    if (tbDataMin.Text != "") {
                        // While editing, the keystroke filter leaves only text that parsed or
                        // empty text, and empty text takes the else branch.
                        num = Double.Parse(tbDataMin.Text);
                        // Bounds are inclusive: with QuickFilterRange (100, 300), the values 100
                        // and 300 are accepted and 301 restores the saved position.
                        if ((num >= Grid.QuickFilterRange.Item1) && (num <= Grid.QuickFilterRange.Item2)) {
                            // Value to position, the reverse of the display mapping. With QuickFilterRange =
                            // (100, 300) and Maximum 10000, the value 150 gives (50)*10000/200 =
                            // 2500.
                            rSlider.LowerSlider.Value = (num - Grid.QuickFilterRange.Item1) * (rSlider.Maximum) / (Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1);

                            // The text is rebuilt from the thumb, so it shows the formatted value
                            // of the position the slider took rather than the raw typed digits.
                            tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.LowerValue + Grid.QuickFilterRange.Item1,
                                                     format,
                                                     format,
                                                     Grid.FCurrencyFormatString,
                                                     "");
                            // The accepted position becomes the restore point for the next
                            // cancelled or rejected edit.
                            tbDataMin.Tag = (num - Grid.QuickFilterRange.Item1) * (rSlider.Maximum) / (Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1);
                            rSlider.LowerSlider.ToolTip = tmp;
                            tbDataMin.Text = rSlider.LowerSlider.ToolTip.ToString();
                        }
                        else {
                            // An out-of-range value puts back the position saved when editing
                            // began and shows its formatted value again.
                            rSlider.LowerSlider.Value = (double)tbDataMin.Tag;

                            tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.LowerValue + Grid.QuickFilterRange.Item1,
                                                                  format,
                                                                  format,
                                                                  Grid.FCurrencyFormatString,
                                                                  "");
                            rSlider.LowerSlider.ToolTip = tmp;
                            tbDataMin.Text = rSlider.LowerSlider.ToolTip.ToString();
                        }
                    }
                    else {
                        // Empty text is treated like a rejected value.
                        rSlider.LowerSlider.Value = (double)tbDataMin.Tag;
                        tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.LowerValue + Grid.QuickFilterRange.Item1,
                                                                 format,
                                                                 format,
                                                                 Grid.FCurrencyFormatString,
                                                                 "");
                        rSlider.LowerSlider.ToolTip = tmp;
                        tbDataMin.Text = rSlider.LowerSlider.ToolTip.ToString();
                    }
                }
                // Clicking the upper box enters its edit mode (sky-blue border) before this box
                // loses focus, so the shared flag stays set while that box is edited.
                EditMode = tbDataMax.BorderBrush == Brushes.SkyBlue;
            }

            // Restyling runs on every loss of focus, whether an edit was in progress or not.
            tbDataMin.BorderThickness = new Thickness(1);
            SolidColorBrush brush = new SolidColorBrush();
            brush.Color = Color.FromRgb(205, 212, 215);
            tbDataMin.BorderBrush = brush;
            tbDataMin.IsReadOnly = true;
        }

        /// <summary>
        /// Handled in the preview phase, so Enter and Escape reach this code before the TextBox
        /// acts on them.
        /// </summary>
        private void tbDataMin_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits only while editing and only when the grid has a value range to map
            // against. It takes the same accept, reject and empty paths as tbDataMin_LostFocus.
            if (e.Key == System.Windows.Input.Key.Return && EditMode && Grid.QuickFilterRange != null)//enter
            {
                // Cleared before the Text writes, so the keystroke filter leaves the formatted
                // text alone and the LostFocus call below only restyles.
                EditMode = false;
                if (tbDataMin.Text != "")
                {
                    double val = Double.Parse(tbDataMin.Text);
                    if (val >= Grid.QuickFilterRange.Item1 && val <= Grid.QuickFilterRange.Item2)
                    {
                        rSlider.LowerSlider.Value = (val - Grid.QuickFilterRange.Item1) * (rSlider.Maximum) / (Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1);

                        tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.LowerValue + Grid.QuickFilterRange.Item1,
                                                 format,
                                                 format,
                                                 Grid.FCurrencyFormatString,
                                                 "");
                        tbDataMin.Tag = (val - Grid.QuickFilterRange.Item1) * (rSlider.Maximum) / (Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1);
                        rSlider.LowerSlider.ToolTip = tmp;
                        tbDataMin.Text = rSlider.LowerSlider.ToolTip.ToString();

                    }
                    else
                    {
                        rSlider.LowerSlider.Value = (double)tbDataMin.Tag;

                        tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.LowerValue + Grid.QuickFilterRange.Item1,
                                                              format,
                                                              format,
                                                              Grid.FCurrencyFormatString,
                                                              "");
                        rSlider.LowerSlider.ToolTip = tmp;
                        tbDataMin.Text = rSlider.LowerSlider.ToolTip.ToString();
                    }
                }
                else
                {
                    rSlider.LowerSlider.Value = (double)tbDataMin.Tag;
                    tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.LowerValue + Grid.QuickFilterRange.Item1,
                                                             format,
                                                             format,
                                                             Grid.FCurrencyFormatString,
                                                             "");
                    rSlider.LowerSlider.ToolTip = tmp;
                    tbDataMin.Text = rSlider.LowerSlider.ToolTip.ToString();
                }
                // Restores the thin grey read-only look; because EditMode is already false,
                // LostFocus skips its value handling.
                tbDataMin_LostFocus(null, null);
            }
            // Escape drops the typed text and returns the thumb to the position saved in Tag when
            // editing began.
            if (e.Key == System.Windows.Input.Key.Escape)//esc
            {
                EditMode = false;
                rSlider.LowerSlider.Value = (double)tbDataMin.Tag;

                tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.LowerValue + Grid.QuickFilterRange.Item1,
                                                              format,
                                                              format,
                                                              Grid.FCurrencyFormatString,
                                                              "");
                rSlider.LowerSlider.ToolTip = tmp;
                tbDataMin.Text = rSlider.LowerSlider.ToolTip.ToString();
                tbDataMin_LostFocus(null, null);
            }
            // Space is marked handled, so the box does not take a space.
            if (e.Key == System.Windows.Input.Key.Space)
                e.Handled = true;
        }

        /// <summary>
        /// Starts editing the lower bound on a left press. It needs a grid with a non-NaN
        /// QuickFilterRange and a selected measure; with no selection it only clears the text. The
        /// border turns sky-blue, which tbDataMax_LostFocus checks to keep EditMode set. Tag saves
        /// the thumb position, and the text shows the unformatted value with two decimals, e.g.
        /// range (100, 300), Maximum 10000, position 2500 gives 150.00.
        /// </summary>
        private void tbDataMin_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (Grid == null) return;
            if ((Grid.QuickFilterRange == null) || (Double.IsNaN(Grid.QuickFilterRange.Item1)) || (Double.IsNaN(Grid.QuickFilterRange.Item2)))
                return;
            if (cbMeasures.SelectedIndex == -1) {
                tbDataMin.Text = "";
                return;
            }

            tbDataMin.BorderThickness = new Thickness(2);
            tbDataMin.BorderBrush = Brushes.SkyBlue;
            // Leaves room for the integer digits of the upper bound plus four characters, e.g. an
            // upper bound of 12345.6 formats as 12346, giving MaxLength 9.
            tbDataMin.MaxLength = string.Format("{0:F0}", Grid.QuickFilterRange.Item2).Length + 4;
            tbDataMin.Tag = rSlider.LowerSlider.Value;
            tbDataMin.Text = string.Format("{0:F2}", ((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.LowerValue + Grid.QuickFilterRange.Item1);
            tbDataMin.IsReadOnly = false;
            // Set after the starting text is written; from here on each keystroke goes through
            // tbDataMin_TextChanged.
            EditMode = true;
        }

        /// <summary>
        /// Mirrors tbDataMin_LostFocus for the upper thumb. An in-range value (bounds inclusive)
        /// moves the thumb and becomes the new Tag. An out-of-range or empty value restores the Tag
        /// position. Every call ends with the box back in the grey read-only look.
        /// </summary>
        private void tbDataMax_LostFocus(object sender, RoutedEventArgs e)
        {
            double num;
            if (EditMode) {
                // Cleared before any Text write, so tbDataMax_TextChanged does not filter the
                // formatted result.
                EditMode = false;
                
                if (e != null) {
                    if (tbDataMax.Text != "") {
                        num = Double.Parse(tbDataMax.Text);
                        if ((num >= Grid.QuickFilterRange.Item1) && (num <= Grid.QuickFilterRange.Item2)) {
                            // Value to position, e.g. range (100, 300), Maximum 10000, value 250
                            // gives 150*10000/200 = 7500.
                            rSlider.UpperSlider.Value = (num - Grid.QuickFilterRange.Item1) * rSlider.Maximum / (Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1);
                            tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.UpperValue + Grid.QuickFilterRange.Item1,
                                                                 format,
                                                                 format,
                                                                 Grid.FCurrencyFormatString,
                                                                 "");
                            tbDataMax.Tag = (num - Grid.QuickFilterRange.Item1) * rSlider.Maximum / (Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1);
                            rSlider.UpperSlider.ToolTip = tmp;
                            tbDataMax.Text = rSlider.UpperSlider.ToolTip.ToString();
                        }
                        else {
                            rSlider.UpperSlider.Value = (double)tbDataMax.Tag;
                            tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.UpperValue + Grid.QuickFilterRange.Item1,
                                                                  format,
                                                                  format,
                                                                  Grid.FCurrencyFormatString,
                                                                  "");
                            rSlider.UpperSlider.ToolTip = tmp;
                            tbDataMax.Text = rSlider.UpperSlider.ToolTip.ToString();
                        }
                    }
                    else {
                        rSlider.UpperSlider.Value = (double)tbDataMax.Tag;
                        tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.UpperValue + Grid.QuickFilterRange.Item1,
                                                                format,
                                                                format,
                                                                Grid.FCurrencyFormatString,
                                                                "");
                        rSlider.UpperSlider.ToolTip = tmp;
                        tbDataMax.Text = rSlider.UpperSlider.ToolTip.ToString();
                    }
                }
                // Stays set only when the lower box has entered edit mode and shows its sky-blue
                // border.
                EditMode = tbDataMin.BorderBrush == Brushes.SkyBlue;
            }
            tbDataMax.BorderThickness = new Thickness(1);
            SolidColorBrush brush = new SolidColorBrush();
            brush.Color = Color.FromRgb(205, 212, 215);
            tbDataMax.BorderBrush = brush;
            tbDataMax.IsReadOnly = true;
        }

        /// <summary>
        /// Upper-box counterpart of tbDataMin_PreviewKeyDown. Enter commits while editing and
        /// Escape restores the Tag position. Both clear EditMode first and then call
        /// tbDataMax_LostFocus(null, null), which only restyles.
        /// </summary>
        private void tbDataMax_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return && EditMode && Grid.QuickFilterRange != null)//enter
            {
                EditMode = false;
                if (tbDataMax.Text != "")
                {
                    double val = Double.Parse(tbDataMax.Text);
                    // Inclusive bounds, as for the lower box.
                    if (val >= Grid.QuickFilterRange.Item1 && val <= Grid.QuickFilterRange.Item2)
                    {
                        rSlider.UpperSlider.Value = (val - Grid.QuickFilterRange.Item1) * (rSlider.Maximum) / (Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1);
                        tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.UpperValue + Grid.QuickFilterRange.Item1,
                                                 format,
                                                 format,
                                                 Grid.FCurrencyFormatString,
                                                 "");
                        tbDataMax.Tag = (val - Grid.QuickFilterRange.Item1) * (rSlider.Maximum) / (Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1);
                        rSlider.UpperSlider.ToolTip = tmp;
                        tbDataMax.Text = rSlider.UpperSlider.ToolTip.ToString();
                    }
                    else
                    {
                        rSlider.UpperSlider.Value = (double)tbDataMax.Tag;

                        tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.UpperValue + Grid.QuickFilterRange.Item1,
                                                              format,
                                                              format,
                                                              Grid.FCurrencyFormatString,
                                                              "");
                        rSlider.UpperSlider.ToolTip = tmp;
                        tbDataMax.Text = rSlider.UpperSlider.ToolTip.ToString();
                    }
                }
                else
                {
                    rSlider.UpperSlider.Value = (double)tbDataMax.Tag;
                    tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.UpperValue + Grid.QuickFilterRange.Item1,
                                                             format,
                                                             format,
                                                             Grid.FCurrencyFormatString,
                                                             "");
                    rSlider.UpperSlider.ToolTip = tmp;
                    tbDataMax.Text = rSlider.UpperSlider.ToolTip.ToString();
                }
                // Only the restyling in tbDataMax_LostFocus runs, because EditMode is already
                // false.
                tbDataMax_LostFocus(null, null);
            }
            // Escape discards the typed text and returns the upper thumb to the position held in
            // Tag.
            if (e.Key == System.Windows.Input.Key.Escape)//esc
            {
                EditMode = false;
                rSlider.UpperSlider.Value = (double)tbDataMax.Tag;

                tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.UpperValue + Grid.QuickFilterRange.Item1,
                                                              format,
                                                              format,
                                                              Grid.FCurrencyFormatString,
                                                              "");
                rSlider.UpperSlider.ToolTip = tmp;
                tbDataMax.Text = rSlider.UpperSlider.ToolTip.ToString();
                tbDataMax_LostFocus(null, null);
            }
            // Space is marked handled, so the box does not take a space.
            if (e.Key == System.Windows.Input.Key.Space)
                e.Handled = true;
        }

        /// <summary>
        /// Starts an edit of the upper bound under the same conditions as the lower box. Tag holds
        /// the upper thumb position and the text shows its value with two decimals, e.g. range
        /// (100, 300), Maximum 10000, position 7500 gives 250.00.
        /// </summary>
        private void tbDataMax_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (Grid == null) return;
            if ((Grid.QuickFilterRange == null) || (Double.IsNaN(Grid.QuickFilterRange.Item1)) || (Double.IsNaN(Grid.QuickFilterRange.Item2)))
                return;
            if (cbMeasures.SelectedIndex == -1)
            {
                tbDataMax.Text = "";
                return;
            }
            tbDataMax.BorderThickness = new Thickness(2);
            tbDataMax.BorderBrush = Brushes.SkyBlue;
            tbDataMax.MaxLength = string.Format("{0:F0}", Grid.QuickFilterRange.Item2).Length + 4;
            tbDataMax.Tag = rSlider.UpperSlider.Value;
            tbDataMax.Text = string.Format("{0:F2}", ((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.UpperValue + Grid.QuickFilterRange.Item1);
            tbDataMax.IsReadOnly = false;
            // Set after the starting text is written; from here on each keystroke goes through
            // tbDataMax_TextChanged.
            EditMode = true;
        }


        /// <summary>
        /// Attaching these handlers is what links thumb moves to filters and to the grid.
        /// </summary>
        void Slider_Loaded(object sender, RoutedEventArgs e)
        {
            rSlider.LowerSlider.ValueChanged += LowerSlider_ValueChanged;
            rSlider.UpperSlider.ValueChanged += UpperSlider_ValueChanged;
        }

        /// <summary>
        /// Keeps the thumbs from crossing by lifting the upper thumb to the lower one's position.
        /// That change raises the upper ValueChanged, so UpperSlider_ValueChanged runs as well. For
        /// a measure that has an entry, the positions are saved, the filter is applied with
        /// fractions of Maximum, and the lower tooltip and box are refreshed.
        /// </summary>
        void LowerSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            rSlider.UpperSlider.Value = Math.Max(rSlider.UpperSlider.Value, rSlider.LowerSlider.Value);
            Dual<long> data;
            if (SelectedMeasure != null && filters.TryGetValue(SelectedMeasure, out data))
            {
                // These saved positions are what InitFilter and cbMeasures_SelectionChanged put
                // back when this measure is selected again.
                data.Item1 = (long)rSlider.LowerValue;
                data.Item2 = (long)rSlider.UpperValue;
                Grid.ApplyQuickFilter(Grid.Measures.Find(SelectedMeasure), rSlider.LowerValue/(double)rSlider.Maximum,rSlider.UpperValue/(double)rSlider.Maximum);

                // Without a value range the filter is still applied, but the text stays as it was.
                if (Grid.QuickFilterRange == null)
                    return;

                // Position to value, e.g. range (0, 50), Maximum 10000, position 4000 gives
                // 50/10000*4000 + 0 = 20.
                tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.LowerValue + Grid.QuickFilterRange.Item1,
                                     format,
                                     format,
                                     Grid.FCurrencyFormatString,
                                     "");
                rSlider.LowerSlider.ToolTip = tmp;
                tbDataMin.Text = rSlider.LowerSlider.ToolTip.ToString();
            }
        }

        /// <summary>
        /// Mirror of LowerSlider_ValueChanged. The lower thumb is pulled down to the upper one when
        /// the upper thumb passes below it, then the upper tooltip and box are refreshed.
        /// </summary>
        void UpperSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            rSlider.LowerSlider.Value = Math.Min(rSlider.UpperSlider.Value, rSlider.LowerSlider.Value);
            Dual<long> data;
            if (SelectedMeasure != null && filters.TryGetValue(SelectedMeasure, out data))
            {
                data.Item1 = (long)rSlider.LowerValue;
                data.Item2 = (long)rSlider.UpperValue;
                // Applies both current positions, so the grid always receives the full band, not
                // only the moved side.
                Grid.ApplyQuickFilter(Grid.Measures.Find(SelectedMeasure), rSlider.LowerValue / (double)rSlider.Maximum, rSlider.UpperValue / (double)rSlider.Maximum);

                if (Grid.QuickFilterRange == null)
                    return;

                tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.UpperValue + Grid.QuickFilterRange.Item1,
                                                         format,
                                                         format,
                                                         Grid.FCurrencyFormatString,
                                                         "");
                rSlider.UpperSlider.ToolTip = tmp;
                tbDataMax.Text = rSlider.UpperSlider.ToolTip.ToString();
            }
        }

        /// <summary>
        /// Runs when the combo box loads. It picks up the selection, ensures a filters entry, sets
        /// format, applies the filter, and refreshes tooltips, boxes and Tags from the current
        /// thumb positions. It does not move the thumbs to saved positions.
        /// </summary>
        private void cbMeasures_Loaded(object sender, RoutedEventArgs e)
        {
            if (cbMeasures.SelectedItem != null){
                SelectedMeasure = (string)((ComboBoxItem)cbMeasures.SelectedItem).Tag;
                SelectedIndex = cbMeasures.SelectedIndex;
            }


            if (SelectedMeasure != null && !String.IsNullOrEmpty(SelectedMeasure))
            {
                rSlider.IsEnabled = true;
                Dual<long> data;
                if (!filters.TryGetValue(SelectedMeasure, out data))
                {
                    data = new Dual<long>(0, (long)rSlider.Maximum);
                    filters.Add(SelectedMeasure, data);
                }
                if (cbMeasures.SelectedItem != null && ((ComboBoxItem)cbMeasures.SelectedItem).Tag != null)
                    format = Grid.Measures.Find((string)((ComboBoxItem)cbMeasures.SelectedItem).Tag).DefaultFormat;
                Grid.ApplyQuickFilter(Grid.Measures.Find(SelectedMeasure), rSlider.LowerValue / (double)rSlider.Maximum, rSlider.UpperValue / (double)rSlider.Maximum);

                // Returns before touching any text when the grid has no value range.
                if (Grid.QuickFilterRange == null)
                    return;

                tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.LowerValue + Grid.QuickFilterRange.Item1,
                                                         format,
                                                         format,
                                                         Grid.FCurrencyFormatString,
                                                         "");
                rSlider.LowerSlider.ToolTip = tmp;

                tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.UpperValue + Grid.QuickFilterRange.Item1,
                                     format,
                                     format,
                                     Grid.FCurrencyFormatString,
                                     "");
                rSlider.UpperSlider.ToolTip = tmp;

                tbDataMin.Text = rSlider.LowerSlider.ToolTip.ToString();
                // Tags record the positions behind the refreshed text, giving a later cancelled
                // edit a position to return to.
                tbDataMin.Tag = rSlider.LowerValue;
                tbDataMax.Text = rSlider.UpperSlider.ToolTip.ToString();
                tbDataMax.Tag = rSlider.UpperValue;
            }
        }

        private void rSlider_RangeValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Switches the slider to the newly selected measure. It loads that measure's saved band,
        /// or the full range when none is saved, then applies the filter and refreshes tooltips and
        /// boxes. A null or empty SelectedMeasure disables the slider.
        /// </summary>
        private void cbMeasures_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbMeasures.SelectedItem != null){
                SelectedMeasure = (string)((ComboBoxItem)cbMeasures.SelectedItem).Tag;
                SelectedIndex = cbMeasures.SelectedIndex;
                Dual<long> d;
                filters.TryGetValue(SelectedMeasure, out d);
                if (d != null){
                    // Item2 is read before LowerValue is set: if that moves the lower thumb,
                    // LowerSlider_ValueChanged rewrites this entry, which already belongs to the
                    // selected measure, with the current upper position.
                    long upper = d.Item2;
                    rSlider.LowerValue = d.Item1;
                    rSlider.UpperValue = upper;
                }
                else{
                    // A measure never selected before starts with the full range.
                    rSlider.LowerValue = rSlider.Minimum;
                    rSlider.UpperValue = rSlider.Maximum;
                }
            }


            if (SelectedMeasure != null && !String.IsNullOrEmpty(SelectedMeasure))
            {
                format = Grid.Measures.Find((string)((ComboBoxItem)cbMeasures.SelectedItem).Tag).DefaultFormat;
                rSlider.IsEnabled = true;
                Dual<long> data;
                if (!filters.TryGetValue(SelectedMeasure, out data))
                {
                    data = new Dual<long>(0, (long)rSlider.Maximum);
                    // Created after the slider is set; from then on the ValueChanged handlers keep
                    // it up to date.
                    filters.Add(SelectedMeasure, data);
                }
                Grid.ApplyQuickFilter(Grid.Measures.Find(SelectedMeasure), rSlider.LowerValue / (double)rSlider.Maximum, rSlider.UpperValue / (double)rSlider.Maximum);

                if (Grid.QuickFilterRange == null)
                    return;

                tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.LowerValue + Grid.QuickFilterRange.Item1,
                                                         format,
                                                         format,
                                                         Grid.FCurrencyFormatString,
                                                         "");
                rSlider.LowerSlider.ToolTip = tmp;

                tmp = RadarUtils.InternalFormatValue(((Grid.QuickFilterRange.Item2 - Grid.QuickFilterRange.Item1) / rSlider.Maximum) * rSlider.UpperValue + Grid.QuickFilterRange.Item1,
                                                         format,
                                                         format,
                                                         Grid.FCurrencyFormatString,
                                                         "");
                rSlider.UpperSlider.ToolTip = tmp;
                // Tags are not updated here; the edit handlers set them when an edit begins.
                tbDataMin.Text = rSlider.LowerSlider.ToolTip.ToString();
                tbDataMax.Text = rSlider.UpperSlider.ToolTip.ToString();
            }
            else
            {
                rSlider.IsEnabled = false;
            }
        }

        /// <summary>
        /// Reapplies only the selected measure's band from the current thumbs, as fractions of
        /// Maximum, e.g. positions 1000 and 9000 with Maximum 10000 give 0.1 and 0.9. Nothing is
        /// sent while no measure is selected.
        /// </summary>
        internal void ApplyFilter()
        {
            if (SelectedMeasure !=null && !String.IsNullOrEmpty(SelectedMeasure))
                Grid.ApplyQuickFilter(Grid.Measures.Find(SelectedMeasure),
                                      rSlider.LowerValue / (double)rSlider.Maximum,
                                      rSlider.UpperValue / (double)rSlider.Maximum);
        }
    }
}
