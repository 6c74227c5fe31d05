using System;
using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>Arguments of the grid's OnShowMeasure event: the handler gives the value of a cell shown in an event-specified mode.</summary>
    public class TShowMeasureArgs : EventArgs
    {
        internal TShowMeasureArgs(TEvaluator AEvaluator, TMeasureShowMode AShowMode, object AOriginalData, IList<TMember> ARowSiblings)
        {
            Evaluator = AEvaluator;
            ShowMode = AShowMode;
            OriginalData = AOriginalData;
            RowSiblings = ARowSiblings;
        }

        public TEvaluator Evaluator { get; private set; }
        public TMeasureShowMode ShowMode { get; private set; }
        /// <summary>The cell's value in the measure's normal mode.</summary>
        public object OriginalData { get; private set; }
        /// <summary>The siblings of the cell's innermost column member (the cells of the same row).</summary>
        public IList<TMember> RowSiblings { get; private set; }
        /// <summary>The text to show.</summary>
        public string ReturnValue { get; set; }
        /// <summary>The value behind the text.</summary>
        public object ReturnData { get; set; }
    }
}
