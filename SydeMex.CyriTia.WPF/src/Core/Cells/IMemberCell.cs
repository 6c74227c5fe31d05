using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A header cell of a member (or of a total, a group or a pager) on the row or column axis.</summary>
    public interface IMemberCell : ICell
    {
        TMember Member { get; }
        /// <summary>The cell of the hierarchy member this cell belongs to: itself, or for a pager the nearest header above with a member.</summary>
        IMemberCell HierarchyMemberCell { get; }
        /// <summary>The axis level the cell is on (its Level is the grid level).</summary>
        TCellsetLevel Level { get; }
        /// <summary>The address of the cells this header heads (its members and those of its ancestors).</summary>
        ICubeAddress Address { get; }
        bool IsTotal { get; }
        bool IsGroup { get; }
        bool IsPager { get; }
        byte Indent { get; }
        int SiblingsCount { get; }
        int SiblingsOrder { get; }
        IMemberCell Siblings(int Index);
        IMemberCell NextMember { get; }
        IMemberCell PrevMember { get; }
        int CurrentPage { get; }
        void PageTo(int Page);
        TPossibleDrillActions PossibleDrillActions { get; }
        void DrillAction(TPossibleDrillActions Mode);
        string Comment { get; set; }
    }
}
