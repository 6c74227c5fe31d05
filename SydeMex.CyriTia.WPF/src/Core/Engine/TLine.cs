using System;
using System.Collections.Generic;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// The cells of one measure (in one show mode) over its metaline's levels. The engine of a
    /// cube fills them; subclasses keep the data.
    /// </summary>
    [Serializable]
    public class TLine
    {
        [NonSerialized] internal TMetaLine FMetaLine;
        internal string fID;
        internal string fMeasureID;
        [NonSerialized] internal TMeasure Measure;
        [NonSerialized] internal TMeasureShowMode fMode;
        internal int fHierID;
        [NonSerialized] internal List<int> fDepthes = new List<int>();
        [NonSerialized] internal Dictionary<string, Dictionary<long, MembersListStorage>> fSortedData;
        [NonSerialized] internal Dual<double> FRange;
        [NonSerialized] internal LineMap fCurrentMap = new LineMap();
        /// <summary>True once the engine has filled the whole line.</summary>
        [NonSerialized] internal bool fRetrieved;

        public TLine() { }

        internal TLine(TMetaLine MetaLine, string ID, string MeasureID, TMeasureShowMode Mode, int HierID)
        {
            FMetaLine = MetaLine;
            fID = ID;
            fMeasureID = MeasureID;
            fMode = Mode;
            fHierID = HierID;
            Measure = MetaLine.FGrid.Measures.Find(MeasureID);
            // HierID holds the depth of the cells on each level (see ICubeAddress.UpdateLine).
            for (int i = 0, h = HierID; i < MetaLine.fLevels.Count; i++, h /= 32) fDepthes.Add(h % 32);
        }

        public string ID { get { return fID; } }

        /// <summary>The levels of the line's metaline, in cell-number order.</summary>
        internal List<TLevel> Levels { get { return FMetaLine.fLevels; } }

        /// <summary>The value of the address's cell; false when the line has none.</summary>
        internal virtual bool GetCell(ICubeAddress Address, out object Value)
        {
            Value = null;
            return false;
        }

        internal virtual bool GetNumericData(long lineIdx, out double data)
        {
            object v;
            data = 0;
            ICubeAddress a = new ICubeAddress(FMetaLine.FGrid, FMetaLine.fID, fHierID, lineIdx, fMeasureID, 0, 0);
            if (!GetCell(a, out v) || v == null) return false;
            try { data = Convert.ToDouble(v); } catch (Exception) { return false; }
            return true;
        }

        internal virtual bool GetNumericData(long lineIdx, out double data, out string formatted)
        {
            bool r = GetNumericData(lineIdx, out data);
            formatted = r ? Measure.FormatValue(data, Measure.DefaultFormat) : null;
            return r;
        }

        /// <summary>The least and greatest cell value; null when unknown.</summary>
        internal virtual Dual<double> GetRange()
        {
            return FRange;
        }

        /// <summary>The members of MembersList's level that have data with the address's other members.</summary>
        internal virtual IEnumerable<TMember> GetMembersList(ICubeAddress a, TMembers MembersList)
        {
            return MembersList;
        }

        /// <summary>The numeric cells of the line (restricted to the members given when not null).</summary>
        internal virtual List<TCubeDataNumeric> RetrieveCubeData(List<TMember> restriction)
        {
            List<TCubeDataNumeric> r = new List<TCubeDataNumeric>();
            int n = 1;
            foreach (TLevel l in Levels) n *= l.CompleteMembersCount;
            for (long i = 0; i < n; i++)
            {
                double d;
                string f;
                if (!GetNumericData(i, out d, out f)) continue;
                int[] ids = FMetaLine.DecodeLineIdx(i);
                if (restriction != null && !Matches(ids, restriction)) continue;
                r.Add(new TCubeDataNumeric { MemberIDs = ids, LineIdx = i, Value = d, FormattedValue = f });
            }
            return r;
        }

        private bool Matches(int[] ids, List<TMember> restriction)
        {
            foreach (TMember m in restriction)
            {
                int i = Levels.IndexOf(m.Level);
                if (i >= 0 && ids[i] != m.ID) return false;
            }
            return true;
        }

        internal virtual void StartMergeSeries(int estimatedCount)
        {
            FRange = null;
        }

        internal virtual void EndMergeSeries()
        {
            fSortedData = null;
            FRange = null;
        }

        internal virtual void DoDeserialize()
        {
            fSortedData = null;
            fCurrentMap = new LineMap();
        }

        internal virtual void DoWriteStream(BinaryWriter writer)
        {
            TStreamUtils.WriteTag(writer, Tags.tgLine_HierID);
            TStreamUtils.WriteInt32(writer, fHierID);
        }

        internal virtual void DoReadStream(BinaryReader Reader, Tags Tag)
        {
            if (Tag == Tags.tgLine_HierID) fHierID = TStreamUtils.ReadInt32(Reader);
            else TStreamUtils.SkipValue(Reader);
        }
    }
}
