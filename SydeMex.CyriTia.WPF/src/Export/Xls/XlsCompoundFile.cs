/*
 * Wraps the BIFF record stream in a compound file that holds only the workbook stream. Write first
 * serialises the records into memory, then works out how many FAT and DIFAT sectors are needed. It
 * writes the header, the workbook sectors, one directory sector, the FAT sectors and any DIFAT
 * sectors, in that order, so each sector's number is its position after the header. The workbook
 * forms a single chain starting at sector 0.
 */
using System;
using System.IO;
using System.Text;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Writes the compound file (version 3, 512-byte sectors) that holds the "Workbook" stream of
    /// an XLS file. Layout: the stream's sectors, one directory sector, the FAT sectors, then the
    /// DIFAT sectors, which are needed only past 109 FAT sectors (about 7 MB).
    /// </summary>
    internal static class XlsCompoundFile
    {
        /// <summary>
        /// Marker values stored in FAT and DIFAT entries and in directory links in place of a
        /// sector or entry number.
        /// </summary>
        private const uint FreeSect = 0xFFFFFFFF;
        private const uint EndOfChain = 0xFFFFFFFE;
        private const uint FatSect = 0xFFFFFFFD;
        private const uint DifSect = 0xFFFFFFFC;
        private const uint NoStream = 0xFFFFFFFF;
        private const int SectorSize = 512;
        private const int MiniStreamCutoff = 4096;

        public static void Write(Stream AStream, AbsXLSRecords ARecords)
        {
            MemoryStream data = new MemoryStream();
            ARecords.Write(new BinaryWriter(data));
            // Shorter streams would belong in the mini stream, so the workbook is padded to the
            // cutoff; readers stop at its last EOF record.
            int size = Math.Max(MiniStreamCutoff, (int)data.Length);
            // Ceiling division, so a 4097-byte workbook takes 9 sectors.
            int dataSectors = (size + SectorSize - 1) / SectorSize;
            int fat = 0, difat = 0;
            while (true)
            {
                // Each FAT sector holds 128 four-byte entries and must cover the data sectors, the
                // directory sector and the FAT and DIFAT sectors themselves, so adding sectors can
                // raise the count again; the loop repeats until nothing changes. With 100 data
                // sectors the first pass gives (100+1+0+0+127)/128 = 1 and the second pass gives
                // (100+1+1+127)/128 = 1, so it stops.
                int needFat = (dataSectors + 1 + fat + difat + 127) / 128;
                // The header lists the first 109 FAT sectors, and each DIFAT sector lists 127
                // more; with 120 FAT sectors, (11+126)/127 = 1 DIFAT sector.
                int needDifat = needFat > 109 ? (needFat - 109 + 126) / 127 : 0;
                if (needFat == fat && needDifat == difat)
                    break;
                fat = needFat;
                difat = needDifat;
            }
            // Sector numbers follow the write order: data from 0, then the directory, then FAT,
            // then DIFAT.
            int dirSector = dataSectors, firstFat = dataSectors + 1, firstDifat = firstFat + fat;

            BinaryWriter w = new BinaryWriter(AStream);
            w.Write(new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 });
            w.Write(new byte[16]);
            foreach (ushort v in new ushort[] { 0x3E, 3, 0xFFFE, 9, 6, 0, 0, 0 })
                w.Write(v);
            w.Write(0);
            w.Write(fat);
            w.Write(dirSector);
            w.Write(0);
            w.Write(MiniStreamCutoff);
            w.Write(EndOfChain);
            w.Write(0);
            // With no DIFAT sector, the first-DIFAT field holds end-of-chain.
            w.Write(difat == 0 ? EndOfChain : (uint)firstDifat);
            w.Write(difat);
            // The header's own DIFAT array holds the first 109 FAT sector numbers and is padded
            // with free entries.
            for (int i = 0; i < 109; i++)
                w.Write(i < fat ? (uint)(firstFat + i) : FreeSect);

            // GetBuffer may be longer than the data, so only Length bytes are written; the zero
            // padding then fills to whole sectors, which also brings a short workbook up to the
            // 4096 bytes recorded for the stream.
            w.Write(data.GetBuffer(), 0, (int)data.Length);
            w.Write(new byte[dataSectors * SectorSize - data.Length]);

            // The 512-byte directory sector holds four 128-byte entries: the root, with entry 1 as
            // its child; the workbook stream, starting at sector 0; and two empty entries that
            // fill the sector.
            DirEntry(w, "Root Entry", 5, 1, EndOfChain, 0);
            DirEntry(w, "Workbook", 2, NoStream, 0, size);
            DirEntry(w, "", 0, NoStream, 0, 0);
            DirEntry(w, "", 0, NoStream, 0, 0);

            // One entry per sector number: each data sector points to the next, the last data
            // sector and the directory end their chains, FAT and DIFAT sectors are marked as such,
            // and numbers beyond the file stay free.
            for (int s = 0; s < fat * 128; s++)
            {
                uint v = FreeSect;
                if (s < dataSectors - 1)
                    v = (uint)(s + 1);
                else if (s == dataSectors - 1 || s == dirSector)
                    v = EndOfChain;
                else if (s >= firstFat && s < firstFat + fat)
                    v = FatSect;
                else if (s >= firstDifat && s < firstDifat + difat)
                    v = DifSect;
                w.Write(v);
            }
            for (int d = 0; d < difat; d++)
            {
                for (int k = 0; k < 127; k++)
                {
                    int i = 109 + d * 127 + k;
                    w.Write(i < fat ? (uint)(firstFat + i) : FreeSect);
                }
                // The last entry of each DIFAT sector links to the next DIFAT sector, or ends the
                // chain.
                w.Write(d + 1 < difat ? (uint)(firstDifat + d + 1) : EndOfChain);
            }
            w.Flush();
        }

        /// <summary>
        /// Writes one 128-byte entry: the 64-byte UTF-16 name, its byte length including the
        /// terminating zero ("Root Entry" gives 22, an unnamed entry 0), type, colour, no siblings,
        /// the child, zeroed fields, the start sector and a 64-bit size.
        /// </summary>
        private static void DirEntry(BinaryWriter w, string AName, byte AType, uint AChild, uint AStart, int ASize)
        {
            byte[] name = new byte[64];
            Encoding.Unicode.GetBytes(AName).CopyTo(name, 0);
            w.Write(name);
            w.Write((ushort)(AName.Length == 0 ? 0 : (AName.Length + 1) * 2));
            w.Write(AType);
            w.Write((byte)(AType == 0 ? 0 : 1));
            w.Write(NoStream);
            w.Write(NoStream);
            w.Write(AChild);
            w.Write(new byte[16 + 4 + 16]);
            w.Write(AStart);
            w.Write((long)ASize);
        }
    }
}
