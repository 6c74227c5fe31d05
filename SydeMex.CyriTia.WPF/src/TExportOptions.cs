/*
 * Holds the settings for exporting a pivot grid: how each kind of grid cell looks (kept in the
 * base class's Properties map), per-element TSettings kept in _Pivotelements, page geometry,
 * colours and document metadata. Both constructors go through Init, which must fill both maps
 * before the named accessors index into them. Page padding is stored in the current Unit and
 * rescaled whenever Unit changes, while the pixel page size is recomputed from PageSize and
 * PageOrientation. Assign copies another instance into this one, updating the existing
 * pivot-element settings in place. TFormatOptionsCSV and TFormatOptionsHTML carry per-format
 * extras, each with its own Assign.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WPF.Export;
using SydeMex.CyriTia.WPF;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace SydeMex.CyriTia.WPF
{
  /// <summary>
  /// Parameters for exporting data to xls, csv, html or msword file.
  /// </summary>
  public class TExportOptions : TOLAPBaseSettings<TGridCells, TCellView>
  {

    const string             __Title = "Title document";
    const string             __Author = "Author document";

    internal   bool            _PrintColCaptions;
    internal bool _PrintRowCaptions;

    /// <summary>
    /// Only reachable through the internal Selection property; Assign does not copy it.
    /// </summary>
    internal  Rectangle       _Selection;

    string _Title;
    string _Author;

    TMeasureUnits _Unit;

    /// <summary>
    /// Set only by the second constructor and copied by Assign; the parameterless constructor
    /// leaves it null.
    /// </summary>
    TOLAPExportBase _ExportGrid;

    internal const string EmptyCell = " ";
    internal const int DefaultHeigth = 10;
    internal const int DefaultWidth = 32;

    internal const int TextBnd = 3;

    /// <summary>
    /// Keyed by pivot element; Init fills six keys, and the Modificator* properties read and
    /// replace values by key without ever adding or removing keys.
    /// </summary>
    internal Dictionary<TPivotElement, TSettings> _Pivotelements;

    public bool _ShowLegend;

    Color _BGColor;

    Color _Border;

    /// <summary>
    /// Cached page size in pixels; SetSize overwrites it whenever PageSize or PageOrientation is
    /// set, and on every read of SizePageInPixels.
    /// </summary>
    System.Drawing.Size _Size;
    TPredefinedPageSize _PageSize;
    TPageOrientation _PageOrientation;
    /// <summary>
    /// Measured in whatever Unit is current; only the Unit setter rescales it.
    /// </summary>
    Padding _Padding;
    TPageBreakMode _PageBreakeMode;

    [Browsable(false)]
    internal System.Drawing.Rectangle Selection
    {
      get { return _Selection; }
      set { _Selection = value; }
    }

    bool _WordWrap;


    public TExportOptions() : base()
    {
      Init();
    }

    /// <summary>
    /// Same defaults as the parameterless constructor, plus the export grid that Assign later
    /// passes on to copies.
    /// </summary>
    public TExportOptions(TOLAPExportBase AExportGrid) : base()
    {
      _ExportGrid = AExportGrid;
      Init();
    }

    void Init()
    {
      _BGColor = Color.White;
      _Border = Color.Black;
      _PrintColCaptions = true;
      _PrintRowCaptions = true;

      // These six cell views must exist before the Cell*View properties below read them through
      // the Properties indexer.
      Properties.Add(TGridCells.Level, new TCellView());
      Properties.Add(TGridCells.Data, new TCellView());
      Properties.Add(TGridCells.DataTotal, new TCellView());
      Properties.Add(TGridCells.Group, new TCellView());
      Properties.Add(TGridCells.Member, new TCellView());
      Properties.Add(TGridCells.MemberTotal, new TCellView());

  // Filled before the Modificator* properties are touched, since each of them indexes this map by
  // a fixed key.
  _Pivotelements = new Dictionary<TPivotElement, TSettings>();

      _Pivotelements.Add(TPivotElement.ModificatorContainer, new TSettings());
      _Pivotelements.Add(TPivotElement.ModificatorItem, new TSettings());
      _Pivotelements.Add(TPivotElement.ModificatorSeparator, new TSettings());
      _Pivotelements.Add(TPivotElement.PivotHierarchyItem, new TSettings());
      _Pivotelements.Add(TPivotElement.PivotMeasureItem, new TSettings());
      _Pivotelements.Add(TPivotElement.ModificatorCustom, new TSettings());

      ModificatorContainer.Background = Color.White;
      ModificatorContainer.BorderColor = Color.Black;
      ModificatorContainer.Decreases = new Padding(2);

      ModificatorItem.Background = Color.White;
      ModificatorItem.BorderColor = Color.Transparent;
      ModificatorItem.Decreases = new Padding(1, 3, 1, 1);
      // Builds a bold copy of the element's current font; the original font object is not changed.
      ModificatorItem.Font = new Font(ModificatorItem.Font, FontStyle.Bold);

      ModificatorCustom.Background = Color.White;
      ModificatorCustom.BorderColor = Color.Transparent;
      ModificatorCustom.Decreases = new Padding(1, 3, 1, 1);
      // Based on ModificatorItem's font, which the line above has already made bold.
      ModificatorCustom.Font = new Font(ModificatorItem.Font, FontStyle.Bold);

      ModificatorSeparator.Background = Color.White;
      ModificatorSeparator.Decreases = new Padding(2);
      ModificatorSeparator.ResetToTransparent();
      

      // ModificatorHierarchy and ModificatorMeasure read the PivotHierarchyItem and
      // PivotMeasureItem entries, not keys of the same name.
      ModificatorHierarchy.Background = Color.White;
      ModificatorHierarchy.AlignLine = StringAlignment.Center;
      ModificatorHierarchy.AlignText = StringAlignment.Near;
      ModificatorHierarchy.Decreases = new Padding(1);

      ModificatorMeasure.Background = Color.White;
      ModificatorMeasure.AlignLine = StringAlignment.Center;
      ModificatorMeasure.AlignText = StringAlignment.Near;
      ModificatorMeasure.Decreases = new Padding(1);

      // CellCaptionView is the view stored under TGridCells.Level.
      CellCaptionView.Background = SystemColors.Control;
      CellCaptionView.Font = new Font(CellCaptionView.Font, FontStyle.Bold);
      CellCaptionView.AlignText = StringAlignment.Center;
      CellCaptionView.AlignLine = StringAlignment.Center;

      
      CellDataView.AlignText = StringAlignment.Far;
      CellDataView.AlignLine = StringAlignment.Center;
      CellDataTotalView.Background = Color.LightYellow;

      CellGroupView.ForeColor = Color.Blue;
      CellMemberView.Background = SystemColors.Control;
      CellMemberTotalView.ForeColor = Color.Green;

      _WordWrap = true;

      _Title = __Title;
      _Author = __Author;


      _PageSize = TPredefinedPageSize.csA4Page;
      _PageBreakeMode = TPageBreakMode.pbColumns;
      _PageOrientation = TPageOrientation.poPortrait;
      // Switching to millimetres first makes the padding literal read as mm: left 30, top 20,
      // right 10 (DefaultHeigth), bottom 30.
      Unit = TMeasureUnits.muMM;
      _Padding = new Padding(30, 20, DefaultHeigth, 30);
      // Switching to dots then runs the Unit setter, which converts that millimetre padding into
      // dots through TExportCommon.PaddingTo.
      Unit = TMeasureUnits.muDot;

      _ShowLegend = true;
      
    }

    [DefaultValue(true)]
    public bool ShowLegend
    {
      get { return _ShowLegend; }
      set { _ShowLegend = value; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TSettings ModificatorContainer
    {
      // The setter swaps in a different TSettings instance, whereas Assign copies content into the
      // instance that is already there.
      get { return _Pivotelements[TPivotElement.ModificatorContainer]; }
      set { _Pivotelements[TPivotElement.ModificatorContainer] = value; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TSettings ModificatorHierarchy
    {
      get { return _Pivotelements[TPivotElement.PivotHierarchyItem]; }
      set { _Pivotelements[TPivotElement.PivotHierarchyItem] = value; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public TSettings ModificatorMeasure
    {
      get { return _Pivotelements[TPivotElement.PivotMeasureItem]; }
      set { _Pivotelements[TPivotElement.PivotMeasureItem] = value; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public TSettings ModificatorItem
    {
      get { return _Pivotelements[TPivotElement.ModificatorItem]; }
      set { _Pivotelements[TPivotElement.ModificatorItem] = value; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TSettings ModificatorCustom
    {
      get { return _Pivotelements[TPivotElement.ModificatorCustom]; }
      set { _Pivotelements[TPivotElement.ModificatorCustom] = value; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TSettings ModificatorSeparator
    {
      get { return _Pivotelements[TPivotElement.ModificatorSeparator]; }
      set { _Pivotelements[TPivotElement.ModificatorSeparator] = value; }
    }

    [Description("Unit")]
    [DefaultValue(TMeasureUnits.muDot)]
    [TypeConverter(typeof(TEnumTypeConverter))]
    public TMeasureUnits Unit
    {
      get { return _Unit; }
            set
            {
                // When the unit does not change, no conversion runs, so assigning the same unit
                // twice cannot rescale the padding twice.
                if (_Unit != value)
                {
                    // Converts the current padding from the old unit to the new one before _Unit
                    // is updated, so PaddingTo still sees the old unit.
                    System.Windows.Forms.Padding p = TExportCommon.PaddingTo(PagePadding, _Unit, value);
                    // Each side is clamped so the stored padding never holds a negative value
                    // after conversion.
                    p.Left = Math.Max(0, p.Left);
                    p.Right = Math.Max(0, p.Right);
                    p.Top = Math.Max(0, p.Top);
                    p.Bottom = Math.Max(0, p.Bottom);

                    PagePadding = p;
                }
                
                _Unit = value;
            }
    }


    [DefaultValue(true)]
    public bool PrintColCaptions
    {
      get { return _PrintColCaptions; }
      set { _PrintColCaptions = value; }
    }

    [DefaultValue(true)]
    public bool PrintRowCaptions
    {
      get { return _PrintRowCaptions; }
      set { _PrintRowCaptions = value; }
    }

    [DefaultValue(typeof(System.Drawing.Color), "White")]
    public System.Drawing.Color Background
    {
      get { return _BGColor; }
      set { _BGColor = value; }
    }

    [DefaultValue(typeof(System.Drawing.Color), "Black")]
    public System.Drawing.Color Border
    {
      get { return _Border; }
      set { _Border = value; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TCellView CellCaptionView
    {
      get { return Properties[TGridCells.Level]; }
      set { Properties[TGridCells.Level] = value; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TCellView CellMemberView
    {
      get { return Properties[TGridCells.Member]; }
      set { Properties[TGridCells.Member] = value; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public TCellView CellMemberTotalView
    {
      get { return Properties[TGridCells.MemberTotal]; }
      set { Properties[TGridCells.MemberTotal] = value; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public TCellView CellGroupView
    {
      get { return Properties[TGridCells.Group]; }
      set { Properties[TGridCells.Group] = value; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TCellView CellDataView
    {
      get { return Properties[TGridCells.Data]; }
      set { Properties[TGridCells.Data] = value; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TCellView CellDataTotalView
    {
      get { return Properties[TGridCells.DataTotal]; }
      set { Properties[TGridCells.DataTotal] = value; }
    }


    /// <summary>
    /// Backed by the _WordWrap field, which Init sets to true.
    /// </summary>
    [DefaultValue(true)]
    public bool WordHyphenation
    {
      get { return _WordWrap; }
      set { _WordWrap = value; }
    }

    /// <summary>
    /// Gets or sets metafile`s title.
    /// </summary>
    [DefaultValue("Title document")]
    [Description("File title")]
    public string Title
    {
      get { return _Title; }
      set { _Title = value; }
    }
    [DefaultValue("Author document")]
    [Description("File author")]
    public string Author
    {
      get { return _Author; }
      set { _Author = value; }
    }

        /// <summary>
        /// Gets page size in pixels.
        /// </summary>
        [Browsable(false)]
        internal System.Drawing.Size SizePageInPixels
        {
            get
            {
                // Recomputed on every read from the current page size and orientation, so the
                // result matches both even if _Size was left stale.
                SetSize(_PageSize);
                return _Size;
            }
        }

        private void SetSize(TPredefinedPageSize ApredefinedPageSize)
        {
            // Orientation is read from the field, so callers must set _PageOrientation before
            // calling this for the new value to count.
            _Size = TExportCommon.PageTypeToSize(ApredefinedPageSize, this._PageOrientation);
        }

    internal override void Assign(object o, bool OnlyColored)
    {
      // The as-cast gives null for any other type, and the first member access below then throws
      // NullReferenceException.
      TExportOptions Item = o as TExportOptions;

      Author = (string)Item.Author.Clone();
      Background = Item.Background;
      Border = Item.Border;


      // The export grid reference is shared between the two objects, not duplicated.
      _ExportGrid = Item._ExportGrid;
      PageBreakeMode = Item.PageBreakeMode;
      // The unit is copied by field, so the copied padding is not rescaled.
      _Unit = Item._Unit;
      PagePadding = Item.PagePadding;
      // PageOrientation and PageSize each call SetSize, so once both are copied _Size matches the
      // copied size and orientation.
      PageOrientation = Item.PageOrientation;
      PageSize = Item.PageSize;
      PrintColCaptions = Item.PrintColCaptions;
      PrintRowCaptions = Item.PrintRowCaptions;
      Title = Item.Title;
      WordHyphenation = Item.WordHyphenation;
      ShowLegend = Item.ShowLegend;

      // Copied through the fields, which behaves the same as the public setters here because those
      // setters only store the value.
      defaultCellWidth = Item.defaultCellWidth;
      defaultCellHeight = Item.defaultCellHeight;

      
      TSettings itemSettings;

      // Walks this instance's keys and looks each one up in the source; both maps get the same six
      // keys from Init, and looking up a key the source lacks throws KeyNotFoundException.
      foreach (KeyValuePair<TPivotElement, TSettings> PairSettings in this._Pivotelements)
      {
        itemSettings = Item._Pivotelements[PairSettings.Key];
        // Copies values into the existing TSettings object, so the entries in this map keep their
        // identity.
        PairSettings.Value.Assign(itemSettings);
      }

      // The base copy runs last, after all option-specific fields are in place.
      base.Assign(o, OnlyColored);
    }

    internal void Assign(TExportOptions o)
    {
      // Convenience overload for a full copy, with OnlyColored set to false.
      this.Assign(o, false);
    }


    /// <summary>
    /// Gets or sets size page.
    /// </summary>
    [DefaultValue(typeof(TPredefinedPageSize), "A4")]
    [Description("Page size")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TPredefinedPageSize PageSize
    {
      get { return _PageSize; }
      set 
      {  
        _PageSize = value;
        // Refreshes the cached pixel size at once, using the orientation that is current now.
        SetSize(value);
      }
    }

    /// <summary>
    /// Gets or sets page orientation.
    /// </summary>
    [Description("Page orientation")]
    [TypeConverter(typeof(TEnumTypeConverter))]
    [DefaultValue(TPageOrientation.poPortrait)]
    public TPageOrientation PageOrientation
    {
      get { return _PageOrientation; }
      set { 
        _PageOrientation = value;
        // The cached size depends on orientation, so it is recomputed for the current page size.
        SetSize(_PageSize);
      }
    }

    /// <summary>
    /// Gets or sets padding page.
    /// </summary>
    public Padding PagePadding
    {
      // Stored and returned as given, in the current Unit; only a change of Unit converts it.
      get { return _Padding; }
      set { _Padding = value; }
    }

    /// <summary>
    /// Gets or sets page breake mode
    /// </summary>
    [TypeConverter(typeof(TEnumTypeConverter))]
    [DefaultValue(TPageBreakMode.pbColumns)]
    [Browsable(true)]
    public TPageBreakMode PageBreakeMode
    {
      get { return _PageBreakeMode; }
      set { _PageBreakeMode = value; }
    }


    int defaultCellWidth;

    /// <summary>
    /// Stays 0 unless set; Assign copies it together with DefaultCellHeight.
    /// </summary>
    [DefaultValue(0)]
    public int DefaultCellWidth
    {
      get { return defaultCellWidth; }
      set { defaultCellWidth = value; }
    }

    
    int defaultCellHeight;

    [DefaultValue(0)]
    public int DefaultCellHeight
    {
      get { return defaultCellHeight; }
      set { defaultCellHeight = value; }
    }
  }



  /// <summary>
  /// Empty base type shared by the per-format option classes.
  /// </summary>
  public class TFormatOptions
  {
    public TFormatOptions()
      : base()
    {
    }
  }

  public class TFormatOptionsCSV : TFormatOptions
  {
    string _BreakSymbol;
    
    public TFormatOptionsCSV() : base()
    {
      // Field separator written between values; defaults to a semicolon.
      _BreakSymbol = ";";
    }

    [DefaultValue(";")]
    public string BreakSymbol
    {
      get { return _BreakSymbol; }
      set { _BreakSymbol = value; }
    }

    internal void Assign(TFormatOptionsCSV AFO)
    {
      // Copies the separator, which is the only state this type holds.
      _BreakSymbol = AFO.BreakSymbol;
    }
  }


  public class TFormatOptionsHTML : TFormatOptions
  {
    string _Charset;
    string _Title;
    int _Border;
    int _CellPadding;
    int _CellSpacing;

    public TFormatOptionsHTML()
      : base()
    {
      _Charset = "UTF-8";
      // The title comes from a resource lookup rather than a literal.
      _Title = RadarUtils.GetResStr("exprt_Title_document");
      // Border, cell padding and cell spacing all start at 1.
      _Border = 1;
      _CellPadding = 1;
      _CellSpacing = 1;
    }

    [DefaultValue("UTF-8")]
    public string Charset
    {
      get { return _Charset; }
      set { _Charset = value; }
    }
    [DefaultValue("Title document")]
    public string Title
    {
      get { return _Title; }
      set { _Title = value; }
    }
    [DefaultValue(1)]
    public int Border
    {
      get { return _Border; }
      set { _Border = value; }
    }
    [DefaultValue(1)]
    public int CellPadding
    {
      get { return _CellPadding; }
      set { _CellPadding = value; }
    }
    [DefaultValue(1)]
    public int CellSpacing
    {
      get { return _CellSpacing; }
      set { _CellSpacing = value; }
    }

    /// <summary>
    /// Copies all five HTML settings through their public setters, which only store the values.
    /// </summary>
    internal void Assign(TFormatOptionsHTML AFO)
    {
      Border = AFO.Border;
      CellPadding = AFO.CellPadding;
      CellSpacing = AFO.CellSpacing;
      Charset = AFO.Charset;
      Title = AFO.Title;
    }
  }
}
