using System.IO;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// One BIFF record: a 2-byte code, a 2-byte length and the body.
    /// </summary>
    internal class AbsXLSRec : BinaryWritable
    {
        internal const ushort BOF = 0x0809;
        internal const ushort EOF = 0x000A;
        internal const int MaxBodySize = 8224;

        private readonly ushort _RecordCode;

        public AbsXLSRec(ushort ACode, byte[] ABody)
        {
            _RecordCode = ACode;
            Body = ABody;
        }

        internal byte[] Body { get; set; }

        /// <summary>
        /// Byte offset of the record in its stream.
        /// </summary>
        public int Address { get; set; }

        public ushort RecordCode
        {
            get { return _RecordCode; }
        }

        public override int Size
        {
            get { return 4 + Body.Length; }
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(_RecordCode);
            bw.Write((ushort)Body.Length);
            bw.Write(Body);
        }

        /// <summary>
        /// Reads the next record, or returns null at the end: when no whole header is left, when
        /// the last substream has ended (after an EOF only a BOF may follow; the rest is padding),
        /// or when a body is cut short, which is noted in the operation info.
        /// </summary>
        public static AbsXLSRec Read(BinaryReader br, AbsXLSRec previous, IoOperationInfo operationInfo)
        {
            Stream s = br.BaseStream;
            if (s.Length - s.Position < 4)
                return null;
            int address = (int)s.Position;
            ushort code = br.ReadUInt16();
            ushort length = br.ReadUInt16();
            if (previous != null && previous.RecordCode == EOF && code != BOF)
                return null;
            byte[] body = br.ReadBytes(length);
            if (body.Length < length)
            {
                operationInfo.Warnings.Add(string.Format("Record 0x{0:X4} at {1} is cut short.", code, address));
                return null;
            }
            AbsXLSRec res = new AbsXLSRec(code, body);
            res.Address = address;
            return res;
        }
    }
}
