/*
 * Item kinds numbered 0 to 7 in declaration order; itNone, 0, is the default.
 */
namespace SydeMex.WinForms.Desktop
{
    internal enum TItemsType
    {
        itNone,
        itMeasure,
        itHierAttribute,
        itHierParendChild,
        itUserDefined,
        itUDDateTime,
        itCalcMeasure,
        itCalcHierarchy,
    }
}
