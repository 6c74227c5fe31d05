using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// The cube a grid holds: its dimensions, measures and levels, and its active state. The
    /// desktop cube and the server cube derive from it and say what activating means.
    /// </summary>
    public abstract class TCyriTia
    {
        internal bool FActive;
        internal TCubeDimensions FDimensions;
        internal TCubeMeasures fMeasures;

        /// <summary>Every level of every hierarchy; a level's fID is its index here.</summary>
        internal List<TCubeLevel> FLevelsList = new List<TCubeLevel>();

        protected TCyriTia()
        {
            FDimensions = new TCubeDimensions(this);
            fMeasures = new TCubeMeasures(this);
        }

        public bool Active
        {
            get { return FActive; }
            set
            {
                if (value == FActive) return;
                SetActive(value);
                if (ActiveChanged != null) ActiveChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Raised after the cube was opened or closed (grids showing it rebuild).</summary>
        public event EventHandler ActiveChanged;

        /// <summary>When true, long operations show a wait cursor.</summary>
        public bool FShowProgress = true;

        /// <summary>How fact rows with unknown members are treated when the cube is read.</summary>
        public TMemberIsNull DeniedRecordsMode { get; set; }

        /// <summary>
        /// Makes the engine computing a grid's values: the non-abstract TCubeEngine subclass of the
        /// cube's own assembly, built with its (cube, grid) constructor. Cubes with another engine override this.
        /// </summary>
        internal TCubeEngine CreateEngine(TCustomOLAPGrid Grid)
        {
            Type t = GetType().Assembly.GetTypes().FirstOrDefault(x => typeof(TCubeEngine).IsAssignableFrom(x) && !x.IsAbstract);
            if (t == null) throw new InvalidOperationException("No engine for the cube " + GetType().FullName);
            return (TCubeEngine)Activator.CreateInstance(t, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
                new object[] { this, Grid }, null);
        }

        /// <summary>The actions the cube defines on a cell; a desktop cube defines none.</summary>
        internal virtual List<TCubeAction> GetCubeActions(ICubeAddress Address)
        {
            return new List<TCubeAction>();
        }

        /// <summary>True when the cube can apply the filter (a value filter needs its measure).</summary>
        internal virtual bool IsFilterAllowed(TFilter Filter)
        {
            return Filter != null && (Filter.FilterType != TOLAPFilterType.ftOnValue || Filter.AppliesTo != null);
        }

        /// <summary>The count of the member's children (on its own level first, else on the next one).</summary>
        internal int RetrieveMembersCount(TCustomOLAPGrid Grid, TMember Member)
        {
            return Member.FChildren.Count > 0 ? Member.FChildren.Count : Member.FNextLevelChildren.Count;
        }

        /// <summary>
        /// Puts into Result the unique names of Count members (all for a negative Count) from From on:
        /// the top members of a level, or a member's children. OneLevel tells the names are all of one level.
        /// </summary>
        internal void RetrieveMembersPartial(TCustomOLAPGrid Grid, object Source, int From, int Count, List<string> Result, out bool OneLevel)
        {
            IList<TMember> src;
            TLevel l = Source as TLevel;
            TMember m = Source as TMember;
            if (l != null) src = l.GetChildren(null);
            else if (m != null) src = m.FChildren.Count > 0 ? (IList<TMember>)m.FChildren : m.FNextLevelChildren;
            else src = new List<TMember>();
            IEnumerable<TMember> part = src.Skip(Math.Max(From, 0));
            if (Count >= 0) part = part.Take(Count);
            Result.AddRange(part.Select(x => x.UniqueName));
            OneLevel = src.Select(x => x.FLevel).Distinct().Count() <= 1;
        }

        /// <summary>
        /// Puts into Result the unique names of the hierarchy's members whose names match Wildcard
        /// ("*" for any text, else contained, case-insensitively); OnlyVisible leaves hidden members out.
        /// </summary>
        internal void RetrieveMembersFiltered(TCustomOLAPGrid Grid, THierarchy Hierarchy, string Wildcard, List<string> Result, out bool OneLevel,
            bool LeavesOnly, bool OnlyVisible)
        {
            Hierarchy.InitHierarchy(-1);
            string[] parts = (Wildcard ?? "").ToLowerInvariant().Split('*');
            HashSet<TLevel> levels = new HashSet<TLevel>();
            foreach (TLevel l in Hierarchy.Levels)
                foreach (TMember m in l.FMembers)
                {
                    if (LeavesOnly && !m.IsLeaf) continue;
                    if (OnlyVisible && !m.FVisible) continue;
                    if (!Matches(m.DisplayName.ToLowerInvariant(), parts)) continue;
                    Result.Add(m.UniqueName);
                    levels.Add(l);
                }
            OneLevel = levels.Count <= 1;
        }

        private static bool Matches(string name, string[] parts)
        {
            if (parts.Length == 1) return name.Contains(parts[0]);
            int at = 0;
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Length == 0) continue;
                int k = name.IndexOf(parts[i], at, StringComparison.Ordinal);
                if (k < 0 || (i == 0 && k != 0)) return false;
                at = k + parts[i].Length;
            }
            return parts[parts.Length - 1].Length == 0 || name.EndsWith(parts[parts.Length - 1], StringComparison.Ordinal);
        }

        /// <summary>Brings the leaf flags of the members' cube members up to date with their children.</summary>
        internal virtual void CheckAreLeaves(IList<TMember> Members)
        {
            foreach (TMember m in Members)
                if (m != null && m.FCubeMember != null)
                {
                    m.FCubeMember.fIsLeaf = m.FChildren.Count == 0 && m.FNextLevelChildren.Count == 0;
                    m.FCubeMember.FChildrenCount = m.FChildren.Count + m.FNextLevelChildren.Count;
                }
        }

        /// <summary>Runs long operations, with a wait cursor when asked to.</summary>
        public class ProgressHelper
        {
            /// <summary>The message of the operation running (null when none).</summary>
            public string Message { get; private set; }

            public void Progress(Action Action, bool ShowProgress, string Message)
            {
                this.Message = Message;
                try
                {
                    if (ShowProgress) WithWaitCursor(Action); else Action();
                }
                finally
                {
                    this.Message = null;
                }
            }

            public static void Progress(ref ProgressHelper Helper, Action Action, bool ShowProgress, string Message)
            {
                if (Helper == null) Helper = new ProgressHelper();
                Helper.Progress(Action, ShowProgress, Message);
            }

            private static void WithWaitCursor(Action Action)
            {
                System.Windows.Input.Cursor old = System.Windows.Input.Mouse.OverrideCursor;
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                try { Action(); }
                finally { System.Windows.Input.Mouse.OverrideCursor = old; }
            }
        }

        public TCubeDimensions Dimensions
        {
            get { return FDimensions; }
        }

        public TCubeMeasures Measures
        {
            get { return fMeasures; }
        }

        /// <summary>Names the product the cube belongs to (RadarUtils.rsWpfDesktop for the desktop cube).</summary>
        internal abstract string GetProductID();

        /// <summary>Opens or closes the cube; sets FActive when done.</summary>
        protected abstract void SetActive(bool Value);

        /// <summary>
        /// Writes the cube's structure and data, which a grid saved with TStreamContent.CubeData
        /// holds. The desktop cube writes them; a server cube keeps both on the server and writes nothing.
        /// </summary>
        public virtual void SaveToStream(Stream Stream) { }

        /// <summary>Reads back what SaveToStream wrote.</summary>
        public virtual void LoadFromStream(Stream Stream) { }

        /// <summary>
        /// Rebuilds FLevelsList from the hierarchies, numbering each level by its position.
        /// </summary>
        internal void RebuildLevelsList()
        {
            FLevelsList.Clear();
            foreach (TCubeDimension d in FDimensions)
                foreach (TCubeHierarchy h in d.Hierarchies)
                    foreach (TCubeLevel l in h.Levels)
                    {
                        l.fID = FLevelsList.Count;
                        FLevelsList.Add(l);
                    }
        }
    }
}
