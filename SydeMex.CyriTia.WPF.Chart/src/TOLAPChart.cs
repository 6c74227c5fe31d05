/*
 * Runs a chart view of OLAP data on top of the shared pivot grid. It plugs chart-specific pieces
 * into that grid: the cell set, the context menu provider, the instance factory and the export
 * wrapper. OnApplyTemplate picks up the template parts only when the cube is active, and the
 * resize and close-handler code reads those fields, so it depends on that step having run first.
 * The close handlers switch off a flag in VisiblePanels and then rerun ResizeCommonPivotPanels,
 * which also sizes the chart panels through ResizeChartPivotPanels. ApplyQuickFilter fades data
 * points by their alpha, and mouse movement puts hover text in the status bar.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>
    /// Chart control that reuses the generic pivot grid's cube handling and adds chart cell sets,
    /// chart modifier panels (color, size, shape, details, legends) and row sizing for them.
    /// </summary>
    public class TOLAPChart : TOLAPGridGeneric
    {
        #region Element accessing

        /// <summary>
        /// Stays null until CreateChartSet runs, so every method that reads it checks for null
        /// first and returns or does nothing.
        /// </summary>
        internal TOLAPChartSetMain ChartSet;

        /// <summary>
        /// Raised only by SendShowPanelMessage, and HideColorPanel only by SendHidePanelMessage;
        /// nothing else in this class raises them.
        /// </summary>
        public event EventHandler ShowColorPanel;

        public event EventHandler HideColorPanel;

        /// <summary>
        /// Registered with no default metadata, so the constructor assigns each control its own
        /// ChartVisiblePanels instance instead of sharing one default.
        /// </summary>
        public static readonly DependencyProperty VisiblePanelsProperty =
           DependencyProperty.Register("VisiblePanels", typeof(ChartVisiblePanels), typeof(TOLAPChart));

        /// <summary>
        /// Template parts from tbStatus down to pToolbox; OnApplyTemplate fills them, and they stay
        /// null while the cube is inactive.
        /// </summary>
        internal TextBlock tbStatus;
        internal ColorPanel lgColor;
        internal SizePanel lgSize;
        internal ShapePanel lgShape;
        internal MeasureGroupArea _measureGroupArea;
        internal ChartPivotArea pRowArea;
        internal ChartCubeStructureTree pTree;
        private rsToolbox pToolbox;
        
        
        /// <summary>
        /// Collapsible containers of the chart modifier panels; their Visibility and ActualHeight
        /// decide the row sizes in ResizeChartPivotPanels.
        /// </summary>
        internal CollapsiblePanel dgColorArea;
        private CollapsiblePanel dgSizeArea;
        private CollapsiblePanel dgShapeArea;
        private CollapsiblePanel dgDetailsArea;
        internal CollapsiblePanel dgLegendsArea;

        /// <summary>
        /// Content areas inside those containers; their DesiredSize.Height plus a 20 px header
        /// gives the star weight of each row.
        /// </summary>
        internal ChartPivotArea pColorArea;
        private ChartPivotArea pSizeArea;
        private ChartPivotArea pShapeArea;
        private ChartPivotArea pDetailsArea;
        private StackPanel pLegendsArea;

        /// <summary>
        /// Grid rows from the template whose Height and MinHeight the two resize methods rewrite.
        /// </summary>
        private RowDefinition LegendsPanel;
        private RowDefinition ColorPanel;
        private RowDefinition SizePanel;
        private RowDefinition ShapePanel;
        private RowDefinition DetailsPanel;
        private RowDefinition QuickFilterPanel;
        private RowDefinition TreePanel;
        private RowDefinition RowPanel;
        private RowDefinition ValuePanel;

        /// <summary>
        /// ActualHeight of the control at the last ResizeCommonPivotPanels call; when it differs,
        /// the value, row and tree heights are recomputed.
        /// </summary>
        private double oldchHeight;

        /// <summary>
        /// Overrides the default style key so WPF looks up the theme style keyed by TOLAPChart
        /// rather than the base grid's style.
        /// </summary>
        static TOLAPChart()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TOLAPChart),
                new FrameworkPropertyMetadata(typeof(TOLAPChart)));
        }

        public TOLAPChart()
        {
            // Sets the dependency property to a new instance per control, so closing a panel on
            // one chart leaves others untouched.
            this.VisiblePanels = new ChartVisiblePanels();
            FLayout = new TChartAxesLayout(this);
            this.MouseMove += TOLAPChart_MouseMove;
            
        }

        /// <summary>
        /// Updates the status text from whatever lies under the mouse. It collects every descendant
        /// UIElement, keeps the ones reporting IsMouseOver, and asks each IStatusable among them in
        /// tree order. The first non-empty status is shown and the method returns. If none gives
        /// one, the text falls back to the "rsReady" resource string.
        /// </summary>
        void TOLAPChart_MouseMove(object sender, MouseEventArgs e)
        {
            // Gets all of the child elements of the chart
            var elements = this.ChildrenOfType<UIElement>().ToList();

            // Get the elements that are under the mouse
            var statusableObjects = elements.Where(item => item.IsMouseOver).ToList();
            if (statusableObjects != null)
            {
                foreach (var statusableElement in statusableObjects)
                {
                    var statusable = statusableElement as IStatusable;

                    // Check for null incase other elements are being manipulated.
                    if (statusable != null)
                    {
                        // The element gets the whole hovered list, not just itself, so its text
                        // can depend on what else is under the cursor.
                        string status = statusable.ApplyStatus(statusableObjects);
                        if (!string.IsNullOrEmpty(status))
                        {
                            if (tbStatus != null)
                                tbStatus.Text = status;
                            return;
                        }
                    }
                }
            }

            if (tbStatus != null)
                tbStatus.Text = RadarUtils.GetResStr("rsReady");
        }

        /// <summary>
        /// Supplies the chart cell set when the base grid builds its cell set.
        /// </summary>
        internal override TCellSet CreateCellset()
        {
            return new TChartCellSet(this);
        }

        internal override TCellsetMode CellsetMode
        {
            get { return TCellsetMode.cmChart; }
        }

        internal override ContextMenuProvider CreateMenuProvider()
        {
            return new ChartContextMenuProvider();
        }

        #endregion

        /// <summary>
        /// Runs the base refresh first and then replaces the result with the types the chart set
        /// reports, so the chart set wins whenever it exists.
        /// </summary>
        internal override void RefreshChartsType()
        {
            base.RefreshChartsType();
            if (ChartSet != null)
            {
                base.ChartsType = ChartSet.GetChartsType();
            }
        }

        internal override SeriesType[] ChartsType
        {
            get
            {
                return base.ChartsType;
            }
            // A null value is still stored in the base, but it is passed on to ChartSet only when
            // both are non-null.
            set
            {
                base.ChartsType = value;
                if ((ChartSet != null) && (value != null))
                    ChartSet.SetChartsType(value);
            }
        }

        protected override IToolboxProvider ToolboxProvider
        {
            get { return pToolbox; }
        }

        /// <summary>
        /// Builds a new menu on every opening from the element that was clicked, and assigns it
        /// before the base call so the base opens this menu.
        /// </summary>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            this.ContextMenu = MenuProvider.CreateContextMenu(this, e.OriginalSource as FrameworkElement);
            base.OnContextMenuOpening(e);
        }

        /// <summary>
        /// Asks the internal chart grid to prepare for pie drawing only when the chart set holds a
        /// pie chart.
        /// </summary>
        internal override void AdditionPrepeare()
        {
            if ((ChartSet != null) && (ChartSet.IsPieExist))
                (iGrid as InternalGridChart).PrepearToPie();
        }

        /// <summary>
        /// Replaces any earlier chart set; the caller passes the column, row and chart-area counts
        /// and the member lookup by key.
        /// </summary>
        internal void CreateChartSet(int colCount, int rowCount, int chartareacount, Dictionary<string, TMember> members)
        {
            ChartSet = new TOLAPChartSetMain(colCount, rowCount, chartareacount, members);
        }

        /// <summary>
        /// Fades the data points of measure m whose values lie outside [minRange, maxRange] of the
        /// measure's axis. The bounds are fractions of the axis range. The work is done on the
        /// first ChartCell whose axis has a positive range. At that point every data point in cData
        /// is processed and the method returns, so it never goes on to later cells. If no cell
        /// qualifies, the colors stay as they were.
        /// </summary>
        internal override void ApplyQuickFilter(TMeasure m, double minRange, double maxRange)
        {
            if (iGrid == null)
                return;
            foreach (var c in iGrid.cells)
            {
                var o = c as ChartCell;
                if (o != null)
                {
                    TLayoutArea area = (iGrid as InternalGridChart).GetArea(m.UniqueName);
                    TChartAxis y = m.GetAxis(iGrid as InternalGridChart);
                    if (y != null)
                    {
                        // A zero or negative range would make the normalisation divide by zero or
                        // invert, so such an axis is skipped.
                        double length = y.Max - y.Min;
                        if (length > 0)
                        {
                            IEnumerable<IDataPoint> s = Tools.GetDataPoints(iGrid.cData);
                            foreach (IDataPointHandler item in s.Select(item => item.GetHandler()))
                            {
                                if (item != null)
                                {
                                    double value = item.GetMeasureValue(m, area);
                                    double ret;
                                    // A point with no value (NaN) gets alpha 0 and disappears
                                    // completely.
                                    if (double.IsNaN(value))
                                    {
                                        ret = 0;
                                    }
                                    else
                                    {
                                        // Maps the value onto the axis: for min 0 and max 200, a
                                        // value of 50 becomes 0.25.
                                        value = (value - y.Min) / (length);
                                        ret = 1;

                                        // Below the lower bound, alpha ramps from 0 at
                                        // 0.9·minRange up to 1 at minRange. Example: minRange 0.5
                                        // and value 0.47 give (0.47−0.45)/0.05 = 0.4, which is
                                        // alpha byte 102.
                                        if (value < minRange)
                                        {
                                            ret = Math.Max(0, value - minRange * 0.9) / (minRange * 0.1);
                                        }
                                        // Above the upper bound, alpha ramps from 1 at maxRange
                                        // down to 0 at 1.1·maxRange. Example: maxRange 0.5 and
                                        // value 0.52 give (0.55−0.52)/0.05 = 0.6, which is byte
                                        // 153. A maxRange of 0 gives 0.
                                        if (value > maxRange)
                                        {
                                            ret = maxRange > 0 ? Math.Max(0, 1.1*maxRange-value)/(maxRange*0.1) : 0;
                                        }
                                    }

                                    // Only points whose series shows measure m change, and their
                                    // RGB is kept, so only the transparency moves.
                                    if (item.Series.fMeasure == m)
                                        item.Background = System.Windows.Media.Color.FromArgb(Convert.ToByte(ret * 255),
                                                                      item.Background.R, item.Background.G,
                                                                      item.Background.B);
                                }
                            }
                            return;
                        }
                    }
                }
            }
        }

        public ChartVisiblePanels VisiblePanels
        {
            get { return ((ChartVisiblePanels) GetValue(VisiblePanelsProperty)); }
            set { SetValue(VisiblePanelsProperty, value); }
        }

        /// <summary>
        /// The four properties from here down expose the template rows for the color, size, shape
        /// and details panels, and are null before the template is applied.
        /// </summary>
        public RowDefinition ColPanel
        {
            get { return this.ColorPanel; }
        }

        public RowDefinition SizPanel
        {
            get { return this.SizePanel; }
        }

        public RowDefinition ShapPanel
        {
            get { return this.ShapePanel; }
        }

        public RowDefinition DetPanel
        {
            get { return DetailsPanel; }
        }

        /// <summary>
        /// Sets the MinHeight and Height of the value, row and tree rows, then does the same for
        /// the chart panels. Each MinHeight is 0 when its container has no height and its
        /// VisiblePanels flag is off. Otherwise it is 40 (60 for the tree), or 20, enough for a
        /// header, when the inner content is collapsed but the container still shows. Heights use
        /// desired content height plus a 20 px header as star weights.
        /// </summary>
        public override void ResizeCommonPivotPanels()
        {
            if (!IsTemplateApplied)
                return;
            // Height allowed for a panel header; a size at or below it means the panel shows only
            // a header or nothing.
            int headerCorrection = 20;
            bool valueChartPivotIsCollapsed = dgValueArea.Visibility == Visibility.Collapsed;
            bool rowGridIsCollapsed = dgRowArea.Visibility == Visibility.Collapsed;
            bool treeGridIsCollapsed = dgTreeArea.Visibility == Visibility.Collapsed;

            //Values
            if (dgValueArea != null && dgValueArea.ActualHeight == 0 && !VisiblePanels.AllowValuesArea)
                ValuePanel.MinHeight = 0;
            else
                ValuePanel.MinHeight = 40;
            if (_measureGroupArea.Visibility == Visibility.Collapsed)
            {
                if (dgValueArea.ActualHeight != 0)
                {
                    ValuePanel.MinHeight = 20;
                }
            }
            else
            {
                // Restores the normal minimum after the content becomes visible again, but only if
                // the header-only value 20 was set earlier.
                if (ValuePanel.MinHeight == 20)
                    ValuePanel.MinHeight = 40;
            }
            //Rows
            if (dgRowArea != null && dgRowArea.ActualHeight == 0 && !VisiblePanels.AllowRowsArea)
                RowPanel.MinHeight = 0;
            else
                RowPanel.MinHeight = 40;
            if (pRowArea.Visibility == Visibility.Collapsed)
            {
                if (dgRowArea.ActualHeight != 0)
                {
                    RowPanel.MinHeight = 20;
                }
            }
            else
            {
                if (RowPanel.MinHeight == 20)
                    RowPanel.MinHeight = 40;
            }
            //Tree
            if (dgTreeArea != null && dgTreeArea.ActualHeight == 0 && !VisiblePanels.AllowCubeStructureTree)
                TreePanel.MinHeight = 0;
            else
                TreePanel.MinHeight = 60;
            if (pTree.Visibility == Visibility.Collapsed)
            {
                if (dgTreeArea.ActualHeight != 0)
                {
                    TreePanel.MinHeight = 20;
                }
            }
            else
            {
                if (TreePanel.MinHeight == 20)
                    TreePanel.MinHeight = 60;
            }

            // A collapsed container counts as 0. Otherwise the weight is the content's desired
            // height plus the header, e.g. 100 + 20 = 120.
            var rowSize = rowGridIsCollapsed ? 0 : pRowArea.DesiredSize.Height + headerCorrection;
            var valueSize = valueChartPivotIsCollapsed ? 0 : _measureGroupArea.DesiredSize.Height + headerCorrection;
            var treeSize = treeGridIsCollapsed ? 0 : pTree.DesiredSize.Height + headerCorrection;
            // Heights are recomputed only when the control height changed, when a row has not been
            // laid out yet, or when a panel is header-only or empty. This keeps heights the user
            // set with splitters across ordinary calls.
            if ((oldchHeight != ActualHeight) || RowPanel.ActualHeight == 0 || ValuePanel.ActualHeight == 0 || TreePanel.ActualHeight == 0 ||
                (rowSize <= headerCorrection) || (treeSize <= headerCorrection) || (valueSize <= headerCorrection))
            {
                // Sizes at or below 20 get fixed pixels so an empty panel keeps exactly its
                // header. Larger sizes get proportional stars: rows 120 and values 60 split the
                // space 2:1.
                if (rowSize <= headerCorrection)
                    RowPanel.Height = new GridLength(rowSize, GridUnitType.Pixel);
                else
                    RowPanel.Height = new GridLength(rowSize, GridUnitType.Star);

                if (valueSize <= headerCorrection)
                    ValuePanel.Height = new GridLength(valueSize, GridUnitType.Pixel);
                else
                    ValuePanel.Height = new GridLength(valueSize, GridUnitType.Star);
                if (treeSize <= headerCorrection)
                    TreePanel.Height = new GridLength(treeSize, GridUnitType.Pixel);
                else
                    TreePanel.Height = new GridLength(treeSize, GridUnitType.Star);
            }

            // A row that was left at exactly header height but now has more content goes back to a
            // star weight, so it can grow even when the block above was skipped.
            if (TreePanel.ActualHeight == headerCorrection && TreePanel.ActualHeight < treeSize)
            {
                TreePanel.Height = new GridLength(treeSize, GridUnitType.Star);
            }
            if (RowPanel.ActualHeight == headerCorrection && RowPanel.ActualHeight < rowSize)
            {
                RowPanel.Height = new GridLength(rowSize, GridUnitType.Star);
            }
            if (ValuePanel.ActualHeight == headerCorrection && ValuePanel.ActualHeight < valueSize)
            {
                ValuePanel.Height = new GridLength(valueSize, GridUnitType.Star);
            }

            // Saved after the comparisons above so the next call can spot a height change.
            oldchHeight = ActualHeight;

            ResizeChartPivotPanels();
        }

        /// <summary>
        /// Applies the same MinHeight rules to the color, size, shape, details and legends rows;
        /// legends use 50 instead of 40. Unlike the common method it has no height-change gate and
        /// reassigns every Height on each call. A size of exactly 20 means an empty, visible panel
        /// and gets 20 px. Any other size, including 0 for a collapsed container, becomes a star
        /// weight, and 0* takes no space.
        /// </summary>
        internal void ResizeChartPivotPanels()
        {
            int headerCorrection = 20;
            if (dgColorArea != null && dgColorArea.ActualHeight == 0 && !VisiblePanels.AllowColorArea)
                ColorPanel.MinHeight = 0;
            else
                ColorPanel.MinHeight = 40;
            if (pColorArea.Visibility == Visibility.Collapsed)
            {
                if (dgColorArea.ActualHeight != 0)
                {
                    ColorPanel.MinHeight = 20;
                }
            }
            else
            {
                if (ColorPanel.MinHeight == 20)
                    ColorPanel.MinHeight = 40;
            }

            if (dgSizeArea != null && dgSizeArea.ActualHeight == 0 && !VisiblePanels.AllowSizeArea)
                SizePanel.MinHeight = 0;
            else
                SizePanel.MinHeight = 40;
            if (pSizeArea.Visibility == Visibility.Collapsed)
            {
                if (dgSizeArea.ActualHeight != 0)
                {
                    SizePanel.MinHeight = 20;
                }
            }
            else
            {
                if (SizePanel.MinHeight == 20)
                    SizePanel.MinHeight = 40;
            }

            if (dgShapeArea != null && dgShapeArea.ActualHeight == 0 && !VisiblePanels.AllowShapeArea)
                ShapePanel.MinHeight = 0;
            else
                ShapePanel.MinHeight = 40;
            if (pShapeArea.Visibility == Visibility.Collapsed)
            {
                if (dgShapeArea.ActualHeight != 0)
                {
                    ShapePanel.MinHeight = 20;
                }
            }
            else
            {
                if (ShapePanel.MinHeight == 20)
                    ShapePanel.MinHeight = 40;
            }

            if (dgDetailsArea != null && dgDetailsArea.ActualHeight == 0 && !VisiblePanels.AllowDetailsArea)
                DetailsPanel.MinHeight = 0;
            else
                DetailsPanel.MinHeight = 40;
            if (pDetailsArea.Visibility == Visibility.Collapsed)
            {
                if (dgDetailsArea.ActualHeight != 0)
                {
                    DetailsPanel.MinHeight = 20;
                }
            }
            else
            {
                if (DetailsPanel.MinHeight == 20)
                    DetailsPanel.MinHeight = 40;
            }

            if (dgLegendsArea != null && dgLegendsArea.ActualHeight == 0 && !VisiblePanels.AllowLegends)
                LegendsPanel.MinHeight = 0;
            else
                LegendsPanel.MinHeight = 50;
            if (pLegendsArea.Visibility == Visibility.Collapsed)
            {
                if (dgLegendsArea.ActualHeight != 0)
                {
                    LegendsPanel.MinHeight = 20;
                }
            }
            else
            {
                if (LegendsPanel.MinHeight == 20)
                    LegendsPanel.MinHeight = 50;
            }

            bool colorGridIsCollapsed = dgColorArea.Visibility == Visibility.Collapsed;
            bool sizeGridIsCollapsed = dgSizeArea.Visibility == Visibility.Collapsed;
            bool shapeGridIsCollapsed = dgShapeArea.Visibility == Visibility.Collapsed;
            bool detailsGridIsCollapsed = dgDetailsArea.Visibility == Visibility.Collapsed;
            bool legendsGridIsCollapsed = dgLegendsArea.Visibility == Visibility.Collapsed;

            var colorSize = colorGridIsCollapsed ? 0 : pColorArea.DesiredSize.Height + headerCorrection;
            var sizeSize = sizeGridIsCollapsed ? 0 : pSizeArea.DesiredSize.Height + headerCorrection;
            var shapeSize = shapeGridIsCollapsed ? 0 : pShapeArea.DesiredSize.Height + headerCorrection;
            var detailsSize = detailsGridIsCollapsed ? 0 : pDetailsArea.DesiredSize.Height + headerCorrection;
            var legendsSize = legendsGridIsCollapsed ? 0 : pLegendsArea.DesiredSize.Height + headerCorrection;


            // An exact comparison with 20 works here because the size is either 0 or desired
            // height plus 20, so 20 arises only from a desired height of 0.
            if (legendsSize == 20)
                LegendsPanel.Height = new GridLength(legendsSize, GridUnitType.Pixel);
            else
                LegendsPanel.Height = new GridLength(legendsSize, GridUnitType.Star);
            if (colorSize == 20)
                ColorPanel.Height = new GridLength(colorSize, GridUnitType.Pixel);
            else
                ColorPanel.Height = new GridLength(colorSize, GridUnitType.Star);
            if (detailsSize == 20)
                DetailsPanel.Height = new GridLength(detailsSize, GridUnitType.Pixel);
            else
                DetailsPanel.Height = new GridLength(detailsSize, GridUnitType.Star);
            if (shapeSize == 20)
                ShapePanel.Height = new GridLength(shapeSize, GridUnitType.Pixel);
            else
                ShapePanel.Height = new GridLength(shapeSize, GridUnitType.Star);
            if (sizeSize == 20)
                SizePanel.Height = new GridLength(sizeSize, GridUnitType.Pixel);
            else
                SizePanel.Height = new GridLength(sizeSize, GridUnitType.Star);
        }

        #region dgAreas EventHandlers

        /// <summary>
        /// Each close handler clears its VisiblePanels flag before resizing, because the resize
        /// reads the flag to let the row's MinHeight drop to 0.
        /// </summary>
        void dgLegendsArea_MyCloseEvent(object sender, EventArgs e)
        {
            VisiblePanels.AllowLegends = false;
            ResizeCommonPivotPanels();
        }

        void dgDetailsArea_MyCloseEvent(object sender, EventArgs e)
        {
            VisiblePanels.AllowDetailsArea = false;
            ResizeCommonPivotPanels();
        }

        void dgShapeArea_MyCloseEvent(object sender, EventArgs e)
        {
            VisiblePanels.AllowShapeArea = false;
            ResizeCommonPivotPanels();
        }

        void dgSizeArea_MyCloseEvent(object sender, EventArgs e)
        {
            VisiblePanels.AllowSizeArea = false;
            ResizeCommonPivotPanels();
        }

        void dgColorArea_MyCloseEvent(object sender, EventArgs e)
        {
            VisiblePanels.AllowColorArea = false;
            ResizeCommonPivotPanels();
        }

        /// <summary>
        /// Column and filter closes also clear their flag and rerun the resize.
        /// </summary>
        void dgColumnArea_MyCloseEvent(object sender, EventArgs e)
        {
            VisiblePanels.AllowColumnsArea = false;
            ResizeCommonPivotPanels();
        }

        void dgFilter_MyCloseEvent(object sender, EventArgs e)
        {
            VisiblePanels.AllowFilterArea = false;
            ResizeCommonPivotPanels();
        }
        /// <summary>
        /// When the value, row and tree panels are all switched off, the first two main grid
        /// columns are set to 0 px. This handler does not widen them again.
        /// </summary>
        void dgValueArea_MyCloseEvent(object sender, EventArgs e)
        {
            VisiblePanels.AllowValuesArea = false;
            if (!VisiblePanels.AllowCubeStructureTree && !VisiblePanels.AllowRowsArea && !VisiblePanels.AllowValuesArea)
            {
                mainGrid.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Pixel);
                mainGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
            }
            ResizeCommonPivotPanels();

        }

        void dgRowArea_MyCloseEvent(object sender, EventArgs e)
        {
            VisiblePanels.AllowRowsArea = false;
            if (!VisiblePanels.AllowCubeStructureTree && !VisiblePanels.AllowRowsArea && !VisiblePanels.AllowValuesArea)
            {
                mainGrid.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Pixel);
                mainGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
            }
            ResizeCommonPivotPanels();

        }

        void dgTreeArea_MyCloseEvent(object sender, EventArgs e)
        {
            VisiblePanels.AllowCubeStructureTree = false;
            if (!VisiblePanels.AllowCubeStructureTree && !VisiblePanels.AllowRowsArea && !VisiblePanels.AllowValuesArea)
            {
                mainGrid.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Pixel);
                mainGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
            }
            ResizeCommonPivotPanels();
        }

        #endregion

        /// <summary>
        /// Runs the base template setup first and stops if there is no active cube, leaving every
        /// part field null. Each GetTemplateChild result is cast directly, so a part of another
        /// type throws. Close handlers are attached both to this class's containers and to the
        /// inherited tree, row, value, filter and column containers.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (Cube == null || !Cube.Active)
                return;

            _measureGroupArea = (MeasureGroupArea) GetTemplateChild("pMeasureGroupArea");
            _measureGroupArea.Init(this);

            pRowArea = (ChartPivotArea) GetTemplateChild("pRowArea");
            pTree = (ChartCubeStructureTree) GetTemplateChild("pTree");

            lgColor = (ColorPanel) GetTemplateChild("lgColor");
            lgSize = (SizePanel) GetTemplateChild("lgSize");
            lgShape = (ShapePanel) GetTemplateChild("lgShape");

            pToolbox = (rsToolbox) GetTemplateChild("pToolbox");
            // The toolbox is optional in the template; it is linked back to this grid only when
            // present.
            if (pToolbox != null)
            {
                pToolbox.Grid = this;
                SetConnectionEnabled(pToolbox);
            }


            tbStatus = (TextBlock) GetTemplateChild("tbStatus");

            //Panel and Area Initialization

            pColorArea = (ChartPivotArea) GetTemplateChild("pColorArea");
            pSizeArea = (ChartPivotArea) GetTemplateChild("pSizeArea");
            pShapeArea = (ChartPivotArea) GetTemplateChild("pShapeArea");
            pDetailsArea = (ChartPivotArea) GetTemplateChild("pDetailsArea");
            pRowArea = (ChartPivotArea) GetTemplateChild("pRowArea");
            pLegendsArea = (StackPanel) GetTemplateChild("TEMP_NAME");

            dgColorArea = (CollapsiblePanel) GetTemplateChild("dgColorArea");
            dgSizeArea = (CollapsiblePanel) GetTemplateChild("dgSizeArea");
            dgShapeArea = (CollapsiblePanel) GetTemplateChild("dgShapeArea");
            dgDetailsArea = (CollapsiblePanel) GetTemplateChild("dgDetailsArea");
            dgLegendsArea = (CollapsiblePanel) GetTemplateChild("dgLegendsArea");
            // The legends container title is set from the resource string, not from the template.
            dgLegendsArea.Title = RadarUtils.GetResStr("mdModificatorsSettings");

            // The rows fetched here are the ones the resize methods change; QuickFilterPanel is
            // fetched but neither resize method sizes it.
            LegendsPanel = (RowDefinition) GetTemplateChild("LegendsPanel");
            ColorPanel = (RowDefinition) GetTemplateChild("ColorPanel");
            SizePanel = (RowDefinition) GetTemplateChild("SizePanel");
            ShapePanel = (RowDefinition) GetTemplateChild("ShapePanel");
            DetailsPanel = (RowDefinition) GetTemplateChild("DetailsPanel");
            QuickFilterPanel = (RowDefinition) GetTemplateChild("QuickFilterPanel");
            TreePanel = (RowDefinition) GetTemplateChild("TreePanel");
            RowPanel = (RowDefinition) GetTemplateChild("RowPanel");
            ValuePanel = (RowDefinition) GetTemplateChild("ValuePanel");

            dgTreeArea.MyCloseEvent += dgTreeArea_MyCloseEvent;
            dgRowArea.MyCloseEvent += dgRowArea_MyCloseEvent;
            dgValueArea.MyCloseEvent += dgValueArea_MyCloseEvent;
            dgFilter.MyCloseEvent += dgFilter_MyCloseEvent;
            dgColumnArea.MyCloseEvent += dgColumnArea_MyCloseEvent;
            dgColorArea.MyCloseEvent += dgColorArea_MyCloseEvent;
            dgSizeArea.MyCloseEvent += dgSizeArea_MyCloseEvent;
            dgShapeArea.MyCloseEvent += dgShapeArea_MyCloseEvent;
            dgDetailsArea.MyCloseEvent += dgDetailsArea_MyCloseEvent;
            dgLegendsArea.MyCloseEvent += dgLegendsArea_MyCloseEvent;
        }


        /// <summary>
        /// After the base handles the change, a structure or filter change rebuilds the measure
        /// group area so it matches the current measures.
        /// </summary>
        public override void EndChange(TGridEventType EventType, params Object[] Data)
        {
            base.EndChange(EventType, Data);
            switch (EventType)
            {
                case TGridEventType.geStructureChanged:
                case TGridEventType.geFilterChanged:
                    {
                        if (_measureGroupArea != null)
                        {
                            _measureGroupArea.Init(this);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Both overloads pass through to PivotingP with laAll as the last argument; this one
        /// passes no target measure group.
        /// </summary>
        public TMeasureGroup Pivoting(TMeasure Source, TLayoutArea DestArea)
        {
            return PivotingP(Source, DestArea, null, TLayoutArea.laAll);
        }

        public TMeasureGroup Pivoting(TMeasure Source, TLayoutArea DestArea, TMeasureGroup destMeasureGroup)
        {
            return PivotingP(Source, DestArea, destMeasureGroup, TLayoutArea.laAll);
        }

        /// <summary>
        /// Moves the measure out of the given area through PivotingOutP, passing true.
        /// </summary>
        public void PivotingOut(TMeasure measure, TLayoutArea from)
        {
            PivotingOutP(measure, true, from);
        }

        /// <summary>
        /// Built on first read and cached: HTML, then PDF, then every image format from
        /// TConvertType.Items in that order. Each read returns a new read-only view over the same
        /// list.
        /// </summary>
        private List<TConvertType> _AllowedConvertType;
        public override System.Collections.ObjectModel.ReadOnlyCollection<TConvertType> AllowedConvertType
        {
            get
            {
                if (_AllowedConvertType == null)
                {
                    _AllowedConvertType = new List<TConvertType>();
                    _AllowedConvertType.Add(TConvertType.ctHTML);
                    _AllowedConvertType.Add(TConvertType.ctPDF);
                    foreach (TConvertType type in TConvertType.Items)
                    {
                        if (type.ItsImage)
                            _AllowedConvertType.Add(type);
                    }
                }
                return _AllowedConvertType.AsReadOnly();
            }
        }

        /// <summary>
        /// Created on first read and reused; the getter is marked so the debugger steps over it.
        /// </summary>
        private TInstanceFabrica _InstanceFabrica;
        internal override TInstanceFabrica InstanceFabrica
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {

                if (_InstanceFabrica == null)
                    _InstanceFabrica = new TInstanceFabricaChart(this);
                return _InstanceFabrica;
            }
        }

        private TCellSetExport _CellSetInterface;
        /// <summary>
        /// The wrapper is created around base.CellSet on first access and again whenever the grid
        /// has made a new cell set (each activation does); other reads return the same wrapper.
        /// </summary>
        internal override ICellSet CellSetInterface
        {
            get
            {
                if (_CellSetInterface == null || _CellSetInterface.CellSet != base.CellSet)
                    _CellSetInterface = new TCellSetExport(base.CellSet);
                return _CellSetInterface;
            }
        }

        /// <summary>
        /// Looks only at the first chart set and returns the image of the chart at the given column
        /// and row. It returns null when there is no chart set or no chart at that cell.
        /// </summary>
        internal System.Drawing.Image GetImageChart(int ACol, int ARow)
        {
            if (ChartSet == null)
                return null;
            TOLAPChartSet set = ChartSet.ChartSets[0];
            TChart c = set.GetAllChart().FirstOrDefault(x => x.Col == ACol && x.Row == ARow);
            if (c == null)
                return null;
            return c.GetDrawingImage();
        }

        /// <summary>
        /// Draws the Y axis at index p of the first chart set, or returns null when no chart set
        /// exists; GetImageListX does the same for X axes.
        /// </summary>
        internal System.Drawing.Image GetImageListY(int p)
        {
            if (ChartSet == null)
                return null;
            TOLAPChartSet set = ChartSet.ChartSets[0];
            return set.AxisesY[p].GetDrawingImage();
        }

        internal System.Drawing.Image GetImageListX(int p)
        {
            if (ChartSet == null)
                return null;
            TOLAPChartSet set = ChartSet.ChartSets[0];
            return set.AxisesX[p].GetDrawingImage();
        }

        /// <summary>
        /// Raises HideColorPanel with empty arguments only when a handler is attached;
        /// SendShowPanelMessage does the same for ShowColorPanel.
        /// </summary>
        public void SendHidePanelMessage()
        {
            if (HideColorPanel != null)
            {
                HideColorPanel(this, EventArgs.Empty);
            }
        }

        public void SendShowPanelMessage()
        {
            if (ShowColorPanel != null)
            {
                ShowColorPanel(this, EventArgs.Empty);
            }
        }
    }

}
