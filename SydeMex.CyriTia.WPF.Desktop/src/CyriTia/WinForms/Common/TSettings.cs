/*
 * Holds the back, border, sizing, image and text settings of one pivot-panel element as settable
 * properties with defaults. Assign copies all of them from another TSettings, and
 * ResetToTransparent clears back and border so only text and image remain.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SydeMex.CyriTia.WinForms.Common
{
    /// <summary>
    /// Back, border, sizing and text settings of one pivot-panel element.
    /// </summary>
    public class TSettings : ISettingsSizing, ISettingsText
    {
        public Color Background { get; set; }
        public Color BorderColor { get; set; }
#pragma warning disable 618
        public TSizeConstraintsRec Constraints { get; set; }
        /// <summary>
        /// Each instance starts with its own StringFormat. Assign replaces it with a clone of the
        /// source's, so the source must not have a null StringFormat.
        /// </summary>
        public StringFormat StringFormat { get; set; } = new StringFormat();
#pragma warning restore 618
        public Padding Decreases { get; set; }
        public TRadiuses Radiuses { get; set; } = new TRadiuses();
        public float BorderWidth { get; set; } = 1;
        public Image Image { get; set; }
        public TImagePosition ImagePosition { get; set; }
        public bool ImageStretch { get; set; }
        public StringAlignment AlignLine { get; set; } = StringAlignment.Center;
        public StringAlignment AlignText { get; set; }
        public bool AllowHyphernation { get; set; }
        public Font Font { get; set; } = Control.DefaultFont;
        public Padding TextGap { get; set; }

        /// <summary>
        /// Copies every setting from o when it is a TSettings; for null or any other type it
        /// returns and changes nothing. StringFormat is cloned and Radiuses is built anew from the
        /// source's, so this instance doesn't hold the source's own objects for those two. Image
        /// and Font are reference assignments shared with the source.
        /// </summary>
        public virtual void Assign(object o)
        {
            TSettings a = o as TSettings;
            if (a == null) { return; }
            Background = a.Background; BorderColor = a.BorderColor;
#pragma warning disable 618
            Constraints = a.Constraints; StringFormat = (StringFormat)a.StringFormat.Clone();
#pragma warning restore 618
            Decreases = a.Decreases; Radiuses = new TRadiuses(a.Radiuses); BorderWidth = a.BorderWidth;
            Image = a.Image; ImagePosition = a.ImagePosition; ImageStretch = a.ImageStretch;
            AlignLine = a.AlignLine; AlignText = a.AlignText; AllowHyphernation = a.AllowHyphernation;
            Font = a.Font; TextGap = a.TextGap;
        }

        /// <summary>Back and border become transparent, so only text and image are drawn.</summary>
        public void ResetToTransparent()
        {
            Background = Color.Transparent;
            BorderColor = Color.Transparent;
            BorderWidth = 0;
        }
    }
}
