/*
 * Builds and lays out a chart version of the analysis grid. Rebuild gathers members from the chart
 * cell set and has the owning chart create its chart set. It then creates one Cell per visible
 * cell, or one per merged block, and sorts each into the levels, column, row or data canvas.
 * PerfomLayout runs UpdateLayout inside the chart set's batch and raises RebuildFinished, then
 * ApplyLayout measures cells and axis headers into per-column and per-row sizes and positions
 * everything on the canvases. Pie helpers move an item into the colour area and back while hiding
 * or showing the colour panel, and a selection rectangle marks the data points it overlaps.
 */
namespace SydeMex.CyriTia.WPF.Chart
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Windows;
	using System.Windows.Controls;
	using SydeMex.CyriTia.WPF.Common;
	/// <summary>
	/// Chart variant of the analysis grid: lays out cells and axis headers on canvases, builds
	/// chart cells and legends, and handles rectangle selection of data points. Grid is cast to
	/// TOLAPChart throughout, so it must be one.
	/// </summary>
	public class InternalGridChart : InternalGrid
	{
		/// <summary>
		/// Null until the colour panel is hidden or shown here. While non-null it marks that
		/// RefreshVisiblityColorPanel must send one show message after ResetPieData, and that
		/// method then sets it back to null.
		/// </summary>
		private System.Windows.Visibility? ColorAreaVisibilityBeforePie = null;
		private SydeMex.CyriTia.WPF.IDescriptionable _DropColumn = null;
		/// <summary>
		/// Item that ResetPieData pivots back into the colour area. When it is null, ResetPieData
		/// instead pivots out whatever is currently in the colour area.
		/// </summary>
		private SydeMex.CyriTia.WPF.IDescriptionable _lastColorModifForPie = null;
		private SydeMex.CyriTia.WPF.IDescriptionable _currentColorModifForPie = null;
		/// <summary>
		/// Mirrors currentColorModifForPie through that property's setter, so only assignments made
		/// through the property keep the two in step.
		/// </summary>
		internal SydeMex.CyriTia.WPF.Chart.TPropertyForClass<SydeMex.CyriTia.WPF.IDescriptionable> PieColorModificator = new SydeMex.CyriTia.WPF.Chart.TPropertyForClass<SydeMex.CyriTia.WPF.IDescriptionable>();
		private TCyriTia.ProgressHelper progressHelper = null;
		/// <summary>
		/// Set by ResetPieData and cleared by PrepearToPie. While set, RefreshVisiblityColorPanel
		/// does not hide the colour area and instead restores it once.
		/// </summary>
		private bool reset = false;
		/// <summary>
		/// Returns No when the chart has no chart set. Otherwise it first assigns this grid to any
		/// child chart set whose iGrid is still null, then reports the chart set's own state. Every
		/// read can therefore change child chart sets, and MaximizeByAxis reads it twice per
		/// layout.
		/// </summary>
		internal TPieState IsPieState
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if ((this.Grid as TOLAPChart).ChartSet == null)
					return TPieState.No;

				if ((this.Grid as TOLAPChart).ChartSet.ChartSets != null && (this.Grid as TOLAPChart).ChartSet.ChartSets.Count > 0)
				{
					// Возможно вследствие асинхронности прорисовывания диалогов невозможно установить iGrid, 
					//   поэтому пробуем установить здесь
					for (int i = 0; i < (this.Grid as TOLAPChart).ChartSet.ChartSets.Count; i++)
						if ((this.Grid as TOLAPChart).ChartSet.ChartSets[i].iGrid == null)
							(this.Grid as TOLAPChart).ChartSet.ChartSets[i].iGrid = this;
				}
				
				return (this.Grid as TOLAPChart).ChartSet.IsPieState;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InternalGridChart()
			: base()
		{
			// A batch init on the command re-runs the full layout. The field initializer for
			// _BatchCommand runs before this constructor body, so the handler can be attached
			// here.
			_BatchCommand.OnDoInit += new EventHandler(BatchCommand_OnDoInit);
			this.SelectionObject = new SydeMex.CyriTia.WPF.SelectionObject(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BatchCommand_OnDoInit(object sender, EventArgs e)
		{
			this.PerfomLayout();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static InternalGridChart()
		{
			// Makes WPF look up this type's own default style, which must supply the cXAxis and
			// cYAxis parts used in OnApplyTemplate.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(InternalGridChart), new FrameworkPropertyMetadata(typeof(SydeMex.CyriTia.WPF.Chart.InternalGridChart)));
		}

		public SydeMex.CyriTia.WPF.IDescriptionable DropColumn
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _DropColumn;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_DropColumn = value;
			}
		}
		internal SydeMex.CyriTia.WPF.IDescriptionable lastColorModifForPie
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _lastColorModifForPie;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_lastColorModifForPie = value;
			}
		}
		internal SydeMex.CyriTia.WPF.IDescriptionable currentColorModifForPie
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _currentColorModifForPie;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_currentColorModifForPie = value;
				// Assigning through this setter is what keeps PieColorModificator equal to the
				// current item.
				PieColorModificator.Value = value;
			}
		}

		/// <summary>
		/// Clears the reset flag first, so later panel refreshes may hide the colour area again. It
		/// exits without pivoting when there is no chart set or no column levels. Without an X-axis
		/// measure, the last column hierarchy becomes the colour item. Otherwise the current item
		/// is kept, for example the one set by SetCurrentHierarchy, and is then moved into the
		/// colour area.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void PrepearToPie()
		{
			var aDesign = this.Grid.AxesLayout;
			reset = false;
			if ((this.Grid as TOLAPChart).ChartSet == null)
				return;

			if ((this.Grid as TOLAPChart).ChartSet == null)
				return;

			if (aDesign.fColumnLevels == null)
				return;

			if (aDesign.fColumnLevels.Count == 0)
				return;

			if (aDesign.fXAxisMeasure == null)
				currentColorModifForPie = SydeMex.CyriTia.WPF.Chart.Tools.FindLastColumnHierarchy(this);

			DoPivotCurrentToColor();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void DoPivotCurrentToColor()
		{

			// если колоноческая панель, то необходимо перетащить поле в цветовую панель
			var aDesign = this.Grid.AxesLayout;

			// Does nothing when the item is already the colour axis item or no item is chosen, so
			// repeated calls do not pivot twice.
			if (currentColorModifForPie == aDesign.fColorAxisItem)
				return;

			if (currentColorModifForPie == null)
				return;

			// A hierarchy and a measure both move from the chart layout into the colour layout,
			// but through different PivotingP overloads and position arguments.
			if (currentColorModifForPie is THierarchy)
				this.Grid.PivotingP(currentColorModifForPie as THierarchy, TLayoutArea.ColorLayout, 999, TLayoutArea.ChartLayout);
			else
				this.Grid.PivotingP(currentColorModifForPie as TMeasure, TLayoutArea.ColorLayout, null, TLayoutArea.ChartLayout);

			// Once the item sits in the colour area, any pending dropped column is forgotten.
			DropColumn = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetCurrentHierarchy(SydeMex.CyriTia.WPF.IDraggableObject draggedControl)
		{
			// Records the dragged item as the current colour item and updates PieColorModificator
			// through the setter. It does not pivot anything; DoPivotCurrentToColor does that.
			currentColorModifForPie = draggedControl.Item;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void RefreshVisiblityColorPanel()
		{
			// Acts only when a chart set has no pie and no reset is pending. Panels are resized
			// only when the colour area was allowed, but the hide message is sent on every such
			// call.
			if ((this.Grid as TOLAPChart).ChartSet != null)
				if (!(this.Grid as TOLAPChart).ChartSet.IsPieExist && !reset)
				{
					if ((this.Grid as TOLAPChart).VisiblePanels.AllowColorArea)
					{
						(this.Grid as TOLAPChart).VisiblePanels.AllowColorArea = false;
						(this.Grid as TOLAPChart).ResizeCommonPivotPanels();
					}

					(this.Grid as TOLAPChart).SendHidePanelMessage();

					ColorAreaVisibilityBeforePie = System.Windows.Visibility.Collapsed;
				}

			// After ResetPieData, a panel that was hidden or shown here is re-shown once. Clearing
			// the marker makes later calls skip this until the panel is hidden or shown again.
			if (reset && ColorAreaVisibilityBeforePie != null)
			{
				(this.Grid as TOLAPChart).SendShowPanelMessage();
				ColorAreaVisibilityBeforePie = null;
			}
		}

		/// <summary>
		/// Does nothing without a chart set. Collapsed hides the colour area, and any other value,
		/// Hidden included, shows it. The recorded value then serves as the marker read by
		/// RefreshVisiblityColorPanel.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetVisiblityColorPanel(System.Windows.Visibility v)
		{
			if ((this.Grid as TOLAPChart).ChartSet != null)
			{
				if (v == System.Windows.Visibility.Collapsed)
				{
					(this.Grid as TOLAPChart).VisiblePanels.AllowColorArea = false;
					(this.Grid as TOLAPChart).ResizeCommonPivotPanels();

					(this.Grid as TOLAPChart).SendHidePanelMessage();
					ColorAreaVisibilityBeforePie = System.Windows.Visibility.Collapsed;
				}
				else
				{
					(this.Grid as TOLAPChart).VisiblePanels.AllowColorArea = true;
					(this.Grid as TOLAPChart).ResizeCommonPivotPanels();

					(this.Grid as TOLAPChart).SendShowPanelMessage();
					ColorAreaVisibilityBeforePie = System.Windows.Visibility.Visible;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ResetPieData()
		{
			// Set before pivoting, so panel refreshes that run during the pivot already see a
			// pending reset.
			reset = true;
			var aDesign = this.Grid.AxesLayout;

			// With no remembered item, the current colour item is pivoted out of the colour area.
			// Otherwise the remembered item is pivoted back into it from the chart layout.
			if (lastColorModifForPie == null)
			{
				if (aDesign.fColorAxisItem is THierarchy)
					this.Grid.PivotingOutP(aDesign.fColorAxisItem as THierarchy, TLayoutArea.ColorLayout);
				else
					this.Grid.PivotingOutP(aDesign.fColorAxisItem as TMeasure, false, TLayoutArea.ColorLayout);
			}
			else
			{
				if (lastColorModifForPie is THierarchy)
					this.Grid.PivotingP(lastColorModifForPie as THierarchy, TLayoutArea.ColorLayout, 999, TLayoutArea.ChartLayout);
				else
					this.Grid.PivotingP(lastColorModifForPie as TMeasure, TLayoutArea.ColorLayout, null, TLayoutArea.ChartLayout);
			}
			// Goes through the setter, so PieColorModificator becomes null as well.
			currentColorModifForPie = null;
		}

		internal int[] ChartTypes;
		#region SelectionObject
		private System.Windows.Rect fSelection = System.Windows.Rect.Empty;
		/// <summary>
		/// Selection rectangle in the data canvas's own coordinates; Rect2.Empty means no
		/// selection.
		/// </summary>
		private Rect2 fSelectionChart = Rect2.Empty;
		private bool fIsSelecting = false;
		internal SydeMex.CyriTia.WPF.SelectionObject SelectionObject;
		#endregion
		#region Properties
		/// <summary>
		/// Both true and false run the hit test below whenever a selection rectangle exists. The
		/// hit test only selects points and never clears IsSelected on points outside the
		/// rectangle.
		/// </summary>
		internal bool IsSelecting
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.fIsSelecting;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.fIsSelecting = value;
				if (this.SelectionChart != Rect2.Empty) {
					System.Windows.Point p = RadarExtensions.GetCoord(this.cData, null);
					// The rectangle is shifted by the data canvas's coordinates from GetCoord so
					// it can be compared with each point's coordinates. For example, a selection
					// at (10,10) sized 50x50 with cData at (100,20) becomes (110,30,50,50), and an
					// 8x8 point at (130,40) intersects it.
					System.Windows.Rect rect_SelectionChart = new System.Windows.Rect(this.SelectionChart.ValidX + p.X, this.SelectionChart.ValidY + p.Y, this.SelectionChart.ValidWidth, this.SelectionChart.ValidHeight);
					foreach (var idp in SydeMex.CyriTia.WPF.Chart.Tools.GetDataPoints(this.cData)) {
						System.Windows.Controls.DataVisualization.Charting.DataPoint dp = (System.Windows.Controls.DataVisualization.Charting.DataPoint)idp;
						System.Windows.Point p1 = RadarExtensions.GetCoord(dp, null);
						System.Windows.Rect rect_dp = new System.Windows.Rect(p1, dp.RenderSize);
						if (rect_SelectionChart.IntersectsWith(rect_dp)) {
							dp.IsSelected = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns every data point of the data canvas whose IsSelected is set, in enumeration
		/// order, or an empty list. The direct cast requires each IDataPoint to be a DataPoint.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal System.Collections.Generic.List<System.Windows.Controls.DataVisualization.Charting.DataPoint> GetSelectedPoints()
		{
			IEnumerable<System.Windows.Controls.DataVisualization.Charting.IDataPoint> list = SydeMex.CyriTia.WPF.Chart.Tools.GetDataPoints(this.cData);
			List<System.Windows.Controls.DataVisualization.Charting.DataPoint> selectedPoints = new List<System.Windows.Controls.DataVisualization.Charting.DataPoint>();
			foreach (var idp in list) {
				System.Windows.Controls.DataVisualization.Charting.DataPoint dp = (System.Windows.Controls.DataVisualization.Charting.DataPoint)idp;
				if (dp.IsSelected) {
					selectedPoints.Add(dp);
				};
			};

			return selectedPoints;
		}

		internal Rect2 SelectionChart
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.fSelectionChart;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// An unchanged rectangle returns early, so the overlay is not re-arranged.
				if (this.fSelectionChart == value)
					return;

				this.fSelectionChart = value;

				// The overlay is added to the data canvas on the first change after it has no
				// parent.
				if (this.SelectionObject.Parent == null)
					cData.Children.Add(this.SelectionObject);

				// The high z-index draws the overlay above sibling cells on the same canvas.
				System.Windows.Controls.Panel.SetZIndex(this.SelectionObject, 30000);
				// An empty rectangle, or no built cells, hides the overlay through zero opacity
				// and parks it at the origin. Otherwise it is arranged at the rectangle at half
				// opacity.
				if (value == Rect2.Empty || this.data == null)
				{
					this.SelectionObject.Opacity = 0;
					System.Windows.Controls.Canvas.SetLeft(this.SelectionObject, 0);
					System.Windows.Controls.Canvas.SetTop(this.SelectionObject, 0);
				}
				else
				{
					this.SelectionObject.Arrange(new System.Windows.Rect(fSelectionChart.ValidX, fSelectionChart.ValidY, fSelectionChart.ValidWidth, fSelectionChart.ValidHeight));
					this.SelectionObject.Opacity = 0.5;
				}
			}
		}
		#endregion
		#region Methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartSelection()
		{
			// Turning selection on also applies the current rectangle. The key handler is then
			// called with null arguments to set the mode from the keys held right now.
			IsSelecting = true;
			UserControl_KeyUp(null, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UserControl_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Only an exact Control or an exact Shift sets that mode and handles the key. Any
			// other combination, such as Control with Shift, leaves the mode at None. Null event
			// arguments are allowed.
			if (IsSelecting)
			{
				if (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control)
				{
					this.SelectionObject.Mode = System.Windows.Input.ModifierKeys.Control;
					if (e != null)
						e.Handled = true;
					return;
				}

				if (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Shift)
				{
					this.SelectionObject.Mode = System.Windows.Input.ModifierKeys.Shift;
					if (e != null)
						e.Handled = true;
					return;
				}

				if (this.SelectionObject != null)
					this.SelectionObject.Mode = System.Windows.Input.ModifierKeys.None;
			}
		}

		internal SydeMex.CyriTia.WPF.SeriesType[] ChartsType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Null when no grid is attached.
				if (this.Grid == null)
					return null;

				return this.Grid.ChartsType;
			}
		}
		#endregion
		#region GetArea

		// По узлу определяем в какой панели он лежит
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TLayoutArea GetArea(string item)
		{
			// Checks run in a fixed order and the first match wins: colour, column hierarchies and
			// levels, details, page (reported as Fixed), row hierarchies and levels, shape, size,
			// X measure, Y measures, and finally active measures. Matching compares UniqueName
			// strings exactly, so an item in both the colour area and the columns reports
			// ColorLayout.
			var aDesign = this.Grid.AxesLayout;

			// 1. Цвет
			if (aDesign.fColorAxisItem != null && item == aDesign.fColorAxisItem.UniqueName)
				return TLayoutArea.ColorLayout;

			// 2. Иерархия столбцов
			if (aDesign.fColumnAxis.Select(x => x.UniqueName).Contains(item))
				return TLayoutArea.Columns;
			else
			{
				// 3. Уровень столбцов
				if (aDesign.fColumnLevels != null)
					if (aDesign.fColumnLevels.Select(x => x.UniqueName).Contains(item))
						return TLayoutArea.Columns;
			}

			// 4. Детали
			if (aDesign.fDetailsAxis.Select(x => x.UniqueName).Contains(item))
				return TLayoutArea.Details;

			//5. Fixed
			if (aDesign.fPageAxis.Select(x => x.UniqueName).Contains(item))
				return TLayoutArea.Fixed;
			
			
			// 5. Иерархия строк
			if (aDesign.fRowAxis.Select(x => x.UniqueName).Contains(item))
				return TLayoutArea.Rows;
			else 
			{
				//6. Уровень строк
				if (aDesign.fRowLevels != null)
					if (aDesign.fRowLevels.Select(x => x.UniqueName).Contains(item))
						return TLayoutArea.Rows;
			}
			
			
			// Shape, size and X-axis items are checked only after every axis list has failed to
			// match.
			if (aDesign.fShapeAxisItem != null && aDesign.fShapeAxisItem.UniqueName == item)
				return TLayoutArea.ShapeLayout;

			if (aDesign.fSizeAxisItem != null && aDesign.fSizeAxisItem.UniqueName == item)
				return TLayoutArea.SizeLayout;

			if (aDesign.fXAxisMeasure != null && aDesign.fXAxisMeasure.UniqueName == item)
				return TLayoutArea.XAxisLayout;

			// Y-axis measures come in groups, and a match inside any group reports Rows.
			if (aDesign.fYAxisMeasures.Any(i => i.Select(x => x.UniqueName).Contains(item)))
				return TLayoutArea.Rows;
			else 
			{
				// 11. Вычисляемые меры
				var aMeasure = this.Grid.Measures.FirstOrDefault(x => x.UniqueName == item);
				// An active measure that is in no area still reports Rows.
				if (aMeasure != null && aMeasure.IsActive)
					return TLayoutArea.Rows;
			}
			// An item found nowhere, including one that is set but inactive, gives None.
			return TLayoutArea.None;
		}
		#endregion
		#region Rebuild
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// The template must contain CellsPanel parts named cXAxis and cYAxis. GetTemplateChild
			// returns null for a missing name, and the next line would then fail.
			cXAxis = (SydeMex.CyriTia.WPF.CellsPanel)this.GetTemplateChild("cXAxis");
			cXAxis.IGrid = this;
			cYAxis = (SydeMex.CyriTia.WPF.CellsPanel)this.GetTemplateChild("cYAxis");
			cYAxis.IGrid = this;

			// Runs after both axis panels are assigned, because Rebuild returns early while either
			// one is null.
			Rebuild();
		}

		internal System.Collections.Generic.Dictionary<string, SydeMex.CyriTia.WPF.Chart.MeasureColorPanelSettings> measureColorPanelSettings = new System.Collections.Generic.Dictionary<string, SydeMex.CyriTia.WPF.Chart.MeasureColorPanelSettings>();
		internal System.Collections.Generic.Dictionary<string, SydeMex.CyriTia.WPF.Chart.MeasureSizePanelSettings> measureSizePanelSettings = new System.Collections.Generic.Dictionary<string, SydeMex.CyriTia.WPF.Chart.MeasureSizePanelSettings>();
		internal SydeMex.CyriTia.WPF.Chart.TStates States = new SydeMex.CyriTia.WPF.Chart.TStates();
		/// <summary>
		/// Only its count is read in the shown code; when it is non-empty and measuring is
		/// requested, colSizes is cleared before cells are measured.
		/// </summary>
		internal System.Collections.Generic.Dictionary<string, double> fixedSizes = new Dictionary<string, double>();
		/// <summary>
		/// Per-column widths keyed by column index. Cells in a listed column are measured at that
		/// width, and CopyLengthArray never shrinks those columns.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, double> colSizes = new Dictionary<int, double>();
		private System.Windows.Controls.DataVisualization.Charting.TBatchCommand _BatchCommand = new System.Windows.Controls.DataVisualization.Charting.TBatchCommand();
		/// <summary>
		/// Members keyed by UniqueName, rebuilt by Rebuild; the first member seen for a name is
		/// kept.
		/// </summary>
		internal System.Collections.Generic.Dictionary<string, TMember> members = new System.Collections.Generic.Dictionary<string, TMember>();
		internal CellsPanel cXAxis;
		internal CellsPanel cYAxis;
		internal TCellSet cellset;
		private double[] colWidths;
		private double[] rowHeights;
		/// <summary>
		/// Cached per-column and per-row maxima. Null means the next ApplyLayout measures again.
		/// </summary>
		internal double[] measuredColWidths;
		internal double[] measuredRowHeights;
		private double yAxisWidth;
		private double xAxisHeight;
		/// <summary>
		/// Indexed as [column, row] over the full cell set. Hidden positions stay null, and a
		/// merged block is stored only at the first visible position reached when scanning columns,
		/// then rows.
		/// </summary>
		internal Cell[,] data;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void PerfomLayout()
		{
			// The parameterless form always clears the current layout and re-measures every cell.
			this.PerfomLayout(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void PerfomLayout(bool clearCurrentLayout)
		{
			// When colWidths and rowHeights are null, CopyLengthArray must run again; ApplyLayout always does
			// this.
			if (clearCurrentLayout)
			{
				this.colWidths = null;
				this.rowHeights = null;
			}
			// UpdateLayout runs inside the chart set's batch init. EndInit sits in finally, so the
			// batch is closed even when the update throws.
			if ((this.Grid as TOLAPChart).ChartSet != null)
			{
				(this.Grid as TOLAPChart).ChartSet.Batch.BeginInit();
			}
			try
			{
				try
				{
					// Exceptions from UpdateLayout are caught, so RebuildFinished still fires and
					// ApplyLayout still runs.
					this.UpdateLayout();
				}
				catch 
				{
				}
			}

			finally
			{
				// Handlers run before EndInit and before ApplyLayout positions the cells, so they
				// see the cells before they are sized.
				this.OnRebuildFinished(this, EventArgs.Empty);
				if ((this.Grid as TOLAPChart).ChartSet != null)
				{
					(this.Grid as TOLAPChart).ChartSet.Batch.EndInit();
				}
			}
			// clearCurrentLayout also chooses whether cells are re-measured at natural size.
			this.ApplyLayout(clearCurrentLayout);
		}

		/// <summary>
		/// measuredColWidths and measuredRowHeights are recomputed only when Rebuild has nulled them. Otherwise the
		/// cached maxima are reused, and only copying and positioning run.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyLayout(bool needMeasure)
		{
			if (this.IsDesignMode())
				return;

			// Measuring happens only after Rebuild has nulled either cache; otherwise the stored
			// maxima are reused.
			bool MaxDoing = this.measuredColWidths == null || this.measuredRowHeights == null;
			if (MaxDoing)
			{
				this.yAxisWidth = 0;
				this.xAxisHeight = 0;
				// New double arrays start at zero, so each maximum grows from 0.
				this.measuredColWidths = new double[this.cellset.ColumnCount];
				this.measuredRowHeights = new double[this.cellset.RowCount];
				Array.ForEach(this.measuredColWidths, item =>
					item = 0);
				Array.ForEach(this.measuredRowHeights, item =>
					item = 0);
				// Cells are measured before axis headers, so headers can only widen a column or
				// heighten a row, never shrink one.
				this.MaximazeByCell(needMeasure, MaxDoing);
				this.MaximizeByAxis(ref this.xAxisHeight, ref this.yAxisWidth);
			}
			// Widths are copied and shrunk first. Cells are placed next, because CorrectSizeAxis
			// reads the data canvas sizes that CorrectSizeCells sets.
			this.CopyLengthArray();
			this.CorrectSizeCells(xAxisHeight, yAxisWidth);
			this.CorrectSizeAxis(xAxisHeight, yAxisWidth);
			this.InvalidateMeasure();
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void InitLegends()
		{
			// Fills the owning chart's colour, size and shape legend panels.
			InitLegends((this.Grid as TOLAPChart).lgColor, (this.Grid as TOLAPChart).lgSize, (this.Grid as TOLAPChart).lgShape);
		}

		// Инициализирует легенды
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void InitLegends(ColorPanel AlgColor, SizePanel AlgSize, ShapePanel AlgShape)
		{
			// Every hierarchy of every dimension, used to test the colour, size and shape items by
			// reference.
			var aHierarchies = GetHierarchies();
			// 1. Цвет
			var aMeasure = this.Grid.Measures.FirstOrDefault(x => x == this.Grid.AxesLayout.fColorAxisItem);
			if (aMeasure != null)
			{
				AlgColor.Visibility = System.Windows.Visibility.Visible;
				AlgColor.Init(aMeasure, this);
			}
			else 
			{
				var aHierarchy = aHierarchies.FirstOrDefault(x => x == this.Grid.AxesLayout.fColorAxisItem);
				if (aHierarchies.Contains(this.Grid.AxesLayout.fColorAxisItem)) {
					AlgColor.Visibility = System.Windows.Visibility.Visible;
					AlgColor.Init(aHierarchy, this);
				} else
					AlgColor.Visibility = System.Windows.Visibility.Collapsed;
			}

			// 2. Величины
			aMeasure = this.Grid.Measures.FirstOrDefault(x => x == this.Grid.AxesLayout.fSizeAxisItem);
			if (aMeasure != null)
			{
				AlgSize.Visibility = System.Windows.Visibility.Visible;
				AlgSize.Init(aMeasure, this);
			}
			else  
			{
				var aHierarchy = aHierarchies.FirstOrDefault(x => x == this.Grid.AxesLayout.fSizeAxisItem);
				if (aHierarchies.Contains(this.Grid.AxesLayout.fSizeAxisItem)) 
				{
					AlgSize.Visibility = System.Windows.Visibility.Visible;
					AlgSize.Init(aHierarchy, this);
				} else
					AlgSize.Visibility = System.Windows.Visibility.Collapsed;


			}

			// 3. Условные обозначения
			var aShapeHier = aHierarchies.FirstOrDefault(x => x == this.Grid.AxesLayout.fShapeAxisItem);
			if (aHierarchies.Contains(this.Grid.AxesLayout.fShapeAxisItem))
			{
				AlgShape.Visibility = System.Windows.Visibility.Visible;
				AlgShape.Init(aShapeHier, this);
			} else
				AlgShape.Visibility = System.Windows.Visibility.Collapsed;

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private System.Collections.Generic.List<THierarchy> GetHierarchies()
		{
			// Returns a new list on each call, in dimension order and then hierarchy order.
			System.Collections.Generic.List<THierarchy> hierarchies = new List<THierarchy>();

			foreach (SydeMex.CyriTia.WPF.TDimension FDimension in this.Grid.Dimensions)
			{
				foreach (THierarchy FHierarchy in FDimension.Hierarchies)
				{
					hierarchies.Add(FHierarchy);
				}
			}

			return hierarchies;
		}

		/// <summary>
		/// Measures every cell at its natural size and records the maximum width per column in
		/// measuredColWidths and the maximum height per row in measuredRowHeights. A cell spanning several rows then
		/// scales up its rows proportionally.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MaximazeByCell(bool needMeasure, bool MaxDoing) {
			System.Windows.Size infinity = new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity);
			if (needMeasure && fixedSizes.Count > 0)
			{
				colSizes.Clear();
				for (int i = 0; i < cellset.ColumnCount; i++)
					for (int j = 0; j < cellset.FixedRows; j++)
					{ 
						var cell = data[i, j];
					}
			}
			// First pass: a cell spanning one row sets its row's maximum height, and a cell
			// spanning one column sets its column's maximum width. Multi-column cells never widen
			// a column. Setting NaN lets the cell size itself, and UpdateLayout makes ActualWidth
			// and ActualHeight current.
			for (int i = 0; i < cellset.ColumnCount; i++)
				for (int j = 0; j < cellset.RowCount; j++)
				{
					var cell = data[i, j];
					if (cell != null)
					{
						if (cell.OLAPCell.RowSpan == 1)
						{
							if (needMeasure)
							{
								cell.Height = double.NaN;
								cell.Width = double.NaN;
								cell.UpdateLayout();
							}
							if (MaxDoing)
							{
								double cellHeight = Math.Max(cell.ActualHeight, (double.IsNaN(cell.Height) ? 0 : cell.Height));
								measuredRowHeights[j] = Math.Max(measuredRowHeights[j], cellHeight);
							}
						}

						if (cell.OLAPCell.ColSpan == 1)
						{
							if (needMeasure)
							{
								cell.Height = double.NaN;
								double w;
								// A column listed in colSizes is measured at that fixed width
								// rather than its natural width.
								if (colSizes.TryGetValue(i, out w))
									cell.Width = w;
								else
									cell.Width = double.NaN;
								cell.UpdateLayout();
							}
							if (MaxDoing)
							{
								double cellWidth = Math.Max(cell.ActualWidth, (double.IsNaN(cell.Width) ? 0 : cell.Width));
								measuredColWidths[i] = Math.Max(measuredColWidths[i], cellWidth);
							}
						}
					}
				}

			// Second pass, run only at a row-spanning cell's start row: when the cell is taller
			// than its rows combined, those rows are scaled up in proportion. For example, a 90
			// high cell over rows of 20 and 25 gives a scale of 2, so the rows become 40 and 50.
			for (int i = 0; i < this.cellset.ColumnCount; i++)
			{
				for (int j = 0; j < this.cellset.RowCount; j++)
				{
					Cell cell = this.data[i, j];
					if (cell != null && cell.OLAPCell.RowSpan > 1 && cell.OLAPCell.StartRow ==  j)
					{
						if (needMeasure)
						{
							cell.Height = Double.NaN;
							double w;
							if (cell.OLAPCell.ColSpan == 1 && colSizes.TryGetValue(i, out w))
								cell.Width = w;
							else
								cell.Width = Double.NaN;
							cell.UpdateLayout();
						}
						double spanHeight = Math.Max(cell.ActualHeight, (double.IsNaN(cell.Height) ? 0 : cell.Height));
						double scale = spanHeight / this.PartialSum(this.measuredRowHeights, j, cell.OLAPCell.RowSpan);
						if (scale > 1)
						{
							for (int m = j; m < (j + cell.OLAPCell.RowSpan); m++)
							{
								this.measuredRowHeights[m] *=  scale;
							}
						}
					}
				}
			}

			// Resets every header in an axis panel to natural size and re-measures it when
			// needMeasure is set, so its DesiredSize is current for MaximizeByAxis.
			Action<CellsPanel, Action<AxisGrid>> action = delegate(CellsPanel c, Action<AxisGrid> actiongrid)
			{
				foreach (AxisGrid axis in c.Children)
				{
					if (needMeasure)
					{
						axis.Height = Double.NaN;
						axis.Width = Double.NaN;
						axis.UpdateLayout();
					}
				}
			};
			action(this.cXAxis, delegate(AxisGrid a)
			{
				a.MinWidth = a.ActualWidth;
			});
			action(this.cYAxis, delegate(AxisGrid a)
			{
				a.MinHeight = a.ActualHeight;
			});
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CopyLengthArray() 
		{
			// colWidths shares the array with measuredColWidths, so shrinking it here also changes the cached
			// maxima used by later ApplyLayout calls.
			this.colWidths = this.measuredColWidths;
			this.rowHeights = this.measuredRowHeights;

			// Shrinking applies only when the columns overflow the control and the control has a
			// real width.
			if (this.colWidths.Sum() > this.ActualWidth && this.ActualWidth > 0)
			{
				double lft = 0;
				double flexwidth = 0;
				int count = 0;
				// lft sums all fixed columns, and flexwidth sums only those not listed in
				// colSizes.
				for (int i = 0; i < this.cellset.FixedColumns; i++)
				{
					lft = lft + colWidths[i];
					if (colSizes.ContainsKey(i) == false)
					{
						flexwidth = flexwidth + colWidths[i];
						count++;
					}
				}
				// When fixed columns take more than three quarters of the width, the flexible ones
				// are scaled so their total drops by the excess, to a minimum of 32 each. For
				// example, with a width of 400 the limit is 300; flexible columns of 200 and 150
				// give t = 300/350, so they become about 171.4 and 128.6.
				if (lft > this.ActualWidth * 0.75 && flexwidth > 0)
				{
					var remainder = (lft - this.ActualWidth * 0.75);
					var t = (flexwidth - remainder) / flexwidth;
					for (int i = 0; i < this.cellset.FixedColumns; i++)
					{
						if (!colSizes.ContainsKey(i))
						{
							colWidths[i] = Math.Max(32, colWidths[i] * t);
						}
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void MaximizeByAxis(ref double xAxisHeight, ref double yAxisWidth)
		{
			// X headers walk the data columns from FixedColumns, advancing by each header's
			// ColSpan. Only single-column headers can widen a column, using their desired size and
			// MinWidth. The band height is the tallest header.
			xAxisHeight = 0;
			int colIndex = this.cellset.FixedColumns;
			foreach (AxisGrid axis in this.cXAxis.Children)
			{
				if (axis.fCell.OLAPCell.ColSpan == 1)
				{
					this.measuredColWidths[colIndex] =  Math.Max(this.measuredColWidths[colIndex], axis.DesiredSize.Width);
					this.measuredColWidths[colIndex] =  Math.Max(this.measuredColWidths[colIndex], axis.MinWidth);
				}
				colIndex = colIndex +  axis.fCell.OLAPCell.ColSpan;
				xAxisHeight =  Math.Max(xAxisHeight, axis.DesiredSize.Height);
			}

			// When every chart is a pie, the X header band takes no height.
			if (this.IsPieState == TPieState.IsAllPie)
				xAxisHeight = 0;

			yAxisWidth = 0;

			{
				// Y headers walk the data rows from FixedRows in the same way. Single-row headers
				// can heighten a row, and the band width is the widest header, or zero when every
				// chart is a pie.
				int rowIndex = this.cellset.FixedRows;
				foreach (AxisGrid axis in this.cYAxis.Children)
				{
					if (axis.fCell.OLAPCell.RowSpan == 1)
					{
						this.measuredRowHeights[rowIndex] =  Math.Max(this.measuredRowHeights[rowIndex], axis.DesiredSize.Height);
						this.measuredRowHeights[rowIndex] =  Math.Max(this.measuredRowHeights[rowIndex], axis.MinHeight);
					}
					rowIndex = rowIndex +  axis.fCell.OLAPCell.RowSpan;
					yAxisWidth =  Math.Max(yAxisWidth, axis.DesiredSize.Width);
				}
				if (this.IsPieState == TPieState.IsAllPie)
					yAxisWidth = 0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double PartialSum(double[] arr, int index, int length)
		{
			if (arr.Length == 0)
				return 0;

			double dblRet = arr[index];
			for (int i = index + 1; i < (index + length); i++)
			{
				dblRet += arr[i];
			}
			return dblRet;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CorrectSizeCells(double xAxisHeight, double yAxisWidth)
		{
			// Walks column by column, keeping the running left edge in startCol and the running
			// top edge within the column in startRow.
			double startCol = 0;
			double startRow = 0;
			double totalFixedHeight = 0;
			for (int i = 0; i < this.cellset.ColumnCount; i++)
			{
				startRow = 0;
				double fixedHeight = 0;
				// The Y header band is inserted just before the first data column.
				if (i == this.cellset.FixedColumns)
				{
					startCol =  startCol + yAxisWidth;
				}
				for (int j = 0; j < this.cellset.RowCount; j++)
				{
					Cell cell = this.data[i, j];
					if (cell != null)
					{
						// A Cell stored away from its start position only advances startRow; a
						// Cell is placed only at its own start position.
						if ((cell.OLAPCell.StartColumn != i) || (cell.OLAPCell.StartRow != j))
						{
							startRow =  startRow + this.GetRowHeight(j);
						}
						else
						{
							// fixedHeight adds up the corner cells in this column, and the tallest
							// column total becomes the height of the levels canvas.
							if ((j < this.cellset.FixedRows) && (i < this.cellset.FixedColumns))
							{
								fixedHeight =  fixedHeight + this.GetRowHeight(j);
							}
							totalFixedHeight =  Math.Max(fixedHeight, totalFixedHeight);
							double left = startCol;
							double top = startRow;
							
							// Fixed-row cells in the first data column are pulled left over the Y
							// band. The width formula adds startCol minus left, so a column of 80
							// with a band of 30 gives a width of 110.
							if ((j < this.cellset.FixedRows) && (i == this.cellset.FixedColumns))
							{
								left = left - yAxisWidth;
							}
							// Fixed-column cells that reach the last row are extended by the X
							// band height. Their top stays at startRow and only their height
							// grows.
							if (((i < this.cellset.FixedColumns) && ((j + cell.OLAPCell.RowSpan) == this.cellset.RowCount)))
							{
								top = top + xAxisHeight;
							}
							System.Windows.Controls.Canvas.SetLeft(cell, left);
							System.Windows.Controls.Canvas.SetTop(cell, startRow);
							cell.Width = this.PartialSum(this.colWidths, i, cell.OLAPCell.ColSpan) + startCol - left;
							cell.Height = this.PartialSum(this.rowHeights, j, cell.OLAPCell.RowSpan) + top - startRow;
							startRow = startRow + this.GetRowHeight(j);
						}
					}
				}
				startCol = startCol + this.GetColWidth(i);
			}

			// The data canvas size includes both header bands, because startCol already contains
			// yAxisWidth.
			cLevels.Height = (totalFixedHeight);
			cData.Height = (startRow + xAxisHeight);
            cData.Width = (startCol) ;
		}

		/// <summary>
		/// Places the X headers after the fixed columns and the Y band, and the Y headers after the
		/// fixed rows, using the same colWidths and rowHeights sums as the cells so they line up.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CorrectSizeAxis(double xAxisHeight, double yAxisWidth)
		{
            // X headers start after the fixed columns and the Y band, and all share the band
            // height.
            double startCol = this.PartialSum(this.colWidths, 0, this.cellset.FixedColumns) +  yAxisWidth ;
			int fixedCol = this.cellset.FixedColumns;
			foreach (AxisGrid axis in this.cXAxis.Children)
			{
				System.Windows.Controls.Canvas.SetLeft(axis, startCol);
				// The index advances by ColSpan per header, so each header reads its own columns.
				double width = this.PartialSum(this.colWidths, fixedCol, axis.fCell.OLAPCell.ColSpan);
				fixedCol = fixedCol + axis.fCell.OLAPCell.ColSpan;
				axis.Width = width;
				axis.Height = xAxisHeight;
				startCol = startCol + width;
			}

			cXAxis.Height = (xAxisHeight);
			cXAxis.Width = (cData.Width);

			{
                // Y headers start after the fixed rows. They are all as wide as the band, and the
                // panel is as tall as the data canvas.
                double startRow = this.PartialSum(this.rowHeights, 0, this.cellset.FixedRows) ;
				int fixedRow = this.cellset.FixedRows;
				foreach (AxisGrid axis in this.cYAxis.Children)
				{
					System.Windows.Controls.Canvas.SetTop(axis, startRow);
					double height = this.PartialSum(this.rowHeights, fixedRow, axis.fCell.OLAPCell.RowSpan);
					fixedRow = fixedRow + axis.fCell.OLAPCell.RowSpan;
					axis.Height = height;
					axis.Width = yAxisWidth;
					startRow = startRow + height;
				}

				cYAxis.Height = (cData.Height);
				cYAxis.Width = (yAxisWidth);

				// Inside each Y header, the first element of each non-empty child Canvas is placed
				// just right of the band and stacked downward by the canvases' desired heights.
				foreach (AxisGrid axis in this.cYAxis.Children)
				{
					double heightSummator = 0;
					foreach (UIElement child in axis.Children)
					{
						if ((child is Canvas) && (child as Canvas).Children.Count > 0)
						{
							Canvas.SetLeft((child as Canvas).Children[0], yAxisWidth);
							Canvas.SetTop((child as Canvas).Children[0], heightSummator);
							heightSummator =  heightSummator + (child as Canvas).DesiredSize.Height;
						}
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double GetRowHeight(int index)
		{
			// Valid only after CopyLengthArray has pointed rowHeights at the measured array.
			return this.rowHeights[index];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double GetColWidth(int index)
		{
			return this.colWidths[index];
		}

		internal event System.EventHandler RebuildFinished;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRebuildFinished(InternalGrid tInternalGrid, EventArgs e)
		{
			// The event is raised with this grid as sender.
			if (this.RebuildFinished != null)
			{
				this.RebuildFinished(this, e);
			}
		}

		/// <summary>
		/// The same command whose init event re-runs PerfomLayout.
		/// </summary>
		internal System.Windows.Controls.DataVisualization.Charting.TBatchCommand Batch
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _BatchCommand;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void Clear()
		{
			base.Clear();
			// Both axis panels are emptied and put back as children of the data canvas, so headers
			// are positioned on the same canvas as the data cells.
			this.cXAxis.Children.Clear();
			this.cYAxis.Children.Clear();
			this.cData.Children.Add(this.cXAxis);
            this.cData.Children.Add(this.cYAxis);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Rebuild()
		{
			// Does nothing until the template parts and Grid are present.
			if (this.cData == null || this.cYAxis == null || this.cXAxis == null || this.Grid == null) {
				return;
			}

			// Clearing happens before the Active check, so an inactive grid is left empty.
			this.Clear();
			if (!this.Grid.Active)
			{
				return;
			}

			// Nulling the caches makes the next ApplyLayout measure everything again.
			this.measuredColWidths = null;
			this.measuredRowHeights = null;

			this.Batch.BeginInit();

			#region ChartSet
			// Создание chartSet. Он там конечно есть, но ему массивы не назначаются
			if (this.Grid.CellsetMode == TCellsetMode.Chart)
			{
				TChartCellSet chartCellSet = this.Grid.CellSet as TChartCellSet;

				// Row, column, colour, size and shape members are merged by UniqueName, with the
				// first one seen kept. Null column members are skipped.
				members.Clear();
				if (chartCellSet.fRowChartMembers != null) {
					foreach (System.Collections.Generic.List<TMember> tars in chartCellSet.fRowChartMembers) {
						foreach (TMember tmember in tars) {
							if (!members.ContainsKey(tmember.UniqueName)) {
								members.Add(tmember.UniqueName, tmember);
							}
						}
					}
				}

				if (chartCellSet.fColumnChartMembers != null) {
					foreach (System.Collections.Generic.List<TMember> tmems in chartCellSet.fColumnChartMembers) {
						foreach (TMember tmember in tmems) {
							if (tmember != null) {
								if (!(members.ContainsKey(tmember.UniqueName))) {
									members.Add(tmember.UniqueName, tmember);
								}
							}
						}
					}
				}
				if (chartCellSet.ColorChartMembers != null) {
					foreach (TMember tmember in chartCellSet.ColorChartMembers) {
						if (!members.ContainsKey(tmember.UniqueName)) {
							members.Add(tmember.UniqueName, tmember);
						}
					}
				}
				if (chartCellSet.SizeChartMembers != null) {
					foreach (TMember tmember in chartCellSet.SizeChartMembers) {
						if (!members.ContainsKey(tmember.UniqueName)) {
							members.Add(tmember.UniqueName, tmember);
						}
					}
				}
				if (chartCellSet.ShapeChartMembers != null) {
					foreach (TMember tmember in chartCellSet.ShapeChartMembers) {
						if (!members.ContainsKey(tmember.UniqueName)) {
							members.Add(tmember.UniqueName, tmember);
						}
					}
				}
				// rowVisisble counts the visible columns and columnVisible the visible rows. They
				// reach CreateChartSet in that order, together with the Y-measure count and the
				// collected members.
				int countMeasures = this.Grid.AxesLayout.fYAxisMeasures.Count;
				{
					int rowVisisble = 0;
					{
						int i;
                        for (i = 0; i <this.Grid.CellSet.ColumnCount; i++) {
							if (this.Grid.CellSet.IsColumnVisible(i)) {
								rowVisisble++;
							}
						}
						{
							int columnVisible = 0;
							{
								int j;
                                for (j = 0; j <this.Grid.CellSet.RowCount; j++) {
									if (this.Grid.CellSet.IsRowVisible(j)) {
										columnVisible++;
									}
								}
								(this.Grid as TOLAPChart).CreateChartSet(rowVisisble, columnVisible, countMeasures, members);
							}
						}
					}
				}
			}
			#endregion
			#region Добавление документов в панели
			this.cellset = this.Grid.CellSet;
			// Sized to the full column and row counts, so hidden positions simply stay null.
			this.data = new Cell[this.cellset.ColumnCount - 1 + 1, this.cellset.RowCount - 1 + 1];

            System.Collections.Generic.HashSet<string> visibleMergedCells = new System.Collections.Generic.HashSet<string>();
			{
                int i;
                for (i = 0; i < this.Grid.CellSet.ColumnCount; i++) {
                    if (this.Grid.CellSet.IsColumnVisible(i)) {
                        int j;
						for (j = 0; j <this.Grid.CellSet.RowCount; j++)
							{
								if (this.Grid.CellSet.IsRowVisible(j))
								{
									SydeMex.CyriTia.WPF.ICell cell = this.Grid.CellSet.Cells(i, j);
									// Cells with a zero span are skipped.
									if ((cell.ColSpan >= 1) && (cell.RowSpan >= 1))
									{
										// Отображаем в таблице только одну ячейку, по объединённым,
										// если их несколько
										if ((cell.ColSpan > 1) || (cell.RowSpan > 1))
										{
											// A merged block is identified by its start position,
											// for example 2|0. HashSet.Add returns false for a
											// repeat, so each block gets one Cell only.
											string mergedCellIdentifier = string.Format("{0}|{1}", cell.StartColumn, cell.StartRow);

											if (!visibleMergedCells.Add(mergedCellIdentifier))
											{
												continue;
											}
										}

										Cell newCell = this.CreateCell(cell);
										this.data[i, j] = newCell;
										// A cell goes to cLevels when it starts in both the fixed
										// columns and fixed rows, to cCols for fixed columns only,
										// to cRows for fixed rows only, and to cData otherwise.
										if (cell.StartColumn < this.Grid.CellSet.FixedColumns)
										{
											if (cell.StartRow < this.Grid.CellSet.FixedRows)
												this.cLevels.Children.Add(newCell);
											else
												this.cCols.Children.Add(newCell);
										} else if (cell.StartRow < this.Grid.CellSet.FixedRows)
											this.cRows.Children.Add(newCell);
										else
											this.cData.Children.Add(newCell);

										// Non-chart cells are prepared for drawing right away;
										// chart cells are not.
										if (!(newCell is ChartCell))
										{
											newCell.PrepareForDraw();
										}

										this.cells.Add(newCell);
									}
								}
							}
					}
                }
				this.InvalidateMeasure();
				this.InvalidateArrange();
				#endregion
				#region Рисуем легенды
				// Если панель условных обозначений видна, то рисуем в ней легенды
				if ((this.Grid as TOLAPChart).dgLegendsArea.Visibility == System.Windows.Visibility.Visible)
					InitLegends();
				#endregion
				// Closes the batch opened above.
				this.Batch.EndInit();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override Cell CreateCell(SydeMex.CyriTia.WPF.ICell cell)
		{
			// Chart-type cells become ChartCell; every other type uses the base cell.
			if (cell.CellType == SydeMex.CyriTia.WPF.Common.TCellType.Chart) {
				return new ChartCell(this, cell);
			}
			return base.CreateCell(cell);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void sv_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
		{
			base.sv_ScrollChanged(sender, e);
			// overallHeight is the running bottom edge of the current Y header, and curcHeight is
			// the top of the current canvas inside it. Each canvas's first child must be a
			// ToolboxForChart, and it is made visible.
			double overallHeight = 0;
			for (int i = 0; i < cYAxis.Children.Count; i++)
			{
				AxisGrid axis = (AxisGrid)cYAxis.Children[i];
				overallHeight = overallHeight + axis.Height;
				double curcHeight = 0;
				for (int j = 0; j < axis.Children.Count; j++)
				{
					if (axis.Children[j] is Canvas) {
						Canvas scrollingCanvas = (Canvas)axis.Children[j];
						ToolboxForChart toolbox = (ToolboxForChart)scrollingCanvas.Children[0];
						toolbox.Visibility = System.Windows.Visibility.Visible;
						// When scrolled into this header at or below the canvas top, the toolbox
						// follows the offset. For example, with two headers of height 200 and an
						// offset of 250, the second header gives 250 - 400 + 200 = 50. If too
						// little of the canvas remains to fit the toolbox, it goes to the offset
						// minus twice its height.
						if (this.sv.VerticalOffset != 0 && 
							overallHeight >= this.sv.VerticalOffset && 
							overallHeight - axis.Height <= this.sv.VerticalOffset && 
							overallHeight - axis.Height + curcHeight <= this.sv.VerticalOffset)
						{
							if (((overallHeight - axis.Height) + curcHeight + scrollingCanvas.ActualHeight) - this.sv.VerticalOffset < toolbox.ActualHeight)
							{
								Canvas.SetTop(toolbox, this.sv.VerticalOffset - (2 * toolbox.ActualHeight));
							} else 
								Canvas.SetTop(toolbox, this.sv.VerticalOffset - overallHeight + axis.Height);
						} else if (Canvas.GetTop(axis) + toolbox.ActualHeight > Canvas.GetTop(cXAxis))
						{
							Canvas.SetTop(toolbox, 2 * toolbox.ActualHeight);
						} else
							Canvas.SetTop(toolbox, curcHeight);
						curcHeight =  curcHeight + scrollingCanvas.ActualHeight;
					}
				}
			}
		}
		#endregion
	}
}
