using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace SydeMex.CyriTia.WPF
{
	/// <summary>
	/// имеет смысл при экспорте результирующего наборадля формата XLS 
	/// </summary>
	public class TFormatOptionsXLS : TFormatOptions
    {
        /// <summary>
        /// Stays null when the public constructor is used; then PercentFormat and NumberFormat
        /// return the stored strings unchanged, even when empty.
        /// </summary>
        private TOLAPExportBase _Export = null;

        /// <summary>
        /// Формат вывода данных (для результирующей области результирующего набора) в формате XLS.
        /// </summary>
        private string _FormatData = "0.00";

        /// <summary>
        /// Формат имени Excel WorkSheet-а (если не пусто, то это значение используется вместо "exprt_Worksheet" из ресурсов).
        /// </summary>
        private string _WorkSheetName = "";

        /// <summary>
        /// Формат для процентов данных (для результирующей области результирующего набора). 
        /// Если пусто, строится из NumberFormatInfo.PercentDecimalSeparator и NumberFormatInfo.PercentSymbol культуры экспорта
        /// </summary>
        private string _PercentFormat = "";

        /// <summary>
        /// Формат числа (для результирующей области результирующего набора). 
        /// Если пусто, строится из NumberFormatInfo.NumberDecimalSeparator культуры экспорта
        /// </summary>
        private string _NumberFormat = "";

        /// <summary>
        /// Сохранять ли объединенные ячейки в XLS-файл
        /// </summary>
        private bool _MergeCell = true;

        [Description("if necessary, it can save merged cells into a XLS-file"), DefaultValue(true)]
        public bool MergeCell
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _MergeCell; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _MergeCell = value; }
        }

        [Description("Formatting string for percent values of data area cells"), DefaultValue("")]
        public string PercentFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // With no explicit format and an export attached, the format is built from the
                // export culture. For example, separator "," and symbol "%" give "#0,00%".
                if ( String.IsNullOrEmpty(_PercentFormat) && _Export != null)
                {
                    var nfi = _Export.CultureInfo.NumberFormat;
                    return String.Format("#0{0}00{1}", nfi.PercentDecimalSeparator, nfi.PercentSymbol);
                }
                else
                     return _PercentFormat;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _PercentFormat = value; }
        }

       
        [Description("Formatting string for digits values of data area cells"), DefaultValue("")]
        public string NumberFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                if (String.IsNullOrEmpty(_NumberFormat) && _Export != null)
                {
                    var nfi = _Export.CultureInfo.NumberFormat;
                    // Culture-built fallback. For example, a "." separator gives "#0.00".
                    return String.Format("#0{0}00", nfi.NumberDecimalSeparator);
                }
                else
                    return _NumberFormat; 
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _NumberFormat = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TFormatOptionsXLS()
            : base()
        {
            // Keeps the starting values equal to the DefaultValue attributes on the properties.
            _FormatData = "0.00";
            _WorkSheetName = String.Empty;
            _MergeCell = true;
        }

        /// <summary>
        /// Chains to the public constructor so the defaults are set before the export is attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TFormatOptionsXLS(TOLAPExportBase AExport)
            : this()
        {
            this._Export = AExport;
        }
        
        [Description("Formatting string for data area cells"), DefaultValue("0.00")]
        public string FormatData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _FormatData; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _FormatData = value; }
        }

        [DefaultValue(""), Description("Excel WorkSheet name format (using if not empty, overwise using \"exprt_Worksheet\" parameter from resources)")]
        public string WorkSheetNameFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _WorkSheetName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _WorkSheetName = value; }
        }
    }

}
