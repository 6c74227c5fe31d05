/*
 * Manages the index file and page cache for a tree of TIndexPage objects. The file holds a
 * 512-byte header (signature, page count, root id, reserved word, page size, max key size, index
 * and table names) followed by fixed-size page slots. Pages come from GetPage, which returns the
 * instance cached in fBuffer or reads the page and caches it, so pages changed during one insert
 * share the same objects. Open reads the header and root or creates a new root; lookups and
 * inserts start at the root; Flush and Close write dirty pages, keep only the root cached and
 * rewrite the header.
 */
using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF.Desktop {
internal class TIndexTree {

  internal TDataIndex fStreamIndex;
  /// <summary>
  /// New page ids come from post-incrementing this, and ReadPage rejects ids at or above it.
  /// </summary>
  internal int fPageCount;
  internal uint fPageSize = 4096;
  internal int fRootPageID = -1;
  /// <summary>
  /// Largest KeySize inserted; it is saved in the header and drives page balancing.
  /// </summary>
  internal uint fMaxKeySize;
  /// <summary>
  /// Pages are found by linear scan and dropped only by FlushAndClearBuffer or DeleteFromBuffer.
  /// </summary>
  internal List<TIndexPage> fBuffer = new List<TIndexPage>();
  internal bool fActive;

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal TIndexTree(TDataIndex StreamIndex) {
    this.fStreamIndex = StreamIndex;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal TIndexTree(TDataIndex StreamIndex, uint PageSize) {
    this.fStreamIndex = StreamIndex;
    this.fPageSize = PageSize;
  }
  internal System.IO.FileStream WriteStream {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    get { return this.fStreamIndex.WriteStream; }
  }

  internal System.IO.FileStream ReadStream {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    get { return this.fStreamIndex.ReadStream; }
  }

  internal System.IO.BinaryWriter Writer {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    get { return this.fStreamIndex.Writer; }
  }

  internal System.IO.BinaryReader Reader {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    get { return this.fStreamIndex.Reader; }
  }

  internal bool Active {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    get { return this.fActive && this.fRootPageID >= 0; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    set {
      if (value) this.Open();
      else this.Close();
    }
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal void Open() {
    if (this.fActive) return;
    TIndexPage rootPage = this.ReadRootPage();
    // With no valid header or a root slot that cannot be read, a new root takes the next page id.
    if (rootPage == null) {
      rootPage = this.CreateRootPage();
      this.fRootPageID = rootPage.fPageID;
    }
    this.fActive = true;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal void Close() {
    if (!this.fActive) return;
    // Dirty pages are written first, then the header with the final page count and root id.
    this.FlushAndClearBuffer();
    this.WriteHeader();
    this.fRootPageID = -1;
    this.fActive = false;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal void Reset() {
    // Forgets the tree without writing anything, so changes in cached pages are lost.
    this.fPageCount = 0;
    this.fRootPageID = -1;
    this.fBuffer.Clear();
    this.fActive = false;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal void Flush() {
    this.FlushAndClearBuffer();
    this.WriteHeader();
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal uint PageAddress(int PageID) {
    return ((uint)PageID * this.fPageSize + 512);
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private TIndexPage ReadRootPage() {
    TIndexPage page = null;
    if (this.ReadHeader() && this.fRootPageID >= 0)
      page = this.ReadPage(this.fRootPageID);
    else this.fRootPageID = -1;
    return page;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private TIndexPage ReadPage(int PageID) {
    // Ids out of range or a slot not wholly in the file give null, and GetPage then caches
    // nothing.
    if (PageID < 0 || PageID >= this.fPageCount) return null;
    var stream = this.ReadStream;
    var reader = this.Reader;
    uint pageAddr = this.PageAddress(PageID);
    if (stream.Length < pageAddr + this.fPageSize) return null;
    stream.Seek(pageAddr, System.IO.SeekOrigin.Begin);
    var page = new TIndexPage(this) { fPageID = PageID };
    page.fFlags = reader.ReadUInt16();
    page.fLeftPage = reader.ReadInt32();
    page.fRightPage = reader.ReadInt32();
    page.fParentPage = reader.ReadInt32();
    page.fKeyCount = reader.ReadInt32();
    page.fMemoryUsage = reader.ReadUInt32();
    if (page.fKeyCount > 0) {
      page.fPageItems = new TPageItem[page.fKeyCount];
      for (int i = 0; i < page.fKeyCount; i++) {
        TPageItem item = new TPageItem();
        long addr = stream.Position;
        item.Key = reader.ReadString();
        item.Value = reader.ReadUInt32();
        // Counts the bytes the key and value took, matching KeySize, e.g. 8 for "abc".
        item.KeySize = (uint)(stream.Position - addr);
        page.fPageItems[i] = item;
      }
    }
    // Also marks the page dirty, so it is written back on the next flush.
    page.UpdateMemoryUsage();
    return page;
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal bool ReadHeader() {
    string IndexName, TableName;
    return this.ReadHeader(out IndexName, out TableName);
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal bool ReadHeader(out string IndexName, out string TableName) {
    IndexName = null;
    TableName = null;
    var stream = this.WriteStream;
    // Returns false when the header is too short or the signature differs, leaving the fields
    // untouched.
    if (stream.Length < 512) return false;
    var reader = this.Reader;
    stream.Seek(0, System.IO.SeekOrigin.Begin);
    uint sig = reader.ReadUInt32();
    if (sig != 0x1A715752) return false;
    fPageCount = reader.ReadInt32();
    fRootPageID = reader.ReadInt32();
    // Skips the reserved int that WriteHeader writes as 0.
    stream.Seek(4, System.IO.SeekOrigin.Current);
    fPageSize = reader.ReadUInt32();
    fMaxKeySize = reader.ReadUInt32();
    IndexName = reader.ReadString();
    TableName = reader.ReadString();
    return true;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal void WriteHeader() {
    var stream = this.WriteStream; var writer = this.Writer;
    writer.Seek(0, System.IO.SeekOrigin.Begin);
    writer.Write((uint)0x1A715752);
    writer.Write(fPageCount);
    writer.Write(fRootPageID);
    writer.Write((int)0);
    writer.Write(fPageSize);
    writer.Write(fMaxKeySize);
    writer.Write(fStreamIndex.IndexName);
    writer.Write(this.fStreamIndex.fTable.TableName);
    // Pads with 0xFF bytes up to 512, where page 0's slot begins.
    uint addedBytes = 512 - (uint)stream.Position;
    if (addedBytes > 0) {
      byte[] bytes = new byte[addedBytes];
      for (int i = 0; i < addedBytes; i++) bytes[i] = 0xFF;
      writer.Write(bytes);
      bytes = null;
    }
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private int FindInBuffer(int PageID) {
    for (int i = 0; i < this.fBuffer.Count; i++)
      if (this.fBuffer[i].fPageID == PageID)
        return i;
    return -1;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void PutInBuffer(TIndexPage page) {
    if (page != null) this.fBuffer.Add(page);
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void DeleteFromBuffer(int PageID) {
    int i = this.FindInBuffer(PageID);
    if (i >= 0) {
      var page = this.fBuffer[i];
      this.fBuffer.RemoveAt(i);
      // The page is taken out of the cache before being written, so its pending changes are not
      // lost.
      page.Flush();
    }
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void DeleteFromBuffer(TIndexPage page) {
    DeleteFromBuffer(page.fPageID);
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal void FlushAndClearBuffer() {
    foreach (var page in this.fBuffer)
      page.Flush();
    // The root is looked up before Clear and added back, so it stays cached; if the root id is
    // negative, nothing is added.
    var root = this.GetPage(this.fRootPageID);
    this.fBuffer.Clear();
    this.PutInBuffer(root);
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal TIndexPage GetPage(int PageID) {
    // Negative ids, such as -1 for a missing sibling or parent, give null.
    if (PageID < 0) return null;
    int i = FindInBuffer(PageID);
    if (i >= 0) return this.fBuffer[i];
    else {
      var page = ReadPage(PageID);
      PutInBuffer(page);
      return page;
    }
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal TIndexPage CreateRootPage() {
    // Takes the next page id, and the page is written only when it is flushed.
    var page = new TIndexPage(this) { fPageID = fPageCount++, IsRoot = true };
    this.PutInBuffer(page);
    return page;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal TIndexPage CreateNewPage() {
    var page = new TIndexPage(this) { fPageID = fPageCount++ };
    this.PutInBuffer(page);
    return page;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal static uint KeySize(string Key) {
    using (var stream = new System.IO.MemoryStream()) {
      var writer = new System.IO.BinaryWriter(stream);
      writer.Write(Key);
      // A BinaryWriter string is a 7-bit length prefix plus UTF-8 bytes, so "abc" takes 1 + 3
      // bytes, plus 4 for the value gives 8.
      uint result = (uint)stream.Length + 4;
      writer.Close();
      return result;
    }
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal bool LocateKey(string Key, out TBookmark loc) {
    if (!this.Active) throw new InternalDataSetException("No operation is possible on the closed index");
    var root = this.GetPage(fRootPageID);
    return root.LocateKey(Key, out loc);
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal void Insert(string Key, uint Value) {
    TBookmark loc;
    // A failed lookup still gives the leaf page and insertion index where the key belongs.
    bool found = this.LocateKey(Key, out loc);
    if (found)
      throw new InternalDataSetException(string.Format(
        "Duplicate key in the index. \nTable name: {0}\nIndex name: {1}\n Key: {2}",
        this.fStreamIndex.fTable.fTableName, this.fStreamIndex.IndexName, Key));
    this.Insert(Key, Value, ref loc);
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal void Insert(string Key, uint Value, ref TBookmark loc) {
    var page = this.GetPage(loc.fPageID);
    page.Insert(Key, Value, loc.fIndex);
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal void SetNewLeastKey(string Key) {
    TIndexPage page = this.GetPage(fRootPageID);
    // Rewrites item 0's key in each inner page down the leftmost path, stopping at a leaf or an
    // empty page.
    while (page != null && !page.IsLeaf) {
      if (page.fKeyCount == 0) return;
      page.fPageItems[0].Key = Key;
      page.fPageItems[0].KeySize = KeySize(Key);
      page.UpdateMemoryUsage();
      page = this.GetPage((int)page.fPageItems[0].Value);
    }
  }
}
}
