/*
 * Declares the enumerations that the grid, cube, printing and export code choose their modes and
 * kinds from, in three namespaces. Several of them give a member extra names: an alias takes that
 * member's value, so both names compare equal and convert to the same number.
 */
namespace SydeMex.CyriTia.WPF.Common
{
    public enum TCellType
    {
        /// <summary>
        /// Members without a set value count up from zero, so ctData is 0 and Chart is 7; the
        /// aliases below add names, not values.
        /// </summary>
        ctData, ctMember, ctLevel, ctImage, ctMetadata, ct_Specific, ct_Template, Chart,
        /// <summary>
        /// When one value has two names, ToString may give back either of them.
        /// </summary>
        ct_Data = ctData, tcData = ctData, Data = ctData,
        ct_Member = ctMember, MemberCell = ctMember, Header = ctMember,
        HierarchyCell = ctLevel
    }

    public enum TCellsetMode { cmGrid, cmChart, cmCube, cmSimple, Chart = cmChart }

    public enum TCustomMemberPosition { cmpAfter, cmpGeneralOrder, cmpLast, cmpFirst, laAfter = cmpAfter, LastChild = cmpLast, First = cmpFirst }

    public enum TBIMembersType
    {
        bimtNone, bimtYear, bimtHalfYear, bimtQuarter, bimtMonthNumber, bimtMonthShort, bimtMonthLong, bimtWeek,
        bimtWeekDayShort, bimtWeekDayLong, bimtMonthDay, bimtYearDay, bimtHour, bimtMinute, bimtSecond, mtAttribute,
        /// <summary>
        /// All three names here are 0, which is also the value of an unset field.
        /// </summary>
        bimBIMembersNone = bimtNone, _None = bimtNone
    }

    /// <summary>
    /// Stdev and StdevP are aliases of StdDev and StdDevP and differ from them only in letter case.
    /// </summary>
    public enum TFunction { Sum, Count, DistinctCount, Min, Max, Avg, Median, StdDev, StdDevP, Var, VarP, Array, stCalculated, Stdev = StdDev, StdevP = StdDevP }

    public enum TPageBreakMode { pbColumns, pbRows }

    public enum TGridCells { Data, DataTotal, Group, Level, Member, MemberTotal }

    public enum AttributeDispalyMode { Disabled, ShowTooltip, ShowBoth }

    public enum TDrillThroughMethod { ByID, ByNames, DBDimensions = ByNames }

    public enum HierarchiesDisplayMode { AllLevels, FirstLevelAndAllNodes }

    public enum PivotingBehavior { ActiveHierarchy, PerspectiveHierarchyOfThisDimension }

    public enum TGridAxes { MakeRest }

    public enum TCalcBeh { cbAuto, cbManual }

    public enum TDimensionType { dtRegular, dtTime }
}

namespace SydeMex.CyriTia.WPF
{
    public enum TInternalGridMode { None, Normal, Resizing, Select, Animatoin }

    /// <summary>Print resolution in dots per inch (the value is the dpi).</summary>
    public enum TPrintResolution { pr72 = 72, pr96 = 96, pr150 = 150, pr300 = 300, pr600 = 600 }

    public enum TPageOrientation { poPortrait, poLandscape }

    public enum TCubeActionType { Url, DrillthroughMDX, DrillthroughModel }
}

namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>Units of export page sizes: dots (1/72 inch) or millimetres.</summary>
    public enum TMeasureUnits { muDot, muMM }
}
