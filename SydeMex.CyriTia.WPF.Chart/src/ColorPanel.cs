/*
 * Runs a chart legend panel that shows either a measure's color scale, picked from gradient
 * presets, or the members of a hierarchy, each with its own color. Once the template is applied,
 * the named parts are fetched and six presets are built, and then one of the two Init overloads
 * chooses which section is visible. In measure mode the stepped check box, the step count and the
 * preset combo all go through SaveChanges, which keeps one settings object per measure in the
 * grid's dictionary. They then redraw the legend and, once Init has run, rebuild the grid through
 * the progress helper.
 */
namespace SydeMex.CyriTia.WPF.Chart
{
    using SydeMex.CyriTia.WPF.Common;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.DataVisualization.Charting;
    using System.Windows.Media;

    public class ColorPanel : UserControl, IEntryAble, ISelfChanger
    {
        /// <summary>
        /// Points the default style key at ColorPanel, so the theme style supplies the template
        /// whose named parts OnApplyTemplate looks up.
        /// </summary>
        static ColorPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorPanel), new FrameworkPropertyMetadata(typeof(ColorPanel)));
        }

        public ColorPanel()
        {
        }

        /// <summary>
        /// Template parts stay null until OnApplyTemplate runs, so both Init overloads and every
        /// handler need the template applied first.
        /// </summary>
        CheckBox cbStepped;
        ComboBox cbPresets;

        /// <summary>
        /// Fills the first six ComboBoxItems of the template's preset combo with gradient bars, so
        /// the combo must hold at least six items. Offsets run from 0 to 1, and three-color presets
        /// put yellow at 0.5.
        /// </summary>
        private void InitPresets()
        {
            ColorBar cb = new ColorBar();
            GradientStopCollection grad = new GradientStopCollection();
            grad.AddStop(0, Colors.Red);
            grad.AddStop(0.5, Colors.Yellow);
            grad.AddStop(1, Colors.Green);
            cb.Init(grad);
            ((ComboBoxItem)cbPresets.Items[0]).Content = cb;

            cb = new ColorBar();
            grad = new GradientStopCollection();
            grad.AddStop(0, Colors.Green);
            grad.AddStop(0.5, Colors.Yellow);
            grad.AddStop(1, Colors.Red);
            cb.Init(grad);
            ((ComboBoxItem)cbPresets.Items[1]).Content = cb;

            cb = new ColorBar();
            grad = new GradientStopCollection();
            grad.AddStop(0, Colors.Blue);
            grad.AddStop(0.5, Colors.Yellow);
            grad.AddStop(1, Colors.Red);
            cb.Init(grad);
            ((ComboBoxItem)cbPresets.Items[2]).Content = cb;

            cb = new ColorBar();
            grad = new GradientStopCollection();
            grad.AddStop(0, Colors.Red);
            grad.AddStop(0.5, Colors.Yellow);
            grad.AddStop(1, Colors.Blue);
            cb.Init(grad);
            ((ComboBoxItem)cbPresets.Items[3]).Content = cb;

            cb = new ColorBar();
            grad = new GradientStopCollection();
            grad.AddStop(0, Colors.Red);
            grad.AddStop(1, Colors.Yellow);
            cb.Init(grad);
            ((ComboBoxItem)cbPresets.Items[4]).Content = cb;

            cb = new ColorBar();
            grad = new GradientStopCollection();
            grad.AddStop(0, Colors.Yellow);
            grad.AddStop(1, Colors.Green);
            cb.Init(grad);
            ((ComboBoxItem)cbPresets.Items[5]).Content = cb;

            // This raises SelectionChanged before any Init call. fMeasure is still null there, so
            // SaveChanges and InitMeasureLegendData return at once, and initCompleted is false, so
            // no rebuild happens.
            cbPresets.SelectedIndex = 0;
        }



        TextBlock header;
        Grid spMeasures;
        StackPanel spMembers;

        Grid gStepsCount;
        StackPanel spStepped;
        Grid gContinious;
        TextBlock tbStart;
        TextBlock tbEnd;

        /// <summary>
        /// GetTemplateChild returns null for a missing part, and a part of another type makes the
        /// cast throw, so the template has to provide every name used here.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            cbStepped = (CheckBox) GetTemplateChild("cbStepped");
            cbStepped.Click += new RoutedEventHandler(cbStepped_Checked);

            cbPresets = (ComboBox) GetTemplateChild("cbPresets");
            cbPresets.SelectionChanged += new SelectionChangedEventHandler(cbPresets_SelectionChanged);

            header = (TextBlock) GetTemplateChild("header");

            spMeasures = (Grid) GetTemplateChild("spMeasures");

            spMembers = (StackPanel) GetTemplateChild("spMembers");

            gStepsCount = (Grid) GetTemplateChild("gStepsCount");
            spStepped = (StackPanel) GetTemplateChild("spStepped");
            gContinious = (Grid) GetTemplateChild("gContinious");
            tbStart = (TextBlock) GetTemplateChild("tbStart");
            tbEnd = (TextBlock) GetTemplateChild("tbEnd");
            spColorMain = (StackPanel) GetTemplateChild("spColorMain");
            // nStepsCount must be fetched before InitPresets, because the selection change that
            // InitPresets causes sets its Value.
            nStepsCount = (NumericUpDown) GetTemplateChild("nStepsCount");
            nStepsCount.ValueChanged += nStepsCount_ValueChanged;

            InitPresets();
            AddChild(spColorMain);

        }

        /// <summary>
        /// Copies the new count into every preset bar, saves it, and redraws the legend. It
        /// rebuilds the grid only after Init has completed.
        /// </summary>
        void nStepsCount_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            if (cbPresets != null)
                foreach (ComboBoxItem item in cbPresets.Items)
                {
                    ColorBar cb = item.Content as ColorBar;
                    cb.StepsCount = Convert.ToInt32(nStepsCount.Value);
                }

            SaveChanges();

            InitMeasureLegendData();

            if (initCompleted)
                progressHelper.Progress(RebuildAfterStepsCountChange, _grid.Grid.Cube.FShowProgress, RadarUtils.GetResStr("rsWaitMsg"));
        }


        /// <summary>
        /// Rebuilds the legend for the current measure from its axis range. Stepped mode lists one
        /// colored range per legend step, and continuous mode shows only the axis min and max. A
        /// missing axis or a zero or negative range leaves both sections hidden.
        /// </summary>
        void InitMeasureLegendData()
        {
            if (gContinious == null)
                return;

            if (fMeasure == null)
                return;

            spStepped.Children.Clear();

            spStepped.Visibility = cbStepped.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;

            gContinious.Visibility = Visibility.Collapsed;

            TChartAxis axis = fMeasure.GetAxis(_grid);

            if (axis != null)
                if (cbStepped.IsChecked.Value)
                {
                    double dif = axis.Max - axis.Min;
                    if (dif > 0)
                    {
                        ColorBar cb = ((ComboBoxItem)cbPresets.SelectedItem).Content as ColorBar;

                        // A bar with no legend data yet gets Stepped set and is invalidated, and
                        // this is done for every preset, before the selected bar's legend is read.
                        if (cb.LegendData == null)
                            foreach (ComboBoxItem item in cbPresets.Items)
                            {
                                ColorBar colorBar = item.Content as ColorBar;
                                colorBar.Stepped = cbStepped.IsChecked.Value;
                                colorBar.Invalidate();
                            }

                        foreach (ColorBar.Legend legend in cb.LegendData)
                        {
                            ColoredItem ci = new ColoredItem(_grid);
                            ci.ItemColor = new SolidColorBrush(legend.Color);
                            // Legend bounds are fractions of the range. With Min 10 and Max 30
                            // (dif 20), a step running From 0.25 To 0.5 is labelled 15 to 20, as
                            // formatted by FormatForAxis.
                            ci.DisplayName = (legend.From * dif + axis.Min).FormatForAxis() + " - " + (legend.To * dif + axis.Min).FormatForAxis();
                            spStepped.Children.Add(ci);
                        }
                    }
                }
                else
                {
                    double dif = axis.Max - axis.Min;
                    if (dif > 0)
                    {
                        // Continuous mode shows only the end values of the scale in tbStart and
                        // tbEnd.
                        gContinious.Visibility = Visibility.Visible;

                        tbStart.Text = axis.Min.FormatForAxis();
                        tbEnd.Text = axis.Max.FormatForAxis();
                    }
                };
        }

        TMeasure fMeasure;
        InternalGridChart _grid;
        /// <summary>
        /// Switches the panel to measure mode and restores any settings saved for this measure
        /// under its UniqueName before the legend is drawn.
        /// </summary>
        internal void Init(TMeasure cm, InternalGridChart grid)
        {
            _grid = grid;
            cbStepped.Content = SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("rsSteppedColors");
            header.Text = cm.DisplayName;

            spMembers.Children.Clear();

            fMeasure = cm;

            spMembers.Visibility = Visibility.Collapsed;
            spMeasures.Visibility = Visibility.Visible;

            MeasureColorPanelSettings mcps = null;


            if (_grid.measureColorPanelSettings.TryGetValue(fMeasure.UniqueName, out mcps))
            {
                // The saved values go into locals first, because the assignments below fire
                // handlers that call SaveChanges, and SaveChanges rewrites this same settings
                // object with the panel's state at that moment.
                bool IsStepped = mcps.IsStepped;
                int StepsCount = mcps.StepsCount;
                int PresetIndex = mcps.PresetIndex;

                cbStepped.IsChecked = IsStepped;
                // Setting IsChecked raises no Click, so the presets take the restored mode here;
                // cbStepped_Checked would rebuild the chart, and Init runs inside Rebuild.
                nStepsCount.Visibility = IsStepped ? Visibility.Visible : Visibility.Collapsed;
                foreach (ComboBoxItem item in cbPresets.Items)
                    (item.Content as ColorBar).Stepped = IsStepped;
                // The step count is set before the preset. Its handler pushes the count into every
                // bar, so when the selection handler copies the chosen bar's Stepped and
                // StepsCount back to the controls, they match the restored values.
                nStepsCount.Value = StepsCount;
                cbPresets.SelectedIndex = PresetIndex;
            }

            InitMeasureLegendData();

            this.initCompleted = true;
        }

        /// <summary>
        /// Maps a value onto the selected preset over the measure axis. With Min 10 and Max 30, the
        /// value 25 gives (25 - 10) / 20 = 0.75. A missing axis or a zero range gives the color at
        /// position 0, and values outside the range are passed on beyond 0..1.
        /// </summary>
        internal Color GetColorForValue(double value)
        {
            ColorBar cb = ((ComboBoxItem)cbPresets.SelectedItem).Content as ColorBar;

            TChartAxis axis = fMeasure.GetAxis(_grid);
            if (axis == null)
                return cb.GetColor(0);

            double dif = axis.Max - axis.Min;
            if (dif == 0)
                return cb.GetColor(0);

            return cb.GetColor((value - axis.Min) / dif);
        }


        THierarchy fHierarchy;

        NumericUpDown nStepsCount;
        StackPanel spColorMain;

        /// <summary>
        /// Set by both Init overloads. Until it is true, the handlers update the controls and
        /// settings without rebuilding the grid.
        /// </summary>
        private bool initCompleted = false;
        TCyriTia.ProgressHelper progressHelper;
        /// <summary>
        /// Switches the panel to hierarchy mode and lists one ColoredItem for each color member of
        /// the chart cell set, using the color ColorManager assigns to that member's UniqueName.
        /// Users can recolor these items.
        /// </summary>
        internal void Init(THierarchy ch, InternalGridChart grid)
        {


            _grid = grid;
            cbStepped.Content = SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("rsSteppedColors");

            fHierarchy = ch;
            header.Text = ch.DisplayName;

            spMembers.Visibility = Visibility.Visible;
            spMeasures.Visibility = Visibility.Collapsed;

            spMembers.Children.Clear();
            foreach (TMember mb in ((grid.Grid.CellSet) as TChartCellSet).ColorChartMembers)
            {
                Color col = ColorManager.GetColor(mb.UniqueName, grid);

                ColoredItem ci = new ColoredItem(grid);
                ci.ItemColor = new SolidColorBrush(col);
                ci.DisplayName = mb.DisplayName;
                ci.UniqueName = mb.UniqueName;
                ci.Member = mb;
                ci.AllowChangeColor = true;
                spMembers.Children.Add(ci);
            }

            this.initCompleted = true;
        }


        private void cbPresets_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColorBar cb = (cbPresets.SelectedItem as ComboBoxItem).Content as ColorBar;

            if (cb == null)
                return;

            // After Init, the sync and rebuild run inside the progress helper with the wait
            // message. Before Init, the same steps run directly, and the inner check then skips
            // the rebuild.
            if (initCompleted)
                progressHelper.Progress(() =>
                {
                    cbStepped.IsChecked = cb.Stepped;
                    nStepsCount.Value = cb.StepsCount;
                    SaveChanges();
                    InitMeasureLegendData();

                    if (initCompleted)
                        _grid.Rebuild();
                }, _grid.Grid.Cube.FShowProgress, SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("rsWaitMsg"));
            else
            {
                cbStepped.IsChecked = cb.Stepped;
                nStepsCount.Value = cb.StepsCount;
                SaveChanges();
                InitMeasureLegendData();

                if (initCompleted)
                    _grid.Rebuild();
            }
        }

        /// <summary>
        /// Wired to the check box's Click. It shows the step count only in stepped mode, switches
        /// every preset bar to the new mode, saves the change and redraws the legend.
        /// </summary>
        private void cbStepped_Checked(object sender, RoutedEventArgs e)
        {
            nStepsCount.Visibility = cbStepped.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;

            if (cbPresets != null)
                foreach (ComboBoxItem item in cbPresets.Items)
                {
                    ColorBar cb = item.Content as ColorBar;
                    cb.Stepped = cbStepped.IsChecked.Value;
                }

            SaveChanges();

            InitMeasureLegendData();

            if (initCompleted)
                progressHelper.Progress(RebuildAfterSteppedChange, _grid.Grid.Cube.FShowProgress, SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("rsWaitMsg"));
        }

        private void RebuildAfterSteppedChange()
        {
            _grid.Rebuild();
        }

        private void RebuildAfterStepsCountChange()
        {
            _grid.Rebuild();
        }

        /// <summary>
        /// Stores the stepped flag, the step count and the preset index for the current measure,
        /// adding an entry the first time. It does nothing in hierarchy mode, where fMeasure is
        /// null.
        /// </summary>
        private void SaveChanges()
        {
            if (fMeasure == null)
                return;

            MeasureColorPanelSettings mcps = null;

            if (!_grid.measureColorPanelSettings.TryGetValue(fMeasure.UniqueName, out mcps))
            {
                mcps = new MeasureColorPanelSettings();

                _grid.measureColorPanelSettings.Add(fMeasure.UniqueName, mcps);
            }

            mcps.IsStepped = cbStepped.IsChecked.Value;
            mcps.StepsCount = Convert.ToInt32(nStepsCount.Value);
            mcps.PresetIndex = cbPresets.SelectedIndex;
        }


        /// <summary>
        /// Exposes the control's Content as a FrameworkElement. A Content value of another type
        /// reads back as null.
        /// </summary>
        FrameworkElement IEntryAble.Entry
        {
            get
            {
                return this.Content as FrameworkElement;
            }
            set
            {
                this.Content = value;
            }
        }

        /// <summary>
        /// Returns null for a collapsed panel. Otherwise it changes the layout as a side effect: it
        /// detaches the step-count grid and, if the selected combo entry is itself a ColorBar,
        /// moves that bar into row 1 of the measures grid in place of the combo. It then returns
        /// spColorMain.
        /// </summary>
        UIElement ISelfChanger.FE
        {
            get
            {
                if (this.Visibility == Visibility.Collapsed)
                    return null;

                gStepsCount.RemoveSelf();

                ColorBar cb = cbPresets.SelectedItem as ColorBar;
                if (cb != null)
                {
                    cbPresets.Items.Remove(cb);
                    cbPresets.RemoveSelf();
                    spMeasures.Children.Add(cb);
                    Grid.SetRow(cb, 1);
                }

                return spColorMain;
            }
        }
    }


    /// <summary>
    /// Per-measure snapshot of the panel state, kept in the grid's dictionary under the measure's
    /// UniqueName. SaveChanges writes it and the measure overload of Init reads it back.
    /// </summary>
    class MeasureColorPanelSettings
    {
        public bool IsStepped;
        public int StepsCount;
        public int PresetIndex;
    }
}
