/*
 * Prints and exports an OLAP grid. TPrintDocumentOnly sizes the page from the export options,
 * rebuilds the export's print layout when printing begins, and passes each page to
 * ExportPrint.PrintPage while counting pages and keeping to a page range. TPrintDocumentToStream
 * runs those same steps itself and draws each page into a bitmap kept in a memory stream; for
 * formats that are not images, it builds an exporter by reflection and keeps that exporter's
 * memory streams. TPrintDocument updates a preview's menus, page count and cursor around a print
 * run. The TPDF types form a tree of pages, lines and cells, with collections keyed by name.
 */
using System;
namespace SydeMex.CyriTia.WPF
{
 /// <summary>
 /// A print preview control that can take focus.
 /// </summary>
 internal class TPrintPreviewControl: System.Windows.Forms.PrintPreviewControl
 {

    public TPrintPreviewControl(){
    // Selectable lets the control receive focus and, with it, keyboard input.
    SetStyle(System.Windows.Forms.ControlStyles.Selectable, true);
    }

 }

 internal class TPrintDocumentOnly: System.Drawing.Printing.PrintDocument
 {
 private TOLAPGridGeneric _OLAPGrid;
 private TOLAPExportBase _OLAPExport;
 private System.Drawing.Printing.PageSettings _PageSettings;
 private int _CurrentPage;
 /// <summary>
 /// Pages still to print in the current run. It is reset in OnBeginPrint and counts down once per
 /// page, printed or skipped.
 /// </summary>
 private int iPagesToPrint;
 private int iPageNumber;

 /// <summary>
 /// This is the zero-based index of the page being drawn. OnPrintPage sets it before the counters
 /// advance.
 /// </summary>
 public int PrintedPage { get { return _CurrentPage; } set { _CurrentPage = value; }  }

 public int CountPages
  {
 get {return _OLAPExport.ExportPrint.CountPage;}
  }

  public TOLAPExportBase OLAPExport
   {
  get {return _OLAPExport;}
  }

  /// <summary>
  /// The export options' selection is cleared, so a print uses the whole grid rather than a
  /// selected part.
  /// </summary>
  public TPrintDocumentOnly(TOLAPExportBase AOLAPExport)
  {
   _OLAPExport=AOLAPExport;
   AOLAPExport.Options.Selection=System.Drawing.Rectangle.Empty;
   _OLAPGrid = _OLAPExport.GridInner;
   if (_OLAPGrid==null)
   {new System.ArgumentNullException("Grid not assigned!");}
   InitPreview(AOLAPExport);
  }

 /// <summary>
 /// Builds DefaultPageSettings from the export options: document name, paper size, orientation and
 /// margins. OnBeginPrint calls it again, so option changes made after construction reach each
 /// print run.
 /// </summary>
 private void InitPreview(TOLAPExportBase AOLAPExport)
 {
  TExportOptions opt = AOLAPExport.Options;
  this.DocumentName = opt.Title;
  _PageSettings=new System.Drawing.Printing.PageSettings(PrinterSettings);
  int aWidth,aHeight,aTemp;
   System.Drawing.Printing.PaperSize ps;
   // Integer scaling by 100/75. For example, a 600 by 900 page becomes 800 by 1200, and the
   // remainder is dropped.
   aWidth=opt.SizePageInPixels.Width*100/75;
   aHeight=opt.SizePageInPixels.Height*100/75;
   // The page comes in its printed orientation and PaperSize takes it upright, so landscape swaps
   // width and height back; Landscape turns it below.
   if (opt.PageOrientation==TPageOrientation.poLandscape)
    {aTemp=aWidth; aWidth=aHeight; aHeight=aTemp;}
  ps=new System.Drawing.Printing.PaperSize("internal",aWidth, aHeight);
  _PageSettings.PaperSize=ps;
  _PageSettings.Landscape=(opt.PageOrientation==TPageOrientation.poLandscape);
   // Margins are converted from the options' unit to hundredths of an inch, the unit PageSettings
   // uses.
   _PageSettings.Margins=TExportCommon.MarginTo100Inches(opt.PagePadding,opt.Unit);
  this.DefaultPageSettings=_PageSettings;
 }
 /// <summary>
 /// Cancels the run when the cube is inactive or there is no cell set; base is still called in that
 /// case. Otherwise it redoes the page setup and layout so the page count matches current data.
 /// </summary>
 protected override void OnBeginPrint(System.Drawing.Printing.PrintEventArgs e)
  {
 if (_OLAPGrid.Cube.Active!=true) {e.Cancel=true;}
 if (_OLAPGrid.CellSet==null)  { e.Cancel=true;}
 if (e.Cancel)
 {
  base.OnBeginPrint(e);
  return;
 }

  // InitExportToPrint must come before Export, and Export must come before CountPage is read,
  // because the page count comes from the layout just built.
  InitPreview(_OLAPExport);
  _OLAPExport.InitExportToPrint();
  _OLAPExport.ExportPrint.Export();
  iPagesToPrint=_OLAPExport.ExportPrint.CountPage;
  iPageNumber=0;
   base.OnBeginPrint(e);
 }

 internal int PageNumber
  {
  get {return iPageNumber;}
  }

 /// <summary>
 /// Moves past one page. Printed and skipped pages both go through here, so PageNumber and the
 /// remaining count stay in step.
 /// </summary>
 protected void CalcedPageCountOnPrint()
  {
  iPageNumber++;
   iPagesToPrint --;
  }

 /// <summary>
 /// The flag for more pages is set before ExportPrint.PrintPage draws the page, and that call
 /// receives this document along with the event arguments.
 /// </summary>
 protected override void OnPrintPage(System.Drawing.Printing.PrintPageEventArgs ppea)
 {
  // PrintedPage gets the zero-based index before the counters move. With 3 pages, iPagesToPrint
  // goes 3→2→1→0, so HasMorePages is false only on the third page. With some pages (zero-based
  // FromPage and ToPage, as Print counts them) the pages before FromPage are passed over and the
  // run stops after ToPage.
  bool aSome=PrinterSettings.PrintRange==System.Drawing.Printing.PrintRange.SomePages;
  while (aSome && iPageNumber<PrinterSettings.FromPage) CalcedPageCountOnPrint();
  PrintedPage=iPageNumber;
  CalcedPageCountOnPrint();
  ppea.HasMorePages=iPagesToPrint>0 && !(aSome && iPageNumber>PrinterSettings.ToPage);
  _OLAPExport.ExportPrint.PrintPage(this,ppea);
  base.OnPrintPage(ppea);
 }
 }

 /// <summary>
 /// Turns pages into in-memory images instead of sending them to a printer. Callers run Print and
 /// then read Streams.
 /// </summary>
 internal class TPrintDocumentToStream: TPrintDocumentOnly
 {
  private TConvertType _ConvertType;
  /// <summary>
  /// Holds one stream per rendered page, or the exporter's streams for non-image formats. Each
  /// Print call appends to it.
  /// </summary>
  private System.Collections.Generic.List<System.IO.MemoryStream> _ListStreams;
  private TPrintResolution _PrintResolution;

  internal TPrintResolution Resolution
   {
   get {return _PrintResolution;}
   set { _PrintResolution=value;}
   }

  public TPrintDocumentToStream(TOLAPExportBase AOLAPExport):base(AOLAPExport)
   {
   _ConvertType=TConvertType.ctBMP;
   _ListStreams=new System.Collections.Generic.List<System.IO.MemoryStream>();
   _PrintResolution=TPrintResolution.pr72;
   }

  public TConvertType ConvertType  { get{return _ConvertType;}
    set {_ConvertType=value;}}

  /// <summary>
  /// Returns a new array copy of the list, so changing the array does not change the document.
  /// </summary>
  public System.IO.MemoryStream[] Streams
   {
   get {return _ListStreams.ToArray();}
   }

  /// <summary>
  /// Image output calls the print events directly, with no printer. OnBeginPrint builds the layout,
  /// then one OnPrintPage call runs for each page in range.
  /// </summary>
  public void Print()
   {
    if (_ConvertType.ItsImage==false)
     {
      PrintNoneImages();
      return;
     }

    System.Drawing.Printing.PrintEventArgs aBeginArgs=new System.Drawing.Printing.PrintEventArgs();
    OnBeginPrint(aBeginArgs);
    if (aBeginArgs.Cancel) return;
    for (int iCurrPage=0; iCurrPage<CountPages; iCurrPage++)
     {
      // Pages outside a SomePages range still advance the counters, so the base OnPrintPage sees
      // iPageNumber equal to iCurrPage.
      if (PrinterSettings.PrintRange==System.Drawing.Printing.PrintRange.SomePages)
       if (iCurrPage<PrinterSettings.FromPage || iCurrPage>PrinterSettings.ToPage)
        {CalcedPageCountOnPrint(); continue;}
       System.Drawing.Rectangle aRect=default(System.Drawing.Rectangle);
      // PaperSize is upright; a landscape page is as wide as the paper is high.
      System.Drawing.Printing.PaperSize aPaper=DefaultPageSettings.PaperSize;
      System.Drawing.Rectangle aPageBounds=DefaultPageSettings.Landscape ? new System.Drawing.Rectangle(0,0, aPaper.Height, aPaper.Width) : new System.Drawing.Rectangle(0,0, aPaper.Width, aPaper.Height);
      // A null Graphics is passed here because the OnPrintPage override below supplies a bitmap's
      // Graphics before the base draws.
      System.Drawing.Printing.PrintPageEventArgs args=new System.Drawing.Printing.PrintPageEventArgs(null, aRect, aPageBounds, DefaultPageSettings);
      this.OnPrintPage(args);
     }
   }

  /// <summary>
  /// Creates the exporter type named by TypeCreator through its constructor that takes the grid and
  /// the export. It then runs ExportBegin and keeps only those returned streams that are
  /// MemoryStreams.
  /// </summary>
  private void PrintNoneImages()
   {
    System.Reflection.BindingFlags ctor= System.Reflection.BindingFlags.DeclaredOnly  | System.Reflection.BindingFlags.Instance 
               | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic |    System.Reflection.BindingFlags.CreateInstance;



     Object[] args={OLAPExport.GridInner,OLAPExport};

     object aInstance= _ConvertType.TypeCreator.InvokeMember(null, ctor, null,null, args);

     TExportBase aExport=(TExportBase)aInstance;
     OLAPExport.InitExportToPrint();
     OLAPExport.ExportPrint.ExportBegin();
     System.Collections.Generic.List<System.IO.Stream>  List=aExport.ExportTo(OLAPExport.ExportPrint.Cells2Dim,OLAPExport.ExportPrint.Composition);

     foreach(System.IO.Stream aStream in List)
      {
      System.IO.MemoryStream Stream=aStream as System.IO.MemoryStream;
      if (Stream!=null)
        {_ListStreams.Add(Stream);}
      }
   }
  /// <summary>
  /// Scaling runs after base, because base calls InitPreview and so resets PaperSize. Placed before
  /// it, the scaling would be undone, and runs do not compound.
  /// </summary>
  protected override void OnBeginPrint(System.Drawing.Printing.PrintEventArgs e)
   {
    base.OnBeginPrint(e);
    if (OLAPExport.Options.Unit==Export.TMeasureUnits.muDot)
     if (_PrintResolution!=TPrintResolution.pr72)
      {
       // The enum's underlying number is used as the dots-per-inch value.
       int aRes=Convert.ToInt32(_PrintResolution);
       int aDPMWidth=DefaultPageSettings.PaperSize.Width;
       int aDPMHeight=DefaultPageSettings.PaperSize.Height;
       // The paper is scaled by resolution/72. For example, a width of 850 with a resolution value
       // of 144 gives 1700.
       DefaultPageSettings.PaperSize.Width=Convert.ToInt32(((float)aDPMWidth*(float)aRes)/((float)72));
       DefaultPageSettings.PaperSize.Height=Convert.ToInt32(((float)aDPMHeight*(float)aRes)/((float)72));
      }
   }

  /// <summary>
  /// Renders one page into a bitmap the size of PageBounds, saves it in the chosen image format and
  /// appends the stream.
  /// </summary>
  protected override void OnPrintPage(System.Drawing.Printing.PrintPageEventArgs ppea)
   {
    System.IO.MemoryStream ms=null;
    try
     {
     ms=new System.IO.MemoryStream();
     using (System.Drawing.Bitmap aBitmap=new System.Drawing.Bitmap(ppea.PageBounds.Width, ppea.PageBounds.Height))
     using (System.Drawing.Graphics aGraph=System.Drawing.Graphics.FromImage(aBitmap))
     {
     // Replaces the Graphics with the bitmap's Graphics, so the base page logic and ExportPrint
     // draw into the image.
     System.Drawing.Printing.PrintPageEventArgs aNewArgs=new System.Drawing.Printing.PrintPageEventArgs(aGraph, ppea.MarginBounds, ppea.PageBounds, ppea.PageSettings);
     base.OnPrintPage(aNewArgs);
     aBitmap.Save(ms, _ConvertType.ImageFormat);
     }
     // The stream is rewound so readers of Streams start at the first byte.
     ms.Position=0;
     _ListStreams.Add(ms);
     }
    catch (Exception e) {throw e;}
   }
 }

 /// <summary>
 /// A print document tied to a preview. It shows a wait cursor during the run, then updates the
 /// preview's page count and menus afterward.
 /// </summary>
 internal class TPrintDocument: TPrintDocumentOnly
 {
  private TOLAPPreview _GridReport;
  public TPrintDocument(TOLAPExportBase AOLAPExport,TOLAPPreview AGridReport): base(AOLAPExport)
  {
   _GridReport=AGridReport;
  }

  protected override void OnBeginPrint(System.Drawing.Printing.PrintEventArgs e)
   {
    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
    base.OnBeginPrint(e);
    _GridReport.InitMenuState();
   }

 protected override void OnEndPrint(System.Drawing.Printing.PrintEventArgs e)
 {
  base.OnEndPrint(e);
  // CountPages is read after printing, when OnBeginPrint has already rebuilt the layout for this
  // run.
  _GridReport.SetPageCount(CountPages);
  _GridReport.InitMenuState();
  System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
 }
 }

 /// <summary>
 /// A node with an integer ID, an optional name and a settable stream size.
 /// </summary>
 internal class TPDFObject
  {
  private int _ID;
  private int _StreamSize;
  private string _Name;

  public TPDFObject(int AID)
   { _ID=AID; }
  public TPDFObject(int AID, string AName)
   { _ID=AID;  _Name=AName;}
  public int ID
  { get {return _ID;}
  }
  public int StreamSize
  { get {return _StreamSize;}
     set {_StreamSize=value;}
  }
  public string Name
   { get {return _Name;}
  }
  }


 /// <summary>
 /// A named node that also holds an ordered list of children. TPDFPage holds lines, and TPDFLine
 /// holds cells.
 /// </summary>
 internal class TPDFCollection<T>: TPDFObject
   {
   private System.Collections.Generic.List<T> _Items;

    internal System.Collections.Generic.List<T> Items
    { get {return _Items;}
    }

   public TPDFCollection(int A_ID, string AName):base(A_ID, AName)
    {
    _Items=new System.Collections.Generic.List<T>();
    }
   }


 internal class TPDFPage: TPDFCollection<TPDFLine>
  {
   public TPDFPage(int A_ID, string AName):base(A_ID,AName){}
  }

 internal class TPDFLine: TPDFCollection<TPDFCell>
  {
   public TPDFLine(int A_ID, string AName):base(A_ID,AName){}
  }

 internal class TPDFCell: TPDFObject
  {
  public TPDFCell(int A_ID): base(A_ID){}
  }


 /// <summary>
 /// Lines indexed by name in a Hashtable for Contains, and kept in insertion order in a List for
 /// the generic enumerator.
 /// </summary>
 internal class TPDFLines: System.Collections.Generic.IEnumerable<TPDFLine>
  {
  private System.Collections.Hashtable _Hash;
  private System.Collections.Generic.List<TPDFLine> _List;

  public TPDFLines()
   {
   _Hash=new System.Collections.Hashtable();
   _List=new System.Collections.Generic.List<TPDFLine>();
   }

  public void Add(string AData, int AID)
  {
  TPDFLine aLine=new TPDFLine(AID,AData);
  // Hashtable.Add throws on a duplicate or null name before the List is touched, so the two stores
  // stay in step.
  _Hash.Add(AData,aLine); _List.Add(aLine); }
  public bool Contains(string AData)
    { return _Hash.Contains(AData); }

  internal int Count
   {
  get { return _Hash.Count;}
   }

  internal void Clear()
   {
   _Hash.Clear();
   _List.Clear();
   }
 /// <summary>
 /// Yields lines in the order they were added.
 /// </summary>
 public System.Collections.Generic.IEnumerator<TPDFLine> GetEnumerator()
  {
  return _List.GetEnumerator();
  }
  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
  {
  return _Hash.GetEnumerator();
  }
 }

 internal class TPDFPages: System.Collections.Generic.IEnumerable<TPDFPage>
 {
  private System.Collections.Hashtable _Hash;
  private System.Collections.Generic.List<TPDFPage> _List;

  public TPDFPages()
  {
  _Hash=new System.Collections.Hashtable();
  _List=new System.Collections.Generic.List<TPDFPage>();

  }
  /// <summary>
  /// Same rule as TPDFLines.Add: page names must be unique and non-null, or Hashtable.Add throws
  /// and the page is not added.
  /// </summary>
  public void AddPage(string AName, int AID)
  {
  TPDFPage aPage=new TPDFPage(AID,AName);
  _Hash.Add(AName,aPage); _List.Add(aPage);
  }
 public void Clear() { _Hash.Clear(); _List.Clear();}
  public int Count {get { return _Hash.Count;} }
  public System.Collections.Generic.IEnumerator<TPDFPage> GetEnumerator()
  {
  return _List.GetEnumerator();
  }
  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
  {
  return _Hash.GetEnumerator();
  }
 }
}
