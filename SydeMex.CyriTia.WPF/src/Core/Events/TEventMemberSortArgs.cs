using System;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>Arguments of the grid's OnMemberSort event: the handler compares two members of a level.</summary>
    public class TEventMemberSortArgs : EventArgs
    {
        internal TEventMemberSortArgs(TMember ALow, TMember AHigh, TMembersSortType AMethod, int ADefaultResult)
        {
            MemberLow = ALow;
            MemberHigh = AHigh;
            SortingMethod = AMethod;
            Result = ADefaultResult;
        }

        public TMember MemberLow { get; private set; }
        public TMember MemberHigh { get; private set; }
        public TMembersSortType SortingMethod { get; private set; }
        /// <summary>Negative when MemberLow goes first, positive when MemberHigh does, 0 for equal; the level's own order to start with.</summary>
        public int Result { get; set; }
    }
}
