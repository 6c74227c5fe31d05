/*
 * Values are powers of two; an unset field holds 0, which matches no member.
 */
namespace SydeMex.CyriTia.WinForms.Common
{ 
    public enum TTextDirection
    {
        Horizontal = 1,
        ToBottom = 2,
        ToTop = 4
    }
}
