/*
 * Builds a sales dashboard whose area chart shows twelve monthly values for the year picked in the
 * year selector. The constructor attaches a point template selector to the first series, generates
 * two value sets once, subscribes to year and indicator changes, then fills the chart. Each year
 * change rebuilds the points from the matching value set and resets the main indicator, whose
 * changes in turn drive the profit indicator.
 */
using System;
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Charting;

namespace Telerik.Examples.WP.Chart.Dashboards
{
	public partial class Sales : UserControl
	{
		/// <summary>
		/// Values for 2008; areaValues2 serves every other year, and both are kept so switching
		/// back shows the same data.
		/// </summary>
		private double[] areaValues1;
		private double[] areaValues2;
		
		private double value2008 = (double)680;
		private double value2009 = (double)476;

		public Sales()
		{
			this.InitializeComponent();

			FirstOrLastPointTemplateSelector templateSelector = new FirstOrLastPointTemplateSelector();
			templateSelector.Template = this.Resources["salesPointTemplate"] as DataTemplate;
			
			(((salesChart.Series[0] as AreaSeries) as PointTemplateSeries)).PointTemplateSelector = templateSelector;

			this.areaValues1 = ExampleHelper.GenerateValues(12, 50, 65);
			this.areaValues2 = ExampleHelper.GenerateValues(12, 50, 65);

			this.yearSelector.YearChanged += new EventHandler(this.yearSelector_YearChanged);
			this.mainIndicator.ValueChanged += new EventHandler<IndicatorValueChangedEventArgs>(this.OnMainIndicatorValueChanged);

			this.FillData();
		}

		void yearSelector_YearChanged(object sender, EventArgs e)
		{
			this.FillData();
		}

		void OnMainIndicatorValueChanged(object sender, IndicatorValueChangedEventArgs e)
		{
			// The profit indicator trails the main one by 60, e.g. a main value of 680 gives 620.
			this.profitIndicator.Value = e.NewValue - 60;
		}

		void FillData()
		{
			AreaSeries series = this.salesChart.Series[0] as AreaSeries;
			series.DataPoints.Clear();

			// Categories start on January 1 of the selected year, so the twelve points cover that
			// year's months.
			DateTime startDate = new DateTime(this.yearSelector.Year, 1, 1);
			// Any year other than 2008 uses the second value set.
			double[] randomData = this.yearSelector.Year == 2008 ? this.areaValues1 : this.areaValues2;

			for (int i = 0; i < 12; i++)
			{
				series.DataPoints.Add(new CategoricalDataPoint() { Value = randomData[i], Category = startDate.AddMonths(i) });
			}

			// As with the data, 2008 gets value2008 and every other year gets value2009.
			this.mainIndicator.Value = this.yearSelector.Year == 2008 ? this.value2008 : this.value2009;
		}		
	}
}
