namespace SydeMex.CyriTia.Demo.WPF.Common {
    using System.Windows.Controls;
    using System.Windows.Markup;
    using SydeMex.CyriTia;
    using SydeMex.CyriTia.Aggregates;
    using SydeMex.CyriTia.Charting;
    using SydeMex.CyriTia.Charting.Annotation;
    using SydeMex.CyriTia.Charting.Primitives;
    using SydeMex.CyriTia.Charting.PropertyGrid;
    using SydeMex.CyriTia.Charting.PropertyGrid.Annotation;
    using SydeMex.CyriTia.Charting.PropertyGrid.Prop;
    using SydeMex.CyriTia.Charting.PropertyGrid.Series2D;
    using SydeMex.CyriTia.Charting.PropertyGrid.Series3D;
    using SydeMex.CyriTia.Charting.Series2D;
    using SydeMex.CyriTia.Charting.Series3D;
    using SydeMex.CyriTia.Common;
    using SydeMex.CyriTia.Common.StiExtentions;
    using SydeMex.CyriTia.Editors;
    using SydeMex.CyriTia.Export;
    using SydeMex.CyriTia.Sorting;
    using SydeMex.CyriTia.Utils;
    using SydeMex.CyriTia.WPF;
    using SydeMex.CyriTia.WPF.Common;
    using SydeMex.CyriTia.WPF.Controls;
    using SydeMex.CyriTia.WPF.Desktop;
    using SydeMex.CyriTia.WPF.Grid;
    
    
    /// <summary>
    /// Base for chart examples; the control is an OLAPChartControl, so its grid can be cast to a
    /// chart.
    /// </summary>
    internal abstract class ChartExample : SydeMex.CyriTia.Demo.WPF.Common.Example {
        
        public ChartExample(IView view) : 
                base(view) {
        }
        
        protected SydeMex.CyriTia.WPF.Chart.TOLAPChart Chart {
            get {
                // The cast is valid because MakeOLAPControl always supplies an OLAPChartControl; a
                // different control from an override would make it throw.
                return ((SydeMex.CyriTia.WPF.Chart.TOLAPChart)(anOLAPControl.GridGeneric));
            }
        }
        
        protected override IOLAPControl MakeOLAPControl() {
            return new OLAPChartControl();
        }
    }
}
