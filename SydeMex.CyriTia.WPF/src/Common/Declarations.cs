/*
 * Declares shared enumerations for the grid, chart and cube engine. They cover grid event kinds,
 * hierarchy and member attributes, layout areas, filter conditions, drill and stream-content
 * flags, value type codes, session keys, and the numeric tags that mark fields and object
 * boundaries when data is serialized. None of these types holds state or behaviour, so their
 * meaning lies entirely in their numbers. Changing an existing member's value changes what a
 * stored or compared number means, and several enums number their members implicitly, so inserting
 * a member shifts every later value. Most enums also carry alias names that share a value with a
 * primary member, so a switch can have only one label per number, and ToString on such a value may
 * give any of the names that share it.
 */
using Microsoft.VisualBasic;
using System;
using System.Data.Common;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
namespace SydeMex.CyriTia.WPF.Common
{
/// <summary>
/// Types of events in OLAPGrid.
/// </summary>
public enum TGridEventType
{
    /// <summary>
    /// Values are set explicitly from 0 to 17, one per event kind. The alias names below reuse
    /// these numbers, so the enum has 18 distinct values although it lists 23 names.
    /// </summary>
    geEndUpdate = 0,
    geRebuildNodes = 1,
    geAddCalculatedMember = 2,
    geAddGroup = 3,
    geDeleteCustomMember = 4,
    geClearGroup = 5,
    geMoveMemberToGroup = 6,
    geMoveMemberFromGroup = 7,
    geDrillAction = 8,
    geSwapMember = 9,
    gePivotAction = 10,
    geFilterAction = 11,
    geActiveChanged = 12,
    geValueSortingChanged = 13,
    geCancelHistory = 14,
    geChangeCubeStructure = 15,
    geCellSetModeChanged = 16,
    geEndInitLayout = 17,
    /// <summary>
    /// Each alias shares a number with a primary member. geStructureChanged and
    /// oeGridStructureChanged are both 15 (geChangeCubeStructure), geFilterChanged is 11,
    /// etCubeStateChanged is 12 and etRefreshDone is 0. A switch with a case for an alias next to
    /// its primary gets a duplicate-label compile error.
    /// </summary>
    geStructureChanged = geChangeCubeStructure,
    oeGridStructureChanged = geChangeCubeStructure,
    geFilterChanged = geFilterAction,
    etCubeStateChanged = geActiveChanged,
    etRefreshDone = geEndUpdate
}
/// <summary>
/// Available appearance for hierarchy
/// </summary>
public enum THierarchyAppearance
{
    /// <summary>
    /// haNormal is 0, so an uninitialized field of this type holds haNormal.
    /// </summary>
    haNormal = 0,
    haATypical = 1
}
/// <summary>
/// Specifies data type for members in hierarchy levels.
/// </summary>
public enum THierarchyDataType
{
    /// <summary>
    /// htCommon is 0 and is also reached through the alias dtUnknown, so an unset field reads as
    /// the common type rather than a specific one. htMeasures (4) has no alias.
    /// </summary>
    htCommon = 0,
    htNumbers = 1,
    htStrings = 2,
    htDates = 3,
    htMeasures = 4,
    /// <summary>
    /// The dt and hdt names repeat the ht values: dtNumeric is 1 and dtString is 2, while dtTime
    /// and hdtTime are both 3. Comparing against either spelling gives the same result.
    /// </summary>
    dtNumeric = htNumbers,
    dtString = htStrings,
    dtTime = htDates,
    hdtTime = htDates,
    dtUnknown = htCommon
}
/// <summary>
/// Provides data on hierarchy origin
/// </summary>
public enum THierarchyOrigin
{
    /// <summary>
    /// hoUnknown (0) is the default value and is also spelled hoEmpty below. FactTable (9) is the
    /// only member without the ho prefix, and it has no alias.
    /// </summary>
    hoUnknown = 0,
    hoAttribute = 1,
    hoParentChild = 2,
    hoUserDefined = 3,
    hoNamedSet = 4,
    hoHierarchy = 5,
    hoModifiedByUser = 6,
    hoUDderivedAttributes = 7,
    hoAttr_param = 8,
    FactTable = 9,
    hoEmpty = hoUnknown,
    /// <summary>
    /// The it aliases map onto values 1 to 3 only, so values 4 to 9 have no it spelling.
    /// </summary>
    itAttribute = hoAttribute,
    itParentChild = hoParentChild,
    itUserDefined = hoUserDefined
}
/// <summary>
/// Describes hierarchy state.
/// </summary>
/// <seealso cref="CubeHierarchy.GetState()"/>
[Flags]
public enum THierarchyState
{
    /// <summary>
    /// Each state is a separate bit, so states combine with |. For example, hsInitialized |
    /// hsActive is 0x3, and adding hsActiveExpanded gives 0x7. hsNone is 0, so HasFlag(hsNone) is
    /// true for every value; test for it with == instead.
    /// </summary>
    hsNone = 0x0,
    hsInitialized = 0x1,
    hsActive = 0x2,
    hsActiveExpanded = 0x4,
    /// <summary>
    /// tpsCalculatedMeasure takes the next free bit, 0x8, so it can be set alongside the three
    /// hierarchy bits without overlapping them.
    /// </summary>
    tpsCalculatedMeasure = 0x8
}
/// <summary>
/// Types of intelligence measure
/// </summary>
public enum TIntelligenceType
{
    /// <summary>
    /// itCustom is 0 and is the default. itMemberToDate and itMemberGrowth are fixed at 1 and 2.
    /// </summary>
    itCustom = 0,
    itMemberToDate = 1,
    itMemberGrowth = 2
}
/// <summary>
/// Specifies areas where objects can be placed.
/// </summary>
public enum TLayoutArea
{
    /// <summary>
    /// The member is in the rows.
    /// </summary>
    /// <remarks>
    /// This is the same as <b>lrRow</b>
    /// </remarks>
    laRow,
    /// <summary>
    /// The member is in the columns.
    /// </summary>
    /// <remarks>
    /// This is the same as <b>lrColumn</b>
    /// </remarks>
    laColumn,
    /// <summary>
    /// Data for colors in chart
    /// </summary>
    laColor,
    /// <summary>
    /// Data for size in chart
    /// </summary>
    laSize,
    /// <summary>
    /// Data for shape in chart
    /// </summary>
    laShape,
    /// <summary>
    /// Data for details in chart
    /// </summary>
    laDetails,
    /// <summary>
    /// Selected members of level will be displayed in tree mode
    /// </summary>
    /// <remarks>
    /// This is the same as <b>lrTree</b>
    /// </remarks>
    laTree,
    /// <summary>
    /// Data for values in chart
    /// </summary>
    laValues,
    /// <summary>
    /// The object is hidden.
    /// </summary>
    /// <remarks>
    /// This is the same as <b>lrNone</b>
    /// </remarks>
    laNone,
    /// <summary>
    /// The member is in the pages.
    /// </summary>
    /// <remarks>
    /// This is the same as <b>lrPage</b>
    /// </remarks>
    laPage,
    /// <summary>
    /// From laAll on, values keep counting implicitly after laPage (9): laAll is 10, laDimGroup 11,
    /// None 12, Fixed 13, PivotTable 14, ChartLayout 15 and XAxisLayout 16. Inserting a member
    /// anywhere above shifts all of these and every alias that points at them.
    /// </summary>
    laAll,
    laDimGroup,
    /// <summary>
    /// None has its own value, 12, and is not the same as laNone (8). laNone == None is false, so
    /// code checking for a hidden area must pick the one it means.
    /// </summary>
    None,
    Fixed,
    PivotTable,
    ChartLayout,
    XAxisLayout,
    /// <summary>
    /// The row aliases all evaluate to laRow, which is 0 and therefore also default(TLayoutArea).
    /// An unset layout field reads as the row area, not as laNone.
    /// </summary>
    laRows = laRow,
    Rows = laRow,
    RowArea = laRow,
    la_Rows = laRow,
    // the chart reads a point value by these: gaColumns X, gaRowsAndColumns Y, gaColors color, gaRows size, gaPages shape
    gaRows = laSize,
    /// <summary>
    /// ChartRows maps to laRow (0), while gaRows above maps to laSize (3), so the two row-named
    /// chart members do not compare equal.
    /// </summary>
    ChartRows = laRow,
    laColumns = laColumn,
    laCol = laColumn,
    Columns = laColumn,
    ColumnArea = laColumn,
    la_Columns = laColumn,
    /// <summary>
    /// gaColumns is XAxisLayout (16), not laColumn (1), so it never equals laColumn, Columns or
    /// ColumnArea.
    /// </summary>
    gaColumns = XAxisLayout,
    laPages = laPage,
    la_Pages = laPage,
    /// <summary>
    /// gaPages is laShape (4), separate from the page aliases laPages and la_Pages, which are
    /// laPage (9).
    /// </summary>
    gaPages = laShape,
    ColorLayout = laColor,
    gaColors = laColor,
    SizeLayout = laSize,
    ShapeLayout = laShape,
    Details = laDetails,
    /// <summary>
    /// gaRowsAndColumns is laRow (0). Once stored, it equals laRow, Rows and ChartRows and cannot
    /// be told apart from them.
    /// </summary>
    gaRowsAndColumns = laRow,
    /// <summary>
    /// laMeasures is laValues (7), the same number used for chart values.
    /// </summary>
    laMeasures = laValues
}
/// <summary>
/// The two members are numbered 0 and 1 implicitly, with OnMeasureSource and View as aliases, so
/// mfrFactTable is the default.
/// </summary>
public enum TMeasureFilterRestriction
{
    mfrFactTable,
    mfrAggregatedValues,
    OnMeasureSource = mfrFactTable,
    View = mfrAggregatedValues
}
/// <summary>
/// Specifies position of the measures on the axis.
/// </summary>
/// <remarks>
/// This type is used in following cases:
/// - To specify the measure position in the grid. (<see cref="CubeMeasures.Position"/>).
/// </remarks>
public enum TMeasurePosition
{
    /// <summary>
    /// mpFirst is 0 and so is the position an unset field holds.
    /// </summary>
    mpFirst,
    mpLast
}
public enum TMeasureShowModeType
{
    /// <summary>
    /// smSpecifiedByEvent is 0, so default(TMeasureShowModeType) means the event-specified mode,
    /// not smNormal, which is 1.
    /// </summary>
    smSpecifiedByEvent,
    smNormal,
    smPercentRowTotal,
    smPercentColTotal,
    smPercentParentRowItem,
    smPercentParentColItem,
    smRowRank,
    smColumnRank,
    smPercentGrandTotal,
    /// <summary>
    /// The KPI modes take the implicit values 9 to 13, following smPercentGrandTotal at 8. Adding a
    /// mode above them renumbers all five.
    /// </summary>
    smKPIValue,
    smKPIGoal,
    smKPIStatus,
    smKPITrend,
    smKPIWeight
}
/// <summary>
/// Specifies filtering mode for recordset before cube generating. (Used in <b>OLAPGrid1.Cube.DeniedRecordsMode</b> property).
/// </summary>
public enum TMemberIsNull
{
    /// <summary>
    /// The four members count 0 to 3, so nmIgnoreRecord is the value an unset field holds.
    /// </summary>
    nmIgnoreRecord,
    nmRaiseException,
    nmUnknownMemberHidden,
    nmUnknownMemberVisible
}
public enum TMemberType
{
    /// <summary>
    /// Members count implicitly from mtUnknown (0) to mtSummary (6), and mtUnknown is the default.
    /// </summary>
    mtUnknown,
    mtCommon,
    mtCalculated,
    mtMeasure,
    mtGroup,
    mtMeasureMode,
    mtSummary,
    /// <summary>Calculated members report mtOther (the demos test either spelling).</summary>
    mtOther = mtCalculated,
    /// <summary>
    /// Measure is 3 like mtMeasure, mt_Calculated is 2 like mtCalculated and mtOther, and mtRegular
    /// is 1 like mtCommon. None of the aliases adds a new value.
    /// </summary>
    Measure = mtMeasure,
    mt_Calculated = mtCalculated,
    mtRegular = mtCommon
}
/// <summary>
/// Specifies members sorting mode in hierarchy editor.
/// </summary>
public enum TMembersSortType
{
    /// <summary>
    /// msTypeRelated is 0 and the default. SortDescending below is an alias of msNameDesc (2), and
    /// msNameAsc (1) has no alias.
    /// </summary>
    msTypeRelated,
    msNameAsc,
    msNameDesc,
    SortDescending = msNameDesc
}
public enum TMembersWithData
{
    /// <summary>
    /// Values run 0 to 3 implicitly, with dmLeafMembersOnly as the default.
    /// </summary>
    dmLeafMembersOnly,
    dmNonLeafDataException,
    dmNonLeafDataHidden,
    dmNonLeafDataVisible
}
/// <summary>
/// The filter conditions that can be applied.
/// </summary>
/// <seealso cref="TOLAPFilterCondition"/>
/// <remarks>
/// Members or measures can be filtered by these conditions based on their value. (<see cref="CubeHierarchy.ShowTopLevelFilter"/>, <see cref="CubeHierarchy.ShowLevelFilter"/>, <see cref="CubeMeasures.Filter"/>).
/// </remarks>
public enum TOLAPFilterCondition
{
    /// <summary>
    /// Apart from fcFirstTen, conditions come in pairs where an odd code is the test and the next
    /// even code is its negation: 1/2, 11/12, 13/14, 21/22, 101/102, 103/104 and 111/112. Codes
    /// under 100 are equality, comparison and range tests, 101 to 112 are text matches, and 201 is
    /// fcFirstTen. No member is 0, so default(TOLAPFilterCondition) names no condition.
    /// </summary>
    fcEqual = 1,
    fcNotEqual = 2,
    fcStartsWith = 101,
    fcNotStartsWith = 102,
    fcEndsWith = 103,
    fcNotEndsWith = 104,
    fcContains = 111,
    fcNotContains = 112,
    /// <summary>
    /// fcNotLess (12) means greater-or-equal and fcNotGreater (14) means less-or-equal. That is why
    /// the aliases GreaterOrEqual and LessOrEqual below point at them.
    /// </summary>
    fcLess = 11,
    fcNotLess = 12,
    fcGreater = 13,
    fcNotGreater = 14,
    fcBetween = 21,
    fcNotBetween = 22,

    /// <summary>
    /// Shows the first 10 members
    /// </summary>
    /// <remarks>
    /// This value shows the first 10 members when the <b>ShowTopLevelFilter</b> or <b>ShowLevelFilter</b> properties are set to true.<br></br>
    /// This value is not valid for the <b>Filter</b> property in measures.
    /// </remarks>
    fcFirstTen = 201,
    /// <summary>
    /// The aliases drop the fc prefix. Equal and Equals are both 1, so either spelling selects
    /// fcEqual.
    /// </summary>
    Equal = fcEqual,
    Equals = fcEqual,
    NotEqual = fcNotEqual,
    StartsWith = fcStartsWith,
    DoesNotStartWith = fcNotStartsWith,
    EndsWith = fcEndsWith,
    DoesNotEndWith = fcNotEndsWith,
    Contains = fcContains,
    DoesNotContain = fcNotContains,
    Less = fcLess,
    GreaterOrEqual = fcNotLess,
    Greater = fcGreater,
    LessOrEqual = fcNotGreater,
    Between = fcBetween,
    NotBetween = fcNotBetween
}
/// <summary>
/// The filter types that can be applied.
/// </summary>
/// <seealso cref="CubeLevel.Filters"/>
public enum TOLAPFilterType
{
    /// <summary>
    /// Filter type value
    /// </summary>
    ftOnValue,
    /// <summary>
    /// Filter type caption
    /// </summary>
    ftOnCaption,
    /// <summary>
    /// Filter type date
    /// </summary>
    ftOnDate,
    /// <summary>
    /// The aliases reuse 0 to 2: ftMeasure is ftOnValue, Member is ftOnCaption and Date is
    /// ftOnDate.
    /// </summary>
    ftMeasure = ftOnValue,
    Member = ftOnCaption,
    Date = ftOnDate
}
/// <summary>
/// Provides data on the possible drill actions for corresponding members
/// </summary>
[Flags]
public enum TPossibleDrillActions
{
    /// <summary>
    /// Each action is a bit, so a member that allows both collapsing and the next level carries
    /// esCollapsed | esNextLevel = 0x5. Test with &amp; rather than ==, since one value can hold
    /// several actions.
    /// </summary>
    esNone = 0x0,
    esCollapsed = 0x1,
    esParentChild = 0x2,
    esNextLevel = 0x4,
    esNextHierarchy = 0x8,
    /// <summary>
    /// MemberUp takes bit 0x10, the next after esNextHierarchy (0x8), and has no alias. The aliases
    /// below add no bits: InPlace is 0x1, while LevelDown, daDrilldown and expandNextLevel are all
    /// 0x4.
    /// </summary>
    MemberUp = 0x10,
    InPlace = esCollapsed,
    LevelDown = esNextLevel,
    daDrilldown = esNextLevel,
    expandNextLevel = esNextLevel
}
internal enum TSessionKey
{
    /// <summary>
    /// Numbering starts at 1, so the keys run 1 to 9 (olapchart_scale is 9), and 0, the default,
    /// names no key.
    /// </summary>
    OLAPCubePermanent = 1,
    OLAPCubeVariable,
    olapgrid_cellcoordcol,
    olapgrid_cellcoordrow,
    olapgrid_heditor,
    olapgrid_hierarchy,
    olapgrid_sessionstate,
    mdcube_sessionstate,
    olapchart_scale
}
/// <summary>
/// Content to be serialized with OLAP Cube processing engine
/// </summary>
[Flags]
public enum TStreamContent
{
    /// <summary>
    /// All (7) is exactly CubeData | GridState | GridAppearance. So content &amp; CubeData is
    /// non-zero both for All and for any value built from CubeData plus other single flags.
    /// </summary>
    None = 0x0,
    CubeData = 1,
    GridState = 2,
    GridAppearance = 4,
    All = 7,
    scCube = CubeData,
    /// <summary>
    /// scPivot is GridState | GridAppearance = 6, which is everything except the cube data. scAll
    /// is 7.
    /// </summary>
    scPivot = GridState | GridAppearance,
    scAll = All
}
/// <summary>
/// Button type for toolBox
/// </summary>
public enum TToolBoxButtonType
{
    /// <summary>
    /// Connection button of CyriTiaManager.vsix sample
    /// </summary>
    ConnectButton,
    /// <summary>
    /// Saving layout button
    /// </summary>
    SaveLayoutButton,
    /// <summary>
    /// Loading layout button
    /// </summary>
    LoadLayoutButton,
    /// <summary>
    /// Incremental chart scale button
    /// </summary>
    IncScaleButton,
    /// <summary>
    /// Decremental chart scale button
    /// </summary>
    DecScaleButton,
    /// <summary>
    /// Reset chart scale button
    /// </summary>
    ResetScaleButton,
    /// <summary>
    /// JPEG exporting button
    /// </summary>
    JPEGButton,
    /// <summary>
    /// CSV exporting button
    /// </summary>
    CSVButton,
    /// <summary>
    /// HTML exporting button
    /// </summary>
    HTMLButton,
    /// <summary>
    /// PDF exporting button
    /// </summary>
    PDFButton,
    /// <summary>
    /// XLS exporting button
    /// </summary>
    XLSButton,
    /// <summary>
    /// Plain text exporting button
    /// </summary>
    TXTButton,
    /// <summary>
    /// XPS exporting button
    /// </summary>
    XPSButton,
    /// <summary>
    /// Custom exporting button
    /// </summary>
    CustomButton,
    /// <summary>
    /// Calculated measure button of CyriTiaManager.vsix sample
    /// </summary>
    MeasureButton,
    /// <summary>
    /// Calculated member button of CyriTiaManager.vsix sample
    /// </summary>
    CommonButton,
    /// <summary>
    /// Hiding top 2 panels of CyriTiaManager.vsix sample
    /// </summary>
    HideShowPanelsButton
}
public enum TTotalAppearance
{
    /// <summary>
    /// taFirst, taLast and taInvisible are 0 to 2. The taBefore, taAfter and taNone aliases reuse
    /// them, so taFirst is the default.
    /// </summary>
    taFirst,
    taLast,
    taInvisible,
    taBefore = taFirst,
    taAfter = taLast,
    taNone = taInvisible
}
public enum TValueSortingDirection
{
    /// <summary>
    /// sdAscending is 0 and the default. The vsd names are aliases of the same two values.
    /// </summary>
    sdAscending,
    sdDescending,
    vsdAscending = sdAscending,
    vsdDescending = sdDescending
}
/// <summary>
/// The byte base type limits every type code to one byte, and the listed codes 0 to 23 fit well
/// inside that range.
/// </summary>
public enum TValueType : byte
{
    /// <summary>
    /// Null is 0, the value default(TValueType) returns. Booleans get two codes, False (1) and True
    /// (2), so the truth value is carried by the code itself.
    /// </summary>
    Null = 0,
    False = 1,
    True = 2,
    Byte = 3,
    SByte = 4,
    Int16 = 5,
    UInt16 = 6,
    Int32 = 7,
    UInt32 = 8,
    Int64 = 9,
    UInt64 = 10,
    Char = 11,
    DateTime = 12,
    Type = 13,
    String = 14,
    Guid = 15,
    Object = 16,
    Decimal = 17,
    Double = 18,
    Single = 19,
    Binary = 20,
    StreamedObject = 21,
    TypedStreamedObject = 22,
    Stream = 23
}
public enum TWritebackMethod
{
    /// <summary>
    /// The four methods are set explicitly to 0 to 3, and wmEqualAllocation is the default.
    /// </summary>
    wmEqualAllocation = 0,
    wmEqualIncrement = 1,
    wmWeightedAllocation = 2,
    wmWeightedIncrement = 3
}
/// <summary>
/// Tags as XML identifiers for Serial-Deserial process in Axis Manager
/// </summary>
internal enum Tags
{
    /// <summary>
    /// Tags are grouped by object. A group starts at a value whose low byte is 0x00, its fields
    /// count up from there, and its end marker has low byte 0xFF. For example, tgDataColumn is
    /// 0xA00, its fields run 0xA01 to 0xA09, and tgDataColumn_EOT is 0xAFF. tgStep (0x100) is the
    /// distance between neighbouring group starts, as from tgDataColumn (0xA00) to tgDataIndex
    /// (0xB00).
    /// </summary>
    tgStep = 0x100,
    /// <summary>
    /// tgLast (0xFF) is the low byte shared by the end markers, so (tag &amp; 0xFF) == 0xFF picks
    /// out an end marker. It also equals tgList_EOT.
    /// </summary>
    tgLast = 0xFF,
    /// <summary>
    /// tgList is 0, the default value of Tags. Its group has the smaller layout 0x00 to 0x03, with
    /// tgList_EOT at 0xFF. Array, rsIList, tsBeginOfList and start all equal it.
    /// </summary>
    tgList = 0x00,
    tgList_Count = 0x01,
    tgList_ItemType = 0x02,
    tgList_Item = 0x03,
    tgList_EOT = 0xFF,
    tgDataColumn = 0xA00,
    tgDataColumn_DataType = 0xA01,
    tgDataColumn_ColumnName = 0xA02,
    tgDataColumn_Caption = 0xA03,
    tgDataColumn_SourceColumnName = 0xA04,
    tgDataColumn_SourceColumnFormat = 0xA05,
    tgDataColumn_Calculated = 0xA06,
    tgDataColumn_Size = 0xA07,
    tgDataColumn_BIType = 0xA08,
    tgDataColumn_IsBLOB = 0xA09,
    tgDataColumn_EOT = 0xAFF,
    tgDataIndex = 0xB00,
    tgDataIndex_IndexName = 0xB01,
    tgDataIndex_Ordinal = 0xB02,
    tgDataIndex_KeyColumn = 0xB03,
    tgDataIndex_Stream = 0xB04,
    tgDataIndex_EOT = 0xBFF,
    tgDataRelation = 0xC00,
    tgDataRelation_RelationName = 0xC01,
    tgDataRelation_ChildTable = 0xC02,
    tgDataRelation_ParentTable = 0xC03,
    tgDataRelation_ChildColumns = 0xC04,
    tgDataRelation_ParentColumns = 0xC05,
    tgDataRelation_EOT = 0xCFF,
    tgDataTable = 0xD00,
    tgDataTable_TableName = 0xD01,
    tgDataTable_OriginalTable = 0xD02,
    tgDataTable_Columns = 0xD03,
    tgDataTable_Indexes = 0xD04,
    tgDataTable_SelfRelationColumn = 0xD05,
    tgDataTable_DbStreamSize = 0xD06,
    tgDataTable_IncludeStreams = 0xD07,
    tgDataTable_DbStream = 0xD08,
    tgDataTable_MemoStream = 0xD09,
    tgDataTable_UsedInCube = 0xD0A,
    tgDataTable_LevelsCount = 0xD0B,
    tgDataTable_EOT = 0xDFF,
    tgDataSet = 0xE00,
    tgDataSet_WorkingDirectory = 0xE01,
    tgDataSet_Tables = 0xE02,
    tgDataSet_Relations = 0xE03,
    tgDataSet_EOT = 0xEFF,
    tgWorkingDirectory = 0xF00,
    tgWorkingDirectory_UseSystemTemp = 0xF01,
    tgWorkingDirectory_CustomDirectory = 0xF02,
    tgWorkingDirectory_RandomDirectory = 0xF03,
    tgWorkingDirectory_EOT = 0xFFF,
    /// <summary>
    /// From here, group starts use four hex digits, such as 0x1000 and 0x1100, but the same layout
    /// holds: the fields of tgInternalFactTable run 0x1001 to 0x1005 and its end marker is 0x10FF.
    /// </summary>
    tgInternalFactTable = 0x1000,
    tgInternalFactTable_RecordCount = 0x1001,
    tgInternalFactTable_LevelCount = 0x1002,
    tgInternalFactTable_MeasureCount = 0x1003,
    tgInternalFactTable_Row = 0x1004,
    tgInternalFactTable_DateCount = 0x1005,
    tgInternalFactTable_EOT = 0x10FF,
    tgPermanentCubeData = 0x1100,
    tgPermanentCubeData_Guid = 0x1101,
    tgPermanentCubeData_Dataset = 0x1102,
    tgPermanentCubeData_InternalFactTable = 0x1103,
    tgPermanentCubeData_FactTableName = 0x1104,
    tgPermanentCubeData_EOT = 0x11FF,
    tgVariableCubeData = 0x1200,
    tgVariableCubeData_Dimensions = 0x1201,
    tgVariableCubeData_Measures = 0x1202,
    tgVariableCubeData_LevelsList = 0x1203,
    tgVariableCubeData_Active = 0x1204,
    tgVariableCubeData_EOT = 0x12FF,
    tgInfoAttribute = 0x1300,
    tgInfoAttribute_SourceField = 0x1301,
    tgInfoAttribute_DisplayName = 0x1302,
    tgInfoAttribute_UniqueName = 0x1303,
    tgInfoAttribute_Description = 0x1304,
    tgInfoAttribute_FieldType = 0x1305,
    tgInfoAttribute_DisplayMode = 0x1306,
    tgInfoAttribute_EOT = 0x13FF,
    tgCubeLevel = 0x1400,
    tgCubeLevel_FirstLevelMembersCount = 0x1401,
    tgCubeLevel_DisplayName = 0x1402,
    tgCubeLevel_UniqueName = 0x1403,
    tgCubeLevel_Description = 0x1404,
    tgCubeLevel_MDXLevelIndex = 0x1405,
    tgCubeLevel_MembersCount = 0x1406,
    tgCubeLevel_LevelType = 0x1407,
    tgCubeLevel_FormatString = 0x1408,
    tgCubeLevel_SourceHierarchy = 0x1409,
    tgCubeLevel_FetchedCount = 0x140A,
    tgCubeLevel_ID = 0x140B,
    tgCubeLevel_InfoAttributeName = 0x140C,
    tgCubeLevel_BIMembersType = 0x140D,
    tgCubeLevel_InfoAttributeClass = 0x140E,
    tgCubeLevel_EOT = 0x14FF,
    tgCubeHierarchy = 0x1500,
    tgCubeHierarchy_ChildrenCount = 0x1501,
    tgCubeHierarchy_NextLevelChildrenCount = 0x1502,
    tgCubeHierarchy_LeafMember = 0x1503,
    tgCubeHierarchy_Origin = 0x1504,
    tgCubeHierarchy_DisplayName = 0x1505,
    tgCubeHierarchy_UniqueName = 0x1506,
    tgCubeHierarchy_Description = 0x1507,
    tgCubeHierarchy_TotalCaption = 0x1508,
    tgCubeHierarchy_DisplayField = 0x1509,
    tgCubeHierarchy_ParentField = 0x150A,
    tgCubeHierarchy_IDField = 0x150B,
    tgCubeHierarchy_TypeOfMembers = 0x150C,
    tgCubeHierarchy_InfoAttributes = 0x150D,
    tgCubeHierarchy_CalculatedByRows = 0x150E,
    tgCubeHierarchy_Children = 0x150F,
    tgCubeHierarchy_FormatString = 0x1510,
    tgCubeHierarchy_MDXLevelNames = 0x1511,
    tgCubeHierarchy_DescriptionField = 0x1512,
    tgCubeHierarchy_DisplayFieldType = 0x1513,
    tgCubeHierarchy_ParentFieldType = 0x1514,
    tgCubeHierarchy_IDFieldType = 0x1515,
    tgCubeHierarchy_DisplayFolder = 0x1516,
    tgCubeHierarchy_DataTable = 0x1517,
    tgCubeHierarchy_MembersWithData = 0x1518,
    tgCubeHierarchy_MemberIsNull = 0x1519,
    tgCubeHierarchy_UnknownMemberName = 0x151A,
    tgCubeHierarchy_DiscretizationMethod = 0x151B,
    tgCubeHierarchy_DiscretizationBucketCount = 0x151C,
    tgCubeHierarchy_DiscretizationBucketFormat = 0x151D,
    tgCubeHierarchy_Alignment = 0x151E,
    tgCubeHierarchy_HierarchyAppearance = 0x151F,
    tgCubeHierarchy_TotalAppearance = 0x1520,
    tgCubeHierarchy_DenyResort = 0x1521,
    tgCubeHierarchy_DenyChangeTotalAppearance = 0x1522,
    tgCubeHierarchy_DenyRegroup = 0x1523,
    tgCubeHierarchy_DenyFilter = 0x1524,
    tgCubeHierarchy_DenyPopupOnCaptions = 0x1525,
    tgCubeHierarchy_DenyPopupOnLabels = 0x1526,
    tgCubeHierarchy_DenyHierarchyEditor = 0x1527,
    tgCubeHierarchy_DenySwapMembers = 0x1528,
    tgCubeHierarchy_NotVisible = 0x1529,
    tgCubeHierarchy_NotTakeFiltersIntoCalculations = 0x152A,
    tgCubeHierarchy_ShowEmptyLines = 0x152B,
    tgCubeHierarchy_BIType = 0x152C,
    tgCubeHierarchy_Levels = 0x152D,
    tgCubeHierarchy_MembersStream = 0x152E,
    tgCubeHierarchy_BaseNamedSetHierarchies = 0x152F,
    tgCubeHierarchy_DefaultMember = 0x1530,
    tgCubeHierarchy_EOT = 0x15FF,
    tgCubeMember = 0x1600,
    tgCubeMember_DisplayName = 0x1601,
    tgCubeMember_UniqueName = 0x1602,
    tgCubeMember_ShortName = 0x1603,
    tgCubeMember_Parent = 0x1604,
    tgCubeMember_Description = 0x1605,
    tgCubeMember_Ragged = 0x1606,
    tgCubeMember_ID = 0x1607,
    tgCubeMember_StringID = 0x1608,
    tgCubeMember_StringParentID = 0x1609,
    tgCubeMember_HideSystemGeneratedMember = 0x160A,
    tgCubeMember_Rank = 0x160B,
    tgCubeMember_LevelIndex = 0x160C,
    tgCubeMember_IsTotal = 0x160D,
    tgCubeMember_BIDate = 0x160E,
    tgCubeMember_InfoAttributes = 0x160F,
    tgCubeMember_IsLeaf = 0x1610,
    tgCubeMember_ChildrenCount = 0x1611,
    tgCubeMember_IsMDXCalculated = 0x1612,
    tgCubeMember_EOT = 0x16FF,
    tgMember = 0x1700,
    tgMember_UniqueName = 0x1701,
    tgMember_DisplayName = 0x1702,
    tgMember_ShortName = 0x1703,
    tgMember_Description = 0x1704,
    tgMember_MemberType = 0x1705,
    tgMember_Rank = 0x1706,
    tgMember_Visible = 0x1707,
    tgMember_Depth = 0x1708,
    tgMember_VirtualID = 0x1709,
    tgMember_ParentUniqueName = 0x170A,
    tgMember_Children = 0x170B,
    /// <summary>
    /// tgMember_Filtered is 0x1732, not the next number after tgMember_Children (0x170B). It stays
    /// inside the tgMember group, below its end marker 0x17FF, but cannot be found by counting on
    /// from the earlier fields.
    /// </summary>
    tgMember_Filtered = 0x1732,
    tgMember_EOT = 0x17FF,
    tgCalculatedMember = 0x1800,
    tgCalculatedMember_Position = 0x1801,
    tgCalculatedMember_Expresion = 0x1802,
    tgCalculatedMember_Inherited = 0x1803,
    tgCalculatedMember_EOT = 0x18FF,
    tgGroupMember = 0x1900,
    tgGroupMember_Position = 0x1901,
    tgGroupMember_Deleteable = 0x1902,
    tgGroupMember_Inherited = 0x1903,
    tgGroupMember_EOT = 0x19FF,
    tgHierarchy = 0x1A00,
    tgHierarchy_UniqueMembersCount = 0x1A01,
    tgHierarchy_ChildrenCount = 0x1A02,
    tgHierarchy_NextLevelChildrenCount = 0x1A03,
    tgHierarchy_LeafMember = 0x1A04,
    tgHierarchy_StaticMembersCount = 0x1A05,
    tgHierarchy_StaticMember = 0x1A06,
    tgHierarchy_VirtualMember = 0x1A07,
    /// <summary>
    /// tgHierarchy_UniqueName jumps from 0x1A07 to 0x1A1F. The following fields count on from there
    /// to tgHierarchy_DenyMultiselect at 0x1A39, still below the group's end marker 0x1AFF.
    /// </summary>
    tgHierarchy_UniqueName = 0x1A1F,
    tgHierarchy_Alignment = 0x1A20,
    tgHierarchy_DenyChangeTotalAppearance = 0x1A21,
    tgHierarchy_DenyFilter = 0x1A22,
    tgHierarchy_DenyHierarchyEditor = 0x1A23,
    tgHierarchy_DenyPopupOnCaptions = 0x1A24,
    tgHierarchy_DenyPopupOnLabels = 0x1A25,
    tgHierarchy_DenyRegroup = 0x1A26,
    tgHierarchy_DenyResort = 0x1A27,
    tgHierarchy_DenySwapMembers = 0x1A28,
    tgHierarchy_DisplayName = 0x1A29,
    tgHierarchy_Filtered = 0x1A2A,
    tgHierarchy_FormatString = 0x1A2B,
    tgHierarchy_Apearance = 0x1A2C,
    tgHierarchy_Initialized = 0x1A2D,
    tgHierarchy_Intelligence = 0x1A2E,
    tgHierarchy_Levels = 0x1A2F,
    tgHierarchy_OverrideSortMethods = 0x1A30,
    tgHierarchy_ShowEmptyLines = 0x1A31,
    tgHierarchy_SortType = 0x1A32,
    tgHierarchy_NotTakeFiltersIntoCalculations = 0x1A33,
    tgHierarchy_TotalAppearance = 0x1A34,
    tgHierarchy_TotalCaption = 0x1A35,
    tgHierarchy_NotUnfetchedMembersVisibility = 0x1A36,
    tgHierarchy_NotVisible = 0x1A37,
    tgHierarchy_MembersStream = 0x1A38,
    tgHierarchy_DenyMultiselect = 0x1A39,
    tgHierarchy_EOT = 0x1AFF,
    tgDataRow = 0x1B00,
    tgDataRow_Ignore = 0x1B01,
    tgDataRow_NonLeafData = 0x1B02,
    tgDataRow_Data = 0x1B03,
    tgDataRow_EOT = 0x1BFF,
    tgCubeMeasure = 0x1C00,
    tgCubeMeasure_DisplayName = 0x1C01,
    tgCubeMeasure_DisplayFolder = 0x1C02,
    tgCubeMeasure_Expression = 0x1C03,
    tgCubeMeasure_UniqueName = 0x1C04,
    tgCubeMeasure_Description = 0x1C05,
    tgCubeMeasure_DefaultFormat = 0x1C06,
    tgCubeMeasure_IsKPI = 0x1C07,
    tgCubeMeasure_KPIStatusImageIndex = 0x1C08,
    tgCubeMeasure_AggregateFunction = 0x1C09,
    tgCubeMeasure_CalculatedByRows = 0x1C0A,
    tgCubeMeasure_SourceField = 0x1C0B,
    tgCubeMeasure_FieldType = 0x1C0C,
    tgCubeMeasure_DataTable = 0x1C0D,
    tgCubeMeasure_Visible = 0x1C0E,
    tgCubeMeasure_MeasureID = 0x1C0F,
    tgCubeMeasure_NotVisibleInTree = 0x1C10,
    tgCubeMeasure_EOT = 0x1CFF,
    /// <summary>
    /// After tgCubeMeasure (0x1C00), group starts jump to 0x5100. From tgLevel through tgOLAPCube
    /// (0x6100) they again sit exactly one tgStep apart.
    /// </summary>
    tgLevel = 0x5100,
    tgLevel_Depth = 0x5101,
    tgLevel_Filters = 0x5102,
    tgLevel_Index = 0x5103,
    tgLevel_PagerSettings = 0x5104,
    tgLevel_SortType = 0x5105,
    tgLevel_TotalCaption = 0x5106,
    tgLevel_Filter = 0x5107,
    tgLevel_Visible = 0x5108,
    tgLevel_EOT = 0x51FF,
    tgFilter = 0x5200,
    tgFilter_BitmapURL = 0x5201,
    tgFilter_Name = 0x5202,
    tgFilter_Type = 0x5203,
    tgFilter_Condition = 0x5204,
    tgFilter_MeasureName = 0x5205,
    tgFilter_FirstValue = 0x5206,
    tgFilter_SecondValue = 0x5207,
    tgFilter_LevelName = 0x5208,
    tgFilter_EOT = 0x52FF,
    tgPagerSettings = 0x5300,
    tgPagerSettings_AllowPaging = 0x5301,
    tgPagerSettings_LinesInFrame = 0x5302,
    tgPagerSettings_EOT = 0x53FF,
    tgIntelligence = 0x5400,
    tgIntelligence_MeasuresCount = 0x5401,
    tgIntelligence_DisplayName = 0x5402,
    tgIntelligence_Expression = 0x5403,
    tgIntelligence_Type = 0x5404,
    tgIntelligence_Group = 0x5405,
    tgIntelligence_EOT = 0x54FF,
    tgDimension = 0x5500,
    tgDimension_NotVisible = 0x5501,
    tgDimension_UniqueName = 0x5502,
    tgDimension_Hierarchies = 0x5503,
    tgDimension_EOT = 0x55FF,
    tgMeasureShowMode = 0x5600,
    tgMeasureShowMode_Mode = 0x5601,
    tgMeasureShowMode_Visible = 0x5602,
    tgMeasureShowMode_Caption = 0x5603,
    tgMeasureShowMode_UniqueName = 0x5604,
    tgMeasureShowMode_BitmapUrl = 0x5605,
    tgMeasureShowMode_EOT = 0x56FF,
    tgMeasure = 0x5700,
    tgMeasure_UniqueName = 0x5701,
    tgMeasure_DefaultFormat = 0x5702,
    tgMeasure_Description = 0x5703,
    tgMeasure_DisplayFolder = 0x5704,
    tgMeasure_DisplayName = 0x5705,
    tgMeasure_Expression = 0x5706,
    tgMeasure_Function = 0x5707,
    tgMeasure_ID = 0x5708,
    tgMeasure_ShowModes = 0x5709,
    tgMeasure_Visible = 0x570A,
    tgMeasure_Filter = 0x570B,
    tgMeasure_NotVisibleInTree = 0x570C,
    tgMeasure_EOT = 0x57FF,
    tgLayout = 0x5800,
    tgLayout_RowNodes = 0x5801,
    tgLayout_ColumnNodes = 0x5802,
    tgLayout_PageNodes = 0x5803,
    tgLayout_RowAxis = 0x5804,
    tgLayout_ColumnAxis = 0x5805,
    tgLayout_PageAxis = 0x5806,
    tgLayout_MeasureLayout = 0x5807,
    tgLayout_MeasurePosition = 0x5808,
    tgLayout_ShowMeasureIfPossible = 0x5809,
    tgLayout_ShowMeasureModesIfPossible = 0x580A,
    tgLayout_DetailsAxis = 0x580B,
    tgLayout_XAxisMeasure = 0x580C,
    tgLayout_YAxisMeasures = 0x580D,
    tgLayout_ColorAxis = 0x580E,
    tgLayout_SizeAxis = 0x580F,
    tgLayout_ShapeAxis = 0x5810,
    tgLayout_EOT = 0x58FF,
    tgOLAPGrid = 0x5900,
    tgOLAPGrid_Measures = 0x5901,
    tgOLAPGrid_Dimensions = 0x5902,
    tgOLAPGrid_Layout = 0x5903,
    tgOLAPGrid_Mode = 0x5904,
    tgOLAPGrid_Cellset = 0x5905,
    tgOLAPGrid_Engine = 0x5906,
    tgOLAPGrid_MetadataGuid = 0x5907,
    tgOLAPGrid_FilteredHierarchies = 0x5908,
    tgOLAPGrid_XMLStream = 0x5909,
    tgOLAPGrid_HierarchiesDisplayMode = 0x590A,
    tgOLAPGrid_PivotingBehavior = 0x590B,
    tgOLAPGrid_EOT = 0x59FF,
    tgCellset = 0x5A00,
    tgCellset_OpenNodes = 0x5A01,
    tgCellset_ScrolledNodes = 0x5A02,
    tgCellset_SortingDirection = 0x5A03,
    tgCellset_SortedColumnIndex = 0x5A04,
    tgCellset_ExpandAllActions = 0x5A05,
    tgCellset_RowMetaMember = 0x5A06,
    tgCellset_ColMetaMember = 0x5A07,
    tgCellset_Comments = 0x5A08,
    tgCellset_EOT = 0x5AFF,
    tgRequest = 0x5B00,
    tgRequest_Members = 0x5B01,
    tgRequest_Levels = 0x5B02,
    tgRequest_Measure = 0x5B03,
    tgRequest_MeasureMode = 0x5B04,
    tgRequest_EOT = 0x5BFF,
    tgLine = 0x5C00,
    tgLine_ID = 0x5C01,
    tgLine_Measure = 0x5C02,
    tgLine_Requests = 0x5C03,
    tgLine_Mode = 0x5C04,
    tgLine_CacheKey = 0x5C05,
    tgLine_Depthes = 0x5C06,
    tgLine_OriginalColumnType = 0x5C07,
    tgLine_LineDataType = 0x5C08,
    tgLine_CurrentMap = 0x5C09,
    tgLine_HierID = 0x5C0A,
    tgLine_EOT = 0x5CFF,
    tgMetaLine = 0x5D00,
    tgMetaline_ID = 0x5D01,
    tgMetaline_Levels = 0x5D02,
    tgMetaline_IdxArray = 0x5D03,
    tgMetaline_HierArray = 0x5D04,
    tgMetaline_Lines = 0x5D05,
    tgMetaline_Limit = 0x5D06,
    tgMetaLine_EOT = 0x5DFF,
    tgEngine = 0x5E00,
    tgEngine_Levels = 0x5E01,
    tgEngine_Metalines = 0x5E02,
    tgEngine_EOT = 0x5EFF,
    tgCubeDimension = 0x5F00,
    tgCubeDimension_DisplayName = 0x5F01,
    tgCubeDimension_UniqueName = 0x5F02,
    tgCubeDimension_Description = 0x5F03,
    tgCubeDimension_DimensionType = 0x5F04,
    tgCubeDimension_Hierarchies = 0x5F05,
    tgCubeDimension_KeyHierName = 0x5F06,
    tgCubeDimension_EOT = 0x5FFF,
    tgMeasures = 0x6000,
    tgMeasures_MembersStream = 0x6001,
    tgMeasures_EOT = 0x60FF,
    tgOLAPCube = 0x6100,
    tgOLAPCube_DataSet = 0x6101,
    tgOLAPCube_FactTableName = 0x6102,
    tgOLAPCube_Measures = 0x6103,
    tgOLAPCube_Dimensions = 0x6104,
    tgOLAPCube_LevelName = 0x6105,
    tgOLAPCube_InternalFactTable = 0x6106,
    tgOLAPCube_Active = 0x6107,
    tgOLAPCube_LevelsList = 0x6108,
    tgOLAPCube_EOT = 0x61FF,
    /// <summary>
    /// tgCommonStream starts at 0x6400, so 0x6200 and 0x6300 are not used as group starts. From
    /// here, groups run one tgStep apart again up to tgMetaMember at 0x6D00.
    /// </summary>
    tgCommonStream = 0x6400,
    tgCommonStream_ProductID = 0x6401,
    tgCommonStream_VersionNumber = 0x6402,
    tgCommonStream_CompressionMethod = 0x6403,
    tgCommonStream_OLAPCube = 0x6404,
    tgCommonStream_UserData = 0x6405,
    tgCommonStream_GridState = 0x6406,
    tgCommonStream_EOT = 0x64FF,
    tgASPGridSessionState = 0x6500,
    tgASPGridSessionState_CubeId = 0x6501,
    tgASPGridSessionState_Length = 0x6502,
    tgASPGridSessionState_Stream = 0x6503,
    tgASPGridSessionState_EOT = 0x65FF,
    tgASPHierNode = 0x6600,
    tgASPHierNode_MemberName = 0x6601,
    tgASPHierNode_HasCustomMembers = 0x6602,
    tgASPHierNode_IsCustomMember = 0x6603,
    tgASPHierNode_Checked = 0x6604,
    tgASPHierNode_Expanded = 0x6605,
    tgASPHierNode_ParentName = 0x6606,
    tgASPHierNode_Children = 0x6607,
    tgASPHierNode_EOT = 0x66FF,
    tgASPHierNodes = 0x6700,
    tgASPHierNodes_Count = 0x6701,
    tgASPHierNodes_Frame1 = 0x6702,
    tgASPHierNodes_Frame2 = 0x6703,
    tgASPHierNodes_CurrentPage = 0x6704,
    tgASPHierNodes_ItemsInPage = 0x6705,
    tgASPHierNodes_TotalCount = 0x6706,
    tgASPHierNodes_EOT = 0x67FF,
    tgASPHierEditor = 0x6800,
    tgASPHierEditor_FilterString = 0x6801,
    tgASPHierEditor_HierarchyName = 0x6802,
    tgASPHierEditor_Root = 0x6803,
    tgASPHierEditor_ContextLevelName = 0x6804,
    tgASPHierEditor_EOT = 0x68FF,
    tgMDCubeSessionState = 0x6900,
    tgMDCubeSessionState_Stream = 0x6901,
    tgMDCubeSessionState_MDXSessionID = 0x6902,
    tgMDCubeSessionState_EOT = 0x69FF,
    tgMeasureFilter = 0x6A00,
    tgMeasureFilter_BitmapURL = 0x6A01,
    tgMeasureFilter_Condition = 0x6A02,
    tgMeasureFilter_FirstValue = 0x6A03,
    tgMeasureFilter_SecondValue = 0x6A04,
    tgMeasureFilter_RestrictsTo = 0x6A05,
    tgMeasureFilter_EOT = 0x6AFF,
    tgPageState = 0x6B00,
    tgPageState_Scale = 0x6B01,
    tgPageState_EOT = 0x6BFF,
    tgLineMap = 0x6C00,
    tgLineMap_Map = 0x6C01,
    tgLineMap_EOT = 0x6CFF,
    tgMetaMember = 0x6D00,
    tgMetaMember_Level = 0x6D01,
    tgMetaMember_Member = 0x6D02,
    tgMetaMember_Drilled = 0x6D03,
    tgMetaMember_EOT = 0x6DFF,
    /// <summary>
    /// tgDummy (0xFF00) has low byte 0x00 and lies above every group start and end marker listed
    /// here, so it never equals any of them.
    /// </summary>
    tgDummy = 0xFF00,
    /// <summary>
    /// The names from here to the end repeat values defined above, except LineDataType and
    /// OriginalLineDataType. As a result, seven names now stand for 0xFF: tgLast, tgList_EOT, EOF,
    /// rsIListEnd, tsEndOfList, EndOfList and end.
    /// </summary>
    Array = tgList,
    Count = tgList_Count,
    Item = tgList_Item,
    EOF = tgList_EOT,
    rsIList = tgList,
    rsCapacity = tgList_Count,
    rsIStreamedObject = tgList_Item,
    rsIListEnd = tgList_EOT,
    tsBeginOfList = tgList,
    tsXMLCount = tgList_Count,
    tsStreamedObject = tgList_Item,
    tsEndOfList = tgList_EOT,
    EndOfList = tgList_EOT,
    /// <summary>
    /// LineDataType (0xA0A) and OriginalLineDataType (0xA0B) are new values, not aliases. They fall
    /// inside the tgDataColumn group, after tgDataColumn_IsBLOB (0xA09) and before tgDataColumn_EOT
    /// (0xAFF).
    /// </summary>
    LineDataType = 0xA0A,
    OriginalLineDataType = 0xA0B,
    /// <summary>
    /// BeginObject through EndObject rename the whole tgDataColumn group, 0xA00 to 0xAFF, so code
    /// comparing against either set of names sees the same numbers.
    /// </summary>
    BeginObject = tgDataColumn,
    DataType = tgDataColumn_DataType,
    ColumnName = tgDataColumn_ColumnName,
    Caption = tgDataColumn_Caption,
    SourceColumnName = tgDataColumn_SourceColumnName,
    SourceColumnFormat = tgDataColumn_SourceColumnFormat,
    Calculated = tgDataColumn_Calculated,
    Size = tgDataColumn_Size,
    BIType = tgDataColumn_BIType,
    IsBLOB = tgDataColumn_IsBLOB,
    EndObject = tgDataColumn_EOT,
    /// <summary>
    /// The ts index names cover the tgDataIndex group field for field, from tsIndexItem (0xB00)
    /// through tsIndexDataStream (0xB04) to tsEndOfIndexItem (0xBFF).
    /// </summary>
    tsIndexItem = tgDataIndex,
    tsIndexName = tgDataIndex_IndexName,
    tsIndexOrdinal = tgDataIndex_Ordinal,
    tsIndexKeyColumn = tgDataIndex_KeyColumn,
    tsIndexDataStream = tgDataIndex_Stream,
    tsEndOfIndexItem = tgDataIndex_EOT,
    rsRelation = tgDataRelation,
    rsRelationName = tgDataRelation_RelationName,
    rsChildTableName = tgDataRelation_ChildTable,
    rsParentTableName = tgDataRelation_ParentTable,
    rsChildColumns = tgDataRelation_ChildColumns,
    rsParentColumns = tgDataRelation_ParentColumns,
    rsRelationEnd = tgDataRelation_EOT,
    /// <summary>
    /// The ts table names cover every tgDataTable value from 0xD00 to 0xD0B plus the end marker
    /// 0xDFF. Two words differ: tsExportData is tgDataTable_IncludeStreams (0xD07) and
    /// tsAdditionalLevelCount is tgDataTable_LevelsCount (0xD0B).
    /// </summary>
    tsTable = tgDataTable,
    tsTableName = tgDataTable_TableName,
    tsOriginalTableName = tgDataTable_OriginalTable,
    tsColumns = tgDataTable_Columns,
    tsIndexes = tgDataTable_Indexes,
    tsSelfRelationColumn = tgDataTable_SelfRelationColumn,
    tsDbStreamSize = tgDataTable_DbStreamSize,
    tsExportData = tgDataTable_IncludeStreams,
    tsDbStream = tgDataTable_DbStream,
    tsMemoStream = tgDataTable_MemoStream,
    tsUsedInCube = tgDataTable_UsedInCube,
    tsAdditionalLevelCount = tgDataTable_LevelsCount,
    tsEnd = tgDataTable_EOT,
    /// <summary>
    /// Only three dataset values have aliases: TDataSet (0xE00), TDataSet_fTables (0xE02) and
    /// TDataSet_fRelations (0xE03). tgDataSet_WorkingDirectory and tgDataSet_EOT have none.
    /// </summary>
    TDataSet = tgDataSet,
    TDataSet_fTables = tgDataSet_Tables,
    TDataSet_fRelations = tgDataSet_Relations,
    tsBeginOfWorkingDirectory = tgWorkingDirectory,
    tsUseSystemTemp = tgWorkingDirectory_UseSystemTemp,
    tsCustomDirectory = tgWorkingDirectory_CustomDirectory,
    tsRandomDirectory = tgWorkingDirectory_RandomDirectory,
    tsEndOfWorkingDirectory = tgWorkingDirectory_EOT,
    /// <summary>
    /// start is 0x00 and end is tgLast (0xFF), the same numbers as tgList and tgList_EOT.
    /// </summary>
    start = 0x00,
    end = tgLast,
    /// <summary>
    /// The lower-case fact table names map onto 0x1000 to 0x1005, with dateCount as
    /// tgInternalFactTable_DateCount. The group's end marker 0x10FF gets no lower-case alias.
    /// </summary>
    facttable = tgInternalFactTable,
    recordCount = tgInternalFactTable_RecordCount,
    levelCount = tgInternalFactTable_LevelCount,
    measureCount = tgInternalFactTable_MeasureCount,
    factTableItem = tgInternalFactTable_Row,
    dateCount = tgInternalFactTable_DateCount,
    /// <summary>
    /// The tgOLAPCubeDataPerm and tgOLAPCubeDataVar names repeat the tgPermanentCubeData (0x1100)
    /// and tgVariableCubeData (0x1200) groups. tgOLAPCubeDataPerm_Name is 0x1101, the same value as
    /// tgPermanentCubeData_Guid.
    /// </summary>
    tgOLAPCubeDataPerm = tgPermanentCubeData,
    tgOLAPCubeDataPerm_Name = tgPermanentCubeData_Guid,
    tgOLAPCubeDataPerm_DataSet = tgPermanentCubeData_Dataset,
    tgOLAPCubeDataPerm_InternalFactTable = tgPermanentCubeData_InternalFactTable,
    tgOLAPCubeDataPerm_FactTableName = tgPermanentCubeData_FactTableName,
    tgOLAPCubeDataPerm_EOT = tgPermanentCubeData_EOT,
    tgOLAPCubeDataVar = tgVariableCubeData,
    tgOLAPCubeDataVar_Dimensions = tgVariableCubeData_Dimensions,
    tgOLAPCubeDataVar_Measures = tgVariableCubeData_Measures,
    tgOLAPCubeDataVar_LevelsList = tgVariableCubeData_LevelsList,
    tgOLAPCubeDataVar_Active = tgVariableCubeData_Active,
    tgOLAPCubeDataVar_EOT = tgVariableCubeData_EOT
}
/// <summary>
/// This enumeration specifies showed windows in the OLAPGrid.
/// </summary>
public enum TrsShowAreasOLAPGrid
{
    /// <summary>
    /// The four members count 0 to 3 implicitly, so an unset value of this type is rsAll.
    /// </summary>
    rsAll,
    rsPivot,
    rsDataOnly,
    rsTreeOnly
}
}
