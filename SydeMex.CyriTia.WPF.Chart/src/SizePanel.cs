using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia.WPF.Common;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls.DataVisualization.Charting;

namespace SydeMex.CyriTia.WPF.Chart
{
#if RELEASE
    [System.Diagnostics.DebuggerStepThrough()]
#endif
    internal class MeasureSizePanelSettings
    {
        public int PresetIndex = 0;
        public override string ToString()
        {
            return string.Format("Index={0}", PresetIndex);
        }
    }

    public class SizePanel : System.Windows.Controls.UserControl, IEntryAble, ISelfChanger
    {
        bool _InitializeComponentComplete;

        internal Grid gRoot;
        internal TextBlock header;
        internal Grid spMeasures;
        internal ComboBox cbPresets;
        internal Grid gContinious;
        internal TextBlock tbStart;
        internal TextBlock tbEnd;
        internal StackPanel spMembers;

        FrameworkElement IEntryAble.Entry
        {
            get
            {
                return Content as FrameworkElement;
            }
            set
            {
                this.Content = value;
            }
        }
        static SizePanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SizePanel), new FrameworkPropertyMetadata(typeof(SizePanel)));
        }
         public SizePanel()
        {
        }

        private void InitPresets()
        {
            _InitializeComponentComplete = true;
            for (int i = 0; i < cbPresets.Items.Count; i++)
            {
                (cbPresets.Items[i] as ComboBoxItem).Content = GetPolygon(i);
            }
        }

        bool initCompleted = false;
        TMeasure fMeasure;
        
        InternalGridChart _grid;
        THierarchy fHierarchy;
        TCyriTia.ProgressHelper progressHelper;
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            gRoot = GetTemplateChild("gRoot") as Grid;
            header = GetTemplateChild("header") as TextBlock;
            spMeasures = GetTemplateChild("spMeasures") as Grid;
            spMembers = GetTemplateChild("spMembers") as StackPanel;
            gContinious = (Grid)GetTemplateChild("gContinious");
            tbStart = (TextBlock)GetTemplateChild("tbStart");
            tbEnd = (TextBlock)GetTemplateChild("tbEnd");
            spMembers = GetTemplateChild("spMembers") as StackPanel;
            cbPresets = (ComboBox)GetTemplateChild("cbPresets");
            #region VisualTree
            cbPresets.SelectionChanged += new SelectionChangedEventHandler(cbPresets_SelectionChanged);
            InitPresets();
            this.AddChild(gRoot);
#endregion
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Polygon GetPolygon(int index)
        {
            Polygon polygon = new Polygon();
            polygon.Stretch = Stretch.Fill;
            polygon.Height = 16;
            polygon.Width = 120;
            LinearGradientBrush fill = new LinearGradientBrush();
            fill.GradientStops.Add(new GradientStop());
            fill.GradientStops.Add(new GradientStop());
            fill.GradientStops[0].Color = Color.FromArgb(255, 30, 104, 229);
            fill.GradientStops[0].Offset = 0;
            fill.GradientStops[1].Color = Color.FromArgb(255, 71, 153, 245);
            fill.GradientStops[1].Offset = 1;
            polygon.Fill = fill;
            polygon.Points = new PointCollection();
            switch(index)
            {
                case 0:
                    polygon.Points.Add(new System.Windows.Point(0, 20));
                    polygon.Points.Add(new System.Windows.Point(0, 22));
                    polygon.Points.Add(new System.Windows.Point(100, 22));
                    polygon.Points.Add(new System.Windows.Point(100, 0));
                    break;
                case 1:
                    polygon.Points.Add(new System.Windows.Point(0, 0));
                    polygon.Points.Add(new System.Windows.Point(0, 22));
                    polygon.Points.Add(new System.Windows.Point(100, 22));
                    polygon.Points.Add(new System.Windows.Point(100, 20));
                    break;
                case 2:
                    polygon.Points.Add(new System.Windows.Point(0, 22));
                    polygon.Points.Add(new System.Windows.Point(0, 0));
                    polygon.Points.Add(new System.Windows.Point(50, 20));
                    polygon.Points.Add(new System.Windows.Point(100, 0));
                    polygon.Points.Add(new System.Windows.Point(100, 22));
                   break;
                default:
                    polygon.Points.Add(new System.Windows.Point(0, 22));
                    polygon.Points.Add(new System.Windows.Point(0, 20));
                    polygon.Points.Add(new System.Windows.Point(50, 0));
                    polygon.Points.Add(new System.Windows.Point(100, 20));
                    polygon.Points.Add(new System.Windows.Point(100, 22));
                    break;
            }
            return polygon;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void InitMeasureLegendData()
        {
            if (gContinious == null)
                return;
            if (fMeasure == null)
                return;
            var axis = fMeasure.GetAxis(_grid);
            if (axis != null)
            {
                var range = axis.Max - axis.Min;
                if (range > 0)
                {
                    tbStart.Text = Extensions.FormatForAxis(axis.Min);
                    tbEnd.Text = Extensions.FormatForAxis(axis.Max);
                }
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal double GetSizeForValue(double value)
        {
            var axis = fMeasure.GetAxis(_grid);
            if (axis == null)
                return 0;
            var range = axis.Max - axis.Min;
            if (range == 0)
                return 0;
            double result = 0;
            switch (cbPresets.SelectedIndex)
            {
                case 0:
                    result = (value - axis.Min) / range * 19 + 3;
                    break;
                case 1:
                    result = (axis.Max - value) / range * 19+ 3;
                    break;
                case 2:
                    result = 22 - Math.Min(axis.Max - value, value - axis.Min)*2/ range * 19+3;
                    break;
                case 3:
                    result = Math.Min(axis.Max - value, value - axis.Min) *2/ range * 19 + 3;
                    break;
                default:
                    return 0;
            }
            if (result < 3)
                result = 3;
            return result;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void Init(TMeasure cm, InternalGridChart grid)
        {
            _grid = grid;
            header.Text = cm.DisplayName;
            spMembers.Children.Clear();
            fMeasure = cm;
            spMembers.Visibility = System.Windows.Visibility.Collapsed;
            spMeasures.Visibility = System.Windows.Visibility.Visible;
            MeasureSizePanelSettings st;
            if (_grid.measureSizePanelSettings.TryGetValue(fMeasure.UniqueName, out st))
            {
                cbPresets.SelectedIndex = st.PresetIndex;
            }
            InitMeasureLegendData();
            initCompleted = true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void Init(THierarchy ch, InternalGridChart grid)
        {
            _grid = grid;
            fHierarchy = ch;
            header.Text = ch.DisplayName;
            spMembers.Visibility = System.Windows.Visibility.Visible;
            spMeasures.Visibility = System.Windows.Visibility.Collapsed;
            spMembers.Children.Clear();
            int j = 0;
            var lst = (grid.Grid.CellSet as
                   TChartCellSet).SizeChartMembers;
            if (lst.Count == 0)
                return;
            double step = Math.Min(20.0 / lst.Count, 2);
            double isize;
            SizedItem si;
            foreach (var mem in lst)
            {
                isize = SizeManager.GetSize(mem.UniqueName, 3 + step * j++, grid);
                si = new SizedItem(_grid);
                si.ItemSize = isize;
                si.ItemColor = new SolidColorBrush( Color.FromArgb(255, 71, 153, 245));
                si.DisplayName = mem.DisplayName;
                si.UniqueName = mem.UniqueName;
                si.Member = mem;
                spMembers.Children.Add(si);
            }
            initCompleted = true;
        }

        void cbPresets_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_InitializeComponentComplete)
                return;
            SaveChanges();
            InitMeasureLegendData();
            if (initCompleted)
                TCyriTia.ProgressHelper.Progress(ref progressHelper, () =>
                {
                    _grid.Rebuild();
                }, _grid.Grid.Cube.FShowProgress, RadarUtils.GetResStr("rsWaitMsg"));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SaveChanges()
        {
            if (fMeasure != null)
            {
                MeasureSizePanelSettings st;
                if (!_grid.measureSizePanelSettings.TryGetValue(fMeasure.UniqueName, out st))
                {
                    st = new MeasureSizePanelSettings();
                    _grid.measureSizePanelSettings.Add(fMeasure.UniqueName, st);
                }
                if (cbPresets.SelectedIndex == -1)
                    cbPresets.SelectedIndex = 0;
                st.PresetIndex = cbPresets.SelectedIndex;
                _SelectedItem = cbPresets.SelectedItem as ComboBoxItem;
                if(_SelectedItem==null && cbPresets.Items.Count>0)
                    _SelectedItem = cbPresets.Items[0] as ComboBoxItem;
            }
        }

        ComboBoxItem _SelectedItem;
        #region ISelfChanger Members
        System.Windows.UIElement ISelfChanger.FE
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                Polygon poly = null;
                var item = cbPresets.SelectedItem as ComboBoxItem;
                if (item == null)
                    item = _SelectedItem;
                if (item != null)
                {
                    poly = item.Content as Polygon;
                    if (poly == null)
                    {
                        int ind = cbPresets.SelectedIndex;
                        if (ind > -1)
                        {
                            poly = GetPolygon(ind);
                            item.Content = poly;
                        }
                    }
                    fMeasure = null;
                    var oldContent = item.Content;
                    cbPresets.Items.Remove(item);
                    var gridCol = Grid.GetColumn(cbPresets);
                    var gridRow = Grid.GetRow(cbPresets);
                    cbPresets.RemoveSelf();
                    cbPresets.Visibility = System.Windows.Visibility.Collapsed;
                    spMeasures.Children.Add(item);
                    Grid.SetRow(item, gridRow);
                    Grid.SetColumn(item, gridCol);
                    if(item.Content==null && oldContent!=null)
                        item.Content = oldContent;
                }
                return gRoot;
            }
        }
        #endregion
    }
}
