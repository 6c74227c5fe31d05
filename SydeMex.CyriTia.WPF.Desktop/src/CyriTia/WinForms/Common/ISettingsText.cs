/*
 * Declares text layout settings: line and text alignment, a hyphenation switch, the font and a
 * padding gap, plus a StringFormat whose obsolete attribute points to AlignLine and AlignText.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SydeMex.CyriTia.WinForms.Common
{
    internal interface ISettingsText
    {
        StringAlignment AlignLine { get; set; }
        StringAlignment AlignText { get; set; }
        bool AllowHyphernation { get; set; }
        Font Font { get; set; }
        [System.Obsolete("Use AlignLine and AlignText")]
        StringFormat StringFormat { get; set; }
        Padding TextGap { get; set; }
    }
}
