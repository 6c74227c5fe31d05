/*
 * Image identifiers where None is -1 and Root is 0; each later member counts up by one, so level1
 * is 17 and level5 is 21, and a member inserted mid-list shifts every later value.
 */
namespace SydeMex.CyriTia.WinForms.Common
{    
    enum TOLAPControlGeneral_TImages
    {
        /// <summary>
        /// An unset field holds 0, which is Root, not None.
        /// </summary>
        None = -1,
        Root,
        MeasuresRoot,
        picKPI,
        NamedSets,
        NamedSetsHier,
        Folder,
        FolderOpened,
        MeasureFile,
        FolderDimen,
        hoAttribute,
        hoUserDefined,
        hoParentChild,
        CalcHierarchy,
        CalcMeasure,
        hoEmpty,
        NewDocument,
        hoInfoAttribute,
        level1,
        level2,
        level3,
        level4,
        level5
    }
}
