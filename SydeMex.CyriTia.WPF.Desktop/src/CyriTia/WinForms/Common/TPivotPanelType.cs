/*
 * Panel kinds as bit flags; each single kind is a power of two, and composite members combine them
 * so one mask test covers several kinds.
 */
namespace SydeMex.CyriTia.WinForms.Common
{
    enum TPivotPanelType
    {
        pptNone = 0,
        pptCol = 1,
        pptRow = 2,
        pptPage = 4,
        pptMeasurePlacement = 8,
        pptHierarchyPRP = pptCol | pptPage | pptRow, //7
        pptMeasure = 16,
        pptSeries = 32,
        pptListSeries = 64,
        pptNewListSeries = 128,
        pptListListSeries = 256,
        /// <summary>
        /// 791 is 512+256+16+4+2+1, the Tree, ListListSeries, Measure, Page, Row and Col bits.
        /// </summary>
        pptPivotAny = 791,
        pptTree = 512,
        pptGrid = 1024,
        pptChangerMain = 2048,
        pptChangerList = 4096,
        pptChangerMainSettings = 8192,
        pptChangerColor = 16384,
        pptChangerSize = 32768,
        pptChangerShape = 65536,
        pptChangerDetails = 131072,
        /// <summary>
        /// Adding distinct single bits equals OR here: 16384+32768+65536+131072 gives 245760.
        /// </summary>
        pptChangerAny = pptChangerColor + pptChangerDetails + pptChangerShape + pptChangerSize,
        pptChangerAnyMeasureOnly = pptChangerColor + pptChangerSize,//49152
        pptChangerColorSettings = 262144,
        pptChangerSizeSettings = 524288,
        pptChangerDetailsSettings = 1048576,
        pptChangerShapeSettings = 2097152,
        pptQuickFilter = 4194304,
        /// <summary>
        /// The four settings bits sum to 3932160.
        /// </summary>
        pptChangerAnySetting = pptChangerColorSettings + pptChangerDetailsSettings + pptChangerShapeSettings + pptChangerSizeSettings
    }
}
