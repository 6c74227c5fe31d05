/*
 * Holds a cube's dimensions as a list, with lookups for dimensions, hierarchies and levels by name
 * and for measures by their source table and column. Each lookup scans dimensions, hierarchies and
 * levels in order and returns the first match, or null when nothing matches. Streaming writes the
 * count and then each dimension's own record. Reading clears the list and rebuilds every
 * dimension, binding it to the owning cube before it reads itself.
 */
using System.Collections.Generic;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    public class TCubeDimensions : List<TCubeDimension>, IStreamedObject
    {
        internal TCyriTia fCube;

        internal TCubeDimensions(TCyriTia Cube)
        {
            fCube = Cube;
        }

        public TCubeDimension Find(string DisplayName)
        {
            // The lambda selects the base List<T>.Find(Predicate), which returns the first match
            // or null.
            return Find(d => d.DisplayName == DisplayName);
        }

        /// <summary>The hierarchy with this unique name, or null.</summary>
        public TCubeHierarchy FindHierarchy(string UniqueName)
        {
            foreach (TCubeDimension d in this)
                foreach (TCubeHierarchy h in d.Hierarchies)
                    if (h.UniqueName == UniqueName) return h;
            return null;
        }

        /// <summary>The level with this unique name, or null.</summary>
        public TCubeLevel FindLevel(string UniqueName)
        {
            foreach (TCubeDimension d in this)
                foreach (TCubeHierarchy h in d.Hierarchies)
                    foreach (TCubeLevel l in h.Levels)
                        if (l.UniqueName == UniqueName) return l;
            return null;
        }

        /// <summary>The cube measure read from the column of the table (by source field, else display name), or null.</summary>
        public TCubeMeasure FindByMeasure(string TableName, string ColumnName)
        {
            foreach (TCubeMeasure m in fCube.Measures)
                if (m.DataTable == TableName && (string.IsNullOrEmpty(m.SourceField) ? m.DisplayName : m.SourceField) == ColumnName) return m;
            return null;
        }

        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            TStreamUtils.WriteInt32(writer, Count);
            foreach (TCubeDimension d in this)
                ((IStreamedObject)d).WriteStream(writer, options);
        }

        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            Clear();
            int n = TStreamUtils.ReadInt32(reader);
            for (int i = 0; i < n; i++)
            {
                TCubeDimension d = new TCubeDimension();
                // Init runs before ReadStream, so the dimension already knows its cube while it
                // reads.
                d.Init(fCube);
                ((IStreamedObject)d).ReadStream(reader, options);
                Add(d);
            }
        }
    }
}
