/*
 * Holds the text settings used when exporting: a font, a text colour, the text itself and a GDI+
 * StringFormat that carries the horizontal and vertical alignment and the wrapping flag.
 * AlignText, AlignLine and AllowHyphernation have no fields of their own; they read and write the
 * private StringFormat, so replacing that object also replaces all three. The many explicit
 * ISettingsColor and ISettingsSizing members return fixed empty values and discard writes, so a
 * text format can be passed wherever a full settings object is expected. Assign copies another
 * instance and then raises OnChanged, and XML persistence is handed to TxmlSerializator.
 */
namespace SydeMex.CyriTia.WPF.Export
{
    #region Using directives

    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    using System.Drawing;
    using System.Windows.Forms;
    using System.Runtime.CompilerServices;
    using System.ComponentModel;
    using System;

    #endregion

    /// <summary>
    /// Methods and properties of class TTextFormat
    ///</summary>
    public class TTextFormat : ISettingsSizing, ISettingsColor, ISettings, IAssignable, IXmlSerializable, ISettingsText
    {
        #region Private variables
        /// <summary>
        /// Starts as an empty string in the constructor; subclasses expose it under their own
        /// names, such as Header or NumberFormat.
        /// </summary>
        private string _Text;
        /// <summary>
        /// Shared layout object behind AlignText, AlignLine and AllowHyphernation; it must not be
        /// null, because those accessors dereference it without checking.
        /// </summary>
        private StringFormat _StringFormat;
        #endregion

        #region Properties

        #region Font
        /// <summary>
        /// Set to SystemFonts.DefaultFont by the constructor; Assign copies the Font reference from
        /// the source, not a new Font.
        /// </summary>
        private Font _Font;
        /// <summary>
        /// Font
        ///</summary>
        [Browsable(true)]
        [DefaultValue(typeof(Font), "DefaultFont")]
        public virtual Font Font
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._Font; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._Font = value; }
        }
        #endregion

        #region ForeColor
        /// <summary>
        /// Set to Color.Black by the constructor, which matches the DefaultValue attribute on
        /// ForeColor.
        /// </summary>
        private Color _ForeColor;
        /// <summary>
        ///The ForeColor property controls the predominant color of the text. 
        /// </summary>
        [Browsable(true)]
        [DefaultValue(typeof(Color), "Black")]
        public virtual Color ForeColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._ForeColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._ForeColor = value; }
        }
        #endregion

        #region AlignText
        /// <summary>
        /// Align alignment horisontal
        ///</summary>
        [DefaultValue(StringAlignment.Near)]
        public virtual StringAlignment AlignText
        {
            // Reads straight through to StringFormat.Alignment, so after Assign or a new
            // StringFormat the value comes from that object.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _StringFormat.Alignment; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _StringFormat.Alignment = value; }
        }
        #endregion

        #region AlignLine
        /// <summary>
        /// Align alignment vertical
        ///</summary>
        [DefaultValue(StringAlignment.Near)]
        public virtual StringAlignment AlignLine
        {
            // Maps to StringFormat.LineAlignment, which is the vertical placement of the text
            // within its layout rectangle.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _StringFormat.LineAlignment; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _StringFormat.LineAlignment = value; }
        }
        #endregion


        #region StringFormat
        /// <summary>
        /// Still used inside this class and by ISettingsText.StringFormat; setting it swaps the
        /// alignment and wrap state in one step.
        /// </summary>
        [Obsolete("Use AlignLine and AlignText and other")]

#pragma warning disable CA1721
        internal StringFormat StringFormat
#pragma warning restore CA1721
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _StringFormat; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _StringFormat = value; }
        }
        #endregion



        #region Text
        /// <summary>
        ///Text
        ///</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue("")]
        virtual internal string Text
        {
            // Not browsable or designer-serialized here; subclasses make it visible again through
            // their own public aliases.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Text; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Text = value; }
        }
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// TTextFormat constructor.
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TTextFormat()
          : base()
        {
            // The Font is taken from the system default; subclasses that want another size create
            // a new Font from this font's family.
            _Font = SystemFonts.DefaultFont;
            // A clone is made so that later flag and alignment changes do not alter the shared
            // static GenericTypographic instance; this must come before the AlignText and
            // AlignLine assignments, which write into it.
            StringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
            // Assigning FormatFlags replaces any flags the cloned format had with exactly
            // MeasureTrailingSpaces and NoClip.
            StringFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | System.Drawing.StringFormatFlags.NoClip;
            _Text = "";
            ForeColor = Color.Black;
            AlignText = StringAlignment.Near;
            AlignLine = StringAlignment.Near;
            // Adding NoWrap last means a new instance reports AllowHyphernation as false until
            // that property is set to true.
            StringFormat.FormatFlags |= StringFormatFlags.NoWrap;
        }
        #endregion

        #region Methods

        #region Assign
        /// <summary>
        ///Assign method.
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        virtual internal void Assign(object ASource)
        {
            // Any source that is not a TTextFormat, including null, gives s == null, and the
            // method then returns without copying or raising Changed.
            TTextFormat s = ASource as TTextFormat;

            if (s == null)
            {
                return;
            }

            // The source's StringFormat is cloned so the two instances do not share it; otherwise
            // a later alignment change on one would show up on the other.
            StringFormat = (StringFormat)s.StringFormat.Clone();
            Font = s.Font;
            ForeColor = s.ForeColor;
            Text = s.Text;

            // Of the members shown, only Assign raises Changed; property setters store values
            // without notifying subscribers.
            Changed(EventArgs.Empty);
        }
        #endregion

        #endregion

        #region AllowHyphernation
        /// <summary>
        /// True when NoWrap is absent from the flags. For example, a fresh instance has NoWrap set,
        /// so this reads false; setting it to true clears the flag and the getter then reads true.
        /// </summary>
        protected internal virtual bool AllowHyphernation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return !TCommon.PresentParam(StringFormat.FormatFlags, StringFormatFlags.NoWrap); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The setter changes only the NoWrap bit; MeasureTrailingSpaces, NoClip and any
                // other flags stay as they were.
                if (value)
                {
                    StringFormat.FormatFlags &= ~(StringFormatFlags.NoWrap);
                }
                else
                {
                    StringFormat.FormatFlags |= StringFormatFlags.NoWrap;
                }
            }
        }
        #endregion

        #region Event
        private EventHandler _OnChanged;

        /// <summary>
        /// The add and remove accessors update the delegate with a compare-and-swap loop rather
        /// than a lock.
        /// </summary>
        internal event EventHandler OnChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // A snapshot of the current list is combined with the new handler and stored only
                // if the field still holds that snapshot. For example, if the field held A and
                // another thread stored A+C before the exchange, CompareExchange returns A+C,
                // which is not A, so the loop repeats using A+C.
                EventHandler handler = this._OnChanged;
                EventHandler handler2;
                do
                {
                    handler2 = handler;
                    EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this._OnChanged, handler3, handler2);
                }
                while (handler != handler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Same retry scheme as add, but Delegate.Remove builds the new list; removing a
                // handler that is not subscribed leaves the list unchanged.
                EventHandler handler = this._OnChanged;
                EventHandler handler2;
                do
                {
                    handler2 = handler;
                    EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this._OnChanged, handler3, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        /// Raises the Changed event.
        /// </summary>
        /// <param name="e">Event data</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        virtual protected void Changed(EventArgs e)
        {
            // Subscribers receive this instance as the sender; when nothing is subscribed the call
            // does nothing.
            if (this._OnChanged != null)
            {
                this._OnChanged(this, e);
            }
        }
        #endregion

        #region ISettingsText.AlignLine

        StringAlignment ISettingsText.AlignLine
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.AlignLine; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.AlignLine = value; }
        }
        #endregion

        #region ISettingsText.AlignText

        StringAlignment ISettingsText.AlignText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.AlignText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.AlignText = value; }
        }
        #endregion

        #region ISettingsText.AllowHyphernation
        /// <summary>
        /// Through ISettingsText this always reads true and ignores assignments; the class's own
        /// AllowHyphernation, which reads the NoWrap flag, is not consulted.
        /// </summary>
        bool ISettingsText.AllowHyphernation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return true; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region ISettingsColor.Background
        /// <summary>
        /// A text format has no fill or border, so these colour members read Color.Transparent and
        /// discard any assigned value.
        /// </summary>
        System.Drawing.Color ISettingsColor.Background
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Color.Transparent; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region ISettingsColor.BodrerColor
        System.Drawing.Color ISettingsColor.BorderColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Color.Transparent; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region ISettingsSizing.BorderWidth
        /// <summary>
        /// The sizing members report a zero border, empty padding, default constraints and no
        /// image, and ignore writes.
        /// </summary>
        float ISettingsSizing.BorderWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region ISettingsSizing.Constraints
        /// <summary>
        /// A new default TSizeConstraintsRec is returned on every read, so changes made to the
        /// returned value are not kept.
        /// </summary>
        TSizeConstraintsRec ISettingsSizing.Constraints
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new TSizeConstraintsRec();  }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region ISettingsSizing.Decreases
        Padding ISettingsSizing.Decreases
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Padding.Empty; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region ISettingsColor.FillType
        /// <summary>
        /// Reports the plain fill type together with empty gradient and lighting values below, so
        /// callers that draw fills have nothing extra to paint.
        /// </summary>
        TFillType ISettingsColor.FillType {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TFillType.gtUsual; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region ISettingsText.Font

        Font ISettingsText.Font
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.Font; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Font = value; }
        }
        #endregion

        #region ISettingsColor.ForeColor
        Color ISettingsColor.ForeColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.ForeColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.ForeColor = value; }
        }
        #endregion

        #region ISettingsColor.Gradient
        /// <summary>
        /// Returns TGradientColor.GetEmpty() on each read and ignores assigned gradients.
        /// </summary>
        TGradientColor ISettingsColor.Gradient
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TGradientColor.GetEmpty(); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        #endregion

        #region ISettingsSizing.Image
        Image ISettingsSizing.Image
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
        #endregion

        #region ISettingsSizing.ImagePosition
        TImagePosition ISettingsSizing.ImagePosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TImagePosition.ipLeftOnText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region ISettingsSizing.ImageStretch
        bool ISettingsSizing.ImageStretch
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return false; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region ISettingsColor.Lines3D
        /// <summary>
        /// The 3D lines and the three lighting members below all read null, so callers going
        /// through ISettingsColor must handle null for them.
        /// </summary>
        TLines3D ISettingsColor.Lines3D
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region ISettingsColor.Outer
        System.Drawing.Color ISettingsColor.Outer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Color.Transparent; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region ISettingsSizing.Radiuses
        /// <summary>
        /// Reports zero radiuses as a new TRadiuses(0) on every read; assigned values are
        /// discarded.
        /// </summary>
        TRadiuses ISettingsSizing.Radiuses
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new TRadiuses(0); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region ISettingsText.StringFormat
        /// <summary>
        /// Gives interface callers the live layout object, so changing its Alignment through this
        /// member changes AlignText on this instance too.
        /// </summary>
        StringFormat ISettingsText.StringFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.StringFormat; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.StringFormat = value; }
        }
        #endregion

        #region ISettingsColor.OutingLight
        TGradientColorMarginal ISettingsColor.OutingLight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region ISettingsColor.InnerLight
        TGradientColorMarginal ISettingsColor.InnerLight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region ISettingsColor.Shadow
        TGradientColorMarginal ISettingsColor.Shadow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region ISettingsText.TextGap
        /// <summary>
        /// Starts at 2 on every side; it is only reachable through ISettingsText and is not copied
        /// by Assign.
        /// </summary>
        private Padding _TextGap = new Padding(2);

        Padding ISettingsText.TextGap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._TextGap; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._TextGap =  value; }
        }
        #endregion

        #region IXmlSerializable

        #region GetSchema
        /// <summary>
        /// Returning null here follows the IXmlSerializable convention for types that supply no
        /// schema.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema()
        {
            return null;
        }
        #endregion

        #region ReadXml
        /// <summary>
        /// Производит десериализацию объекта.
        /// </summary>
        /// <param name="reader">Поток для чтения.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void System.Xml.Serialization.IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Both XML directions pass this instance to TxmlSerializator, so which members are
            // written and read back is decided there, not here.
            TxmlSerializator.DeSerialize(reader, this);
        }
        #endregion

        #region WriteXml
        /// <summary>
        /// Осуществляет сериализацию объекта.
        /// </summary>
        /// <param name="writer">Поток для записи.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void System.Xml.Serialization.IXmlSerializable.WriteXml(XmlWriter writer)
        {
            TxmlSerializator.Serialize(writer, this);
        }
        #endregion

        #endregion IXmlSerializable

        #region IAssignable.Assign
        /// <summary>
        /// Forwards to the virtual Assign so that any override in a subclass also runs when the
        /// copy is made through IAssignable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IAssignable.Assign(Object o)
        {
            Assign(o);
        }
        #endregion
    }
}
