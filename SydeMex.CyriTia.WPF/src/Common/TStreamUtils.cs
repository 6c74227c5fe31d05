/*
 * Reads and writes the tagged binary stream used by IStreamedObject implementations: a caller
 * writes a tag, then one value through a Write helper, WriteStreamedObject, WriteList or
 * WriteStream, and reads them back in the same order with CheckTag or ReadTag and the matching
 * reader. Simple values all pass through WriteObject and ReadObject, which pair a TValueType kind
 * byte with its payload. Nested objects and streams are first buffered in memory so that their
 * Int64 length can come before their bytes, which lets ReadStreamedObject realign after a reader
 * and lets SkipValue jump over them.
 */
using System;
using System.Collections;
using System.IO;

namespace SydeMex.CyriTia.WPF.Common
{
    /// <summary>
    /// Tagged binary format. A tag is an Int32 (a Tags value); every value is one TValueType byte
    /// followed by its payload, so a reader can skip a value it does not know (SkipValue).
    /// A streamed object is stored as StreamedObject, an Int64 length and the bytes its WriteStream wrote.
    /// </summary>
    internal static class TStreamUtils
    {
        /// <summary>
        /// A tag is written raw, with no kind byte, so SkipValue and ReadObject must never be
        /// pointed at a tag.
        /// </summary>
        internal static void WriteTag(BinaryWriter writer, Tags tag)
        {
            writer.Write((int)tag);
        }

        internal static Tags ReadTag(BinaryReader reader)
        {
            return (Tags)reader.ReadInt32();
        }

        /// <summary>
        /// The tag is consumed even when it does not match; a mismatch throws an IOException naming
        /// both tags.
        /// </summary>
        internal static void CheckTag(BinaryReader reader, Tags tag)
        {
            Tags t = ReadTag(reader);
            if (t != tag)
                throw new IOException(string.Format("Stream format error: tag {0} expected, but {1} found.", tag, t));
        }

        private static void WriteKind(BinaryWriter writer, TValueType kind)
        {
            writer.Write((byte)kind);
        }

        private static TValueType ReadKind(BinaryReader reader)
        {
            return (TValueType)reader.ReadByte();
        }

        /// <summary>
        /// Each writer puts the kind byte first and then the payload in BinaryWriter's own
        /// encoding.
        /// </summary>
        internal static void WriteInt32(BinaryWriter writer, int value) { WriteKind(writer, TValueType.Int32); writer.Write(value); }

        internal static void WriteInt64(BinaryWriter writer, long value) { WriteKind(writer, TValueType.Int64); writer.Write(value); }

        internal static void WriteByte(BinaryWriter writer, byte value) { WriteKind(writer, TValueType.Byte); writer.Write(value); }

        /// <summary>
        /// A boolean has no payload: the kind byte itself, True or False, is the value.
        /// </summary>
        internal static void WriteBoolean(BinaryWriter writer, bool value) { WriteKind(writer, value ? TValueType.True : TValueType.False); }

        /// <summary>
        /// Strings and types go through WriteObject, so a null string or type is stored as the Null
        /// kind.
        /// </summary>
        internal static void WriteString(BinaryWriter writer, string value) { WriteObject(writer, value); }

        internal static void WriteType(BinaryWriter writer, Type value) { WriteObject(writer, value); }

        /// <summary>
        /// Readers go through ReadObject and Convert, so a value stored under another numeric kind
        /// still reads: an Int32 read by ReadInt64 is widened, and a stored Null gives 0 or false;
        /// a value too large for the target type throws OverflowException.
        /// </summary>
        internal static int ReadInt32(BinaryReader reader) { return Convert.ToInt32(ReadObject(reader)); }

        internal static long ReadInt64(BinaryReader reader) { return Convert.ToInt64(ReadObject(reader)); }

        internal static byte ReadByte(BinaryReader reader) { return Convert.ToByte(ReadObject(reader)); }

        internal static bool ReadBoolean(BinaryReader reader) { return Convert.ToBoolean(ReadObject(reader)); }

        /// <summary>
        /// The casts throw InvalidCastException when the stored kind is not a string or type; Null
        /// gives null.
        /// </summary>
        internal static string ReadString(BinaryReader reader) { return (string)ReadObject(reader); }

        internal static Type ReadType(BinaryReader reader) { return (Type)ReadObject(reader); }

        /// <summary>Writes a value of a simple type (null, numbers, bool, char, string, DateTime, Guid, Type, byte[]).</summary>
        internal static void WriteObject(BinaryWriter writer, object value)
        {
            // Each type pattern matches only that exact boxed type, so a boxed enum matches none
            // of them and throws; callers must cast enums to a number first.
            switch (value)
            {
                case null: WriteKind(writer, TValueType.Null); break;
                case bool b: WriteBoolean(writer, b); break;
                case byte v: WriteByte(writer, v); break;
                case sbyte v: WriteKind(writer, TValueType.SByte); writer.Write(v); break;
                case short v: WriteKind(writer, TValueType.Int16); writer.Write(v); break;
                case ushort v: WriteKind(writer, TValueType.UInt16); writer.Write(v); break;
                case int v: WriteInt32(writer, v); break;
                case uint v: WriteKind(writer, TValueType.UInt32); writer.Write(v); break;
                case long v: WriteInt64(writer, v); break;
                case ulong v: WriteKind(writer, TValueType.UInt64); writer.Write(v); break;
                case char v: WriteKind(writer, TValueType.Char); writer.Write(v); break;
                // ToBinary keeps the DateTimeKind, and FromBinary restores it on reading.
                case DateTime v: WriteKind(writer, TValueType.DateTime); writer.Write(v.ToBinary()); break;
                // The type is stored by assembly-qualified name; on reading, Type.GetType is told
                // to throw if it cannot load that name.
                case Type v: WriteKind(writer, TValueType.Type); writer.Write(v.AssemblyQualifiedName); break;
                case string v: WriteKind(writer, TValueType.String); writer.Write(v); break;
                case Guid v: WriteKind(writer, TValueType.Guid); writer.Write(v.ToByteArray()); break;
                case decimal v: WriteKind(writer, TValueType.Decimal); writer.Write(v); break;
                case double v: WriteKind(writer, TValueType.Double); writer.Write(v); break;
                case float v: WriteKind(writer, TValueType.Single); writer.Write(v); break;
                // The byte-array length is a raw Int32 with no kind byte, followed by the bytes.
                case byte[] v: WriteKind(writer, TValueType.Binary); writer.Write(v.Length); writer.Write(v); break;
                default: throw new ArgumentException("A value of type " + value.GetType() + " cannot be streamed.");
            }
        }

        internal static object ReadObject(BinaryReader reader)
        {
            // StreamedObject, Stream and TypedStreamedObject kinds are not simple values, so they
            // fall to the error branch here.
            TValueType kind = ReadKind(reader);
            switch (kind)
            {
                case TValueType.Null: return null;
                case TValueType.False: return false;
                case TValueType.True: return true;
                case TValueType.Byte: return reader.ReadByte();
                case TValueType.SByte: return reader.ReadSByte();
                case TValueType.Int16: return reader.ReadInt16();
                case TValueType.UInt16: return reader.ReadUInt16();
                case TValueType.Int32: return reader.ReadInt32();
                case TValueType.UInt32: return reader.ReadUInt32();
                case TValueType.Int64: return reader.ReadInt64();
                case TValueType.UInt64: return reader.ReadUInt64();
                case TValueType.Char: return reader.ReadChar();
                case TValueType.DateTime: return DateTime.FromBinary(reader.ReadInt64());
                case TValueType.Type: return Type.GetType(reader.ReadString(), true);
                case TValueType.String: return reader.ReadString();
                case TValueType.Guid: return new Guid(reader.ReadBytes(16));
                case TValueType.Decimal: return reader.ReadDecimal();
                case TValueType.Double: return reader.ReadDouble();
                case TValueType.Single: return reader.ReadSingle();
                case TValueType.Binary: return reader.ReadBytes(reader.ReadInt32());
                default: throw new IOException("Stream format error: a simple value expected, but " + kind + " found.");
            }
        }

        /// <summary>Skips the value that follows a tag the reader does not know.</summary>
        internal static void SkipValue(BinaryReader reader)
        {
            // Length-prefixed kinds are skipped by their Int64 length; TypedStreamedObject has a
            // string before its length.
            TValueType kind = ReadKind(reader);
            switch (kind)
            {
                case TValueType.StreamedObject:
                case TValueType.Stream:
                    Skip(reader, reader.ReadInt64());
                    break;
                case TValueType.TypedStreamedObject:
                    reader.ReadString();
                    Skip(reader, reader.ReadInt64());
                    break;
                default:
                    // For a simple value the kind byte is stepped back over so that ReadObject can
                    // read it again; this needs a seekable base stream.
                    reader.BaseStream.Position -= 1;
                    ReadObject(reader);
                    break;
            }
        }

        /// <summary>
        /// Seeks where it can; otherwise it reads and discards the bytes in chunks of at most
        /// 81920.
        /// </summary>
        private static void Skip(BinaryReader reader, long count)
        {
            if (reader.BaseStream.CanSeek)
                reader.BaseStream.Seek(count, SeekOrigin.Current);
            else
                while (count > 0)
                    count -= reader.ReadBytes((int)Math.Min(count, 81920)).Length;
        }

        internal static void WriteStreamedObject(BinaryWriter writer, IStreamedObject obj, Tags tag)
        {
            WriteStreamedObject(writer, obj, tag, null);
        }

        internal static void WriteStreamedObject(BinaryWriter writer, IStreamedObject obj, Tags tag, object options)
        {
            // The tag comes first, then the kind byte, the length and the body.
            WriteTag(writer, tag);
            WriteStreamedObject(writer, obj, options);
        }

        private static void WriteStreamedObject(BinaryWriter writer, IStreamedObject obj, object options)
        {
            // The body is written to memory first because its length must be known before it is
            // written.
            MemoryStream body = new MemoryStream();
            using (BinaryWriter w = new BinaryWriter(body))
            {
                obj.WriteStream(w, options);
                w.Flush();
                // Kind, length and bytes are written only after WriteStream has finished and been
                // flushed, so the length covers everything the object wrote.
                WriteKind(writer, TValueType.StreamedObject);
                writer.Write(body.Length);
                // GetBuffer avoids a copy, but its array can be longer than the data, so only
                // body.Length bytes are written.
                writer.Write(body.GetBuffer(), 0, (int)body.Length);
            }
        }

        internal static void ReadStreamedObject(BinaryReader reader, IStreamedObject obj)
        {
            ReadStreamedObject(reader, obj, null);
        }

        /// <summary>
        /// Reads the value after a tag into obj. Where the stream can seek, whatever obj leaves
        /// unread of its own bytes is skipped, so the next tag is always found.
        /// </summary>
        internal static void ReadStreamedObject(BinaryReader reader, IStreamedObject obj, object options)
        {
            // A TypedStreamedObject is accepted too; its leading string is read and thrown away.
            TValueType kind = ReadKind(reader);
            if (kind == TValueType.TypedStreamedObject)
                reader.ReadString();
            else if (kind != TValueType.StreamedObject)
                throw new IOException("Stream format error: a streamed object expected, but " + kind + " found.");
            long length = reader.ReadInt64();
            // The end is fixed before obj reads. For example, a length of 20 read at position 100
            // gives an end of 120: if obj reads only 12 bytes, or reads past its body, the
            // position is moved back to 120. On a non-seekable stream, end is -1 and obj must read
            // exactly its own bytes.
            long end = reader.BaseStream.CanSeek ? reader.BaseStream.Position + length : -1;
            obj.ReadStream(reader, options);
            if (end >= 0 && reader.BaseStream.Position != end)
                reader.BaseStream.Position = end;
        }

        /// <summary>
        /// Writes a list: tgList, tgList_Count with the count, each item after tgList_Item
        /// (streamed objects as such, other items as simple values) and tgList_EOT.
        /// </summary>
        internal static void WriteList(BinaryWriter writer, IEnumerable list)
        {
            WriteList(writer, list, null);
        }

        internal static void WriteList(BinaryWriter writer, IEnumerable list, object options)
        {
            // The list is enumerated twice, once to count and once to write, so it must give the
            // same items both times.
            int count = 0;
            foreach (object o in list) count++;
            WriteTag(writer, Tags.tgList);
            WriteTag(writer, Tags.tgList_Count);
            // The count is a full value with its own kind byte, not a raw Int32.
            WriteInt32(writer, count);
            foreach (object o in list)
            {
                WriteTag(writer, Tags.tgList_Item);
                // A streamed-object item gets no tag of its own beyond tgList_Item; any other item
                // must be a type WriteObject accepts, or it throws with the list half written.
                IStreamedObject so = o as IStreamedObject;
                if (so != null)
                    WriteStreamedObject(writer, so, options);
                else
                    WriteObject(writer, o);
            }
            WriteTag(writer, Tags.tgList_EOT);
        }

        /// <summary>Writes the tag and the whole content of a stream (from its start where it can seek).</summary>
        internal static void WriteStream(BinaryWriter writer, Stream stream, Tags tag)
        {
            WriteTag(writer, tag);
            // A non-seekable stream is copied from wherever it currently stands.
            if (stream.CanSeek) stream.Position = 0;
            // The copy gives the length that must come before the bytes.
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            WriteKind(writer, TValueType.Stream);
            writer.Write(copy.Length);
            writer.Write(copy.GetBuffer(), 0, (int)copy.Length);
        }

        /// <summary>Reads a stream value (after its tag) and appends its bytes to the given stream.</summary>
        internal static void ReadStream(BinaryReader reader, Stream stream)
        {
            TValueType kind = ReadKind(reader);
            if (kind != TValueType.Stream)
                throw new IOException("Stream format error: a stream expected, but " + kind + " found.");
            // The bytes are appended at the target stream's current position, in chunks of at most
            // 81920.
            long count = reader.ReadInt64();
            while (count > 0)
            {
                byte[] b = reader.ReadBytes((int)Math.Min(count, 81920));
                // If the source ends before the stored length has been read, this throws instead
                // of looping.
                if (b.Length == 0) throw new EndOfStreamException();
                stream.Write(b, 0, b.Length);
                count -= b.Length;
            }
        }
    }
}
