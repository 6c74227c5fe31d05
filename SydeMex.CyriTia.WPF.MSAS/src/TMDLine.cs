using System;
using System.Collections.Generic;
using System.Linq;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.MSAS
{
    /// <summary>The cells of one measure over its metaline's levels, as the server gave them.</summary>
    [Serializable]
    public class TMDLine : TLine
    {
        /// <summary>
        /// Key is FMetaLine.GetLineIdx of the cell's members; only cells that were non-null and
        /// passed the measure filter are present.
        /// </summary>
        [NonSerialized] internal Dictionary<long, object> fData = new Dictionary<long, object>();

        public TMDLine() { }

        internal TMDLine(TMetaLine MetaLine, string ID, string MeasureID, TMeasureShowMode Mode, int HierID)
            : base(MetaLine, ID, MeasureID, Mode, HierID)
        {
        }

        internal override bool GetCell(ICubeAddress Address, out object Value)
        {
            return fData.TryGetValue(Address.FLineIdx, out Value);
        }

        internal override bool GetNumericData(long lineIdx, out double data)
        {
            object v;
            double? d = fData.TryGetValue(lineIdx, out v) ? TCubeEngine.ToDouble(v) : null;
            data = d ?? 0;
            return d != null;
        }

        /// <summary>Only cells holding values are visited.</summary>
        internal override List<TCubeDataNumeric> RetrieveCubeData(List<TMember> restriction)
        {
            List<TCubeDataNumeric> r = new List<TCubeDataNumeric>();
            foreach (KeyValuePair<long, object> p in fData)
            {
                double? d = TCubeEngine.ToDouble(p.Value);
                if (d == null) continue;
                int[] ids = FMetaLine.DecodeLineIdx(p.Key);
                // Restriction members of levels not on this line are ignored; e.g. with levels [A,
                // B] and ids [3, 7], a B member with ID 5 drops the cell.
                if (restriction != null && restriction.Any(m => Levels.IndexOf(m.Level) >= 0 && ids[Levels.IndexOf(m.Level)] != m.ID)) continue;
                r.Add(new TCubeDataNumeric { MemberIDs = ids, LineIdx = p.Key, Value = d.Value, FormattedValue = Measure.FormatValue(p.Value, Measure.DefaultFormat) });
            }
            return r;
        }

        internal override Dual<double> GetRange()
        {
            // FRange stays null when no value is numeric, so the scan then runs again on every
            // call.
            if (FRange != null) return FRange;
            List<double> v = fData.Values.Select(TCubeEngine.ToDouble).Where(d => d != null).Select(d => d.Value).ToList();
            if (v.Count > 0) FRange = new Dual<double>(v.Min(), v.Max());
            return FRange;
        }

        internal override void DoDeserialize()
        {
            base.DoDeserialize();
            // The field comes back null after deserializing, so an empty dictionary is needed
            // before any cell lookup.
            fData = new Dictionary<long, object>();
        }
    }
}
