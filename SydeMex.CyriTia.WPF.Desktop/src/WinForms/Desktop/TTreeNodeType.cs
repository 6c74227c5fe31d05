/*
 * Tree node kinds numbered 0 to 17 in declaration order; ntNone is the default, and inserting a
 * member renumbers every later one, so ntInfoAttrubute is now 17.
 */
namespace SydeMex.WinForms.Desktop
{
    internal enum TTreeNodeType
    {
        ntNone,
        ntMeasureRoot,
        itMeasure,
        ntNewMeasure,
        itKPIRoot,
        itKPI,
        ntDimenstion,
        ntHierAttr,
        ntHierUserDefined,
        ntHierChildAttr,
        ntHierParentChild,
        ntNewUserDefined,
        ntNewDimention,
        ntCalculatedHier,
        ntCalculatedMeas,
        ntNewCalculatedHier,
        ntNewCalculatedMeas,
        ntInfoAttrubute,
    }
}
