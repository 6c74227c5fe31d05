/*
 * Keeps a hierarchy's info attributes as a list and streams them as a count followed by each
 * attribute's own tagged record.
 */
using System.Collections.Generic;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    public class TInfoAttributes : List<TInfoAttribute>, IStreamedObject
    {
        /// <summary>The attribute with this display name, or null.</summary>
        public TInfoAttribute Find(string DisplayName)
        {
            // The match is exact and case-sensitive; with duplicate names the first in list order
            // wins.
            return Find(a => a.DisplayName == DisplayName);
        }

        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            TStreamUtils.WriteInt32(writer, Count);
            foreach (TInfoAttribute a in this)
                ((IStreamedObject)a).WriteStream(writer, options);
        }

        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            // Reading replaces the list instead of appending to it.
            Clear();
            int n = TStreamUtils.ReadInt32(reader);
            for (int i = 0; i < n; i++)
            {
                TInfoAttribute a = new TInfoAttribute();
                ((IStreamedObject)a).ReadStream(reader, options);
                Add(a);
            }
        }
    }
}
