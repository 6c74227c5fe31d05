/*
 * Holds the year chosen through radio buttons, 2008 until one is checked, and raises YearChanged
 * after each check so listeners can reread Year.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Examples.WP.Chart.Dashboards
{
	public partial class YearSelector : UserControl
	{
		private int year = 2008;

		public YearSelector()
		{
			InitializeComponent();
		}

		public event EventHandler YearChanged;

		public int Year
		{
			get
			{
				return this.year;
			}
		}

		private void OnChecked(object sender, RoutedEventArgs e)
		{
			RadioButton radioButton = sender as RadioButton;
			// Each radio button's Content must be a string holding an integer, or the cast or
			// parse throws.
			this.year = int.Parse((string)radioButton.Content);
			
			if (this.YearChanged != null)
			{
				this.YearChanged(this, EventArgs.Empty);
			}
		}
	}
}
