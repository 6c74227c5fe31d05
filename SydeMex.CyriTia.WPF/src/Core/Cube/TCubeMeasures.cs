/*
 * Holds the cube's measures as a list, with lookup by display name and count-prefixed streaming.
 * Reading clears the list and builds each measure fresh, binding it to the owning cube through
 * Init before it reads its own record.
 */
using System.Collections.Generic;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    public class TCubeMeasures : List<TCubeMeasure>, IStreamedObject
    {
        internal TCyriTia fCube;

        internal TCubeMeasures(TCyriTia Cube)
        {
            fCube = Cube;
        }

        /// <summary>The measure with this display name, or null.</summary>
        public TCubeMeasure Find(string DisplayName)
        {
            // The lambda selects the base List<T>.Find(Predicate), which returns the first match
            // or null.
            return Find(m => m.DisplayName == DisplayName);
        }

        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            TStreamUtils.WriteInt32(writer, Count);
            foreach (TCubeMeasure m in this)
                ((IStreamedObject)m).WriteStream(writer, options);
        }

        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            Clear();
            int n = TStreamUtils.ReadInt32(reader);
            for (int i = 0; i < n; i++)
            {
                TCubeMeasure m = new TCubeMeasure();
                // Init runs first, so the measure already has its cube while reading.
                m.Init(fCube);
                ((IStreamedObject)m).ReadStream(reader, options);
                Add(m);
            }
        }
    }
}
