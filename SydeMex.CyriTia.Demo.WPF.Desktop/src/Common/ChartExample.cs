/*
 * Base for chart examples: it asks the example framework for an OLAP chart control and exposes
 * that control's grid typed as a chart.
 */
namespace SydeMex.CyriTia.Demo.WPF.Common {
    using System.Windows.Controls;
    using System.Windows.Markup;
    using SydeMex.CyriTia;
    using SydeMex.CyriTia.WPF;
    using SydeMex.CyriTia.WPF.Common;
    using SydeMex.CyriTia.WPF.Grid;
    
    
    internal abstract class ChartExample : SydeMex.CyriTia.Demo.WPF.Common.Example {
        
        public ChartExample(IView view) : 
                base(view) {
        }
        
        protected SydeMex.CyriTia.WPF.Chart.TOLAPChart Chart {
            get {
                // Throws InvalidCastException when the grid behind anOLAPControl is not a
                // TOLAPChart.
                return ((SydeMex.CyriTia.WPF.Chart.TOLAPChart)(anOLAPControl.GridGeneric));
            }
        }
        
        protected override IOLAPControl MakeOLAPControl() {
            return new OLAPChartControl();
        }
    }
}
