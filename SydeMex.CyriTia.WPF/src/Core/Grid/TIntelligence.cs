using System.Collections.Generic;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// A time-intelligence calculation of a date hierarchy level ("to date" running sums or growth
    /// against the previous member), offered to measures as a show mode.
    /// </summary>
    public class TIntelligence
    {
        internal THierarchy FHierarchy;
        internal TLevel FLevel;
        internal TIntelligenceType FType;
        internal string fIntelligenceGroup;
        internal string fDisplayName;

        internal TIntelligence(THierarchy AHierarchy, TLevel ALevel, TIntelligenceType AType)
        {
            FHierarchy = AHierarchy;
            FLevel = ALevel;
            FType = AType;
            fIntelligenceGroup = AHierarchy.DisplayName;
            fDisplayName = ALevel.DisplayName + (AType == TIntelligenceType.itMemberToDate ? " to date" : " growth");
        }

        public TLevel Level { get { return FLevel; } }
        public string DisplayName { get { return fDisplayName; } }

        internal string ModeName { get { return FHierarchy.UniqueName + "|" + fDisplayName; } }

        /// <summary>The show mode of the measure this intelligence added; null when not added.</summary>
        public TMeasureShowMode FindShowMode(TMeasure Measure)
        {
            foreach (TMeasureShowMode m in Measure.ShowModes)
                if (m.fIntelligence == this) return m;
            return null;
        }

        public void AddMeasure(TMeasure Measure)
        {
            if (FindShowMode(Measure) != null) return;
            TMeasureShowMode m = Measure.ShowModes.Add(fDisplayName);
            m.fIntelligence = this;
            m.fUniqueName = ModeName;
        }

        public void RemoveMeasure(TMeasure Measure)
        {
            TMeasureShowMode m = FindShowMode(Measure);
            if (m != null) Measure.ShowModes.Remove(m);
        }

        /// <summary>
        /// The value of the address under this intelligence: the sum from the first sibling to the
        /// address member (to date), or its difference to the previous sibling (growth).
        /// </summary>
        internal object Calculate(TCubeEngine Engine, ICubeAddress Address)
        {
            TMember m = Address.GetMemberByHierarchy(FHierarchy);
            if (m == null) return null;
            while (m != null && m.FLevel.FIndex > FLevel.FIndex) m = m.FParent;
            if (m == null || m.FLevel != FLevel) return null;
            IList<TMember> siblings = FLevel.GetChildren(m.FParent);
            int i = siblings.IndexOf(m);
            TMember member = Address.GetMemberByHierarchy(FHierarchy);
            if (FType == TIntelligenceType.itMemberGrowth)
            {
                double? cur = Engine.GetDouble(Address, member, FHierarchy);
                if (i <= 0 || cur == null) return null;
                double? prev = Engine.GetDouble(Address, Shift(member, m, siblings[i - 1]), FHierarchy);
                return prev == null ? cur : cur - prev;
            }
            double sum = 0;
            bool any = false;
            for (int k = 0; k <= i; k++)
            {
                double? v = Engine.GetDouble(Address, Shift(member, m, siblings[k]), FHierarchy);
                if (v != null) { sum += v.Value; any = true; }
            }
            return any ? (object)sum : null;
        }

        /// <summary>The member at the address's depth that stands in sibling's place (the sibling itself when the address is on this level).</summary>
        private static TMember Shift(TMember member, TMember ancestor, TMember sibling)
        {
            if (member == ancestor) return sibling;
            List<int> path = new List<int>();
            for (TMember x = member; x != ancestor; x = x.FParent)
                path.Insert(0, x.FParent.FNextLevelChildren.IndexOf(x));
            TMember r = sibling;
            foreach (int p in path)
            {
                if (r.FNextLevelChildren.Count == 0) return r;
                r = r.FNextLevelChildren[p < r.FNextLevelChildren.Count ? p : r.FNextLevelChildren.Count - 1];
            }
            return r;
        }
    }
}
