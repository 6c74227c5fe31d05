/*
 * Wraps an OLAP grid in a designer component that exports its current slice to files, streams,
 * print and preview dialogs. A grid is attached through the GridInner setter or the AGrid
 * constructor, and every grid event then clears the THashICells cache against the grid's cell set.
 * ExportToInner checks the grid and format, stores the convert type and selection, asks the grid's
 * InstanceFabrica for an exporter, runs it against a stream or file name and raises OnExportEnd.
 * Internal methods such as ExportCell, GetFontFile and ChangeExcelCellFormat raise the matching
 * public events when handlers are attached. Disposing the component runs Close, which detaches
 * from the grid and releases the options, the print exporter and the cache.
 */
namespace SydeMex.CyriTia.WPF
{
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;


using Med  = SydeMex.CyriTia.WPF;
using Eval = SydeMex.CyriTia;
using SydeMex.CyriTia;

using SydeMex.CyriTia.WPF.Export;
#region Export Routines

    /// <summary>
    /// Every constructor reaches Init through the internal parameterless constructor, so the
    /// options, culture, encoding, skin and cell cache exist before any grid is attached.
    /// </summary>
    [Description("The component for exporting an OLAP slice provided by the TOLAPGrid and TOLAPChart controls."),
    DefaultProperty("Options")]
    public class TOLAPExportBase : System.ComponentModel.Component, System.IDisposable
    {
        TOLAPGridGeneric
            FGrid;

        /// <summary>
        /// Created in Init, cleared against the grid's cell set on each grid event, and cleared
        /// with null and dropped in Close.
        /// </summary>
        private THashICells
            FHashICells;

        TSkinType
            FSkinType;

        /// <summary>
        /// Needs an attached grid; shows a modal preview built around this component and disposes
        /// it once the dialog closes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Preview()
        { 
            if (GridInner == null)
                throw new ArgumentNullException("Grid");
            TOLAPPreview
                Preiew = new TOLAPPreview(this);
            Preiew.ShowDialog();
			Preiew.Dispose();
			Preiew = null;
        }

        /// <summary>
        /// Same pattern as Preview: requires a grid, shows the print dialog modally, then disposes
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Print()
        {
            if (GridInner == null)
                throw new ArgumentNullException("Grid");
            TOLAPPrint
                pdf = new TOLAPPrint(this);
            pdf.ShowDialog();
            pdf.Dispose();
			pdf = null;
        }

        /// <summary>
        /// Unlike Preview and Print, this does not check for a grid before opening the settings
        /// dialog.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowSettings()
        {
            TOLAPDialogExportSettings
                exrs = new TOLAPDialogExportSettings(this);
            exrs.ShowDialog();
            exrs.Dispose();
			exrs = null;
        }

        /// <summary>
        /// Builds a temporary TOLAPPrint around this component, takes its streams for the given
        /// format and resolution, and disposes the print object before returning the array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryStream[] ToStreams(TConvertType AConvertType, TPrintResolution APrintResolution)
        {
            if (this.GridInner == null)
                throw new ArgumentNullException("Grid");

            TOLAPPrint 
                _pdf = new TOLAPPrint(this);
            MemoryStream[] 
                mss = _pdf.ToStreams(AConvertType, APrintResolution);
            _pdf.Dispose();
			_pdf = null;

            return mss;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryStream[] ToStreams(TConvertType AConvertType)
        {
            // Defaults the resolution to pr72.
            return (ToStreams(AConvertType, TPrintResolution.pr72));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryStream[] ToStreams()
        {
            // Defaults to GIF at pr72.
            return (ToStreams(TConvertType.ctGIF, TPrintResolution.pr72));
        }

        #region internal property

        internal THashICells ICells
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return FHashICells;
            }
        }

        /// <summary>
        /// Read-only alias of GridInner for internal callers.
        /// </summary>
        internal TOLAPGridGeneric GridG
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.GridInner;
            }

        }
        #endregion internal property

        [DefaultValue(null),
        Browsable(true)]
        internal TOLAPGridGeneric GridInner
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FGrid; }
			
			// Setting null only detaches the handler from the old grid and leaves the cell cache
			// as it was.
			[MethodImpl(MethodImplOptions.NoInlining)]
            set {
				// The handler is detached from the previous grid whenever one is attached.
				if (FGrid != null)
				{
					FGrid.OnGridEvent -= Grid_OnGridEvent;
				}
               	FGrid = value;
				
				if (FGrid != null)
                {
                    // Unsubscribing before subscribing keeps at most one subscription of this
                    // handler on the grid.
                    FGrid.OnGridEvent -= Grid_OnGridEvent;
                    FGrid.OnGridEvent += Grid_OnGridEvent;
                    // Runs the handler once with an end-update event so the cell cache is cleared
                    // against the new grid's cell set at once, rather than on the grid's next
                    // event.
                    this.Grid_OnGridEvent(this, new TGridEventArgs(value, Common.TGridEventType.geEndUpdate, new object[] { }));
                }
            }
        }

        
        /// <summary>
        /// Ignores the event type and arguments: for any grid event the cache is cleared, as long
        /// as a grid with a non-null cell set is attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Grid_OnGridEvent(Object Sender, TGridEventArgs EventArgs)
        {
                if (GridInner == null) return;
                if (GridInner.CellSet == null) return;
                FHashICells.Clear(GridInner.CellSetInterface);
        }

        /// <summary>
        /// Default Blue matches the value set in Init.
        /// </summary>
        [DefaultValue(TSkinType.Blue),
        RefreshPropertiesAttribute(RefreshProperties.Repaint)]
        public TSkinType Skin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FSkinType; }
            
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { FSkinType = value; }
        }

        /// <summary>
        /// Created in Init with this component as its owner and disposed in Close; each export
        /// writes its selection into it.
        /// </summary>
        TExportOptions FExportOptions;

        [Description("Customize cells view"),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
         TypeConverter(typeof(ExpandableObjectConverter))]
        public TExportOptions Options
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FExportOptions; }
            
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { FExportOptions = value; }
        }

        /// <summary>
        /// Holds the culture that was current when Init ran; later changes to the thread culture
        /// are not picked up.
        /// </summary>
        CultureInfo FCultureInfo;

        internal CultureInfo CultureInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FCultureInfo; }
            
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { FCultureInfo = value; }
        }

        /// <summary>
        /// UTF8 unless changed; set in Init.
        /// </summary>
        Encoding FEncoding;
        [Description("Encoding type")]
        public Encoding Encoding
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FEncoding; }
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FEncoding = value; }
        }

        /// <summary>
        /// Called from the base constructor, so an override runs before a subclass's own
        /// constructor body. Every options object is replaced here, so calling it again discards
        /// earlier settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void Init()
        {
            FExportOptions = new TExportOptions(this);

            // BMP until an export sets ConvertType.
            FConvertType = TConvertType.ctBMP;

            OptionsHTML = new TFormatOptionsHTML();
            OptionsCSV = new TFormatOptionsCSV();
            OptionsImage = new TFormatOptionsImage();
            OptionsPDF = new TFormatOptionsPDF();
            OptionsXLS = new TFormatOptionsXLS(this);

            FCultureInfo = System.Globalization.CultureInfo.CurrentCulture;
            FEncoding = System.Text.Encoding.UTF8;
            FSkinType = SydeMex.CyriTia.WPF.Export.TSkinType.Blue;

            FHashICells = new THashICells();

            // Links Component disposal to Close.
            this.Disposed += new System.EventHandler(this.TOLAPExportBase_Disposed);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TOLAPExportBase()
        {
            Init();
        }

        /// <summary>
        /// Chained to the internal constructor, so Init has already run. The grid is stored
        /// directly rather than through GridInner, so no initial cache clear happens here, and
        /// AGrid must not be null because its event is subscribed next.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TOLAPExportBase(TOLAPGridGeneric AGrid)
            :this()
        {
            FGrid = AGrid;
            FGrid.OnGridEvent += new EventHandler<TGridEventArgs>(Grid_OnGridEvent);
        }

        /// <summary>
        /// A reference type, as Close sets it to null; it holds the format of the export most
        /// recently started.
        /// </summary>
        TConvertType
            FConvertType;

        [Browsable(false)]
        internal TConvertType ConvertType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FConvertType; }
            
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { FConvertType = value; }
        }

        /// <summary>
        /// Cuts everything from the last dot and appends a dot plus AExt: with AExt "pdf",
        /// "report.v2.bmp" becomes "report.v2.pdf" and "report" becomes "report.pdf". The search
        /// covers the whole path, so "c:\a.b\report" is cut inside the folder name and becomes
        /// "c:\a.pdf".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ChangeExtention(ref string AFileName, string AExt)
        {
            int LPos;
            string
                LExt;
            LPos = AFileName.LastIndexOf('.');
            if (LPos != -1)
            {
                LExt = AFileName.Substring(0, LPos);
                AFileName = String.Format("{0}.{1}", LExt, AExt);
            }
            else
                AFileName = String.Format("{0}.{1}", AFileName, AExt);
        }

        /// <summary>
        /// Shared by both ExportTo paths; obj is a file name or a Stream. Returns without exporting
        /// or raising OnExportEnd when no grid is attached or the grid or its cube is inactive, and
        /// throws for a type missing from the grid's AllowedConvertType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ExportToInner(Object obj, TConvertType AConvertType, Rectangle ASelection)
        {
			if ((GridInner == null) || !GridInner.Active || !GridInner.Cube.Active)
                return;
			
            if (!GridG.AllowedConvertType.Contains(AConvertType))
                throw new Exception("Unable convert to " + AConvertType.ToString() + " this format!");
            ConvertType = AConvertType;

            // The wait cursor stays on for the whole export; the saved cursor is put back only
            // after OnExportEnd has been raised.
            Cursor lCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            string LFileName = obj as string;
            Stream lStream = obj as Stream;

            // When obj is a Stream, the string cast yields null and the name falls back to
            // export.bmp; that name is then only computed, never written.
            if (string.IsNullOrEmpty(LFileName))
                LFileName = "export.bmp";
            ConvertType = AConvertType;

            // The selection is stored on Options for this export; overloads without one pass
            // Rectangle.Empty.
            Options.Selection = ASelection;

            // Forces the name to match the format, e.g. "out.txt" becomes "out." followed by
            // ConvertType.Extention.
            ChangeExtention(ref LFileName, ConvertType.Extention);
            // The factory picks the exporter from the current ConvertType; image types also get
            // that type's ImageFormat, which requires the returned object to be a
            // TExportToImageBase.
            object lExport = GridG.InstanceFabrica.GetExporter(ConvertType, GridInner, this);

            if (ConvertType.ItsImage)
                (lExport as TExportToImageBase).ImageFormat = ConvertType.ImageFormat;
            // An InvalidCastException is thrown here if the factory returns anything that is not a
            // TExportBase.
            TExportBase xport = (TExportBase)lExport;

            // A stream takes precedence over the file name.
            if (lStream != null)
            {
                xport.ExportTo(lStream);
            }
            else
            {
                xport.ExportTo(LFileName);
            }
            // The exporter is disposed after writing and before the end event is raised.
            xport.Dispose();

            ExportEnd(this, EventArgs.Empty);
            Cursor.Current = lCursor;
        }


        /// <summary>
        /// Created on first read of ExportPrint and disposed in Close unless it is already
        /// disposed.
        /// </summary>
        TExportToPDF
            _ExportToPrint = null;

        [Browsable(false)]
        internal TExportToPDF ExportPrint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_ExportToPrint == null)
                    InitExportToPrint();
                return _ExportToPrint;
            }
        }

        /// <summary>
        /// Needs an attached grid, since the factory is reached through GridG.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitExportToPrint()
        {
            _ExportToPrint = GridG.InstanceFabrica.GetExportToPrint(this);
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExportTo(Stream AStream, TConvertType AConvertType)
        {
            // Exports the whole slice, with no selection.
            ExportTo(AStream, AConvertType, Rectangle.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExportTo(Stream AStream, TConvertType AConvertType, Rectangle ASelection)
        {
            ExportToInner(AStream, AConvertType, ASelection);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExportTo(string AFileName, TConvertType AConvertType)
        {
            ExportTo(AFileName, AConvertType, Rectangle.Empty);
        }


        /// <summary>
        /// Rejects a null or empty name before the grid is checked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExportTo(string AFileName, TConvertType AConvertType, Rectangle ASelection)
        {
            if (string.IsNullOrEmpty(AFileName))
                throw new ArgumentNullException("Filename is empty or null");
            ExportToInner(AFileName, AConvertType, ASelection);
        }

        /// <summary>
        /// Raises OnExportEnd with this component as sender and empty args; the sender and e passed
        /// in are not forwarded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ExportEnd(object sender, EventArgs e)
        {
            if (FExportEnd != null)
                FExportEnd(this, EventArgs.Empty);
        }

        EventHandler FExportEnd;

        /// <summary>
        /// The accessors update the delegate field with a compare-exchange loop: each attempt
        /// combines or removes the handler on the value just read and retries if another thread
        /// replaced the field in between, so concurrent adds and removes are not lost and no lock
        /// is taken.
        /// </summary>
        [Description("Occurs when the export grid data is finished ")]
        public event EventHandler OnExportEnd
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler OldEvent;
                EventHandler curEvent = this.FExportEnd;
                do
                {
                    OldEvent = curEvent;
                    EventHandler newEvent = (EventHandler)Delegate.Combine(OldEvent, value);
                    curEvent = Interlocked.CompareExchange(ref this.FExportEnd, newEvent, OldEvent);
                }
                while (curEvent != OldEvent);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler OldEvent;
                EventHandler curEvent = this.FExportEnd;
                do
                {
                    OldEvent = curEvent;
                    EventHandler newEvent = (EventHandler)Delegate.Remove(OldEvent, value);
                    curEvent = Interlocked.CompareExchange(ref this.FExportEnd, newEvent, OldEvent);
                }
                while (curEvent != OldEvent);
            }

        }

        TEventExportCell
            FExportCell;

        /// <summary>
        /// Same lock-free accessor pattern as OnExportEnd.
        /// </summary>
        [Description("The event of specifying the cell properties. Appears when specifying the cell properties")]
        public event TEventExportCell OnEventExportCell
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                TEventExportCell OldEvent;
                TEventExportCell curEvent = this.FExportCell;
                do
                {
                    OldEvent = curEvent;
                    TEventExportCell newEvent = (TEventExportCell)Delegate.Combine(OldEvent, value);
                    curEvent = Interlocked.CompareExchange(ref this.FExportCell, newEvent, OldEvent);
                }
                while (curEvent != OldEvent);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                TEventExportCell OldEvent;
                TEventExportCell curEvent = this.FExportCell;
                do
                {
                    OldEvent = curEvent;
                    TEventExportCell newEvent = (TEventExportCell)Delegate.Remove(OldEvent, value);
                    curEvent = Interlocked.CompareExchange(ref this.FExportCell, newEvent, OldEvent);
                }
                while (curEvent != OldEvent);
            }
        }

        TEventGetFontFile
            FGetFontFile;

        /// <summary>
        /// Same lock-free accessor pattern as OnExportEnd.
        /// </summary>
        [Browsable(true)]
        [Description("The event of specifying the TTF font file")]
        public event TEventGetFontFile OnGetFontFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                TEventGetFontFile OldEvent;
                TEventGetFontFile curEvent = this.FGetFontFile;
                do
                {
                    OldEvent = curEvent;
                    TEventGetFontFile newEvent = (TEventGetFontFile)Delegate.Combine(OldEvent, value);
                    curEvent = Interlocked.CompareExchange(ref this.FGetFontFile, newEvent, OldEvent);
                }
                while (curEvent != OldEvent);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                TEventGetFontFile OldEvent;
                TEventGetFontFile curEvent = this.FGetFontFile;
                do
                {
                    OldEvent = curEvent;
                    TEventGetFontFile newEvent = (TEventGetFontFile)Delegate.Remove(OldEvent, value);
                    curEvent = Interlocked.CompareExchange(ref this.FGetFontFile, newEvent, OldEvent);
                }
                while (curEvent != OldEvent);
            }
        }

        TEventGetPreferredWidth
            FGetPreferredWidth;

        /// <summary>
        /// Same lock-free accessor pattern as OnExportEnd.
        /// </summary>
        [Description("The event of specifying the cell preferred width")]
        public event TEventGetPreferredWidth OnGetPreferredWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                TEventGetPreferredWidth OldEvent;
                TEventGetPreferredWidth curEvent = this.FGetPreferredWidth;
                do
                {
                    OldEvent = curEvent;
                    TEventGetPreferredWidth newEvent = (TEventGetPreferredWidth)Delegate.Combine(OldEvent, value);
                    curEvent = Interlocked.CompareExchange(ref this.FGetPreferredWidth, newEvent, OldEvent);
                }
                while (curEvent != OldEvent);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                TEventGetPreferredWidth OldEvent;
                TEventGetPreferredWidth curEvent = this.FGetPreferredWidth;
                do
                {
                    OldEvent = curEvent;
                    TEventGetPreferredWidth newEvent = (TEventGetPreferredWidth)Delegate.Remove(OldEvent, value);
                    curEvent = Interlocked.CompareExchange(ref this.FGetPreferredWidth, newEvent, OldEvent);
                }
                while (curEvent != OldEvent);
            }

        }

        TEventGetXlsFormat
            FGetXlsFormat;

        /// <summary>
        /// Same lock-free accessor pattern as OnExportEnd.
        /// </summary>
        [Description("The event of specifying the cell format for export to XLS")]
        public event TEventGetXlsFormat OnGetXlsFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                TEventGetXlsFormat OldEvent;
                TEventGetXlsFormat curEvent = this.FGetXlsFormat;
                do
                {
                    OldEvent = curEvent;
                    TEventGetXlsFormat newEvent = (TEventGetXlsFormat)Delegate.Combine(OldEvent, value);
                    curEvent = Interlocked.CompareExchange(ref this.FGetXlsFormat, newEvent, OldEvent);
                }
                while (curEvent != OldEvent);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                TEventGetXlsFormat OldEvent;
                TEventGetXlsFormat curEvent = this.FGetXlsFormat;
                do
                {
                    OldEvent = curEvent;
                    TEventGetXlsFormat newEvent = (TEventGetXlsFormat)Delegate.Remove(OldEvent, value);
                    curEvent = Interlocked.CompareExchange(ref this.FGetXlsFormat, newEvent, OldEvent);
                }
                while (curEvent != OldEvent);
            }
        }

        /// <summary>
        /// Lets callers skip building event arguments when no handler is attached.
        /// </summary>
        internal bool PresentEventExportCell
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (FExportCell != null); }
        }

        /// <summary>
        /// Builds the args from the view, the cell's Cell and the current ConvertType, so handlers
        /// see the format of the export in progress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ExportCell(TCell ACell, TCellView View)
        {
            ExportCell(new TEventExportCellArgs(View, ACell.Cell, this.ConvertType));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ExportCell(TEventExportCellArgs e)
        {
            if (FExportCell != null)
                FExportCell(this, e);
        }

        internal bool PresentEventGetFontFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (FGetFontFile != null); }
        }

        /// <summary>
        /// Handlers set the file name on e; with no handler, the returned value is whatever e held
        /// on entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string GetFontFile(TEventGetFontFileArgs e)
        {
            if (FGetFontFile != null)
                FGetFontFile(this, e);
            return e.FileName;
        }

        /// <summary>
        /// Raises OnGetPreferredWidth with args built from the cell; nothing is read back from
        /// those args here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ChangeCellWidth(TCell ACell)
        {
            if (FGetPreferredWidth != null)
                FGetPreferredWidth(this, new TEventGetPreferredWidthArgs(ACell));
        }

        /// <summary>
        /// Builds args only when a handler exists; handlers get the cell, its style and the Excel
        /// cell together.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ChangeExcelCellFormat(TCell ACell, Med.CellStyle ACellStyle, Med.ExcelCell ec)
        {
            if (FGetXlsFormat != null)
            {
                TEventGetXlsFormatArgs
                    e = new TEventGetXlsFormatArgs(ACell, ACellStyle, ec);

                try
                {
                    FGetXlsFormat(this, e);
                }
                finally
                {
                    e = null;
                }
            }
        }

        /// <summary>
        /// Each format has its own options object created in Init; the setters store any value
        /// given, including null.
        /// </summary>
        TFormatOptionsHTML
            FOptionsHTML;

        [Description("Customize HTML export "),
         TypeConverter(typeof(ExpandableObjectConverter)),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TFormatOptionsHTML OptionsHTML
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FOptionsHTML; }
            
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { FOptionsHTML = value; }
        }

        TFormatOptionsCSV
            FOptionsCSV;

        [Description("Customize CSV export"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        TypeConverter(typeof(ExpandableObjectConverter))]
        public TFormatOptionsCSV OptionsCSV
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FOptionsCSV; }
            
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { FOptionsCSV = value; }
        }

        TFormatOptionsImage
            FOptionsImage;
        
        [Description("Customize Image export"),
         TypeConverter(typeof(ExpandableObjectConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TFormatOptionsImage OptionsImage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FOptionsImage; }
            
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { FOptionsImage = value; }
        }

        TFormatOptionsPDF
            FOptionsPDF;

        [Description("Customize PDF export"),
        TypeConverter(typeof(ExpandableObjectConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TFormatOptionsPDF OptionsPDF
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FOptionsPDF; }
            
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { FOptionsPDF = value; }
        }

        TFormatOptionsXLS
            FOptionsXLS;

        [Description("Customize XLS export"),
       TypeConverter(typeof(ExpandableObjectConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TFormatOptionsXLS OptionsXLS
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FOptionsXLS; }
            
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { FOptionsXLS = value; }
        }

        bool
            FPreviewMode;

        /// <summary>
        /// Plain flag; this class only stores it.
        /// </summary>
        internal bool PreviewMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FPreviewMode; }
            
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { FPreviewMode = value; }
        }


        /// <summary>
        /// Method assign this <see cref="TOLAPExportBase">TOLAPExportBase</see> compoment instance from another instance.
        /// </summary>
        /// <param name="ASource">Source of <see cref="TOLAPExportBase">TOLAPExportBase</see> compoment</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void Assign(TOLAPExportBase ASource)
        {
            // Goes through the GridInner setter, so the handler moves to the source's grid and the
            // cell cache is cleared against it.
            GridInner = ASource.GridInner;
            // Assign is called on this instance's existing option objects rather than replacing
            // the references with the source's.
            this.Options.Assign(ASource.Options);
            this.OptionsCSV.Assign(ASource.OptionsCSV);
            this.OptionsHTML.Assign(ASource.OptionsHTML);
            this.OptionsImage.Assign(ASource.OptionsImage);
            this.OptionsPDF.Assign(ASource.OptionsPDF);
        }

        /// <summary>
        /// Hooked to Disposed in Init, so every Component disposal ends in Close.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TOLAPExportBase_Disposed(object sender, EventArgs e)
        {
            this.Close();
        }

        #region members IDisposable Members

        /// <summary>
        /// Forwards to the Component's public Dispose, which raises Disposed and so reaches Close
        /// through the handler hooked in Init.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        #endregion

        /// <summary>
        /// Detaches from the grid before dropping it, so grid events no longer reach this
        /// component.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void Close()
        {
            if (FGrid != null)
            {
                FGrid.OnGridEvent -= Grid_OnGridEvent;
            }
            FGrid = null;
                       
            FConvertType = null;

            if (FExportOptions != null)
            {
                FExportOptions.Dispose();
            }

            // The print exporter is disposed only if it was created and is not already disposed.
            if (_ExportToPrint != null && !_ExportToPrint.IsDisposed)
            {
                _ExportToPrint.Dispose();
            }

            if (FHashICells != null)
            {
                // FGrid was set to null above, so no cell set is passed when clearing; the cache
                // reference is then dropped.
                this.FHashICells.Clear(null);
                this.FHashICells = null;
            }
        }

    }

    #endregion Export Routines
}
