/*
 * Defines the three text formats used on exported PDF pages: a page header, a page-number line and
 * a date line. Each derives from TTextFormat, exposes the inherited Text under a name that fits
 * its role, and overrides the alignment properties only to declare different DefaultValue
 * attributes. Each constructor loads its default text from resources through RadarUtils.GetResStr
 * and sets the alignment to match those attributes.
 */
namespace SydeMex.CyriTia.WPF
{
    #region Using directives

    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Drawing;

    using SydeMex.CyriTia.WPF.Export;
    using SydeMex.CyriTia.WPF.Common;

    #endregion

    /// <summary>
    /// Methods and properties of class THeader
    ///</summary>
    public class THeaderFormat : TTextFormat
    {
        #region Properties

        #region Header
        /// <summary>
        ///Text of page header
        ///</summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Header of page")]
        public string Header
        {
            // Reads and writes the inherited Text, so Assign and XML persistence of Text carry
            // this value too.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Text; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Text = value; }
        }
        #endregion

        #region AlignText
        /// <summary>
        /// Align alignment horisontal
        ///</summary>
        [DefaultValue(StringAlignment.Center)]
        public override StringAlignment AlignText
        {
            // The override only changes the DefaultValue attribute to Center; reading and writing
            // behave exactly like TTextFormat.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return base.AlignText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { base.AlignText = value; }
        }
        #endregion

        #region AlignLine
        /// <summary>
        /// Align alignment vertical
        ///</summary>
        [DefaultValue(StringAlignment.Center)]
        public override StringAlignment AlignLine
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return base.AlignLine; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { base.AlignLine = value; }
        }
        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// The THeaderFormat constructor.
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public THeaderFormat()
          : base()
        {
            // Centring both ways matches the DefaultValue attributes declared above, so a designer
            // treats these values as unchanged.
            base.AlignText = StringAlignment.Center;
            base.AlignLine = StringAlignment.Center;
            // The default header text comes from the resource key exprt_ExportDataSlice, so it
            // follows the resource lookup done by RadarUtils.
            base.Text = RadarUtils.GetResStr("exprt_ExportDataSlice");
        }
        #endregion
    }

    /// <summary>
    /// Methods and properties of class TPageNumber
    ///</summary>
    public class TPageNumberFormat : TTextFormat
    {
        #region Properties
        #region Text
        /// <summary>
        ///Format string for number of page
        ///</summary>
        [Browsable(true)]
        [Description("Format string for number of page")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string NumberFormat
        {
            // Alias of Text holding the format string for the page number; its contents are
            // interpreted by whatever renders the page footer.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Text; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Text = value; }
        }
        #endregion

        #region AlignText
        /// <summary>
        /// Align alignment horisontal
        ///</summary>
        [DefaultValue(StringAlignment.Far)]
        public override StringAlignment AlignText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return base.AlignText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { base.AlignText = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// TPageNumber constructor.
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TPageNumberFormat()
          : base()
        {
            // Only the horizontal alignment moves to Far; the vertical alignment stays Near from
            // the TTextFormat constructor.
            this.AlignText =  StringAlignment.Far;
            // The default format string comes from the resource key exprt_PageSegmentFormat.
            this.Text = RadarUtils.GetResStr("exprt_PageSegmentFormat");
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Methods and properties of class TDate
    ///</summary>
    public class TDateFormat : TTextFormat
    {
        #region Properties
        #region Text
        /// <summary>
        ///Format string for date
        ///</summary>
        [Browsable(true)]
        [Description("Header of page")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string StringFormat
        {
            // This string property has the same name as the inherited internal StringFormat
            // object. Code holding a TDateFormat reaches this text alias, while code typed as
            // TTextFormat, and ISettingsText.StringFormat, still reaches the layout object.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Text; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Text = value; }
        }
        #endregion

        #region AlignText
        /// <summary>
        /// Align alignment horisontal
        ///</summary>
        [DefaultValue(StringAlignment.Near)]
        public override StringAlignment AlignText
        {
            // The override only states Near as the designer default; the value is still stored in
            // the inherited StringFormat.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return base.AlignText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { base.AlignText = value; }
        }
        #endregion

        #region AlignLine
        /// <summary>
        /// Align alignment vertical
        ///</summary>
        [DefaultValue(StringAlignment.Far)]
        public override StringAlignment AlignLine
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return base.AlignLine; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { base.AlignLine = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The TDate constructor.
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TDateFormat()
          : base()
        {
            // Near horizontally and Far vertically places the date at the lower left of its layout
            // rectangle, matching both DefaultValue attributes.
            base.AlignText = StringAlignment.Near;
            base.AlignLine = StringAlignment.Far;
            // The default date format string comes from the resource key exprt_ExportDateFormat.
            this.Text = RadarUtils.GetResStr("exprt_ExportDateFormat");
            // Replaces the black text colour set by TTextFormat, so the date prints in gray unless
            // it is changed.
            ForeColor = Color.Gray;
        }
        #endregion
        #endregion
    }
}
