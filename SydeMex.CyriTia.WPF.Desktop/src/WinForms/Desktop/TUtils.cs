/*
 * Helper types for the cube editor's table diagram. A TArrow links two TAnchor objects, one for
 * the child key and one for the primary key, and each anchor is tied to its list item through
 * TAnchorCollection.Add. SetPlace picks the facing sides of the two table rectangles, and Draw
 * renders the elbowed line, the "1" caption, the child-end mark and the key image.
 * TTablesCollection finds tables by name and hit-tests the resize border around them. TContextMenu
 * builds and shows a ContextMenuStrip.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using SydeMex.CyriTia;
using SydeMex.CyriTia.WinForms.Common;
using SydeMex.CyriTia.WPF.Desktop;

#pragma warning disable 1591
namespace SydeMex.WinForms.Desktop
{
  class TEventBeforFocusedItemChangedArgs: EventArgs
  {
    TRadarListItem _RadarListItem1;
    TRadarListItem _RadarListItem2;

    internal TRadarListItem ItemOld
    {
      get { return _RadarListItem1; }
    }

    internal TRadarListItem ItemNew
    {
      get { return _RadarListItem2; }
    }

    public TEventBeforFocusedItemChangedArgs(TRadarListItem old, TRadarListItem future) {
      _RadarListItem1 = old;
      _RadarListItem2 = future;
    }
  }

  internal class TItemTable: ListViewItem
  {
    TDataTable _Table;

    public TItemTable() {
    }

    public TDataTable Table
    {
      get
      {
        return _Table;
      }

      set
      {
        _Table = value;
      }
    }
  }

  class TEventAnchorChanged: EventArgs
  {
  }

  class TAnchor
  {
    public TAnchorSide AnchorSide;
    public Point Location;
    TArrow _Arrow;
    /// <summary>
    /// Rectangle last passed to SetPlace. Draw and the opposite anchor's SetPlace read it.
    /// </summary>
    internal TRectUsial _LastRect;
    /// <summary>
    /// Set by TAnchorCollection.Add. SetPlace needs it for the item height.
    /// </summary>
    internal TRadarListItem _ListItem;
    TArrowClose _ArrowEnd;
    Image _Image;

    public TAnchor(TArrow AArrow, TArrowClose AArrowEnd) {
      _Arrow = AArrow;
      _ArrowEnd = AArrowEnd;
      Location = new Point();
    }

    public TArrowClose ArrowClose
    {
      get { return _ArrowEnd; }
    }

    /// <summary>
    /// The anchor's Y goes to the vertical middle of the item's row. The side used for both ends
    /// comes from whichever pair of vertical edges of the two rectangles lies closest. The other
    /// anchor should already hold a placed rectangle, because its _LastRect is compared here.
    /// </summary>
    public void SetPlace(TRectUsial ARU) {
      _LastRect = ARU;


      TRectUsial MyRu = ARU;

      Location.Y = ARU.Top + _ListItem.Height / 2;
      /// вычисляем ближайшее расположение по горизонтали

      TAnchor otherAnchor;
      if (_ArrowEnd == TArrowClose.eaChildKey)
        otherAnchor = _Arrow.AnchorByType(TArrowClose.eaPrimaryKey);
      else
        otherAnchor = _Arrow.AnchorByType(TArrowClose.eaChildKey);

      TRectUsial otherRu = otherAnchor._LastRect;

      // Example: this rectangle is 100..200 and the other is 300..400. The differences are 200,
      // 300, 200 and 100, so index 3 wins: this anchor goes to asRight at X=200 and the other goes
      // to asToLeft.
      int[] arrDif = new int[4];
      arrDif[0] = Math.Abs(MyRu.Left - otherRu.Left);
      arrDif[1] = Math.Abs(MyRu.Left - otherRu.Right);
      arrDif[2] = Math.Abs(MyRu.Right - otherRu.Right);
      arrDif[3] = Math.Abs(MyRu.Right - otherRu.Left);
      int ind = 0;
      int minDif = arrDif[ind];
      // The comparison is strict, so on a tie the lowest index wins.
      for (int i = 1; i < 4; i++)
        if (minDif > arrDif[i])
        {
          minDif = arrDif[i];
          ind = i;
        }

      // This also sets the other anchor's side, but not its X. Draw recomputes X for both anchors
      // from their sides.
      switch (ind)
      {
        case 0:
          AnchorSide = TAnchorSide.asToLeft;
          otherAnchor.AnchorSide = TAnchorSide.asToLeft;
          break;
        case 1:
          AnchorSide = TAnchorSide.asToLeft;
          otherAnchor.AnchorSide = TAnchorSide.asRight;
          break;
        case 2:
          AnchorSide = TAnchorSide.asRight;
          otherAnchor.AnchorSide = TAnchorSide.asRight;
          break;
        case 3:
          AnchorSide = TAnchorSide.asRight;
          otherAnchor.AnchorSide = TAnchorSide.asToLeft;
          break;
      }
      Location.X = AnchorSide == TAnchorSide.asToLeft ? ARU.Left : ARU.Right;

      // Repaints the editor so the new placement is drawn.
      _Arrow.CubeEditor.Invalidate();
    }

    /// <summary>
    /// Only the primary-key end gets an image, the "Key" bitmap, which is loaded once and cached in
    /// _Image. A square the size of the image height is drawn 4 px inside the left end of the stub
    /// and centred on the anchor's Y.
    /// </summary>
    internal void DrawImage(Graphics g, Point APoint) {
      if (_Image == null)
      {
        if (_ArrowEnd == TArrowClose.eaPrimaryKey)
          _Image = TCommonD.GetResBitmap("Key");
      }

      if (_Image == null)
        return;

      Rectangle img = new Rectangle(Math.Min(Location.X, APoint.X) + 4, Location.Y, _Image.Height, _Image.Height);

      img.Y -= img.Height / 2;

      g.DrawImage(_Image, img);
    }
  }

  class TAnchorCollectionBase : System.Collections.IEnumerable
  {
    List<TAnchor> FList = new List<TAnchor>();

    public virtual void Add(TAnchor AAnchor) {
      FList.Add(AAnchor);
    }

    public TAnchor this[int index]
    {
      get {
        return FList[index];
      }
    }

    public int Count
    {
      get { return FList.Count; }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return FList.GetEnumerator();
    }
  }

  class TAnchorCollection : TAnchorCollectionBase 
  {
    internal TRadarListItem _ListItem;

    public TAnchorCollection(TRadarListItem AListItem):
      base() {
      _ListItem = AListItem;
    }

    /// <summary>
    /// Ties each added anchor to this collection's list item, which SetPlace needs for the row
    /// height.
    /// </summary>
    public override void Add(TAnchor AAnchor) {
      base.Add(AAnchor);
      AAnchor._ListItem = _ListItem;
    }
  }

  class TArrow
  {
    /// <summary>
    /// Horizontal length of the stub drawn out from each table edge: 20 px, with no vertical
    /// offset.
    /// </summary>
    static Size _Rack;

    static TArrow() {
      _Rack = new Size(20, 0);
    }

    TCubeEditor _CubeEditor;
    TAnchor _Anchor1, _Anchor2;
    Point _StubEnd1 = new Point(), _StubEnd2 = new Point();

    public TArrow(TCubeEditor ACubeEditor) {
      _CubeEditor = ACubeEditor;
      // Anchor1 is always the child-key end and Anchor2 the primary-key end. AnchorByType depends
      // on this pairing.
      _Anchor1 = new TAnchor(this, TArrowClose.eaChildKey);
      _Anchor2 = new TAnchor(this, TArrowClose.eaPrimaryKey);
    }

    #region Properties

    public TCubeEditor CubeEditor
    {
      get { return _CubeEditor; }
    }

    public TAnchor Anchor1
    {
      get { return _Anchor1; }
    }

    public TAnchor Anchor2
    {
      get { return _Anchor2; }
    }

    public System.Drawing.Rectangle Rect
    {
      get {
        return new System.Drawing.Rectangle(Math.Min(Anchor1.Location.X, Anchor2.Location.X), Math.Min(Anchor1.Location.Y, Anchor2.Location.Y),
                     Math.Abs(Anchor1.Location.X - Anchor2.Location.X), Math.Abs(Anchor1.Location.Y - Anchor2.Location.Y));
      }
    }

    #endregion

    /// <summary>
    /// Draws the link as a thin stub out of each table, a 1 px line between the stub ends, a "1"
    /// caption above the primary-key stub, a two-stroke mark on the child-key stub and the anchor
    /// images.
    /// </summary>
    public void Draw(Graphics AGraphics) {

      AGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

      // X is rebuilt from the stored rectangle and side, while Y keeps the value SetPlace gave it.
      _Anchor1.Location.X = _Anchor1.AnchorSide == TAnchorSide.asToLeft ? _Anchor1._LastRect.Left : _Anchor1._LastRect.Right;
      _Anchor2.Location.X = _Anchor2.AnchorSide == TAnchorSide.asToLeft ? _Anchor2._LastRect.Left : _Anchor2._LastRect.Right;
      Pen linePen = new Pen(Brushes.Black, 1.0f);
      Pen thinPen = new Pen(Brushes.Black, 0.75f);

      // On the left side the stub runs 20 px further left, and on the right side 20 px further
      // right.
      if (Anchor1.AnchorSide == TAnchorSide.asToLeft)
        _StubEnd1 = Anchor1.Location - _Rack;
      else
        _StubEnd1 = Anchor1.Location + _Rack;

      if (Anchor2.AnchorSide == TAnchorSide.asToLeft)
        _StubEnd2 = Anchor2.Location - _Rack;
      else
        _StubEnd2 = Anchor2.Location + _Rack;

      AGraphics.DrawLine(thinPen, Anchor1.Location, _StubEnd1);
      AGraphics.DrawLine(linePen, _StubEnd1, _StubEnd2);
      AGraphics.DrawLine(thinPen, _StubEnd2, Anchor2.Location);

      Font newFont = new Font(_CubeEditor.Font.FontFamily, 15);
      Rectangle r2 = PlaceCaption(_StubEnd2, Anchor2.Location, AGraphics, _CubeEditor.Font, "1");
      AGraphics.DrawString("1", _CubeEditor.Font, Brushes.Black, r2);



      // The tip sits 7 px out from the table edge, and both arms start at the edge 5 px above and
      // below. The mark is mirrored for a right-side anchor.
      Point markTip = new Point(0, _StubEnd1.Y);
      Point markArmLow = new Point(0, _StubEnd1.Y + 5);
      Point markArmHigh = new Point(0, _StubEnd1.Y - 5);
      if (Anchor1.AnchorSide == TAnchorSide.asToLeft)
      {
        markTip.X = Math.Max(Anchor1.Location.X, _StubEnd1.X) - 7;
        markArmLow.X = markTip.X + 7;
      }
      else
      {
        markTip.X = Math.Min(Anchor1.Location.X, _StubEnd1.X) + 7;
        markArmLow.X = markTip.X - 7;
      }
      markArmHigh.X = markArmLow.X;
      AGraphics.DrawLine(thinPen, markTip, markArmLow);
      AGraphics.DrawLine(thinPen, markTip, markArmHigh);

      Anchor1.DrawImage(AGraphics, _StubEnd1);
      Anchor2.DrawImage(AGraphics, _StubEnd2);
    }


    /// <summary>
    /// Centres the measured text over the horizontal span between the two points and puts its
    /// bottom 2 px above them, then pads the size by 2 px. Example: points at X 50 and 70 with Y
    /// 80, and text 8x13, give a rectangle at (56, 65) of size 10x15.
    /// </summary>
    Rectangle PlaceCaption(Point p1, Point p2, Graphics g, Font font, string AText) {

      Size sz = g.MeasureString(AText, font).ToSize();
      Rectangle r = new Rectangle(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y),
                     Math.Abs(p1.X - p2.X), sz.Height + 1);
      r.X = (r.Right + r.Left) / 2 - (sz.Width / 2);
      r.Y = r.Top - sz.Height - 2;
      sz.Width += 2;
      sz.Height += 2;
      r.Size = sz;

      return r;
    }

    /// <summary>
    /// Returns Anchor1 if it has the requested end type, otherwise Anchor2, even if Anchor2 does
    /// not match either.
    /// </summary>
    public TAnchor AnchorByType(TArrowClose AArrowEnd) {
      if (Anchor1.ArrowClose != AArrowEnd)
        return Anchor2;
      return Anchor1;
    }
  }

  class TArrowCollection: List<TArrow>
  {
    public void AddLink(TArrow ALink) {
      Add(ALink);
    }

    public void RemoveLink(TArrow ALink) {
      Remove(ALink);
    }

    /// <summary>
    /// Returns the first arrow in list order that owns the anchor at either end, or null.
    /// </summary>
    public TArrow GetArrowByAnchor(TAnchor AAnchor) {
      foreach (TArrow a in this)
      {
        if (a.Anchor1 == AAnchor)
          return a;
        if (a.Anchor2 == AAnchor)
          return a;
      }
      return null;
    }
  }

  class TTablesCollection: IEnumerable<TCubeTable>
  {
    private List<TCubeTable> FList = new List<TCubeTable>();

    public List<TCubeTable> List
    {
      get { return FList; }
    }

    public void Add(TCubeTable ATable) {
      FList.Add(ATable);
    }

    public void Remove(TCubeTable ATable) {
      FList.Remove(ATable);
    }

    public void Clear() {
      FList.Clear();
    }

    /// <summary>
    /// Exact, case-sensitive name match. Returns the first matching table, or null. FindByName
    /// behaves the same way.
    /// </summary>
    public TCubeTable Find(String ATableName) {
      TCubeTable ct = null;
      foreach (TCubeTable t in FList)
        if (t.TableName == ATableName)
          return t;
      return ct;
    }

    public TCubeTable FindByName(String ATableName) {
      TCubeTable ct = null;
      foreach (TCubeTable t in FList)
        if (t.TableName == ATableName)
          return t;
      return ct;
    }

    /// <summary>
    /// Only the band up to 5 px outside a table's rectangle counts, and the first table in list
    /// order wins. Inside that band, a 10x10 bottom-right corner gives mpRightBottom, points past
    /// the right edge give mpRightSide, and points below the bottom give mpBottomSide. Points on
    /// the left or top band, inside a table, or nowhere near one give mpNone and null.
    /// </summary>
    public TCubeTable MousePlace(Point MousePos, out TMousePlace mp) {
      mp = TMousePlace.mpNone;
      TCubeTable ct1 = null;

      foreach (TCubeTable t in FList)
      {
        Rectangle WRect, WRect2, rb;
        WRect = new Rectangle(t.Left, t.Top, t.Width, t.Height);
        WRect2 = WRect;
        WRect2.Inflate(5, 5);
        if (!WRect.Contains(MousePos) && WRect2.Contains(MousePos))
        {
          rb = TCommon.RectangleLTRB(WRect2.Right - 10, WRect2.Bottom - 10, WRect2.Right, WRect2.Bottom);
          if (rb.Contains(MousePos))
          {
            mp = TMousePlace.mpRightBottom;
            ct1 = t;
            break;
          }
          else if (MousePos.X > WRect.Right)
          {
            mp = TMousePlace.mpRightSide;
            ct1 = t;
            break;
          }
          else if (MousePos.Y > WRect.Bottom)
          {
            mp = TMousePlace.mpBottomSide;
            ct1 = t;
            break;
          }
        }
      }

      return ct1;
    }

    #region IEnumerable<TCubeTable> Members

    public IEnumerator<TCubeTable> GetEnumerator() {
      return FList.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return FList.GetEnumerator();
    }

    #endregion

    internal int Count() {
      return FList.Count;
    }

    internal TCubeTable this[int index]
    {
      get { return FList[index]; }
      set { FList[index] = value; }
    }
  }

  class TContextMenu
  {
    ContextMenuStrip _ContextMenuStrip = new ContextMenuStrip();

    public TContextMenu() {
    }

    /// <summary>
    /// Appends a top-level item. The image argument may be a resource name, which is loaded through
    /// TCommonWF.GetResBitmap, or an Image used as is. Any other value leaves the item without an
    /// image.
    /// </summary>
    public ToolStripMenuItem Add(string Name, EventHandler AEventHandler, object ATag, object AImageName, Color AColor = default(Color)) {

      ToolStripMenuItem tsmi = new ToolStripMenuItem();
      _ContextMenuStrip.Items.Add(tsmi);
      tsmi.Text = Name;
      tsmi.Tag = ATag;

      if (AImageName is string)
        tsmi.Image = TCommonWF.GetResBitmap((string)(AImageName));
      if (AImageName is System.Drawing.Image)        
        tsmi.Image = (System.Drawing.Image)AImageName;      

      // With no colour given, default(Color) is assigned.
      tsmi.ImageTransparentColor = AColor;
      tsmi.Click += AEventHandler;

      return tsmi;
    }

    /// <summary>
    /// Same as Add, but the item goes into the drop-down of the given parent item.
    /// </summary>
    public ToolStripMenuItem AddDrop(ToolStripMenuItem ADropParent, string Name, EventHandler AEventHandler, object ATag, object AImageName, Color AColor = default(Color)) {

      ToolStripMenuItem tsmi = new ToolStripMenuItem();
      ADropParent.DropDown.Items.Add(tsmi);
      tsmi.Text = Name;
      tsmi.Tag = ATag;
      if (AImageName is string)      
        tsmi.Image = TCommonWF.GetResBitmap((string)(AImageName));
      if (AImageName is System.Drawing.Image)        
        tsmi.Image = (System.Drawing.Image)AImageName;      
      tsmi.ImageTransparentColor = AColor;
      tsmi.Click += AEventHandler;
      return tsmi;
    }

    public void AddSeparator() {
      TPivotManager.AddSeparator(_ContextMenuStrip.Items);
    }

    /// <summary>
    /// An empty menu is never shown.
    /// </summary>
    internal void Show(Point AScreen){
      if (_ContextMenuStrip.Items.Count > 0)
        _ContextMenuStrip.Show(AScreen);
    }
  }
}
