/*
 * Declares a legend entry control whose Text, Fill and Stroke are plain auto-properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Chart
{
	public partial class ChartLegendItem : UserControl
	{
		public ChartLegendItem()
		{
			this.InitializeComponent();
		}
		
		/// <summary>
		/// Plain auto-properties raise no change notification when they are set.
		/// </summary>
		public string Text
		{
			get;
			set;
		}

		public Brush Fill
		{
			get;
			set;
		}

		public Brush Stroke
		{
			get;
			set;
		}
	}
}
