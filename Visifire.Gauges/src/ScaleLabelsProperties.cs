using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Visifire.Commons;

namespace Visifire.Gauges
{
    /// <summary>
    /// ScaleLabels control
    /// </summary>
    public partial class ScaleLabels : VisifireElement 
    {
        /// <summary>
        /// Not referenced in the shown code.
        /// </summary>
        private double InnerRadius { get; set; }

        private double OuterRadius { get; set; }

        private double EndAngle { get; set; }

        private List<TextBlock> TextBlockList { get; set; }

        // Variable that points to the canvas in the template for ScaleLabels
        internal Canvas _scaleLabelsCanvas;

        /// <summary>
        /// The scale that owns these labels; it supplies the range, interval, formatting and layout
        /// sizes.
        /// </summary>
        internal Scale Parent { get; set; }

        /// <summary>
        /// Rebuilt on each CreateLabels call; it stays null until labels are first created.
        /// </summary>
        internal List<ScaleLabel> LabelList { get; set; }

        internal List<double> LabelValues { get; set; }
    }
}
