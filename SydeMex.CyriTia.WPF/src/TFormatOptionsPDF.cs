/*
 * Holds the PDF export options: an indent plus three text formats for the page header, the page
 * number line and the date. The constructor builds each format and changes the header and
 * page-number fonts. Assign copies another instance into the existing format objects rather than
 * replacing them, so references already handed out keep seeing the copied settings.
 */
namespace SydeMex.CyriTia.WPF
{
    #region Using directives
    using System.Drawing;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    #endregion

    /// <summary>
    /// Methods and properties of class TFormatOptionsPDF
    ///</summary>
    public class TFormatOptionsPDF : TFormatOptions
    {
        #region Private variables
        /// <summary>
        /// The header, page-number and date fields are created in the constructor; the public
        /// setters can replace them, and Assign needs all three to be non-null on both sides.
        /// </summary>
        private THeaderFormat _Header;
        private TPageNumberFormat _PageNumber;
        private TDateFormat _DateFormat;
        private int _Indent;
        #endregion
        #region Properties
        #region Indent
        /// <summary>
        ///Indent for atypical hierarchy
        ///</summary>
        [Description("Indent for atypical hierarchy ")]
        [DefaultValue(16)]
        public int Indent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._Indent; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._Indent = value; }
        }
        #endregion
        #region Header
        /// <summary>
        ///Page header text
        ///</summary>
        [Description("Page header text")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public THeaderFormat Header
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Header; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Header = value; }
        }
        #endregion
        #region PageNumber
        /// <summary>
        ///Page bottom text
        ///</summary>
        [Description("Page bottom text")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public TPageNumberFormat PageNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _PageNumber; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _PageNumber = value; }
        }
        #endregion
        #region DateFormat
        ///<summary>
        /// Parameters of date
        ///</summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public TDateFormat DateFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _DateFormat; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _DateFormat = value; }
        }
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// TFormatOptionsPDF constructor.
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TFormatOptionsPDF() : base()
        {
            // Set to 16 to match the DefaultValue attribute on Indent.
            this._Indent = 16;
            _Header = new THeaderFormat();
            // Font objects cannot be changed in place, so a new Font is built from the header's
            // default family at size 24 and replaces the system default font.
            _Header.Font = new Font(_Header.Font.FontFamily, 24);
            _Header.AlignText = StringAlignment.Center;
            _Header.AlignLine = StringAlignment.Center;
            _PageNumber = new TPageNumberFormat();
            // The page-number font reuses the header's family at size 14, so both lines share one
            // typeface.
            _PageNumber.Font = new Font(_Header.Font.FontFamily, 14);
            // The date format keeps the font, gray colour and near/far alignment set by
            // TDateFormat's own constructor.
            _DateFormat = new TDateFormat();
        }
        #endregion
        #region Methods

        #region Assign
        /// <summary>
        ///Assign method.
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Assign(TFormatOptionsPDF AFO)
        {
            // Each format is copied in place through TTextFormat.Assign, which clones the
            // StringFormat and raises that object's OnChanged.
            Header.Assign(AFO.Header);
            this.Indent = AFO.Indent;
            PageNumber.Assign(AFO.PageNumber);
            DateFormat.Assign(AFO.DateFormat);
        }
        #endregion

        #endregion
    }
}
