using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>The member IDs of one level met in a line's cells for one combination of the other levels' members.</summary>
    public class MembersListStorage
    {
        internal List<int> ids = new List<int>();
        private List<TMember> fList;

        /// <summary>The distinct members of Level with these IDs, in level order.</summary>
        internal List<TMember> GetList(TLevel Level)
        {
            if (fList != null) return fList;
            SortedSet<int> set = new SortedSet<int>(ids);
            fList = new List<TMember>(set.Count);
            foreach (int id in set)
                if (id >= 0 && id < Level.FMembers.Count) fList.Add(Level.FMembers[id]);
            return fList;
        }
    }
}
