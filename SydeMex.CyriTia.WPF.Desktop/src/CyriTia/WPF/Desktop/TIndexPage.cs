/*
 * Holds one page of a disk-backed search tree that maps string keys to uint values. Each page has
 * a header (flags, left, right and parent page ids, key count, byte usage) and a sorted item
 * array: in leaf pages an item's Value is the stored value, and in inner pages it is a child page
 * id. Lookups binary-search the items and descend through pages obtained from the owning
 * TIndexTree cache. Inserts place an item in order, shift items to a same-parent neighbour when
 * the page nears full, and split on overflow, pushing the new page's first key into the parent or
 * a new root. Every change path that calls UpdateMemoryUsage sets fWantsFlushing, so a later Flush
 * writes the page back into its slot.
 */
using System;
using System.Linq;

namespace SydeMex.CyriTia.WPF.Desktop {
internal class TIndexPage {

  /// <summary>
  /// Totals 22 bytes, in the order WritePage writes and ReadPage reads them; items may use at most
  /// fPageSize minus this, e.g. 4096 - 22 = 4074 bytes.
  /// </summary>
  internal static readonly uint PageHeaderSize = (uint)(2 + // Flags: Currently, there are only two flag bits: Root and Leaf
    4 +  // Pointer to the previous page (-1 if missing)
    4 +  // Pointer to the next page (-1 if missing)
    4 +  // Pointer to the parent page (-1 if missing)
    4 +  // Key Count
    4   // UsedMemory
  );
  private TIndexTree fIndexTree;
  internal int fPageID = -1;
  /// <summary>
  /// Bit 1 marks the root and bit 2 a leaf, so a new page starts as a non-root leaf.
  /// </summary>
  internal ushort fFlags = 1 << 2;
  internal int fLeftPage = -1;
  internal int fRightPage = -1;
  internal int fParentPage = -1;
  internal int fKeyCount;
  /// <summary>
  /// Sum of KeySize over the first fKeyCount items, which is the byte length those items take when
  /// serialized after the header.
  /// </summary>
  internal uint fMemoryUsage;
  internal int fCapacity = 32;
  /// <summary>
  /// Only the first fKeyCount entries are live; slots past them are cleared after items move out.
  /// </summary>
  internal TPageItem[] fPageItems = new TPageItem[32];
  /// <summary>
  /// Index of the item this page last descended through or located; a parent's trackIndex tells
  /// Insert and BalancePage which parent item points at the child being changed.
  /// </summary>
  internal int trackIndex = -1;
  /// <summary>
  /// True for new pages so they are written on their first flush.
  /// </summary>
  internal bool fWantsFlushing = true;

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal TIndexPage(TIndexTree IndexTree) {
    this.fIndexTree = IndexTree;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal void Resize() {
    // Doubles the capacity, e.g. 32 to 64, before the array is resized.
    Array.Resize<TPageItem>(ref this.fPageItems, this.fCapacity *= 2);
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal void AdjustCapacity(int Count) {
    if (Count > this.fCapacity) {
      // Rounds up past the next multiple of 32, e.g. Count 40 gives 32 + 32 = 64, and Count 64
      // gives 96.
      this.fCapacity = (((Count >> 5) << 5) + 32);
      Array.Resize<TPageItem>(ref this.fPageItems, this.fCapacity);
    }
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal void UpdateMemoryUsage() {
    // Recomputed from the items after bulk moves, and the page is marked dirty because its
    // contents changed.
    this.fMemoryUsage = 0;
    for (int i = 0; i < this.fKeyCount; i++)
      this.fMemoryUsage += this.fPageItems[i].KeySize;
    this.fWantsFlushing = true;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal uint GetMemoryUsage() {
    // Same sum as UpdateMemoryUsage, but nothing is stored and the page is not marked dirty.
    uint res = 0;
    for (int i = 0; i < this.fKeyCount; i++)
      res += this.fPageItems[i].KeySize;
    return res;
  }
  internal bool IsRoot {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    get { return (this.fFlags & (1 << 1)) != 0; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    set {
      if (value) this.fFlags |= (1 << 1);
      else this.fFlags &= unchecked((ushort)~(1 << 1));
    }
  }
  internal bool IsLeaf {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    get { return (this.fFlags & (1 << 2)) != 0; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    set {
      if (value) this.fFlags |= (1 << 2);
      else this.fFlags &= unchecked((ushort)~(1 << 2));
    }
  }
  internal uint PageAddress {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    get { return (uint)this.fPageID * this.fIndexTree.fPageSize + 512; }
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private System.IO.MemoryStream BuildPageItemsStream() {
    System.IO.MemoryStream stream = new System.IO.MemoryStream();
    System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
    // Each item is a length-prefixed string followed by a 4-byte Value, which is how
    // TIndexTree.KeySize counts bytes, so the stream length must match fMemoryUsage.
    for (int i = 0; i < this.fKeyCount; i++) {
      TPageItem item = this.fPageItems[i];
      writer.Write(item.Key);
      writer.Write(item.Value);
    }
    if (stream.Length != fMemoryUsage) throw new InternalDataSetException("The real page size differs from the calculated size");
    if (this.fMemoryUsage > this.fIndexTree.fPageSize - TIndexPage.PageHeaderSize)
      throw new InternalDataSetException("The page size is too large and exceeds the max block size");
    return stream;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void WritePage() {
    var stream = this.fIndexTree.WriteStream;
    var writer = this.fIndexTree.Writer;
    uint pageAddr = this.PageAddress;
    // If the file ends before this slot, zeros are appended so the later Seek lands inside the
    // file, e.g. length 4608 and page 2 at 8704 appends 4096 zero bytes.
    int toExpand = (int)(pageAddr - (uint)stream.Length);
    if (toExpand > 0) { stream.Seek(0, System.IO.SeekOrigin.End); writer.Write(new byte[toExpand]); }
    stream.Seek(pageAddr, System.IO.SeekOrigin.Begin);
    // The field order here must match the reads in TIndexTree.ReadPage.
    writer.Write(this.fFlags);
    writer.Write(this.fLeftPage);
    writer.Write(this.fRightPage);
    writer.Write(this.fParentPage);
    writer.Write(this.fKeyCount);
    writer.Write(this.fMemoryUsage);
    if (this.fKeyCount > 0) {
      using (System.IO.MemoryStream itemStream = this.BuildPageItemsStream()) {
        itemStream.WriteTo(stream);
        itemStream.Close();
      }
    }
    // Zero-fills the rest of the slot when the page is last in the file, so ReadPage's check that
    // the whole slot lies in the stream passes; a negative difference writes nothing.
    toExpand = (int)(pageAddr + this.fIndexTree.fPageSize - (uint)stream.Length);
    if (toExpand > 0) writer.Write(new byte[toExpand]);
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal void Flush() {
    if (this.fWantsFlushing) {
      this.WritePage();
      this.fWantsFlushing = false;
    }
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal TIndexPage GetSubPage(int i) {
    // Records which item was followed, so a later split or balance of the child can find its
    // parent entry.
    this.trackIndex = i;
    TIndexPage page = this.fIndexTree.GetPage((int)this.fPageItems[i].Value);
    if (page == null) throw new InternalDataSetException("Couldn't get the child page for a non-leaf tree node");
    return page;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal TBookmark GetLeafItem(int i) {
    this.trackIndex = i;
    // A leaf returns a bookmark of page id, index and value; an inner page descends to the first
    // item of child i's subtree, which is the leftmost leaf item below it.
    if (IsLeaf)
      return new TBookmark(this.fPageID, i, this.fPageItems[i].Value);
    else {
      TIndexPage page = this.GetSubPage(i);
      return page.GetLeafItem(0);
    }
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal bool LocateKeyFromParent(string Key, out TBookmark loc) {
    // Starts the search at item 1; descents use this because the parent already compared the key
    // that starts the child's item array.
    return LocateKey(Key, 1, out loc);
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal bool LocateKey(string Key, out TBookmark loc) {
    return LocateKey(Key, 0, out loc);
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal bool LocateKey(string Key, int L, out TBookmark loc) {
    int LL = L;
    int H = fKeyCount - 1;
    while (LL <= H) {
      int I = (LL + H) >> 1;
      int V = this.fPageItems[I].Key.CompareTo(Key);
      if (V < 0) LL = I + 1;
      else {
        H = I - 1;
        // An exact match in an inner page resolves through GetLeafItem to the leaf item that
        // carries the same key.
        if (V == 0) {
          loc = this.GetLeafItem(I);
          return true;
        }
      }
    }
    // In a leaf the bookmark's index LL is the insertion point, and its value is 0 because nothing
    // was found.
    if (this.IsLeaf) {
      loc = new TBookmark(this.fPageID, LL, 0);
      this.trackIndex = LL;
      return false;
    }
    else {
      // A key below every key of an inner page leads to item 0 of the leftmost leaf below it,
      // making the insert index 0.
      if (LL == 0) {
        loc = this.GetLeafItem(0);
        return false;
      }
      // Descends into the child under the last key below Key, e.g. child 1 under "d" in the
      // example above.
      TIndexPage page = this.GetSubPage(H);
      return page.LocateKey(Key, 1, out loc);
    }
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal TIndexPage GetParentPage() {
    return this.fIndexTree.GetPage(fParentPage);
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  public override string ToString() {
    return fPageID.ToString();
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal void Insert(string Key, uint Value, int Index) {
    // Serialized key bytes plus 4 bytes for the value.
    uint KS = TIndexTree.KeySize(Key);
    uint availableMemory = this.fIndexTree.fPageSize - TIndexPage.PageHeaderSize;
    // The largest key size seen drives FilledUp and the item counts in BalancePage.
    if (this.fIndexTree.fMaxKeySize < KS) this.fIndexTree.fMaxKeySize = KS;
    if (fMemoryUsage + KS <= availableMemory) {
      if (this.fKeyCount == this.fCapacity) Resize();
      // Shifts items from Index one slot right to open the insert position.
      Array.Copy(this.fPageItems, Index, this.fPageItems, Index + 1, fKeyCount - Index);
      this.fPageItems[Index] = new TPageItem(Key, KS, Value);
      fKeyCount++;
      fMemoryUsage += KS;
      // A new first key in a leaf is copied into item 0 of each inner page on the root's leftmost
      // path.
      if (this.IsLeaf && Index == 0)
        this.fIndexTree.SetNewLeastKey(Key);
      // Nearing capacity, items are shifted to a neighbour early so that later inserts split less
      // often.
      if (this.FilledUp) BalancePage();
      return;
    }
    // The page is overflown
    TIndexPage newPage = this.fIndexTree.CreateNewPage();
    newPage.fParentPage = this.fParentPage;
    newPage.IsLeaf = this.IsLeaf;
    newPage.fLeftPage = this.fPageID;
    newPage.fRightPage = this.fRightPage;
    this.fRightPage = newPage.fPageID;
    TIndexPage rightsPage = this.fIndexTree.GetPage(newPage.fRightPage);
    if (rightsPage != null) {
      rightsPage.fLeftPage = newPage.fPageID;
      rightsPage.fWantsFlushing = true;
    }
    // The new page takes the upper half, rounded down, e.g. 7 keys give newMem 3 and oldMem 4.
    int newMem = (fKeyCount) >> 1;
    int oldMem = fKeyCount - newMem;
    // Here the key stays in the old page, e.g. 7 items and Index 2: items 4..6 move to the new
    // page, items 2..3 shift to 3..4 and the key goes at 2, leaving 5 and 3 items.
    if (Index < oldMem) {
      // old page
      newPage.AdjustCapacity(newMem);
      Array.Copy(this.fPageItems, oldMem, newPage.fPageItems, 0, newMem);
      Array.Copy(this.fPageItems, Index, this.fPageItems, Index + 1, oldMem - Index);
      // Insert the key-value pair into the old page
      this.fPageItems[Index] = new TPageItem(Key, KS, Value);
      Array.Clear(this.fPageItems, oldMem + 1, newMem - 1); // The old page has oldMem + 1 items 
      fKeyCount = oldMem + 1;
      // new page
      newPage.fKeyCount = newMem;
    }
    else {
      // old page
      newPage.AdjustCapacity(newMem + 1);
      // Here the key lands in the new page, e.g. 7 items and Index 5: item 4 goes to new[0], the
      // key to new[1] and items 5..6 to new[2..3], leaving 4 and 4 items.
      Array.Copy(this.fPageItems, oldMem, newPage.fPageItems, 0, Index - oldMem);
      // Insert the key-value pair into the new page
      newPage.fPageItems[Index - oldMem] = new TPageItem(Key, KS, Value);
      Array.Copy(this.fPageItems, Index, newPage.fPageItems, Index - oldMem + 1, fKeyCount - Index);
      Array.Clear(this.fPageItems, oldMem, newMem); // The old page has oldMem items now
      fKeyCount = oldMem;
      // new page has newMem + 1 items now
      newPage.fKeyCount = newMem + 1;
      trackIndex = Index - oldMem; // the new page has one more item so it affects the trackIndex
    }
    UpdateMemoryUsage(); // updates memory usage of the old page
    newPage.UpdateMemoryUsage(); // updates memory usage of the new page
    // Children now listed in the new page must point back to it and be rewritten; GetPage reads
    // any child that is not cached.
    if (!newPage.IsLeaf) {
      for (int i = 0; i < newPage.fKeyCount; i++) {
        TIndexPage child = this.fIndexTree.GetPage((int)newPage.fPageItems[i].Value);
        child.fParentPage = newPage.fPageID;
        child.fWantsFlushing = true;
      }
    }
    if (this.IsLeaf && Index == 0)
      this.fIndexTree.SetNewLeastKey(Key);

    // Splitting the root makes a new inner root with two items, each holding the first key of one
    // half and that half's page id.
    if (IsRoot) {
      // Tree root
      TIndexPage newRootPage = fIndexTree.CreateRootPage();
      this.fParentPage = newRootPage.fPageID;
      newPage.fParentPage = newRootPage.fPageID;
      newRootPage.IsLeaf = false;
      this.fIndexTree.fRootPageID = newRootPage.fPageID;
      this.IsRoot = false;
      // Set keys in the pages of the new root
      newRootPage.fKeyCount = 2;
      newRootPage.fPageItems[0] = fPageItems[0];
      newRootPage.fPageItems[0].Value = (uint)this.fPageID;
      newRootPage.fPageItems[1] = newPage.fPageItems[0];
      newRootPage.fPageItems[1].Value = (uint)newPage.fPageID;
      newRootPage.UpdateMemoryUsage();
    }
    else {
      TIndexPage parentPage = this.GetParentPage();
      // The new page's first key is inserted just after the parent item that points to this page,
      // found through the parent's trackIndex; a full parent splits the same way, recursively.
      parentPage.Insert(newPage.fPageItems[0].Key, (uint)newPage.fPageID, parentPage.trackIndex + 1);
    }
  }
  internal bool FilledUp {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    get {
      // Full once another 1.5 maximum-size keys would not fit, e.g. 4074 available bytes with
      // fMaxKeySize 20 means usage above 4044.
      return (fMemoryUsage + this.fIndexTree.fMaxKeySize + (this.fIndexTree.fMaxKeySize >> 1)) > (this.fIndexTree.fPageSize - TIndexPage.PageHeaderSize);
    }
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  internal void BalancePage() {
    TIndexPage leftPage = this.fIndexTree.GetPage(this.fLeftPage);
    // Only a left sibling under the same parent with room is used, so the parent item that points
    // to this page can be rekeyed.
    if (leftPage != null && !leftPage.FilledUp && leftPage.fParentPage == this.fParentPage) {
      // Moves about half the usage difference counted in maximum-size keys, e.g. (4050 - 2050) / 2
      // / 20 = 50 items.
      int n = (int)(this.fMemoryUsage - leftPage.fMemoryUsage) / 2 / (int)(this.fIndexTree.fMaxKeySize);
      if (n > 0) {
        leftPage.AdjustCapacity(leftPage.fKeyCount + n);
        Array.Copy(this.fPageItems, 0, leftPage.fPageItems, leftPage.fKeyCount, n);
        Array.Copy(this.fPageItems, n, this.fPageItems, 0, fKeyCount - n);
        fKeyCount -= n;
        leftPage.fKeyCount += n;
        Array.Clear(this.fPageItems, this.fKeyCount, n);
        if (!this.IsLeaf) {
          for (int i = leftPage.fKeyCount - n; i < leftPage.fKeyCount; i++) {
            TIndexPage child = this.fIndexTree.GetPage((int)leftPage.fPageItems[i].Value);
            child.fParentPage = leftPage.fPageID;
            child.fWantsFlushing = true;
          }
        }
        // update the parent page
        TIndexPage parentPage = this.fIndexTree.GetPage(this.fParentPage);
        // This page's first key changed, so the parent item at trackIndex, which points here, gets
        // the new key.
        parentPage.fPageItems[parentPage.trackIndex] = new TPageItem(this.fPageItems[0].Key, this.fPageItems[0].KeySize, (uint)this.fPageID);
        parentPage.UpdateMemoryUsage();
        leftPage.UpdateMemoryUsage();
        this.UpdateMemoryUsage();
        return;
      }
    }

    TIndexPage rightPage = this.fIndexTree.GetPage(this.fRightPage);
    // Otherwise the last n items move to the front of the right sibling, after its own items shift
    // right by n.
    if (rightPage != null && !rightPage.FilledUp && rightPage.fParentPage == this.fParentPage) {
      int n = (int)(this.fMemoryUsage - rightPage.fMemoryUsage) / 2 / (int)(this.fIndexTree.fMaxKeySize);
      rightPage.AdjustCapacity(rightPage.fKeyCount + n);
      Array.Copy(rightPage.fPageItems, 0, rightPage.fPageItems, n, rightPage.fKeyCount);
      Array.Copy(this.fPageItems, fKeyCount - n, rightPage.fPageItems, 0, n);
      fKeyCount -= n;
      rightPage.fKeyCount += n;
      Array.Clear(this.fPageItems, this.fKeyCount, n);
      if (!this.IsLeaf) {
        for (int i = 0; i < n; i++) {
          TIndexPage child = this.fIndexTree.GetPage((int)rightPage.fPageItems[i].Value);
          child.fParentPage = rightPage.fPageID;
          child.fWantsFlushing = true;
        }
      }
      // update the parent page
      TIndexPage parentPage = this.fIndexTree.GetPage(this.fParentPage);
      // The parent item after trackIndex points to the right sibling and takes that sibling's new
      // first key.
      parentPage.fPageItems[parentPage.trackIndex + 1] = new TPageItem(rightPage.fPageItems[0].Key, rightPage.fPageItems[0].KeySize, (uint)rightPage.fPageID);
      parentPage.UpdateMemoryUsage();
      rightPage.UpdateMemoryUsage();
      this.UpdateMemoryUsage();
      return;
    }
  }
}
}
