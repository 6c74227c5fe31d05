/*
 * Writes a grid's cell composition out as HTML table markup, encoded in the charset named in the
 * HTML options. ExportPrefix opens the document and the table. ExportPage walks the rows and hands
 * each cell to ExportCell. ExportSuffix closes what the prefix opened, so the three must run in
 * that order against the same _stream. The multi-page overload gives each page its own
 * MemoryStream, with a header and a page number. Cell images are saved as PNG files beside the
 * target file and reused through a cache keyed by image data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;

using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using SydeMex.CyriTia.WPF.Export;
using SydeMex.CyriTia.WPF.Common;


using SydeMex.Common;

namespace SydeMex.CyriTia.WPF
{
 #region Export To HTML & Excel
 [ToolboxItem(false)]
 internal class TExportToHTMLBase:TExportBase
 {
     /// <summary>
     /// Maps an image's serialized data to the relative path of the PNG already written for it, so
     /// identical images in different cells share one file.
     /// </summary>
     private Dictionary<String, String>   _Images = new Dictionary<String, String>();
     
     /// <summary>
     /// Encoding WriteText uses for every string; it starts from the export options and may be
     /// replaced in the constructor from the charset name.
     /// </summary>
     private Encoding                     _Encoding;
     /// <summary>
     /// Target path set by ExportTo(String); ExportCell derives the image folder from it, and
     /// ExportTo(Stream) checks it in chart mode.
     /// </summary>
     internal String                      _FileName;
     /// <summary>
     /// When true, the prefix and suffix skip the html, head and body wrapper and emit only the
     /// table.
     /// </summary>
     private Boolean                      FTableOnly;
     /// <summary>
     /// Page being written, kept so that ExportSuffix can print its number after the page body.
     /// </summary>
     private TPage                        _lastpage;

     //Constructor
     [MethodImpl(MethodImplOptions.NoInlining)]
     public TExportToHTMLBase(TOLAPGridGeneric AGrid,TOLAPExportBase OE)
         : base(AGrid,OE)
     {
       _Encoding = OE.Encoding;
       // Matching is by substring on the upper-cased name, and a later check overrides an earlier
       // one. For example "utf-8" yields Encoding.UTF8, and a name that matches none of the four
       // keeps the encoding from the options.
       String S = OE.OptionsHTML.Charset.ToUpper();
       if (S.Contains("UTF-8"))  _Encoding = Encoding.UTF8;
       if (S.Contains("UTF-32")) _Encoding = Encoding.UTF32;
       if (S.Contains("ASCII"))  _Encoding = Encoding.ASCII;
       if (S.Contains("UTF-7"))  _Encoding = Encoding.UTF7;
     }

     //Export to
     [MethodImpl(MethodImplOptions.NoInlining)]
     public override void ExportTo(Stream AStream)
     {
         // Chart mode places image files next to a file name, so a bare stream without a prior
         // ExportTo(String) is rejected.
         if ((Grid.CellsetMode == TCellsetMode.cmChart)&&(String.IsNullOrEmpty(_FileName))) throw new ArgumentException("Unable export to stream. Use export to html file!");
         base.ExportTo(AStream);
     }
        
     [MethodImpl(MethodImplOptions.NoInlining)]
     public override void ExportTo(String AFileName)
     {
      FileStream F = null; 
      try
       {
        // Stored before the stream is opened so that ExportCell can build image paths while the
        // nested ExportTo(Stream) runs.
        _FileName = AFileName;
        F = new FileStream(AFileName,FileMode.Create);
        ExportTo(F);
       } 
      finally
      {
         // The file is closed even when the export throws.
         if (F!= null)F.Close();
      }
     }

     //Стриминг
     [MethodImpl(MethodImplOptions.NoInlining)]
     public override List<Stream> ExportTo(TCells2Dim ACells2Dim,TComposition AComposition)
     {
        // Each page becomes a separate, complete HTML document in its own MemoryStream. The
        // returned streams are left positioned at their end.
        _ListStreams = new List<Stream>();
        // This flag makes ExportPrefix and ExportSuffix add the header line and the page-number
        // line.
        ItsMultiPageExport = true;
        Composition = AComposition;
        foreach(TPage P in Composition)
        {
         _stream = new MemoryStream();
         ExportPrefix();
         // Set before the page body is written so the suffix reports this page's number.
         _lastpage = P;
         ExportPage(P);
         ExportSuffix();
         _ListStreams.Add(_stream);
        }
        return _ListStreams;
     }

      [MethodImpl(MethodImplOptions.NoInlining)]
      protected void WriteTextLine(String Text) 
        { WriteText(Text + Environment.NewLine); }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void WriteText(String Text) 
      { Byte[] P1 = _Encoding.GetBytes(Text);
       // Empty text writes nothing; otherwise all encoded bytes go to the current _stream.
       if (P1.Length > 0) _stream.Write(P1, 0, P1.Length);
      }
      
     [MethodImpl(MethodImplOptions.NoInlining)]
      private static String ColorToHTML(Color AColor)
      {
        // Builds a six-digit uppercase hex RGB string with alpha dropped; R=255, G=128, B=0 gives
        // "FF8000". Callers add the leading #.
        StringBuilder SB = new StringBuilder();
        SB.Append(String.Format("{0:X2}", (AColor.R & 0xFF))); //Red
        SB.Append(String.Format("{0:X2}", (AColor.G & 0xFF))); //Green
        SB.Append(String.Format("{0:X2}", (AColor.B & 0xFF))); //Blue
        return SB.ToString();
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      protected void WriteTag(String ATag,String AValue,String AAttributes)
      {
       // Writes the opening tag, value and closing tag on one line. AAttributes must not be null
       // because its Length is read.
       String S = (AAttributes.Length == 0) ? ("<" + ATag + ">") :  ("<" + ATag + " " + AAttributes + ">");
        if (AValue != "") S = S + AValue;
        S = S + "</" + ATag + ">";
        WriteTextLine(S);  
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      protected void WriteOpenTag(String ATag,String AAttributes)
      {WriteTextLine("<"+ATag+ ((String.IsNullOrEmpty(AAttributes))? "":" ")+AAttributes+">");}

      [MethodImpl(MethodImplOptions.NoInlining)]
      protected void WriteCloseTag(String ATag)
      {WriteTextLine("</"+ATag+">");}
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal override void ExportPrefix()
      {
       TFormatOptionsHTML L = OLAPExport.OptionsHTML;
       Int32 Border = L.Border;Int32 CellSpacing = L.CellSpacing;Int32 CellPadding = L.CellPadding;
       String Charset = L.Charset;String  Title = L.Title;
         
       if(!FTableOnly)
       {
        WriteOpenTag("html","");
         WriteOpenTag("head","");

         // The meta element spans two lines. The content attribute, carrying the charset when one
         // is set, follows on the next line and closes it.
         WriteTextLine("<meta http-equiv=\"Content-Type\"");
         if (Charset.Length != 0) 
               WriteTextLine("content=\"text/html; charset="+Charset+"\">");
         else  WriteTextLine("content=\"text/html\">");

         if (Title != "") WriteTag("title",Title,String.Empty);
         WriteTextLine("<META NAME=\"Generator\" CONTENT=\"SydeMex Export\"/>");
         WriteCloseTag("head");
       
         WriteOpenTag("body","");
       }

       //Print Header
       if (ItsMultiPageExport)
         { WriteTextLine(GetTextByFormat(OLAPExport.OptionsPDF.Header,OLAPExport.Options.Background,TextPageTitle())); }

       // Hook for subclasses to emit markup before the table opens; it does nothing here.
       WriteContainTableStart();

       // Border and spacing come from the HTML options. The StartFragment and EndFragment markers
       // bracket the table body.
       WriteTextLine("<table  border=\""+Border.ToString()+"\"  CELLSPACING=\""+CellSpacing.ToString()+"\"  CELLPADDING=\""+CellPadding.ToString()+"\" >");
       WriteTextLine("<!--StartFragment-->");
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      protected virtual void WriteContainTableStart()
      {}
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      protected virtual void WriteContainTableCenter()
      {}
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      protected virtual void WriteContainTableEnd()
      {}
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal override void ExportSuffix()
      {
         WriteTextLine("<!--EndFragment-->");
         // These hooks run before the table is closed, so anything they write lands inside the
         // table.
         WriteContainTableCenter();
         WriteContainTableEnd();
         WriteCloseTag("table");
         
         // In multi-page mode the page number uses the PDF page-number format over the general
         // background colour.
         if (ItsMultiPageExport)
          WriteTextLine(GetTextByFormat(OLAPExport.OptionsPDF.PageNumber,OLAPExport.Options.Background,TextPageNumber(_lastpage)));
         
         if (!FTableOnly)
         {
          WriteCloseTag("body");
          WriteCloseTag("html");
         } 
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      private String GetTextByFormat(TTextFormat ATF,Color ABGColor,String AText)
      {
        // Wraps AText in a FONT element carrying the format's family, its colour and its size
        // converted to an integer (Convert.ToInt32 rounds halves to even, so 10.5 gives 10).
        // Alignment and BGCOLOR go in as attributes. Only a style exactly equal to Bold, Italic,
        // Underline or Strikeout adds a B, I, U or STRIKE wrapper; a combined style such as
        // Bold|Italic matches no case and adds none.
        StringBuilder _Attributes = new StringBuilder(); 
        switch(ATF.AlignText)
        { case StringAlignment.Center:
            _Attributes.Append(" ALIGN=\"CENTER\""); break;
          case StringAlignment.Far:
            _Attributes.Append(" ALIGN=\"RIGHT\""); break;
          case StringAlignment.Near:
            _Attributes.Append(" ALIGN=\"LEFT\""); break;
        }
          _Attributes.Append(" BGCOLOR=#" + ColorToHTML(ABGColor));

          String S = String.Empty; 
          switch(ATF.Font.Style)
          {
            case FontStyle.Bold:
               S = "B"; break; 
            case FontStyle.Italic:
               S = "I"; break; 
            case FontStyle.Underline:
               S = "U"; break;
            case FontStyle.Strikeout:
              S = "STRIKE"; break;
          }
            if (!String.IsNullOrEmpty(S))
               AText = String.Format("<{0}>{1}</{0}>",S,AText); 
        
         AText = String.Format("<FONT STYLE=\"font-family:{0}; font-size:{1}pt; color:#{2}\" {3}>{4}</FONT>", 
                                ATF.Font.FontFamily.Name, Convert.ToInt32(ATF.Font.Size), ColorToHTML(ATF.ForeColor), _Attributes.ToString(), AText);
      return AText; 
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal override void Export(TComposition AComposition)
      {
          base.Export(AComposition);
          // After the base export step, each page is recorded as _lastpage in turn and then
          // written.
          foreach(TPage P in AComposition) {_lastpage = P; ExportPage(P);}
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal override void ExportPage(TPage APage)
      {
        foreach(TRow R in APage) 
        { WriteOpenTag("tr","");
          ExportRow(R);
          // The row's position is looked up so that the legend hook runs inside the first row,
          // just before that row's closing tag.
          int _rowindex = APage.IndexOf(R);
          if (_rowindex == 0) DrawLegend();
          WriteCloseTag("tr");
          WriteTextLine(Environment.NewLine);
        }
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal virtual void DrawLegend()
      {}
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal override void ExportRow(TRow ARow)
      {
         foreach (TCell C in ARow) ExportCell(C);
      }

      /// <summary>
      /// Turns one cell into a td element. Empty cells and cells without a view write nothing.
      /// Text, font markup, alignment, background and an optional background image are combined
      /// into the tag.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal override void ExportCell(TCell ACell)
      { if ((ACell.Empty)||(ACell.View == null)) return;
        ICell _cell = ACell.Cell; 
        // The caption is HTML-encoded first, so only the markup added below reaches the output
        // unescaped.
        string _Text = WebUtility.HtmlEncode(ACell.Text);
        TCellView _cv = ACell.View;
        // Member and level captions get three non-breaking spaces per indent step; an indent of 2
        // prepends six.
        if ((_cell.CellType == TCellType.ctMember) || (_cell.CellType == TCellType.ctLevel))
         for(int i = 0;i < _cell.IndentOfCell();i++) _Text = "&nbsp;&nbsp;&nbsp;" + _Text;  
        // An empty caption is replaced by a non-breaking-space entity so the cell still renders.
        if (_Text.Length == 0) _Text = "&nbsp";
        StringBuilder _Attributes = new StringBuilder(); 
        switch(_cv.AlignText)
        { case StringAlignment.Center:
            _Attributes.Append(" ALIGN=\"CENTER\""); break;
          case StringAlignment.Far:
            _Attributes.Append(" ALIGN=\"RIGHT\""); break;
          case StringAlignment.Near:
            _Attributes.Append(" ALIGN=\"LEFT\""); break;
         } 
                 _Attributes.Append("BGCOLOR=#" + ColorToHTML(_cv.Background));
        
        String S = "";
          // The style wrapper uses the same single-style matching as GetTextByFormat, so combined
          // styles add no tag.
          switch(_cv.Font.Style)
          {
            case FontStyle.Bold:
               S = "B"; break; 
            case FontStyle.Italic:
               S = "I"; break; 
            case FontStyle.Underline:
               S = "U"; break;
            case FontStyle.Strikeout:
              S = "STRIKE"; break;
          }
        if (!String.IsNullOrEmpty(S))  
               _Text = "<"+S+">"+_Text+"</"+S+">"; 

         _Text = "<FONT STYLE=\"font-family:"+_cv.Font.FontFamily.Name+"; font-size:"+Convert.ToInt32(_cv.Font.Size)+
                   "pt; color:#"+ ColorToHTML(_cv.ForeColor)+"\">" + _Text + "</FONT>";

        IImagable _iim = (ACell.Cell as IImagable);
        Image _image = (_iim != null) ? _iim.Image : null;
        String _htmlimage = null;
        
        if (_image != null)
        {
         // The image's TxmlImage data is the cache key, so two cells with identical pictures
         // resolve to the same file.
         TxmlImage _ximage = new TxmlImage(_image);
         string _data = _ximage.Data;
         if(_Images.ContainsKey(_data))
          { _htmlimage = _Images[_data];
          }
         else
         { FileInfo _fi = new FileInfo(this._FileName);
           // The extension is cut at its first occurrence in the file name, so "report.html" gives
           // "report".
           int _index = _fi.Name.IndexOf(_fi.Extension);
           string _path = String.Format("{0}.files",_fi.Name.Remove(_index));
           if (!Directory.Exists((_fi.DirectoryName+"/")+_path))
               Directory.CreateDirectory(_fi.DirectoryName+"/"+_path);
           _htmlimage = String.Format("{0}/image{1}_{2}.png",_path,ACell.Col,ACell.Row);
           FileStream _image_stream = null;
           try
           {
            _image_stream = new FileStream(_fi.DirectoryName+"/"+_htmlimage,FileMode.Create);
            _image.Save(_image_stream,ImageFormat.Png);
            // The cache entry is added only after Save returns, so a failed write leaves no entry
            // behind.
            _Images.Add(_data,_htmlimage);
           }
           finally
           { if (_image_stream != null)_image_stream.Close();}
         }
        }

        // The image becomes the cell background, and the cell is sized to the image's pixel width
        // and height.
        if (!String.IsNullOrEmpty(_htmlimage))
         _Attributes.Append(String.Format(" background=\"{0}\" width=\"{1}\" height=\"{2}\" ",_htmlimage,_image.Width,_image.Height));
        
        // Column and row spans come from the cell, followed by the alignment, colour and image
        // attributes built above.
        WriteTag("td",_Text,"colspan="+ACell.ColSpan.ToString()+" rowspan="+ACell.RowSpan.ToString()+_Attributes.ToString());
        WriteCloseTag("td");
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private static StringBuilder CellAttrs(ref string S, TCellView view)
      {
          // Builds the same alignment and background attributes that ExportCell builds. Through
          // the ref parameter it also wraps S in style and FONT markup, so the caller gets both
          // the attribute text and the rewritten S.
          StringBuilder _Attributes = new StringBuilder();
          switch(view.AlignText)
          { case StringAlignment.Center:
              _Attributes.Append(" ALIGN=\"CENTER\""); break;
            case StringAlignment.Far:
              _Attributes.Append(" ALIGN=\"RIGHT\""); break;
            case StringAlignment.Near:
              _Attributes.Append(" ALIGN=\"LEFT\""); break;
           } 
                  _Attributes.Append("BGCOLOR=#" + ColorToHTML(view.Background));
         
         string S1 = "";
          switch(view.Font.Style)
          {
            case FontStyle.Bold:
               S1 = "B"; break; 
            case FontStyle.Italic:
               S1 = "I"; break; 
            case FontStyle.Underline:
               S1 = "U"; break;
            case FontStyle.Strikeout:
              S1 = "STRIKE"; break;
          }
          if (!String.IsNullOrEmpty(S1))   
                S = "<"+S1+">"+S+"</"+S1+">";

         S = "<FONT STYLE=\"font-family:"+view.Font.FontFamily.Name+"; font-size:"+Convert.ToInt32(view.Font.Size)+
                   "pt; color:#"+ ColorToHTML(view.ForeColor)+"\">" + S + "</FONT>";
        return _Attributes;
      }
 }
 #endregion
}
