using System.IO;

namespace SydeMex.CyriTia.WPF.Common
{
    /// <summary>
    /// An object that writes itself to and reads itself from the tagged binary format of TStreamUtils.
    /// </summary>
    public interface IStreamedObject
    {
        void WriteStream(BinaryWriter writer, object options);

        void ReadStream(BinaryReader reader, object options);
    }
}
