/*
 * Holds the fill, border, gradient, light, shadow and text settings that export views draw with,
 * and exposes them through the ISettingsColor, ISettingsSizing and ISettingsText interfaces, with
 * many members reading and writing the same private fields. Assign copies another settings object
 * into this one, optionally keeping the current colors, and then raises OnChanged. Several
 * interface members are fixed: their getters return constants and their setters discard the value.
 * XML reading and writing are handed to TxmlSerializator, which works on the whole object.
 */
namespace SydeMex.CyriTia.WPF.Export
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Windows.Forms;

    /// <summary>
    /// The base class for colored objects.
    /// </summary>
    public class TSettingsBackAndBorder : ISettingsColor, ISettings, ISettingsSizing, IXmlSerializable, ISettingsText
    {
        /// <summary>
        /// Border width; the constructor sets it to 2 and Assign copies it from the source.
        /// </summary>
        private float _Width;
        /// <summary>
        /// Border color, behind both BorderColor and ISettingsColor.BorderColor.
        /// </summary>
        private Color _Bound;
        private Color _Background;
        /// <summary>
        /// Corner radii. Assign replaces this with a new TRadiuses built from the source's, or with
        /// null when the source has none, so readers of ISettingsSizing.Radiuses can get null.
        /// </summary>
        private TRadiuses _Radiuses;
        /// <summary>
        /// Inner margins exposed as ISettingsSizing.Decreases; only the interface pass of Assign
        /// copies them.
        /// </summary>
        private Padding _Decreases;
        /// <summary>
        /// Gradient fill. Assign reuses an existing instance and copies into it through its own
        /// Assign, allocating one only when this is null.
        /// </summary>
        internal TGradientColor _Gradient;
        internal TFillType _FillType;
        /// <summary>
        /// Outer and inner light effects, null until assigned; Assign treats them with the same
        /// reuse-or-allocate rule as the gradient.
        /// </summary>
        internal TGradientColorMarginal _OutingLight;
        internal TGradientColorMarginal _InnerLight;
        /// <summary>
        /// Text color; only the interface pass of Assign copies it, and only when colors are not
        /// ignored.
        /// </summary>
        internal Color _ForeColor;
        /// <summary>
        /// Null until first read through ISettingsText.Font, which fills it with
        /// SystemFonts.DefaultFont.
        /// </summary>
        internal Font _Font;
        /// <summary>
        /// Holds text alignment; ISettingsText.AlignLine and AlignText read and write its
        /// LineAlignment and Alignment.
        /// </summary>
        internal StringFormat _StringFormat;

        /// <summary>
        /// Starts with transparent background and border, zero radii, an allocated gradient, a
        /// width of 2, empty margins and the system control text color, while the lights, shadow
        /// and font stay null. The string format is a clone of StringFormat.GenericTypographic, and
        /// the alignment setters then change that clone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TSettingsBackAndBorder()
        {
            this._Bound = Color.Transparent;
            this._Background = Color.Transparent;

            this._Radiuses = new TRadiuses(0);
            this._Gradient = new TGradientColor();

            this._Width = 2f;
            this._Decreases = Padding.Empty;
            this._ForeColor = SystemColors.ControlText;
            this._StringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
        }

        /// <summary>
        /// The color of borders.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Description("The color of the cell borders")]
        public virtual Color BorderColor { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._Bound; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._Bound = value; } }

        /// <summary>
        /// The width of bards.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        internal float BorderWidth { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._Width; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._Width = value; } }
        /// <summary>
        /// The color of the cells background.
        /// </summary>
        [Description("The background color of the cell")]
        public virtual Color Background { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._Background; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._Background = value; } }

        /// <summary>
        /// Assigns object state.
        /// </summary>
        /// <param name="source">The object source for assign.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void Assign(object source)
        {
            // Copies everything, colors included, by calling the two-argument overload with
            // ColorIgnore false.
            Assign(source, false);
        }
        /// <summary>
        /// Assigns state of a source object to the current object.
        /// </summary>
        /// <param name="source">The source object of the assigning.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void Assign(object source, bool ColorIgnore)
        {
            // Copies state in two passes. An ISettings source is read through the interface, which
            // also brings margins and, unless ColorIgnore is set, the fore color. A
            // TSettingsBackAndBorder source then has its fields copied directly, so for such a
            // source both passes run and the second writes the same members again. A source of
            // neither kind, null included, changes nothing.
            TSettingsBackAndBorder A = source as TSettingsBackAndBorder;

            ISettings A1 = source as ISettings;
            if (A1 != null)
            {
                this._Decreases = A1.Decreases;
                this._FillType = A1.FillType;
                this._Width = A1.BorderWidth;
                // ColorIgnore keeps this object's background, border and fore colors while the
                // other members are copied.
                if (!ColorIgnore)
                {
                    // Background is set through the virtual property, so an override in a derived
                    // class sees the assignment.
                    this.Background = A1.Background;
                    this._Bound = A1.BorderColor;
                    this._ForeColor = A1.ForeColor;
                }

                // A null nested object on the source clears the matching field here; otherwise the
                // existing instance is reused and filled through its own Assign.
                if (A1.Gradient != null)
                {
                    if (this._Gradient is null)
                        this._Gradient = new TGradientColor();
                    this._Gradient.Assign(A1.Gradient);
                }
                else
                    this._Gradient = null;

                // A new TRadiuses is built from the source's, so the source's reference is not
                // kept.
                if (A1.Radiuses != null)
                    this._Radiuses = new TRadiuses(A1.Radiuses);
                else
                    this._Radiuses = null;

                if (A1.InnerLight != null)
                {
                    if (this._InnerLight is null)
                        this._InnerLight = new TGradientColorMarginal();
                    this._InnerLight.Assign(A1.InnerLight);
                }
                else
                    this._InnerLight = null;

                if (A1.OutingLight != null)
                {
                    if (this._OutingLight is null)
                        this._OutingLight = new TGradientColorMarginal();
                    this._OutingLight.Assign(A1.OutingLight);
                }
                else
                    this._OutingLight = null;

                if (A1.Shadow != null)
                {
                    if (this._Shadow is null)
                        this._Shadow = new TGradientColorMarginal();
                    this._Shadow.Assign(A1.Shadow);
                }
                else
                    this._Shadow = null;
            }

            // Direct field pass. It does not touch ForeColor or Decreases, so those come only from
            // the interface pass above.
            if (A != null)
            {
                if (!ColorIgnore)
                {
                    this.Background = A._Background;
                    this._Bound = A._Bound;
                }

                if (A._Gradient != null)
                {
                    if (this._Gradient is null)
                        this._Gradient = new TGradientColor();
                    this._Gradient.Assign(A._Gradient);
                }
                else
                    this._Gradient = null;

                if (A._Radiuses != null)
                    this._Radiuses = new TRadiuses(A._Radiuses);
                else
                    this._Radiuses = null;

                this._FillType = A._FillType;
                this._Width = A._Width;

                if (A._InnerLight != null)
                {
                    if (this._InnerLight is null)
                        this._InnerLight = new TGradientColorMarginal();
                    this._InnerLight.Assign(A._InnerLight);
                }
                else
                    this._InnerLight = null;

                if (A._OutingLight != null)
                {
                    if (this._OutingLight is null)
                        this._OutingLight = new TGradientColorMarginal();
                    this._OutingLight.Assign(A._OutingLight);
                }
                else
                    this._OutingLight = null;

                if (A._Shadow != null)
                {
                    if (this._Shadow is null)
                        this._Shadow = new TGradientColorMarginal();
                    this._Shadow.Assign(A._Shadow);
                }
                else
                    this._Shadow = null;
            }

            // Raised even when source was null or of an unrelated type.
            this.Changed(EventArgs.Empty);
        }

        /// <summary>
        /// Backing delegate for OnChanged. The add and remove accessors update it in an
        /// Interlocked.CompareExchange loop: each pass combines or removes the handler from the
        /// last value read, and retries if another thread replaced the delegate in the meantime.
        /// </summary>
        private EventHandler _OnChanged;
        /// <summary>
        /// Occurs when the current object has incurred any changes.
        /// </summary>
        internal virtual event EventHandler OnChanged { [MethodImpl(MethodImplOptions.NoInlining)] add { EventHandler eventHandler = this._OnChanged; while (true) { EventHandler eventHandler1 = eventHandler; eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._OnChanged, (EventHandler)System.Delegate.Combine(eventHandler1, value), eventHandler); if (eventHandler == eventHandler1) break; } } [MethodImpl(MethodImplOptions.NoInlining)] remove { EventHandler eventHandler = this._OnChanged; while (true) { EventHandler eventHandler1 = eventHandler; eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._OnChanged, (EventHandler)System.Delegate.Remove(eventHandler1, value), eventHandler); if (eventHandler == eventHandler1) break; } } }
        /// <summary>
        /// Invokes the handlers with this object as sender; Assign calls it after every copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal virtual void Changed(EventArgs e)
        {
            if (this._OnChanged != null)
                this._OnChanged(this, e);
        }

        /// <summary>
        /// Text alignment maps onto the clone of GenericTypographic made in the constructor.
        /// </summary>
        StringAlignment ISettingsText.AlignLine { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._StringFormat.LineAlignment; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._StringFormat.LineAlignment = value; } }
        StringAlignment ISettingsText.AlignText { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._StringFormat.Alignment; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._StringFormat.Alignment = value; } }
        /// <summary>
        /// Hyphenation is reported as off, and assignments to it are ignored.
        /// </summary>
        bool ISettingsText.AllowHyphernation { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        Font ISettingsText.Font 
        { 
            [MethodImpl(MethodImplOptions.NoInlining)] get 
            {
                // The default font is read once and cached in _Font, so later reads return the
                // same object; assigning null brings the default back on the next read.
                if (this._Font is null)
                    this._Font = SystemFonts.DefaultFont as Font;
                return _Font; 
            } 
            [MethodImpl(MethodImplOptions.NoInlining)] set { this._Font = value; } 
        }
        /// <summary>
        /// The setter ignores its value, so the format changes only through the alignment members.
        /// </summary>
        StringFormat ISettingsText.StringFormat { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._StringFormat; } [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        /// <summary>
        /// TextGap, Constraints, Image, ImagePosition and ImageStretch return fixed values (empty
        /// padding, a new default TSizeConstraintsRec on each read, null, ipLeftOnText, false) and
        /// drop assigned values.
        /// </summary>
        Padding ISettingsText.TextGap { [MethodImpl(MethodImplOptions.NoInlining)] get { return Padding.Empty; } [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        /// <summary>
        /// Routes through the internal BorderWidth property, which stores into _Width.
        /// </summary>
        float ISettingsSizing.BorderWidth { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.BorderWidth; } [MethodImpl(MethodImplOptions.NoInlining)] set { this.BorderWidth = value; } }
        TSizeConstraintsRec ISettingsSizing.Constraints { [MethodImpl(MethodImplOptions.NoInlining)] get { return new TSizeConstraintsRec(); ; } [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        Padding ISettingsSizing.Decreases { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._Decreases; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._Decreases = value; } }
        Image ISettingsSizing.Image { [MethodImpl(MethodImplOptions.NoInlining)] get { return null; } [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        TImagePosition ISettingsSizing.ImagePosition { [MethodImpl(MethodImplOptions.NoInlining)] get { return TImagePosition.ipLeftOnText; } [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        bool ISettingsSizing.ImageStretch { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        TRadiuses ISettingsSizing.Radiuses { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._Radiuses; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._Radiuses = value; } }


        /// <summary>
        /// Background and BorderColor go through the virtual public properties, so overrides in
        /// derived classes also apply to interface access.
        /// </summary>
        Color ISettingsColor.Background { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.Background; } [MethodImpl(MethodImplOptions.NoInlining)] set { this.Background = value; } }

        Color ISettingsColor.BorderColor { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.BorderColor; } [MethodImpl(MethodImplOptions.NoInlining)] set { this.BorderColor = value; } }

        TFillType ISettingsColor.FillType { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._FillType; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._FillType = value; } }

        TGradientColor ISettingsColor.Gradient { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._Gradient; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._Gradient = value; } }

        Color ISettingsColor.ForeColor  { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._ForeColor; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._ForeColor = value; } }


        TGradientColorMarginal ISettingsColor.OutingLight { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._OutingLight; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._OutingLight = value; } }

        TGradientColorMarginal ISettingsColor.InnerLight { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._InnerLight; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._InnerLight = value; } }

        /// <summary>
        /// Shadow effect, null until assigned; Assign handles it with the same reuse-or-allocate
        /// rule as the lights.
        /// </summary>
        internal TGradientColorMarginal _Shadow;
        TGradientColorMarginal ISettingsColor.Shadow { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._Shadow; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._Shadow = value; } }

        /// <summary>
        /// Lines3D always reads null and Outer always reads transparent; their setters do nothing.
        /// </summary>
        TLines3D ISettingsColor.Lines3D { [MethodImpl(MethodImplOptions.NoInlining)] get { return null; } [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        System.Drawing.Color ISettingsColor.Outer {[MethodImpl(MethodImplOptions.NoInlining)]  get { return System.Drawing.Color.Transparent; }[MethodImpl(MethodImplOptions.NoInlining)]  set { } }

        /// <summary>
        /// No schema is supplied for XML serialization.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        System.Xml.Schema.XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema() { return null; }
        /// <summary>
        /// Reading and writing both pass this object to TxmlSerializator, so the XML form is
        /// whatever that class produces for these settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            TxmlSerializator.DeSerialize(reader, this);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            TxmlSerializator.Serialize(writer, this);
        }

    }

}
