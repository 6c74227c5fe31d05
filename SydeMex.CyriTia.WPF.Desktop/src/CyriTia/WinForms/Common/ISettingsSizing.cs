/*
 * Declares the sizing and decoration settings an implementing element exposes: a size constraint
 * marked obsolete, decreases held as Padding, corner radii, border width, and an image with its
 * position and stretch switch.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SydeMex.CyriTia.WinForms.Common
{
    internal interface ISettingsSizing
    {
        [System.Obsolete("This property is obsolete")]
        TSizeConstraintsRec Constraints { get; set; }
        Padding Decreases { get; set; }
        TRadiuses Radiuses { get; set; }
        float BorderWidth { get; set; }
        Image Image { get; set; }
        TImagePosition ImagePosition { get; set; }
        bool ImageStretch { get; set; }

    }
}
