/*
 * Turns a grid's composed pages into a PDF document built with the pdfLib types. InitPDF must run
 * first: it creates the pdfDocument and embeds the fonts of every cell view, the header and the
 * page number, and MeasureString and DrawTextOnPDF look those fonts up in _doc by name. Export
 * walks the composition page by page, then ExportPage, ExportRow and ExportCell, and passes the
 * target pdfPage down through the Tag properties of page, row and cell. Layout is done in top-down
 * GDI rectangles and flipped into bottom-up PDF coordinates by subtracting from FPDFPageHeight.
 * Text is wrapped by TextToLines, using widths scaled to the PDF font's metrics. Font bytes come
 * from the export's GetFontFile event or from GDI GetFontData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DateTime = System.DateTime;
using System.IO;
using SydeMex.CyriTia.WPF.Export;
using pdfLib;

namespace SydeMex.CyriTia.WPF
{
    using System.Runtime.InteropServices;
	/// <summary>
	/// Объект экспорта TOLAPGrid в PDF.
	/// </summary>
    internal class TExportToPDF : TExportBase
    {
        /// <summary>
        /// Adds nothing to the base sizing; it only gives this class an override point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitCellsSize(TCells2Dim ACells2Dim)
        {
            base.InitCellsSize(ACells2Dim);
        }
        /// <summary>
        /// Режим предварительного просмотра документа.
        /// </summary>
        public bool PreviewMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _PreviewMode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _PreviewMode = value;
            }
        }
        /// <summary>
        /// Список страниц документа.
        /// </summary>
        internal List<pdfPage> PAGES
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _ListPAGES;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _ListPAGES = value;
            }
        }
        private bool _PreviewMode;
        /// <summary>
        /// Rebuilt by Export for each composition and holds one pdfPage per TPage, in composition
        /// order.
        /// </summary>
        private List<pdfPage> _ListPAGES;

        /// <summary>
        /// Set first in ExportPrefix from the options page size in dots, then overwritten in Export
        /// with the real size of each added pdfPage. Every top-down to bottom-up flip in this class
        /// subtracts from FPDFPageHeight.
        /// </summary>
        protected int FPDFPageWidth;
        protected int FPDFPageHeight;
        /// <summary>
        /// The options page padding converted to dots in ExportPrefix. It offsets every cell and
        /// sizes the header and footer bands.
        /// </summary>
        protected Padding FPDFPadding;

        /// <summary>
        /// По размеру страницы, рассчитанные в пикселах GDI+
        /// </summary>
        internal Rectangle _PageRect;
        /// <summary>
        /// По размеру страницы, рассчитанные в пикселах GDI+
        /// </summary>
        internal Padding _PageMargin;

        /// <summary>
        /// По размеру страницы, рассчитанные в пикселах GDI+, внутренний заголовок страницы
        /// Таблица заголовков, которую нужно повторять на каждой странице. 
        /// </summary>
        internal Rectangle _PageHeader;
        /// <summary>
        /// По размеру страницы, рассчитанные в пикселах GDI+
        /// </summary>
        internal Rectangle _PageCenter;
        /// <summary>
        /// По размеру страницы, рассчитанные в пикселах GDI+
        /// </summary>
        internal Rectangle _PageFooter;
        /// <summary>
        /// Replaced on each InitPDF call and null before the first one, so PDFdoc, MeasureString,
        /// DrawTextOnPDF and AddFontToPDFdoc depend on InitPDF having run.
        /// </summary>
        private pdfDocument _doc;
        /// <summary>
        /// Created lazily by the CellTextSize overloads and then reused. Its PageUnit is shared
        /// state, so each overload sets it before it measures.
        /// </summary>
        private Graphics _Graphics;

        /// <summary>
        /// Table argument passed first to GetFontData in GetFontDataWindowsMethod. If
        /// ttcFontReader.ItsTTC rejects the bytes it returns, table 0 is read instead.
        /// </summary>
        private int __TTC_FILE = 1717793908;

        /// <summary>
        /// Create a new TExportToPDF
        /// </summary>
        /// <param name="AGrid">
        /// The TOLAPGrid to export.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TExportToPDF(TOLAPGridGeneric AGrid, TOLAPExportBase OE) : base (AGrid, OE)
        {
            // The factory hook runs before the next two assignments, so any Units or _GraphicsUnit
            // value it sets is overwritten here.
            AGrid.InstanceFabrica.PrepareExportToPDF(this);
            Units = TMeasureUnits.muDot;
            _GraphicsUnit = GraphicsUnit.Point;
        }
       
		/// <summary>
		/// Create the .PDF file.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public override List<Stream> ExportTo(TCells2Dim ACells2Dim, TComposition AComposition)
        {
            // Each call starts a fresh list, and the returned list holds the single MemoryStream
            // that createPDF wrote into.
            _ListStreams = new List<Stream>();
            // The fonts must be embedded before ExportOnReadyData measures and draws text, because
            // both read font references from _doc.
            InitPDF();
            ExportOnReadyData(ACells2Dim, AComposition);
            _stream = new MemoryStream();
            _doc.createPDF(_stream);
            _ListStreams.Add(_stream);
            return _ListStreams;
        }
        /// <summary>
        /// Событие срабатывает после окончания создания файла PDF при экспорте данных
        /// </summary>
        public event EventHandler OnExportTo;

        /// <summary>
        /// Order matters: InitPDF, then the base export fills pages, then createPDF serializes
        /// them. OnExportTo is raised only after the document has been written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ExportTo(Stream AStream)
        {
            InitPDF();
            base.ExportTo(AStream);
            _doc.createPDF(AStream);
            if (OnExportTo != null)
            {
                OnExportTo(this, EventArgs.Empty);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitPDF()
        {
            // The document metadata comes from the export options' Title and Author.
            _doc = new pdfDocument(OLAPExport.Options.Title, OLAPExport.Options.Author);
            TExportOptions eOptions = Options;
            // Embeds the fonts of the cell views, the PDF header and the page number, so that
            // getFontReference can later find each of them by Font.Name.
            AddFontToPDF(_doc, eOptions.CellCaptionView.Font);
            AddFontToPDF(_doc, eOptions.CellDataTotalView.Font);
            AddFontToPDF(_doc, eOptions.CellDataView.Font);
            AddFontToPDF(_doc, eOptions.CellGroupView.Font);
            AddFontToPDF(_doc, eOptions.CellMemberTotalView.Font);
            AddFontToPDF(_doc, eOptions.CellMemberView.Font);
            AddFontToPDF(_doc, OLAPExport.OptionsPDF.Header.Font);
            AddFontToPDF(_doc, OLAPExport.OptionsPDF.PageNumber.Font);


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ExportTo(string AFileName)
        {
            // FileMode.Create truncates an existing file. The finally block closes the stream even
            // when the export throws, which can leave a partly written file.
            FileStream FS = null;
            try
            {
                FS = new FileStream(AFileName, FileMode.Create);
                this.ExportTo(FS);
                FS.Flush();
            }
            finally
            {
                if (FS != null)
                {
                    FS.Close();
                    FS = null;
                }
            }
        }
        #region PDF

        /// <summary>
        /// Ширина страницы с минимальными полями
        /// </summary>
        public int PDFPageWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return FPDFPageWidth;
            }
        }
        /// <summary>
        /// Высота страницы с минимальными полями
        /// </summary>
        public int PDFPageHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return FPDFPageHeight;
            }
        }
        /// <summary>
        /// Область с внутренними заголовками
        /// </summary>
        public Rectangle PageHeader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._PageHeader;
            }
        }
        /// <summary>
        /// Центральная область страницы
        /// </summary>
        public Rectangle PageCenter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._PageCenter;
            }
        }
        /// <summary>
        /// Область нижнего колонтитула
        /// </summary>
        public Rectangle PageFooter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._PageFooter;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnPrintPageEvent(TPrintDocumentOnly ADoc, System.Drawing.Printing.PrintPageEventArgs arg)
        {
        }
      
        internal pdfDocument PDFdoc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _doc;
            }
        }


        /// <summary>
        /// Событие вызывается перед экспортом страницы документа PDF
        /// </summary>
        public event EventHandler OnExportPrefix;
        /// <summary>
        /// Virtual so that a subclass can change how the pre-export notification is raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void OnExportPrefixHandler()
        {
            if (OnExportPrefix != null)
            {
                OnExportPrefix(this, EventArgs.Empty);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void OnOnExportSuffixHandler()
        {
            if (OnExportSuffix != null)
            {
                OnExportSuffix(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The event fires before the page size and padding are recomputed, so handlers still see
        /// the previous FPDFPageWidth, FPDFPageHeight and FPDFPadding.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void ExportPrefix()
        {
            base.ExportPrefix();
            OnExportPrefixHandler();
            // The page size is kept one dot smaller than the converted option size in each
            // direction.
            FPDFPageWidth = Convert.ToInt32(TExportCommon.UnitsToDot(Options.SizePageInPixels.Width, Options.Unit) - 1);
            FPDFPageHeight = Convert.ToInt32(TExportCommon.UnitsToDot(Options.SizePageInPixels.Height, Options.Unit) - 1);
            Padding ppd = Options.PagePadding;
            FPDFPadding = TExportCommon.PaddingTo(Options.PagePadding, Options.Unit, TMeasureUnits.muDot);
        }
        /// <summary>
        /// Событие вызывается после экспорта страницы документа PDF
        /// </summary>
        public event EventHandler OnExportSuffix;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void ExportSuffix()
        {
            base.ExportSuffix();
            OnOnExportSuffixHandler();
        }
        /// <summary>
        /// Добавление шрифтов в документ
        /// </summary>
        /// <param name="ADoc">
        /// </param>
        /// <param name="AFont">
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddFontToPDF(pdfDocument ADoc, Font AFont)
        {
            // Reads the font file bytes and registers them under AFont.Name. That name is the key
            // that later getFontReference calls use.
            MemoryStream InCFNT = null;
            byte[] AFontFileData = null;
            AFontFileData = GetFontFileData(AFont);
            InCFNT = new MemoryStream(AFontFileData);
            ADoc.addTrueTypeFont1(InCFNT, AFont.Name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddFontToPDFdoc(Font AFont)
        {
            // Lets other code embed an extra font after InitPDF has created _doc.
            AddFontToPDF(_doc, AFont);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void Export(TComposition AComposition)
        {
            // The base export runs first, then a new page list is built. For each TPage a pdfPage
            // is added with the option page size and a landscape flag. Its width and height
            // replace FPDFPageWidth and FPDFPageHeight before ExportPage runs, and page.Tag is how
            // ExportPage finds its pdfPage.
            base.Export(AComposition);
            _ListPAGES = new List<pdfPage>();
            pdfPage pdfPage;
            foreach (TPage page in AComposition)
            {
                pdfPage = _doc.addPage(OLAPExport.Options.PageSize.Size, OLAPExport.Options.PageOrientation == TPageOrientation.poLandscape);
                _ListPAGES.Add(pdfPage);
                FPDFPageWidth = pdfPage.width;
                FPDFPageHeight = pdfPage.height;
                page.Tag = pdfPage;
                this.ExportPage(page);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string ListToStr(List<string> AList)
        {
            // Joins with single spaces, which undoes TextToLines' split on single spaces. For
            // example "a  b" splits into "a", "", "b" and joins back to "a  b".
            string[] sa = AList.ToArray();
            string fs = string.Join(" ", sa);
            return fs;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Size SizeOfLine(System.Drawing.Font AFont, Rectangle ARect, List<string> Alist)
        {
            // Measures the joined words unwrapped (int.MaxValue). Because of that, MeasureString
            // does not call TextToLines again, which keeps the mutual calls from recursing.
            Size size = MeasureString(ListToStr(Alist), AFont, int.MaxValue);
            return size;
        }
        /// <summary>
        /// Wraps AText into lines, aligns the block of lines in ARect, then aligns each line inside
        /// that block. Lines are stacked upward from the block's bottom because PDF Y grows upward:
        /// line i sits at container.Y + (count-i-1)*lineHeight. With 3 lines of height 10 and
        /// container Y 100, the lines land at 120, 110 and 100, so the first line is on top. Each
        /// line is then raised by -dec.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawTextOnPDF(pdfPage Apage, string AText, ISettingsText ATF, Rectangle ARect, Color AForeColor)
        {
            char old = 'е', newc = 'e';

            // For this one font name, every `old` character in the text is replaced by `newc`
            // before it is measured and drawn.
            if (ATF.Font.Name == "Microsoft Sans Serif")
            {
                AText = AText.Replace(old, newc);
            }

            // The font must already be embedded under this exact name by InitPDF or
            // AddFontToPDFdoc.
            pdfAbstractFont pdfFn = _doc.getFontReference(ATF.Font.Name);
            CellTextSize(AText, ATF.Font, GraphicsUnit.Point);
            Size sz = MeasureString(AText, ATF.Font, int.MaxValue);
            var s2 = MeasureString(AText, ATF.Font, ARect.Width);
            // The font's descender and ascender are scaled by sz.Height/capHeight into line units.
            // For example, descender -210, capHeight 700 and height 14 give -4.2, which rounds to
            // -4.
            int dec = Convert.ToInt32(pdfFn.fontDefinition.descender * (1f * sz.Height / pdfFn.fontDefinition.capHeight));
            int asc = Convert.ToInt32(pdfFn.fontDefinition.ascender * (1f * sz.Height / pdfFn.fontDefinition.capHeight));
            List<string> lst;
            int maxWidth;
            TextToLines(AText, ATF.Font, ARect, out lst, out maxWidth);
            // The block is as wide as the widest wrapped line and as tall as the line count times
            // the unwrapped single-line height.
            Size szLines = new Size(maxWidth, lst.Count * sz.Height);
            Rectangle conatinerRect = new Rectangle(ARect.Location, szLines);
            AlignRect(ATF, ARect, dec, szLines, ref conatinerRect);
            for (int i = 0; i < lst.Count; i++)
            {
                Rectangle btncord = new Rectangle();
                Rectangle gridcord = new Rectangle();
                string s = lst[i];
                btncord.Size = MeasureString(s, ATF.Font, int.MaxValue);
                Size szLine = btncord.Size;
                // Only the X set by AlignRect is kept for each line. Its Y is overwritten just
                // after from the line index.
                AlignRect(ATF, conatinerRect, dec, szLine, ref btncord);
                gridcord.X = btncord.X;
                btncord.Y = conatinerRect.Y + (lst.Count - i - 1) * sz.Height;
                gridcord.Y = btncord.Y;
                btncord.Y += -dec;
                gridcord.Size = szLine;
                // The print subclass stores a top-down GDI rectangle plus ascender, descender and
                // height for later painting. Otherwise a textElement is placed at the bottom-up
                // position btncord.
                if (isPrintClass)
                {
                    gridcord.Y = FPDFPageHeight - conatinerRect.Y - conatinerRect.Height + (i * szLine.Height) + dec;
                    TPDFText pdfText = new TPDFText(s, ARect.Height, pdfFn, ARect.X, ARect.Y, new pdfColor(AForeColor), new ISettingsText[1] { ATF });
                    pdfText.RectangleGDI = gridcord;
                    pdfText.asc = asc;
                    pdfText.dec = dec;
                    pdfText.height = szLine.Height;
                    pdfText.Tag = ATF;
                    Apage.addText(pdfText);
                }
                else
                {
                    textElement pdfText = new textElement(s, btncord.Height, pdfFn, btncord.X, btncord.Y, 
                        new pdfColor(AForeColor), new ISettingsText[1] { ATF });
                    Apage.addText(pdfText);
                }
            }
            ARect.Y += -dec;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void TextToLines(string AText, System.Drawing.Font AFont, System.Drawing.Rectangle ARect, out List<string> listDraw, out int MaxWidth)
        {
            listDraw = new List<string>();
            List<string> listRaw = new List<string>();
            var texs = AText.Split(new char[] { ' ' });
            foreach (string item in texs)
            {
                listRaw.Add(item);
            }
            MaxWidth = 0;
            while (listRaw.Count > 0)
            {
                string s = listRaw[0];
                listRaw.RemoveAt(0);
                List<string> lineWords = new List<string>();
                lineWords.Add(s);
                Size SS = SizeOfLine(AFont, ARect, lineWords);
                bool flagRemove = false;
                while (SS.Width < ARect.Width && listRaw.Count > 0)
                {
                    s = listRaw[0];
                    listRaw.RemoveAt(0);
                    lineWords.Add(s);
                    SS = SizeOfLine(AFont, ARect, lineWords);
                    // Only the last added word is tested. A line exactly as wide as the rectangle
                    // stops the loop and keeps that word.
                    flagRemove = SS.Width > ARect.Width;
                }
                if (flagRemove)
                {
                    lineWords.RemoveAt(lineWords.Count - 1);
                    listRaw.Insert(0, s);
                }
                SS = SizeOfLine(AFont, ARect, lineWords);
                string lineToDraw = ListToStr(lineWords);
                MaxWidth = Math.Max(MaxWidth, SS.Width);
                listDraw.Add(lineToDraw);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AlignRect(ISettingsText ATF, Rectangle ABaseRect, int ADec, Size ATextSize, ref Rectangle AResRect)
        {
            switch (ATF.AlignText)
            {
                case StringAlignment.Center:
                    {
                        AResRect.X = ABaseRect.X + (ABaseRect.Width - ATextSize.Width) / 2;
                        break;
                    }
                case StringAlignment.Far:
                    {
                        AResRect.X = ABaseRect.Right - ATextSize.Width;
                        break;
                    }
                default:
                    {
                        AResRect.X = ABaseRect.X;
                        break;
                    }
            }
            switch (ATF.AlignLine)
            {
                case StringAlignment.Center:
                    {
                        AResRect.Y = ABaseRect.Y + (ABaseRect.Height - ATextSize.Height + ADec) / 2;
                        break;
                    }
                case StringAlignment.Near:
                    {
                        AResRect.Y = ABaseRect.Y + ABaseRect.Height - ATextSize.Height + ADec;
                        break;
                    }
                default:
                    {
                        AResRect.Y = ABaseRect.Y;
                        break;
                    }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void ExportPage(TPage APage)
        {
            // The pdfPage was attached to APage.Tag by Export.
            pdfPage page = APage.Tag as pdfPage;
            TFormatOptionsPDF pdf = OLAPExport.OptionsPDF;
            Size size = OLAPExport.Options.SizePageInPixels;
            Padding pagePadding = OLAPExport.Options.PagePadding;
            // Top band: the top padding strip, placed at size.Height minus the top padding in
            // bottom-up terms. _PageCenter keeps it in those coordinates, and _PageHeader keeps it
            // flipped to top-down by PDF2GRI_Rect.
            Rectangle xRect = new Rectangle(FPDFPadding.Left, size.Height - FPDFPadding.Top, 
                size.Width - FPDFPadding.Horizontal, FPDFPadding.Top);
            this._PageRect = new Rectangle(0, 0, FPDFPageWidth, FPDFPageHeight);
            this._PageMargin = FPDFPadding;
            this._PageCenter = xRect;
            this._PageHeader = PDF2GRI_Rect(xRect);
            // Inflating by -3 shrinks the band 3 units on every side, so the width loses 6.
            xRect = Rectangle.Inflate(xRect,-3,-3);
            this.DrawTextOnPDF(page, pdf.Header.Header, pdf.Header, xRect, pdf.Header.ForeColor);
            // The format gets a 1-based page index and the total page count. The third of five
            // pages passes 3 and 5.
            string text = string.Format(pdf.PageNumber.Text, Composition.IndexOf(APage) + 1, Composition.ItemsCount);
            // Bottom band: the bottom padding strip starting at Y 0. The page number and the date
            // are both drawn into it, so their own AlignText settings decide where each one sits.
            xRect = new Rectangle(FPDFPadding.Left, 0, size.Width - FPDFPadding.Horizontal, FPDFPadding.Bottom);
            this._PageFooter = PDF2GRI_Rect(xRect);
            xRect = Rectangle.Inflate(xRect, -3, -3);
            this.DrawTextOnPDF(page, text, pdf.PageNumber, xRect, pdf.PageNumber.ForeColor);
            // DateTime.Now is read separately for each page.
            string dt = string.Format(pdf.DateFormat.StringFormat, DateTime.Now);
            this.DrawTextOnPDF(page, dt, pdf.DateFormat, xRect, pdf.DateFormat.ForeColor);
            foreach (TRow row in APage)
            {
                // Each row receives the page's pdfPage so that ExportRow can forward it to its
                // cells.
                row.Tag = APage.Tag;
                this.ExportRow(row);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Rectangle PDF2GRI_Rect(Rectangle rect)
        {
            // Flips a rectangle between top-down and bottom-up, and flipping twice gives back the
            // original. For example page height 842, Y 800 and height 42 give Y 0.
            Rectangle res = rect;
            res.Y = FPDFPageHeight - rect.Y - rect.Height;
            return res;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void ExportRow(TRow ARow)
        {
            foreach (TCell cell in ARow)
            {
                // Cells get the pdfPage through Tag. ExportCell skips any cell whose Tag is not a
                // pdfPage.
                cell.Tag = ARow.Tag;
                ExportCell(cell);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override Size MeasureString(TCell ACell, int AWidth)
        {
            // An image cell reports the image's own size and ignores AWidth. A text cell reports
            // the text size with the cell indent added to its width.
            Size res = Size.Empty;
            IImagable img_cell = (ACell.Cell as IImagable);
            Image image = img_cell == null ? null : img_cell.Image;
            if (image != null)
            {
                return image.Size;
            }
            res = MeasureString(ACell.Text, ACell.View.Font, AWidth);
            res.Width += GetIndentFor(ACell, 0);
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override Size MeasureString(string Atext, System.Drawing.Font AFont, int AWidth)
        {
            // Empty or null text measures as Size.Empty.
            if (string.IsNullOrEmpty(Atext))
            {
                return Size.Empty;
            }
            // The GDI+ width is rescaled by the ratio of the PDF font's word width to the GDI
            // unwrapped width, then padded by DeltaX. For example, wrapped 100, unwrapped 200 and
            // PDF width 180 give a ratio of 0.9 and a width of 90. A 10 pt font at height 14 then
            // adds 10*14/200 = 0.7, which rounds to 1, for a total of 91.
            Size res = base.MeasureString(Atext, AFont, AWidth);
            Size szWithoutWrap = base.MeasureString(Atext, AFont, int.MaxValue);
            int lines = 0;
            pdfAbstractFont pdfAF = _doc.getFontReference(AFont.Name);
            int w = pdfAF.getWordWidth(Atext, szWithoutWrap.Height);
            float wt = (w * 1f / szWithoutWrap.Width);
            res.Width = Convert.ToInt32(res.Width * wt);
            res.Width += DeltaX(AFont, ref res);
            // With a real wrap width, the height becomes the number of lines from TextToLines
            // times the unwrapped line height, and the width is capped at AWidth.
            if (AWidth < int.MaxValue)
            {
                List<string> list;
                Atext.Split(new char[] { ' ' });
                int maxw;
                Rectangle clientRect = new Rectangle(0, 0, AWidth, 0);
                TextToLines(Atext, AFont, clientRect, out list, out maxw);
                lines = list.Count;
                res.Width = Math.Min(res.Width, AWidth);
                res.Height = szWithoutWrap.Height * lines;
            }
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void ExportCell(TCell ACell)
        {
            if (ACell == null)
            {
                return;
            }
            if (ACell.View == null)
            {
                return;
            }
            pdfPage page = ACell.Tag as pdfPage;
            if (page == null)
            {
                return;
            }
            TCellView cview = ACell.View;
            ICell cval = ACell.Cell;
            IImagable img_cell = (ACell.Cell as IImagable);
            Image image = img_cell == null ? null : img_cell.Image;
            if (image != null)
            {
                Image clone = (Image)image.Clone();
                // The name combines column, row and hash code, so that each image reference
                // registered with the document gets its own name.
                var name = string.Format("col{0}row{1}hash{2}", ACell.Col, ACell.Row, ACell.GetHashCode());
                var iref = new pdfImageReference(clone);
                Rectangle rect = ACell.Bounds;
                // Cell bounds are top-down relative to the printable area, so the padding is added
                // before flipping Y to bottom-up.
                rect.Offset(FPDFPadding.Left, FPDFPadding.Top);
                rect.Y = FPDFPageHeight - rect.Y - rect.Height;
                imageElement pdfImg; 
                Size size = GetCorrectedSize(rect);
                rect.Size = size;
                pdfImg = page.addImage(iref, rect);
                pdfImg.Tag = ACell;
                // Only the non-print path registers the image reference with the document.
                if (!isPrintClass)
                {
                    PDFdoc.addImageReference(iref, name);
                }
                return;
            }
            Rectangle drawRe = ACell.Bounds;
            drawRe.Offset(FPDFPadding.Left, FPDFPadding.Top);
            // Receives the cell's left and right X and its bottom and top edges in flipped
            // coordinates, the option border color and the view background.
            rectangleElement rectEl = new rectangleElement(drawRe.X, FPDFPageHeight - drawRe.Y - drawRe.Height,
                drawRe.Right, FPDFPageHeight - drawRe.Y, new pdfColor(OLAPExport.Options.Border),
                new pdfColor(cview.Background));
            rectEl.Tag = ACell;
            page.addElement(rectEl);
            // Factory hook that gets the cell, page and rectangle element after the element has
            // been added.
            OLAPGrid.InstanceFabrica.ChangeCell(this, ACell, page, rectEl);
            int indent = GetIndentFor(ACell, 0);
            TRectUsial rtSide = new TRectUsial(drawRe);
            // Moves the text's left edge right by the cell indent.
            rtSide.Left += indent;
            drawRe = rtSide.RectSharp;
            drawRe.Y = FPDFPageHeight - drawRe.Y - drawRe.Height;
            // Keeps text 3 units clear of the cell border on every side.
            drawRe = System.Drawing.Rectangle.Inflate(drawRe,-3,-3);
            DrawTextOnPDF(page, ACell.Text, ACell.View, drawRe, ACell.View.ForeColor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Size GetCorrectedSize(Rectangle Are)
        {
            Size size = Size.Empty;
            size.Height = Math.Min(PDFPageHeight - FPDFPadding.Vertical, Are.Height);
            size.Width = Math.Min(PDFPageWidth - FPDFPadding.Horizontal, Are.Width);
            float hf = (float)size.Height / Are.Height;
            float wf = (float)size.Width / Are.Width;
            if (wf < 1 || hf < 1)
            {
                var minf = Math.Min(wf, hf);
                size.Height = Convert.ToInt32(minf * Are.Height);
                size.Width = Convert.ToInt32(minf * Are.Width);
            }
            return size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int DeltaX(Font Font, ref Size size)
        {
            int res = Convert.ToInt32(Font.Size * size.Height / 200f);
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Size CellTextSize(TCell ACell)
        {
            return CellTextSize(ACell.Text, ACell.View.Font);
        }

        /// <summary>
        /// Measures with GDI+ in display units. SizeF.ToSize truncates the fractions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Size CellTextSize(string AText, Font AFont, GraphicsUnit AUnit)
        {
            if (_Graphics == null)
            {
                _Graphics = CreateGraphics();
            }
            _Graphics.PageUnit = GraphicsUnit.Display;
            Size size = _Graphics.MeasureString(AText, AFont).ToSize();
            return size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Size CellTextSize(string AText, Font AFont)
        {
            return CellTextSize(AText, AFont, GraphicsUnit.Display);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Size CellTextSize(TCell ACell, GraphicsUnit AUnit)
        {
            if (_Graphics == null)
            {
                _Graphics = CreateGraphics();
            }
            _Graphics.PageUnit = AUnit;
            Size res = _Graphics.MeasureString(ACell.Text, ACell.View.Font).ToSize();
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] GetFontFileData(Font AFont)
        {
            byte[] res = null;
            // Without a GetFontFile handler, or when the handler returns an empty name, the bytes
            // come from GDI. Otherwise the whole named file is read.
            if (!OLAPExport.PresentEventGetFontFile)
            {
                res = GetFontDataWindowsMethod(AFont);
            }
            else
            {
                string FN = OLAPExport.GetFontFile(new TEventGetFontFileArgs(AFont));
                FileStream FS = null;
                if (string.IsNullOrEmpty(FN))
                {
                    res = GetFontDataWindowsMethod(AFont);
                }
                else
                {
                    try
                    {
                        FS = new FileStream(FN, FileMode.Open, FileAccess.Read);
                        res = new byte[FS.Length];
                        FS.Read(res, 0, Convert.ToInt32(FS.Length));
                    }
                    finally
                    {
                        if (FS != null)
                            FS.Close();
                    }
                }
            }
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] GetFontDataWindowsMethod(Font AFont)
        {
            byte[] res = null;

            try
            {
                IntPtr HDC, hFont;
                hFont = AFont.ToHfont();
                long LSize = 0;
                using (System.Drawing.Graphics GrFX = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    HDC = GrFX.GetHdc();
                    IntPtr hOldFont = SelectObject(HDC, hFont);
                    LSize = 0;
                    try
                    {
                        LSize = GetFontDataSize(HDC, __TTC_FILE, 0, IntPtr.Zero, 0);
                        res = new byte[LSize];
                        GetFontData(HDC, __TTC_FILE, 0, res, Convert.ToInt32(LSize));
                    }
                    catch (ArithmeticException)
                    {
                        LSize = -1;
                    }
                    if (!ttcFontReader.ItsTTC(res) || LSize == -1)
                    {
                        LSize = GetFontDataSize(HDC, 0, 0, IntPtr.Zero, 0);
                        res = new byte[LSize];
                        GetFontData(HDC, 0, 0, res, (int)LSize);
                    }
                    SelectObject(HDC, hOldFont);
                    GrFX.ReleaseHdc(HDC);
                }
                DeleteObject(hFont);
            }
            catch (System.Security.SecurityException SE)
            {
                throw new System.Security.SecurityException("Assign handler for OnGetFileData event of TOLAPExport", SE);
            }

            return res;
        }
        [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
        public static extern System.IntPtr SelectObject([In] System.IntPtr hdc, [In] System.IntPtr obj);

        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject([In] System.IntPtr hObject);

        [DllImport("gdi32.dll", EntryPoint = "GetFontData")]
        public static extern uint GetFontData(IntPtr hdc, int dwTable, int dwOffset,
            [In, MarshalAs(UnmanagedType.LPArray)] byte[] data, int cbData);

        /// <summary>
        /// A second import of the same GetFontData entry point that takes an IntPtr buffer, so that
        /// IntPtr.Zero can be passed to ask only for the data size.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "GetFontData")]
        public static extern uint GetFontDataSize(IntPtr hdc, int dwTable, int dwOffset, IntPtr data, int cbData);

        #endregion

        /// <summary>
        /// Количество страниц документа, той, чтт напечатается
        /// </summary>
        internal virtual int CountPage
        {
            // Always -1 in this class. Subclasses can override it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return -1;
            }
        }
        /// <summary>
        /// Does nothing here. Subclasses can override it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void PrintPage(TPrintDocumentOnly tPrintDocumentOnly, System.Drawing.Printing.PrintPageEventArgs ppea)
        {
        }

        /// <summary>
        /// False here. A subclass returning true makes DrawTextOnPDF emit TPDFText with GDI
        /// rectangles, and makes ExportCell skip addImageReference.
        /// </summary>
        internal virtual bool isPrintClass
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ClearEvents()
        {
            OnExportTo = null;
            OnExportPrefix = null;
            OnExportSuffix = null;
        }
    }
}
