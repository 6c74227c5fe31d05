/*
 * Variant of the text exporter that only changes the cell separator: a semicolon by default, or
 * the BreakSymbol from the CSV options when it is non-empty.
 */
using System;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF
{
	/// <summary>
	/// Serves for conversion of data to the CSV format
	/// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    internal class TExportToCSV : TExportToText
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TExportToCSV(TOLAPGridGeneric AGrid, TOLAPExportBase OE)
            : base(AGrid, OE)
        {
            this.BreakingSymbol = ";";
            if ((OE != null) && (OE.OptionsCSV != null) && (!String.IsNullOrEmpty(OE.OptionsCSV.BreakSymbol)))
                this.BreakingSymbol = OE.OptionsCSV.BreakSymbol;
        }
    }
}
