using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Grid
{
    /// <summary>
    /// The OLAP pivot grid: the panels of its default template (cube tree, quick filter, row, value,
    /// filter and column areas), the cells, its toolbox, its context menu and its export.
    /// </summary>
    public class TOLAPGrid : TOLAPGridGeneric
    {
        public static readonly DependencyProperty VisiblePanelsProperty = DependencyProperty.Register("VisiblePanels", typeof(VisiblePanels),
            typeof(TOLAPGrid), new FrameworkPropertyMetadata(null, (d, e) => ((TOLAPGrid)d).OnVisiblePanelsChanged((VisiblePanels)e.OldValue, (VisiblePanels)e.NewValue)));
        public static readonly DependencyProperty AllowPagingProperty = DependencyProperty.Register("AllowPaging", typeof(bool), typeof(TOLAPGrid),
            new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty LinesInPageProperty = DependencyProperty.Register("LinesInPage", typeof(int), typeof(TOLAPGrid),
            new FrameworkPropertyMetadata(10));
        public static readonly DependencyProperty PivotingBehaviorProperty = DependencyProperty.Register("PivotingBehavior", typeof(PivotingBehavior),
            typeof(TOLAPGrid), new FrameworkPropertyMetadata(PivotingBehavior.ActiveHierarchy));
        public static readonly DependencyProperty HierarchiesDisplayModeProperty = DependencyProperty.Register("HierarchiesDisplayMode",
            typeof(HierarchiesDisplayMode), typeof(TOLAPGrid), new FrameworkPropertyMetadata(HierarchiesDisplayMode.AllLevels));

        // The switches whose changes show or hide a template panel.
        private static readonly DependencyProperty[] fPanelSwitches =
        {
            VisiblePanels.AllowQuickFilterProperty, VisiblePanels.AllowCubeStructureTreeProperty, VisiblePanels.AllowRowsAreaProperty,
            VisiblePanels.AllowValuesAreaProperty, VisiblePanels.AllowFilterAreaProperty, VisiblePanels.AllowColumnsAreaProperty,
            VisiblePanels.AllowToolboxProperty, VisiblePanels.AllowHintLineProperty
        };

        private rsToolbox pToolbox;
        private TInstanceFabrica fInstanceFabrica;
        private List<TConvertType> fAllowedConvertType;

        static TOLAPGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TOLAPGrid), new FrameworkPropertyMetadata(typeof(TOLAPGrid)));
        }

        public TOLAPGrid()
        {
            VisiblePanels = new VisiblePanels();
            MouseMove += TOLAPGrid_MouseMove;
        }

        /// <summary>Which panels of the grid are shown.</summary>
        [Category("Appearance")]
        public VisiblePanels VisiblePanels
        {
            get { return (VisiblePanels)GetValue(VisiblePanelsProperty); }
            set { SetValue(VisiblePanelsProperty, value); }
        }

        /// <summary>Paging of the members of every level, given to the levels when the cube opens (later: UpdateLevelsPageStatus).</summary>
        [Category("Behavior")]
        public bool AllowPaging
        {
            get { return (bool)GetValue(AllowPagingProperty); }
            set { SetValue(AllowPagingProperty, value); }
        }

        /// <summary>Members shown per page when paging is on.</summary>
        [Category("Behavior")]
        public int LinesInPage
        {
            get { return (int)GetValue(LinesInPageProperty); }
            set { SetValue(LinesInPageProperty, value); }
        }

        [Category("Behavior")]
        public PivotingBehavior PivotingBehavior
        {
            get { return (PivotingBehavior)GetValue(PivotingBehaviorProperty); }
            set { SetValue(PivotingBehaviorProperty, value); }
        }

        [Category("Appearance")]
        public HierarchiesDisplayMode HierarchiesDisplayMode
        {
            get { return (HierarchiesDisplayMode)GetValue(HierarchiesDisplayModeProperty); }
            set { SetValue(HierarchiesDisplayModeProperty, value); }
        }

        #region What TOLAPGridGeneric leaves to the grid

        protected override IToolboxProvider ToolboxProvider
        {
            get { return pToolbox; }
        }

        /// <summary>The grid exports to every format TConvertType knows.</summary>
        public override ReadOnlyCollection<TConvertType> AllowedConvertType
        {
            get
            {
                if (fAllowedConvertType == null)
                    fAllowedConvertType = new List<TConvertType>(TConvertType.Items);
                return fAllowedConvertType.AsReadOnly();
            }
        }

        internal override TInstanceFabrica InstanceFabrica
        {
            get
            {
                if (fInstanceFabrica == null)
                    fInstanceFabrica = new TInstanceFabricaGrid(this);
                return fInstanceFabrica;
            }
        }

        internal override TCellSet CreateCellset()
        {
            return InstanceFabrica.CreateCellset();
        }

        /// <summary>The grid's menu provider; its GetPopupMenu reaches the grid's GetPopupMenu handlers.</summary>
        internal override ContextMenuProvider CreateMenuProvider()
        {
            var provider = new GridContextMenuProvider();
            provider.GetPopupMenu += (sender, e) => DoGetPopupMenu(e);
            return provider;
        }

        /// <summary>
        /// Sets QuickFilterRange to the least and greatest value of measure m in the cell set and dims the shown
        /// cells of m whose value lies outside [minRange, maxRange] (fractions of that span).
        /// </summary>
        internal override void ApplyQuickFilter(TMeasure m, double minRange, double maxRange)
        {
            if (m == null || !Active) return;
            double min = double.MaxValue, max = double.MinValue, v;
            TCellSet cs = CellSet;
            for (int c = cs.FixedColumns; c < cs.ColumnCount; c++)
                for (int r = cs.FixedRows; r < cs.RowCount; r++)
                    if (MeasureValue(cs.Cells(c, r), m, out v))
                    {
                        min = Math.Min(min, v);
                        max = Math.Max(max, v);
                    }
            if (min > max)
            {
                QuickFilterRange = null;
                return;
            }
            QuickFilterRange = new Dual<double>(min, max);
            if (iGrid == null) return;
            double length = max - min;
            foreach (Cell cell in iGrid.cells)
                if (MeasureValue(cell.OLAPCell, m, out v))
                {
                    double f = length > 0 ? (v - min) / length : 0;
                    cell.Opacity = f < minRange || f > maxRange ? 0.25 : 1;
                }
        }

        private static bool MeasureValue(ICell cell, TMeasure m, out double value)
        {
            value = 0;
            var dc = cell as IDataCell;
            if (dc == null || dc.Address == null || dc.Address.Measure != m || !RadarUtils.IsNumeric(dc.Data)) return false;
            value = Convert.ToDouble(dc.Data, CultureInfo.CurrentCulture);
            return true;
        }

        #endregion

        /// <summary>
        /// When the cube opens after the template was applied, the template parts are taken now
        /// (the base takes them only with an active cube) and the paging setting goes to the levels.
        /// </summary>
        public override void EndChange(TGridEventType EventType, params object[] Data)
        {
            if (EventType == TGridEventType.geActiveChanged && Active)
            {
                if (AllowPaging) UpdateLevelsPageStatus(AllowPaging, LinesInPage);
                if (!IsTemplateApplied && Template != null && VisualChildrenCount > 0) OnApplyTemplate();
            }
            base.EndChange(EventType, Data);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The toolbox and the main grid are needed before a cube is active (connect button,
            // panel switches), so they are taken whatever the cube.
            mainGrid = GetTemplateChild("mainGrid") as System.Windows.Controls.Grid;
            pToolbox = GetTemplateChild("pToolbox") as rsToolbox;
            if (pToolbox != null)
            {
                pToolbox.Grid = this;
                BindToolboxSwitch(pToolbox.quickFltrMItem, "AllowQuickFilter");
                BindToolboxSwitch(pToolbox.treePanelMItem, "AllowCubeStructureTree");
                BindToolboxSwitch(pToolbox.rowPanelMItem, "AllowRowsArea");
                BindToolboxSwitch(pToolbox.valsPanelMItem, "AllowValuesArea");
                BindToolboxSwitch(pToolbox.filtAreaPanelMItem, "AllowFilterArea");
                BindToolboxSwitch(pToolbox.columnsAreaPanelMItem, "AllowColumnsArea");
                SetConnectionEnabled(pToolbox);
            }
            if (!IsTemplateApplied) return;

            dgTreeArea.Title = RadarUtils.GetResStr("rsCubeTree");
            dgRowArea.Title = RadarUtils.GetResStr("rsRowArea");
            dgValueArea.Title = RadarUtils.GetResStr("rsValues");
            dgFilter.Title = RadarUtils.GetResStr("rsFilterArea");
            dgColumnArea.Title = RadarUtils.GetResStr("rsColumnArea");
            foreach (CollapsiblePanel p in new[] { dgQuickFilter, dgTreeArea, dgRowArea, dgValueArea, dgFilter, dgColumnArea })
            {
                p.MyCloseEvent -= Panel_MyCloseEvent;
                p.MyCloseEvent += Panel_MyCloseEvent;
            }
            ApplyVisiblePanels();
        }

        private void BindToolboxSwitch(MenuItem item, string name)
        {
            item.SetBinding(MenuItem.IsCheckedProperty, new Binding("VisiblePanels." + name) { Source = this, Mode = BindingMode.TwoWay });
        }

        private void OnVisiblePanelsChanged(VisiblePanels oldValue, VisiblePanels newValue)
        {
            foreach (DependencyProperty p in fPanelSwitches)
            {
                var descriptor = DependencyPropertyDescriptor.FromProperty(p, typeof(VisiblePanels));
                if (oldValue != null) descriptor.RemoveValueChanged(oldValue, VisiblePanels_Changed);
                if (newValue != null) descriptor.AddValueChanged(newValue, VisiblePanels_Changed);
            }
            ApplyVisiblePanels();
        }

        private void VisiblePanels_Changed(object sender, EventArgs e)
        {
            ApplyVisiblePanels();
        }

        /// <summary>Shows each panel of the template whose switch is on and hides the others.</summary>
        private void ApplyVisiblePanels()
        {
            VisiblePanels v = VisiblePanels;
            if (v == null) return;
            if (pToolbox != null) pToolbox.SetVisible(v.AllowToolbox);
            if (!IsTemplateApplied) return;
            dgQuickFilter.SetVisible(v.AllowQuickFilter);
            dgTreeArea.SetVisible(v.AllowCubeStructureTree);
            dgRowArea.SetVisible(v.AllowRowsArea);
            dgValueArea.SetVisible(v.AllowValuesArea);
            dgFilter.SetVisible(v.AllowFilterArea);
            dgColumnArea.SetVisible(v.AllowColumnsArea);
            if (tbStatus != null) tbStatus.SetVisible(v.AllowHintLine);
        }

        /// <summary>A closed panel turns its switch off; with no left panel left, the left column and its splitter close.</summary>
        private void Panel_MyCloseEvent(object sender, EventArgs e)
        {
            VisiblePanels v = VisiblePanels;
            if (sender == dgQuickFilter) v.AllowQuickFilter = false;
            else if (sender == dgTreeArea) v.AllowCubeStructureTree = false;
            else if (sender == dgRowArea) v.AllowRowsArea = false;
            else if (sender == dgValueArea) v.AllowValuesArea = false;
            else if (sender == dgFilter) v.AllowFilterArea = false;
            else if (sender == dgColumnArea) v.AllowColumnsArea = false;
            if (!v.AllowQuickFilter && !v.AllowCubeStructureTree && !v.AllowRowsArea && !v.AllowValuesArea)
            {
                mainGrid.ColumnDefinitions[1].Width = new GridLength(0);
                mainGrid.ColumnDefinitions[0].Width = new GridLength(0);
            }
            ResizeCommonPivotPanels();
        }

        /// <summary>
        /// Shows in the status line the text of the first element under the mouse (innermost
        /// first) that gives one; "ready" otherwise.
        /// </summary>
        private void TOLAPGrid_MouseMove(object sender, MouseEventArgs e)
        {
            // Only visuals have visual parents (a Run inside a TextBlock does not).
            var source = e.OriginalSource as System.Windows.Media.Visual;
            if (tbStatus == null || source == null) return;
            List<UIElement> hovered = source.WalkToParent().TakeWhile(item => item != this).OfType<UIElement>().ToList();
            foreach (IStatusable statusable in hovered.OfType<IStatusable>())
            {
                string status = statusable.ApplyStatus(hovered);
                if (!string.IsNullOrEmpty(status))
                {
                    tbStatus.Text = status;
                    return;
                }
            }
            tbStatus.Text = RadarUtils.GetResStr("rsReady");
        }
    }
}
