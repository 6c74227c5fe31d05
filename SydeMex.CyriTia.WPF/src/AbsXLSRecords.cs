/*
 * Keeps an ordered list of spreadsheet records. It fills the list by reading records one after
 * another from a binary stream and writes them back in the same order. Read passes each newly read
 * record into AbsXLSRec.Read as the previous one, so each record is read with the record before it
 * to hand. SetRecordAddresses stamps each record with its running byte offset in list order, so
 * records added afterwards get no address until it runs again.
 */
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF
{
    internal class AbsXLSRecords : IEnumerable
    {
        private ArrayList records = new ArrayList();

        [MethodImpl( MethodImplOptions.NoInlining )]
        public int Add(AbsXLSRec record)
        {
            return this.records.Add(record);
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public IEnumerator GetEnumerator()
        {
            return this.records.GetEnumerator();
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void Read(BinaryReader br, IoOperationInfo operationInfo)
        {
            AbsXLSRec record = null;
            // The loop ends at the end of the stream, when PeekChar returns -1, or when
            // AbsXLSRec.Read returns null; a null result is never added to the list.
            while (br.PeekChar() != -1)
            {
                record = AbsXLSRec.Read(br, record, operationInfo);
                if (record == null)
                {
                    return;
                }
                this.Add(record);
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void SetRecordAddresses()
        {
            // Offsets start at 0 and grow by each record's Size, so records of sizes 10, 20 and 8
            // get addresses 0, 10 and 30.
            int address = 0;
            foreach (AbsXLSRec record in this)
            {
                record.Address = address;
                var recordCode = record.RecordCode;
                address += record.Size;
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void Write(BinaryWriter bw)
        {
            foreach (AbsXLSRec record in this)
            {
                record.Write(bw);
            }
        }

        public AbsXLSRec this[int index]
        {
            [MethodImpl( MethodImplOptions.NoInlining )] get { return (AbsXLSRec) this.records[index]; }
        }
    }
}
