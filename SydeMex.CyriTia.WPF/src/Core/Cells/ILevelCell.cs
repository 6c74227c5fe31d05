using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A caption cell of a level shown on the row or column axis.</summary>
    public interface ILevelCell : ICell
    {
        TLevel Level { get; }
        byte Indent { get; }
        /// <summary>Drills (or with MemberUp, collapses) every member of the level.</summary>
        void ExpandAllNodes(TPossibleDrillActions Mode);
    }
}
