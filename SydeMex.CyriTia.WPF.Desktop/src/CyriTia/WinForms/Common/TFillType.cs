/*
 * Four fill choices numbered 0 to 3; gtUsual, 0, is the default value.
 */
namespace SydeMex.CyriTia.WinForms.Common
{    
    public enum TFillType
    {
        gtUsual = 0,
        gtToBottom = 1,
        gtToRight = 2,
        gtCenterToEdge = 3
    }
}
