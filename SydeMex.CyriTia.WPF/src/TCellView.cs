/*
 * Holds the display options for one pivot table cell: text, font, colors, alignment, fill and
 * border. Both alignment properties read and write the StringFormat object, so one StringFormat
 * carries both alignments. Assign copies style from any ISettings and the text only from another
 * TCellView, then passes on to the base class. Clone builds a fresh view and fills it through
 * Assign, so a clone also gets the text and its own copy of the StringFormat.
 */
namespace SydeMex.CyriTia.WPF
{
	using System;
	using System.Drawing;
	using SydeMex.CyriTia.WPF.Export;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Runtime.CompilerServices;
	
	
	/// <summary>A class that defines options for displaying a cell of a pivot table</summary>
    public class TCellView : TSettingsBackAndBorder, IDisposable, IAssignable
    {
        private string _Text;
		
		/// <summary>A standard constructor</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public TCellView() : 
                base()
        {
            // Starts at White so the initial value matches the DefaultValue attribute on
            // Background, which lets designers treat it as the default.
            Background = Color.White;
        }
		
		/// <summary>An option that defines a cell background color</summary>
		[Description("Cell background color")]
		[DefaultValue(typeof(Color), "White")]
		public override Color Background
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get { return base.Background; }
			[MethodImpl(MethodImplOptions.NoInlining)] set { base.Background = value; }
		}

		/// <summary>An option that defines the color of the text in a currently displayed cell</summary>
		[Description("Allows selecting a font color the text will be displayed with")]
		public virtual Color ForeColor { [MethodImpl(MethodImplOptions.NoInlining)] get { return _ForeColor; } [MethodImpl(MethodImplOptions.NoInlining)] set { _ForeColor = value;	} }

		/// <summary>An option that defines the font of the text in a currently displayed cell</summary>
		[Description("Allows selecting a font the text will be displayed with")]
		public virtual Font Font
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Falls back lazily to the system default font. Setting Font to null therefore
                // makes the next get return the default again instead of null.
                if ( _Font == null ) _Font = SystemFonts.DefaultFont;

                return _Font;
            }
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _Font = value; }
        }
		
		/// <summary>An option that defines an alignment of the text horizontally</summary>
		[Description("Specifies the text alignment within a cell")] public virtual StringAlignment AlignText
		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return StringFormat.Alignment; } [MethodImpl(MethodImplOptions.NoInlining)] set { StringFormat.Alignment = value; } }
		
		/// <summary>An option that defines an alignment of the text vertically</summary>
		[Description("Specifies the text alignment within a cell")] public virtual StringAlignment AlignLine
		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return StringFormat.LineAlignment; } [MethodImpl(MethodImplOptions.NoInlining)] set { StringFormat.LineAlignment = value; }	}
		/// <summary>
		/// AlignText and AlignLine go through this object, so replacing it also replaces both
		/// alignments.
		/// </summary>
		internal System.Drawing.StringFormat StringFormat { [MethodImpl(MethodImplOptions.NoInlining)] get { return _StringFormat; } [MethodImpl(MethodImplOptions.NoInlining)] set { _StringFormat = value; } }
		[Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] internal string Text { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Text; } [MethodImpl(MethodImplOptions.NoInlining)] set { _Text = value; } }
		
		/// <inheritdoc />
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() 
        {
        }

		/// <summary>
		/// The copy shares nothing mutable with the original through StringFormat, because Assign
		/// clones it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        internal TCellView Clone()
        {
            TCellView TCV = new TCellView();
            TCV.Assign(this);
            return TCV;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        internal override void Assign(object source)
        {
            // The source is checked two ways. A TCellView supplies Text, and any ISettings
            // supplies the style values, so a non-TCellView source leaves Text unchanged.
            TCellView TCV;
            ISettings OT;
            TCV = (source as TCellView);
            OT = (source as ISettings);
            if ( TCV != null ) Text = TCV.Text;

            if ( OT != null )
            {
                // These two alignments are written into the current StringFormat, which is
                // replaced a few lines below. The final alignments therefore come from the clone
                // of the source's format.
                AlignLine = OT.AlignLine;
                AlignText = OT.AlignText;
                Font = OT.Font;
                ForeColor = OT.ForeColor;
                // FillType is written to the field directly, so no property setter runs for it.
                _FillType = OT.FillType;
                Background = OT.Background;
                BorderColor = OT.BorderColor;
                BorderWidth = OT.BorderWidth;
                // Cloning keeps the two views from sharing one StringFormat, so later alignment
                // changes on one view do not show up in the other.
                StringFormat = (StringFormat)OT.StringFormat.Clone();
            }

            // The base class copy runs last, after all the cell-specific fields are set.
            base.Assign(source);
        }

		/// <summary>
		/// Calls through the IAssignable interface are sent to the overridden Assign, so the
		/// cell-specific copy runs for them too.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IAssignable.Assign(Object o) { Assign(o); }
    }
}
