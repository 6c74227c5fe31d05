/*
 * Reads big-endian unsigned and signed 16- and 32-bit numbers, raw bytes and ASCII text from the
 * current position of a wrapped stream. SetPosition and SkipBytes only move that shared position,
 * so callers seek to a table and then read its fields in file order.
 */
using System.IO;
using System.Text;
using pdfLib;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Reads the big-endian numbers and ASCII tags of a font file.
    /// </summary>
    internal class AdvancedFileStream
    {
        private readonly Stream _Stream;

        public AdvancedFileStream(Stream AStream)
        {
            _Stream = AStream;
        }

        public void SetPosition(long APosition)
        {
            _Stream.Position = APosition;
        }

        public void SkipBytes(int ACount)
        {
            // Moving past the end does not throw here; the next exact read then fails with the
            // end-of-data error.
            _Stream.Position += ACount;
        }

        /// <summary>
        /// Loops because Stream.Read may return fewer bytes than asked. With AExact a short read
        /// throws; without it the buffer is trimmed to the bytes actually read.
        /// </summary>
        private static byte[] readBytes(Stream AStream, int ACount, bool AExact)
        {
            byte[] buf = new byte[ACount];
            int read = 0, n;
            while (read < ACount && (n = AStream.Read(buf, read, ACount - read)) > 0)
                read += n;
            if (read < ACount && AExact)
                throw new pdfException("Unexpected end of the font data!", null);
            if (read < ACount)
                System.Array.Resize(ref buf, read);
            return buf;
        }

        public ushort readUShort_BE()
        {
            byte[] b = readBytes(_Stream, 2, true);
            // The first byte is the high one: bytes 0x01 0x02 give 258.
            return (ushort)((b[0] << 8) | b[1]);
        }

        public short readShort_BE()
        {
            // The cast keeps the 16 bits, so 0xFFFF reads as -1.
            return (short)readUShort_BE();
        }

        public uint readULong_BE()
        {
            byte[] b = readBytes(_Stream, 4, true);
            // Each byte is cast to uint before shifting, so a high byte of 0x80 or more does not
            // pass through a negative int.
            return ((uint)b[0] << 24) | ((uint)b[1] << 16) | ((uint)b[2] << 8) | b[3];
        }

        public byte[] readBytes(int ACount)
        {
            return readBytes(_Stream, ACount, true);
        }

        public string readString(int ALength)
        {
            return Encoding.ASCII.GetString(readBytes(_Stream, ALength, true));
        }

        /// <summary>
        /// Reads up to ALength ASCII characters; a shorter stream gives a shorter string.
        /// </summary>
        public static string readString(Stream AStream, int ALength)
        {
            return Encoding.ASCII.GetString(readBytes(AStream, ALength, false));
        }
    }
}
