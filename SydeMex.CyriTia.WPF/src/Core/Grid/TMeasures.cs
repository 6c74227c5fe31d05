/*
 * Keeps the grid's measures as a list, mirrors them as members of a one-level "[Measures]"
 * hierarchy built on demand, and saves and loads them through streams. Adding or deleting a
 * calculated measure ends a cube-structure change on the grid. Reading a stream merges into the
 * existing list: saved state goes to matching measures, and unmatched calculated measures are
 * added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// The measures of a grid. Level is a pseudo level "[Measures]" holding one member per measure,
    /// so expressions can name measures as members.
    /// </summary>
    public class TMeasures : List<TMeasure>, IStreamedObject
    {
        internal TCustomOLAPGrid FGrid;
        internal TLevel FLevel;

        internal TMeasures(TCustomOLAPGrid AGrid)
        {
            FGrid = AGrid;
        }

        public TCustomOLAPGrid Grid { get { return FGrid; } }

        /// <summary>The "[Measures]" level; its members' unique names are the measures'.</summary>
        public TLevel Level
        {
            get
            {
                // The dimension, hierarchy and level are created once; the level has no cube
                // level, so TLevel reports it as htMeasures and takes its names from the
                // hierarchy.
                if (FLevel == null)
                {
                    TDimension d = new TDimension(FGrid, null);
                    THierarchy h = new THierarchy(d);
                    h.FUniqueName = "[Measures]";
                    h.FLevels = new List<TLevel>();
                    FLevel = new TLevel(h, null, 0);
                    h.FLevels.Add(FLevel);
                    d.Hierarchies.Add(h);
                }
                // Members are rebuilt only when their count differs from the measure count; with
                // two measures and no members yet, AddMember gives the two new members IDs 0 and
                // 1.
                if (FLevel.FMembers.Count != Count)
                {
                    FLevel.FMembers.Clear();
                    FLevel.FUniqueNamesArray.Clear();
                    foreach (TMeasure m in this)
                    {
                        TMember mm = new TMember(FLevel);
                        mm.FUniqueName = m.UniqueName;
                        mm.FDisplayName = m.DisplayName;
                        mm.FMemberType = TMemberType.mtMeasure;
                        FLevel.AddMember(mm);
                    }
                }
                return FLevel;
            }
        }

        public TMeasure Find(string UniqueName)
        {
            // Uses an ordinal case-insensitive match, so "[measures].[sales]" finds
            // "[Measures].[Sales]".
            foreach (TMeasure m in this)
                if (string.Equals(m.UniqueName, UniqueName, StringComparison.OrdinalIgnoreCase)) return m;
            return null;
        }

        public TMeasure FindByDisplayName(string DisplayName)
        {
            foreach (TMeasure m in this)
                if (string.Compare(m.DisplayName, DisplayName, StringComparison.CurrentCultureIgnoreCase) == 0) return m;
            return null;
        }

        /// <summary>Adds a calculated measure (its Expression is set afterwards).</summary>
        public TMeasure AddCalculatedMeasure(string DisplayName)
        {
            TMeasure m = new TMeasure(FGrid, DisplayName);
            Add(m);
            if (FGrid != null) FGrid.EndChange(TGridEventType.geChangeCubeStructure);
            return m;
        }

        public void DeleteCalculatedMeasure(TMeasure Measure)
        {
            // Hiding first lets MeasureVisibilityChanged run while the measure is still in the
            // list.
            Measure.Visible = false;
            Remove(Measure);
            if (FGrid != null) FGrid.EndChange(TGridEventType.geChangeCubeStructure);
        }

        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            TStreamUtils.WriteTag(writer, Tags.tgMeasures);
            TStreamUtils.WriteInt32(writer, Count);
            foreach (TMeasure m in this)
            {
                // The flag written before each measure records whether it has no cube measure;
                // ReadStream uses it to decide whether an unmatched measure is added.
                TStreamUtils.WriteBoolean(writer, m.CubeMeasure == null);
                TStreamUtils.WriteStreamedObject(writer, m, Tags.tgMeasure);
            }
            TStreamUtils.WriteTag(writer, Tags.tgMeasures_EOT);
        }

        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            TStreamUtils.CheckTag(reader, Tags.tgMeasures);
            int n = TStreamUtils.ReadInt32(reader);
            for (int i = 0; i < n; i++)
            {
                bool calculated = TStreamUtils.ReadBoolean(reader);
                // A temporary measure receives the stream; its "[Measures].[]" unique name is
                // overwritten when the stream holds one.
                TMeasure tmp = new TMeasure(FGrid, "");
                TStreamUtils.CheckTag(reader, Tags.tgMeasure);
                TStreamUtils.ReadStreamedObject(reader, tmp);
                TMeasure m = Find(tmp.UniqueName);
                // An unmatched measure saved with a cube measure is dropped. A matched one takes
                // the saved state, and an added one keeps the stCalculated function from its
                // constructor.
                if (m == null && calculated) Add(tmp);
                else if (m != null) m.AssignState(tmp);
            }
            TStreamUtils.CheckTag(reader, Tags.tgMeasures_EOT);
        }
    }
}
