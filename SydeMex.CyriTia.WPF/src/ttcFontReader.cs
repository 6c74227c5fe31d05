/*
 * Reads a TrueType font collection on top of the single-font reader in the base class.
 * readOffsetTable parses the collection header and stores each font's offset table and directory
 * entries, keyed by font index. readNamesTable then loads each font's entries into the base
 * DirectoryTables in turn and reads its name table. It stops at the first font whose family name
 * equals _FontName and selects that font's offset table. readOffsetTable must run before
 * readNamesTable, because readNamesTable walks the tables it builds. CheckRange compares
 * header-derived offsets and sizes with the stream length before reading.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using pdfLib;


namespace SydeMex.CyriTia.WPF
{
  internal class ttcFontReader : ttfFontReader
  {
    private TTTCHeader1 h1;
    private TTTCHeader2 h2;
    private OffsetTable[] _OffsetTables;
    /// <summary>
    /// A value of -1 means no font in the collection has been chosen yet.
    /// </summary>
    private int _UsedIndex;
    private Dictionary<int, Dictionary<string, DirectoryTable>> _Tables;
    private readonly Stream _Stream;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ttcFontReader(Stream AStream, string AFontName)
      : base(AStream, AFontName)
    {
      _Stream = AStream;
      _UsedIndex = -1;
    }

    private void CheckRange(long APosition, long ASize)
    {
      // The check is skipped when the stream is null or cannot seek.
      if (_Stream == null || !_Stream.CanSeek)
        return;
      // For example, with Length 100, a position of 90 and a size of 16 reach 106 and throw.
      if (APosition < 0 || ASize < 0 || APosition + ASize > _Stream.Length)
        throw new pdfException("Font collection data is out of range!", null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override pdfFontDefinition getFontDefinition()
    {
      return base.getFontDefinition();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool ItsTTC(Byte[] buf)
    {
      // Only the first four bytes are compared, and they must exactly match the lowercase tag that
      // the Stream overload looks for.
      if ((buf == null))
        return false;
      if ((buf.Length < 4))
        return false;
      return (buf[0] == 0x74) &&
             (buf[1] == 0x74) &&
             (buf[2] == 0x63) &&
             (buf[3] == 0x66);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ItsTTC(Stream AStream)
    {
      // The stream position is restored, so the caller's position is unchanged. ToLower here also
      // accepts an uppercase tag, which the byte overload rejects.
      long pos = AStream.Position;
      AStream.Position = 0;
      string str = AdvancedFileStream.readString(AStream, 4);
      AStream.Position = pos;
      return str.ToLower() == "ttcf";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void ReadTTCFile()
    {
      h1 = new TTTCHeader1();
      h2 = new TTTCHeader2();
      FontStream.SetPosition(0);


      // The header holds a 4-byte tag, a 32-bit version and a 32-bit font count, then one 32-bit
      // offset per font starting at byte 12.
      h1.TAG = FontStream.readString(4);
      h1.Version = FontStream.readULong_BE();
      h1.numFonts = FontStream.readULong_BE();
      // The count is widened to long before multiplying by 4, so a large count cannot overflow the
      // size check.
      CheckRange(12, (long)h1.numFonts * 4);
      int[] o = new int[h1.numFonts];
      for (int i = 0; i < h1.numFonts; i++)
      {
        o[i] = (int)FontStream.readULong_BE();
      }
      h1.OffsetTable = o;
      switch (h1.Version)
      {
        // A version 0x20000 header adds three 32-bit signature fields after the offsets. Any other
        // version keeps only the base fields.
        case 0x20000:
          h2.TAG = h1.TAG;
          h2.Version = h1.Version;
          h2.numFonts = h1.numFonts;
          h2.OffsetTable = h1.OffsetTable;

          h2.ulDsigTag = FontStream.readULong_BE();
          h2.ulDsigLength = FontStream.readULong_BE();
          h2.ulDsigOffset = FontStream.readULong_BE();
          h1 = h2;
          break;
      }
    }

    private OffsetTable[] OffsetTables
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _OffsetTables; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal override DirectoryTable readDirectoryTable()
    {
      return base.readDirectoryTable();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal override void readFontFile()
    {
      base.readFontFile();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal override void readNamesTable()
    {
      _UsedIndex = -1;
      // _UsedIndex is reset first, so a failed search leaves it at -1.
      foreach (KeyValuePair<int, Dictionary<string, DirectoryTable>> kv in _Tables)
      {
        // The shared DirectoryTables is cleared for each font, so base.readNamesTable sees only
        // that font's entries.
        DirectoryTables.Clear();
        foreach (KeyValuePair<string, DirectoryTable> kv2 in kv.Value)
        {
          DirectoryTables.Add(kv2.Key, kv2.Value);
        }
        base.readNamesTable();
        // The comparison is exact and case-sensitive, and the first matching font wins.
        if (NamesTable.FamilyName == _FontName)
        {
          _UsedIndex = kv.Key;
          this.OffsetTable = OffsetTables[_UsedIndex];
          return;
        }
      }

      // This is also reached when the collection holds no fonts.
      throw new pdfException("FamilyName=" + _FontName + " is not avaliable!", null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal override void readOffsetTable()
    {
      FontStream.SetPosition(0);
      FontStream.SkipBytes(4);

      ReadTTCFile();
      _OffsetTables = new OffsetTable[h1.numFonts];


      _Tables = new Dictionary<int, Dictionary<string, DirectoryTable>>();
      for (int i = 0; i < h1.numFonts; i++)
      {
        // The 12 bytes are the 4-byte version that is skipped and the four 16-bit fields read
        // below.
        CheckRange(h1.OffsetTable[i], 12);
        FontStream.SetPosition(h1.OffsetTable[i]);
        FontStream.SetPosition(h1.OffsetTable[i]);
        FontStream.SkipBytes(4);
        _OffsetTables[i] = new OffsetTable();
        // The version is set to 1 rather than read from the skipped bytes.
        _OffsetTables[i].Version = 1;
        _OffsetTables[i].NumberOfTables = FontStream.readUShort_BE();
        _OffsetTables[i].SearchRange = FontStream.readUShort_BE();
        _OffsetTables[i].EntrySelector = FontStream.readUShort_BE();
        _OffsetTables[i].RangeShift = FontStream.readUShort_BE();
        // Each directory entry is 16 bytes, and the entries follow the 12-byte offset table.
        CheckRange((long)h1.OffsetTable[i] + 12, (long)_OffsetTables[i].NumberOfTables * 16);

        _Tables.Add(i, new Dictionary<string, DirectoryTable>());
        DirectoryTable[] baseTables = new DirectoryTable[_OffsetTables[i].NumberOfTables];
        for (int j = 0; j < _OffsetTables[i].NumberOfTables; j++)
        {
          // readDirectoryTable reads from the current position, so the entries are taken one after
          // another right after the offset table.
          baseTables[j] = readDirectoryTable();
          // Keys are lowercased tags. A tag that appears twice in one font makes Add throw
          // ArgumentException.
          _Tables[i].Add(baseTables[j].Tag.ToLower(), baseTables[j]);
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal override DirectoryTable readNamesTableInit()
    {
      // This returns a default DirectoryTable without reading anything from the stream.
      DirectoryTable result = default(DirectoryTable);
      return result;
    }

  }

}
