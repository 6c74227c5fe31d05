/*
 * Renders a grid's cell composition onto one bitmap sized to the full cell layout and saves it in
 * a selectable image format. ExportProcessing creates the bitmap and a Graphics for it. Export
 * paints the background and walks pages, rows and cells. ExportTo(Stream) saves the bitmap once
 * the base export has run. Cells are drawn through ExportCell, with DrawBackGround and DrawText as
 * shared helpers.
 */
using System;
using System.IO;

using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using SydeMex.CyriTia.WPF.Export;


namespace SydeMex.CyriTia.WPF
{
#region Export To Image
 
 [ToolboxItem(false)]
 internal abstract class TExportToImageBase:TExportBase
 {
        /// <summary>
        /// Drawing surface for _bitmap; it is created again in both ExportProcessing and Export.
        /// </summary>
        protected Graphics           graphics;
        protected Bitmap             _bitmap;       
        private ImageFormat          _ImageFormat;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TExportToImageBase(TOLAPGridGeneric AGrid,TOLAPExportBase OE)
            : base(AGrid,OE)
        {
          // Images are written as BMP unless ImageFormat is changed before saving.
          _ImageFormat = ImageFormat.Bmp;
        }

        //Image format
        public ImageFormat ImageFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get{return _ImageFormat;}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set{_ImageFormat = value;}
        }
        
        //subroutines
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void ExportProcessing()
        {
            // One extra pixel in each direction keeps lines drawn on the far right and bottom
            // edges of the layout inside the bitmap.
            _bitmap = new Bitmap(Cells2Dim.FullWidth+1,Cells2Dim.FullHeight+1,OLAPExport.OptionsImage.PixelFormat);
            graphics = Graphics.FromImage(_bitmap);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ExportTo(Stream AStream)
        {
            base.ExportTo(AStream);
            // The bitmap is saved only after the base export has drawn it; if none was created,
            // nothing more is written.
            if (_bitmap != null) _bitmap.Save(AStream,_ImageFormat);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ExportTo(String AFileName)
        {
           FileStream F = null; 
           try
           {
               F = new FileStream(AFileName,FileMode.Create);
               ExportTo(F);
               // Buffered data is flushed before the finally block closes the file.
               F.Flush();
           } 
           finally
           {
              if (F!= null)F.Close();
           }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void Export(TComposition AComposition)
        {
            base.Export(AComposition);
            // The whole bitmap is filled with the background colour before any page draws over it.
            graphics = Graphics.FromImage(_bitmap);
            graphics.FillRectangle(DrawCaches.GetBrush(Options.Background),new Rectangle(new Point(0,0),_bitmap.Size));
            foreach(TPage P in AComposition) ExportPage(P);
        }

       [MethodImpl(MethodImplOptions.NoInlining)]
       internal override void ExportPrefix()
       {
            base.ExportPrefix();
       }

       [MethodImpl(MethodImplOptions.NoInlining)]
       internal override void ExportSuffix()
       {
        base.ExportSuffix();
       }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void ExportPage(TPage APage)
        {
            foreach(TRow R in APage) ExportRow(R);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void ExportRow(TRow ARow)
        {
            foreach(TCell C in ARow)
                ExportCell(C);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override Size MeasureString(TCell ACell,Int32 AWidth)
        { IImagable II = (ACell.Cell as IImagable);
          // Image cells are measured by their image size alone. Text cells take the base
          // measurement plus the indent from the image options added to the width.
          if ((II != null)&&(II.Image != null)) return II.Image.Size;
          
          Size R = base.MeasureString(ACell,AWidth);
          R.Width +=  base.GetIndentFor(ACell,OLAPExport.OptionsImage.Indent);
          return R; 
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DrawBackGround(TCellView AView,Graphics g,Rectangle ARect)
        { g.FillRectangle(DrawCaches.GetBrush(AView.Background),ARect);
          // The border is drawn in the options border colour on top of the fill.
          g.DrawRectangle(new Pen(Options.Border),ARect);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DrawText(Graphics g,String AText,System.Drawing.Font AFont,Color AFore,Rectangle ARect,StringFormat sf)
        { if ((AFont == null)||(String.IsNullOrEmpty(AText))||(ARect == Rectangle.Empty)) return;

          // Text is inset 2 pixels on the left and right so it does not touch the cell border. A
          // null font, empty text or an empty rectangle draws nothing.
          ARect.Inflate(-2,0);  

          // Without a StringFormat, the default layout of DrawString is used.
          if (sf == null) g.DrawString(AText,AFont,DrawCaches.GetBrush(AFore),ARect);
          else 
            g.DrawString(AText,AFont,DrawCaches.GetBrush(AFore),ARect,sf);
        }
 }
 #endregion
}
