/*
 * Two gradient modes; Continuous is 0 and so the default value.
 */
namespace SydeMex.CyriTia.WinForms.Common
{   
    public enum TGradientType
    {
        Continuous,
        Discrete
    }
}
