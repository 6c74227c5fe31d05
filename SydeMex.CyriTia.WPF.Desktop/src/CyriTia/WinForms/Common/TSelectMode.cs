/*
 * Three selection modes; None is 0 and the default value.
 */
namespace SydeMex.CyriTia.WinForms.Common
{   
    public enum TSelectMode
    {
        None,
        ColorOnly,
        UseSize
    }
}
