/*
 * Exposes the back, border, text and sizing style values of one element as public properties, so
 * the element's look can be edited as one set.
 */
namespace SydeMex.CyriTia.WPF.Export
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Stand-alone style settings (back, border and text) of one pivot element.
    /// </summary>
    public class TSettings : TSettingsBackAndBorder
    {
        /// <summary>
        /// Reads and writes through the ISettingsSizing interface member, not through a field of
        /// this class.
        /// </summary>
        public Padding Decreases { get { return ((ISettingsSizing)this).Decreases; } set { ((ISettingsSizing)this).Decreases = value; } }
        public TFillType FillType { get { return _FillType; } set { _FillType = value; } }
        public TGradientColor Gradient { get { return _Gradient; } set { _Gradient = value; } }
        /// <summary>
        /// The getter goes through ISettingsText.Font, while the setter stores into _Font.
        /// </summary>
        public Font Font { get { return ((ISettingsText)this).Font; } set { _Font = value; } }
        public Color ForeColor { get { return _ForeColor; } set { _ForeColor = value; } }
        /// <summary>
        /// Both alignment properties change the one shared _StringFormat.
        /// </summary>
        public StringAlignment AlignText { get { return _StringFormat.Alignment; } set { _StringFormat.Alignment = value; } }
        public StringAlignment AlignLine { get { return _StringFormat.LineAlignment; } set { _StringFormat.LineAlignment = value; } }

        /// <summary>Makes back and border transparent, with a plain fill.</summary>
        public void ResetToTransparent()
        {
            // Gradient is left as it was, so switching FillType back later brings the old gradient
            // back.
            Background = Color.Transparent;
            BorderColor = Color.Transparent;
            _FillType = TFillType.Color;
        }
    }
}
