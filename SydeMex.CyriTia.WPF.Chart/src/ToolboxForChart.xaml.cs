/*
 * Small per-chart toolbox that switches the chart's series type and adds or removes trend lines.
 * Init stores the chart and RefreshState shows only the type buttons the axes layout allows, while
 * trend buttons are hidden for pie charts or when the X axis is not a date column. Type handlers
 * ignore a click on the current type, record seriesType and call ChangeFor. Trend handlers find
 * this chart's Y measures by the index of its chart set, call TrendManager and rebuild the grid.
 * trendWrapper is static, so all toolboxes share it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;

namespace SydeMex.CyriTia.WPF.Chart
{
	public partial class ToolboxForChart : UserControl
	{
		static TrendWrapper trendWrapper;
		internal TChart fChart;
		SeriesType seriesType;
		
		public ToolboxForChart()
		{
			InitializeComponent();
		}

		internal void Init(TChart chart)
		{
			fChart = chart;
			// Button visibility is set before the trend checks, which read the same chart.
			RefreshState();

			// With no series the trend controls keep their XAML defaults.
			if (fChart.Series.Count > 0)
			{
				// Only the first series is inspected; its trend decides whether the remove button
				// shows.
				if (fChart.Series[0].Trend != null)
					btnRemoveTrend.Visibility = System.Windows.Visibility.Visible;

				if (fChart.Series[0] is PieSeries)
				{
					spTrendButtons.Visibility = Visibility.Collapsed;
					lBeforeTrend.Visibility = Visibility.Collapsed;
				}

				THierarchy lastCol = fChart.IGrid.Grid.AxesLayout.ColumnAxis.LastOrDefault();

				// Trends are offered only when no measure is on the X axis and the last column
				// hierarchy exists and is a date.
				if (fChart.IGrid.Grid.AxesLayout.fXAxisMeasure != null || (lastCol == null || !lastCol.IsDate))
				{
					spTrendButtons.Visibility = Visibility.Collapsed;
					lBeforeTrend.Visibility = Visibility.Collapsed;
				}
			}
		}
		
		internal void RefreshState()
		{
			if (fChart == null)
				return;

		   List<SeriesType> avalibleTypes = new List<SeriesType>(); 
	   
			if (fChart.Series.Count > 0) {

				avalibleTypes.AddRange(SeriesConverter.GetAvalibleTypes(fChart.IGrid.Grid.AxesLayout));
				   
			}

		   // With no series, or no types returned, scatter and line are the fallback choices.
		   if (avalibleTypes.Count == 0) {
				avalibleTypes.Add(SeriesType.Scatter);
				avalibleTypes.Add(SeriesType.USUAL);
		   }
				   
			var toVisibility = new System.Func<bool, Visibility>(x => x ? Visibility.Visible : Visibility.Collapsed);
	
			Column.Visibility = toVisibility(avalibleTypes.Contains(SeriesType.Column));
			Bar.Visibility = toVisibility(avalibleTypes.Contains(SeriesType.Bar));
			Scatter.Visibility = toVisibility(avalibleTypes.Contains(SeriesType.Scatter));
			LineUSUAL.Visibility = toVisibility(avalibleTypes.Contains(SeriesType.USUAL));
			Pie.Visibility = toVisibility(avalibleTypes.Contains(SeriesType.Pie));
			Area.Visibility = toVisibility(avalibleTypes.Contains(SeriesType.Area));

			// Forces layout now so collapsed buttons stop taking space at once.
			this.UpdateLayout();
		}

		private void pnChangeAreaTypeBorder_MouseEnter(object sender, MouseEventArgs e)
		{
			pnChangeAreaTypeBorder.Opacity = 1.00;
		}

		/// <summary>
		/// Clicking the type already in use does nothing; only the first series' type is checked.
		/// </summary>
		private void Column_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (fChart.Series.Count > 0 && fChart.Series[0] is ColumnSeries)
				return;

			seriesType = SeriesType.Column;

			SetNewChartView(e);
		}

		private void Bar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (fChart.Series.Count > 0 && fChart.Series[0] is BarSeries)
				return;

			seriesType = SeriesType.Bar;

			SetNewChartView(e);
		}

		private void Scatter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (fChart.Series.Count > 0 && fChart.Series[0] is ScatterSeries)
				return;

			seriesType = SeriesType.Scatter;

			SetNewChartView(e);
		}

		private void LineUSUAL_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (fChart.Series.Count > 0 && fChart.Series[0] is LineSeries)
				return;

			seriesType = SeriesType.USUAL;

			SetNewChartView(e);
		}

		private void Area_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (fChart.Series.Count > 0 && fChart.Series[0] is AreaSeries)
				return;

			seriesType = SeriesType.Area;

			SetNewChartView(e);
		}

		private void SetNewChartView(MouseButtonEventArgs e)
		{
			InternalGridChart internalGrid = fChart.IGrid;

			// The colour panel is shown for every type except pie; the pie handler collapses it.
			if (seriesType != SeriesType.Pie)
			{
				internalGrid.SetVisiblityColorPanel(Visibility.Visible);
			}

			if (fChart.Series.Count > 0 && fChart.Series[0] is PieSeries && !((TOLAPChart)internalGrid.Grid).ChartSet.IsPieExpectThis(fChart))
			{
				fChart.ChangeFor(fChart, seriesType);
				return;
			}

			fChart.ChangeFor(fChart, seriesType);
		}
	

		/// <summary>
		/// Pie cannot show trends, so the trends of this chart's Y measures are dropped before the
		/// switch. When the chart set is not in the list (index -1) or has no Y measures the trends are kept.
		/// </summary>
		private void Pie_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (fChart.Series.Count > 0 && fChart.Series[0] is PieSeries)
				return;

			InternalGridChart internalGrid = fChart.IGrid;

			seriesType = SeriesType.Pie;

			// The chart set's position in ChartSets selects the matching list in fYAxisMeasures,
			// e.g. the second chart set uses fYAxisMeasures[1].
			int ind = ((TOLAPChart)internalGrid.Grid).ChartSet.ChartSets.IndexOf(fChart._ChartSet as TOLAPChartSet);

			if (ind > -1 && ind < fChart.IGrid.Grid.AxesLayout.fYAxisMeasures.Count) {
				var measures = fChart.IGrid.Grid.AxesLayout.fYAxisMeasures[ind];
				foreach(var measure in measures)
					TrendManager.RemoveTrend(measure.UniqueName, internalGrid);
			} 

			// Pie hides the colour panel before the chart is rebuilt as a pie.
			internalGrid.SetVisiblityColorPanel(Visibility.Collapsed);

			fChart.ChangeFor(fChart, seriesType);						
		}
		
		private void ResetState(MouseButtonEventArgs e)
		{
			// Marking the event handled stops it from bubbling to parent elements.
			e.Handled = true;
		}

		/// <summary>
		/// Applies one trend kind to every Y measure of this chart, then rebuilds once. Assumes the
		/// chart set is in the list; an index of -1 throws here.
		/// </summary>
		private void ChangeTrendRepresentation(TrendType ATrendType)
		{
			InternalGridChart internalGrid = fChart.IGrid;

			int ind = ((TOLAPChart)internalGrid.Grid).ChartSet.ChartSets.IndexOf(fChart._ChartSet as TOLAPChartSet);
			// Y measures are looked up by the same chart set index as in the pie handler.
			List<TMeasure> measures = fChart.IGrid.Grid.AxesLayout.fYAxisMeasures[ind];

			foreach (TMeasure measure in measures)
				internalGrid.States.trends.TryGetValue(measure.UniqueName, out trendWrapper);

			// Trends change only for non-pie charts, and the grid is rebuilt once after all
			// measures, not once per measure.
			foreach (TMeasure measure in measures) {
				if (fChart.Series.Count == 0 || !(fChart.Series[0] is PieSeries))
					TrendManager.ChangeTrendManager(measure.UniqueName, ATrendType, fChart.IGrid);
			}

			if (fChart.Series.Count == 0 || !(fChart.Series[0] is PieSeries))
				fChart.IGrid.Rebuild();

		}

		/// <summary>
		/// The linear, quadratic and cubic buttons differ only in the TrendType passed.
		/// </summary>
		private void btnLinearTrend_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			ChangeTrendRepresentation(TrendType.Line);
		}

		private void btnQuadricTrend_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			ChangeTrendRepresentation(TrendType.Quadre);
		}

		private void btnCubicTrend_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			ChangeTrendRepresentation(TrendType.Cubic);
		}

		private void btnRemoveTrend_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			InternalGridChart internalGrid = fChart.IGrid;
			// ind must be a valid index into fYAxisMeasures here; the trends of all of this
			// chart's Y measures are removed, then the grid is rebuilt once.
			int ind = ((TOLAPChart)internalGrid.Grid).ChartSet.ChartSets.IndexOf(fChart._ChartSet as TOLAPChartSet);

			List<TMeasure> measures = fChart.IGrid.Grid.AxesLayout.fYAxisMeasures[ind];

			foreach (TMeasure measure in measures)
				TrendManager.RemoveTrend(measure.UniqueName, fChart.IGrid);

			fChart.IGrid.Rebuild();
		}
	}
}
