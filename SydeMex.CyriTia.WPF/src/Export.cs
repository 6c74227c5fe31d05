/*
 * Builds two fixed catalogues used by export: paper sizes and export formats. Each class fills a
 * private static dictionary from its static constructor, keyed by an internal enum. Each entry is
 * reachable through a static property of the same name and through an Items collection over the
 * dictionary values. The constructors are private or internal, and Dictionary.Add rejects repeated
 * keys, so each key maps to one shared instance. Page sizes can also be found by their description
 * text or by enum member name. Export formats carry either an ImageFormat for raster output or an
 * exporter type for the other formats.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Media;
using System.Windows;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Controls;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WPF.Export;
using System.Collections.Generic;
using System.Reflection;
using DataRow = System.Data.DataRow;
using DataColumn = System.Data.DataColumn;
using DataTable = System.Data.DataTable;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Describes one paper size: its display text, enum key, System.Drawing PaperKind, and integer
    /// width and height. A1, 16K and 8k all use PaperKind.Custom, so PaperKind alone does not
    /// identify an entry.
    /// </summary>
    public class TPredefinedPageSize
    {
        #region Fields

        /// <summary>
        /// Holds every page size. The static constructor fills it once, so it is complete before
        /// any static property or Parse reads it.
        /// </summary>
        private static Dictionary<TKey, TPredefinedPageSize> _Dict = new Dictionary<TKey, TPredefinedPageSize>();

        /// <summary>
        /// Names each registered size. ParseByProperty looks members up by their exact identifier,
        /// so renaming a member changes which strings that method accepts.
        /// </summary>
        internal enum TKey
        {
            csA1Page,
            csA2Page,
            csA3Page,
            csA4Page,
            csA5Page,
            csB4JISPage,
            csB5JISPage,
            cs11x17Page,
            csLetter10,
            csLetterDL,
            csLetterC5,
            csLetterB5,
            csLetterMonarch,
            cs16K,
            csB5ISO,
            csDoublePostCardJIS,
            cs85x13,
            cs8K,
            csLetter,
            csLegal,
            csExecutive
        }

        private string _Description;
        private TKey _Key;
        private PaperKind _PaperKind;
        private int _Width;
        private int _Height;

        #endregion

        #region Properties

        internal int Width { get { return _Width; } }

        internal int Height { get { return _Height; } }

        /// <summary>
        /// Builds a new Size from the stored width and height on each read; for example, A4 gives
        /// 595 by 841.
        /// </summary>
        internal System.Drawing.Size Size { get { return new System.Drawing.Size(_Width, _Height); } }

        internal PaperKind PaperKind { get { return _PaperKind; } }

        /// <summary>
        /// Returns a live view over the dictionary values rather than a copy.
        /// </summary>
        internal static Dictionary<TKey, TPredefinedPageSize>.ValueCollection Items { get { return _Dict.Values; } }

        #endregion

        #region Methods

        /// <summary>
        /// Registers 21 sizes, one for each TKey member. Dictionary.Add throws on a repeated key,
        /// and an exception in a static constructor causes a TypeInitializationException on every
        /// later use of the type.
        /// </summary>
        static TPredefinedPageSize()
        {
            AddPaper("A1", TKey.csA1Page, PaperKind.Custom, 1655, 2288);
            AddPaper("A2", TKey.csA2Page, PaperKind.A2, 1191, 1684);
            AddPaper("A3", TKey.csA3Page, PaperKind.A3, 842, 1191);
            AddPaper("A4", TKey.csA4Page, PaperKind.A4, 595, 841);
            AddPaper("A5", TKey.csA5Page, PaperKind.A5, 422, 595);
            AddPaper("B4JIS", TKey.csB4JISPage, PaperKind.B4JisRotated, 728, 1031);
            AddPaper("B5JIS", TKey.csB5JISPage, PaperKind.B5JisRotated, 516, 728);
            AddPaper("11x17", TKey.cs11x17Page, PaperKind.Standard11x17, 792, 1223);
            AddPaper("Letter 10", TKey.csLetter10, PaperKind.Number10Envelope, 297, 684);
            AddPaper("Letter DL", TKey.csLetterDL, PaperKind.PrcEnvelopeNumber5, 312, 623);
            AddPaper("Letter C5", TKey.csLetterC5, PaperKind.C5Envelope, 459, 649);
            AddPaper("Letter B5", TKey.csLetterB5, PaperKind.B5, 499, 708);
            AddPaper("Letter Monarch", TKey.csLetterMonarch, PaperKind.MonarchEnvelope, 279, 540);
            AddPaper("16K", TKey.cs16K, PaperKind.Custom, 558, 773);
            AddPaper("B5ISO", TKey.csB5ISO, PaperKind.B5Envelope, 498, 708);
            AddPaper("Double Post Card (JIS)", TKey.csDoublePostCardJIS, PaperKind.JapaneseDoublePostcard, 496, 566);
            AddPaper("8.5x13 (Unusial)", TKey.cs85x13, PaperKind.GermanLegalFanfold, 612, 936);
            AddPaper("8k", TKey.cs8K, PaperKind.Custom, 773, 1115);
            AddPaper("Letter", TKey.csLetter, PaperKind.Letter, 612, 792);
            AddPaper("Legal", TKey.csLegal, PaperKind.Legal, 612, 1008);
            AddPaper("Executive", TKey.csExecutive, PaperKind.Executive, 522, 756);
        }

        /// <summary>
        /// Searches linearly, comparing each entry's ToString (its description) with exact,
        /// case-sensitive equality. For example, "Letter 10" returns the csLetter10 entry, while
        /// "letter 10" or an unknown text returns null.
        /// </summary>
        internal static TPredefinedPageSize Parse(string ADescription)
        {
            foreach (TKey k in _Dict.Keys)
            {
                TPredefinedPageSize p = _Dict[k];
                if (p.ToString() == ADescription) return p;
            }
            return null;
        }

        /// <summary>
        /// Maps an enum member name to its entry through reflection: "csA4Page" finds the
        /// TKey.csA4Page field and returns the A4 entry. The match is case-sensitive. For a name
        /// that is not a TKey member, GetField returns null and the next line throws rather than
        /// returning null the way Parse does.
        /// </summary>
        public static TPredefinedPageSize ParseByProperty(string APropertyName)
        {
            FieldInfo fi = typeof(TKey).GetField(APropertyName);
            // Enum members are static fields, so GetValue ignores the object passed to it.
            TKey k = (TKey)fi.GetValue(typeof(TKey));
            return _Dict[k];
        }

        private TPredefinedPageSize(string ADescription, TKey AKey,
          PaperKind APaperKind, int AWidth, int AHeight)
        {
            _Description = ADescription;
            _Key = AKey;
            _PaperKind = APaperKind;
            _Width = AWidth;
            _Height = AHeight;
        }

        /// <summary>
        /// Creates an entry and adds it under its key; only the static constructor calls this.
        /// </summary>
        private static void AddPaper(string ADescription, TKey AKey, PaperKind APaperKind, int AWidth, int AHeight)
        {
            TPredefinedPageSize ps = new TPredefinedPageSize(ADescription, AKey, APaperKind, AWidth, AHeight);
            _Dict.Add(AKey, ps);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Each of these properties returns the shared instance for its key, so every call gives
        /// back the same object.
        /// </summary>
        public static TPredefinedPageSize cs11x17Page { get { return _Dict[TKey.cs11x17Page]; } }

        public static TPredefinedPageSize cs16K { get { return _Dict[TKey.cs16K]; } }

        public static TPredefinedPageSize cs85x13 { get { return _Dict[TKey.cs85x13]; } }

        public static TPredefinedPageSize cs8K { get { return _Dict[TKey.cs8K]; } }

        public static TPredefinedPageSize csA1Page { get { return _Dict[TKey.csA1Page]; } }

        public static TPredefinedPageSize csA2Page { get { return _Dict[TKey.csA2Page]; } }

        public static TPredefinedPageSize csA3Page { get { return _Dict[TKey.csA3Page]; } }

        public static TPredefinedPageSize csA4Page { get { return _Dict[TKey.csA4Page]; } }

        public static TPredefinedPageSize csA5Page { get { return _Dict[TKey.csA5Page]; } }

        public static TPredefinedPageSize csB4JISPage { get { return _Dict[TKey.csB4JISPage]; } }

        public static TPredefinedPageSize csB5ISO { get { return _Dict[TKey.csB5ISO]; } }

        public static TPredefinedPageSize csB5JISPage { get { return _Dict[TKey.csB5JISPage]; } }

        public static TPredefinedPageSize csDoublePostCardJIS { get { return _Dict[TKey.csDoublePostCardJIS]; } }

        public static TPredefinedPageSize csExecutive { get { return _Dict[TKey.csExecutive]; } }

        public static TPredefinedPageSize csLegal { get { return _Dict[TKey.csLegal]; } }

        public static TPredefinedPageSize csLetter { get { return _Dict[TKey.csLetter]; } }

        public static TPredefinedPageSize csLetter10 { get { return _Dict[TKey.csLetter10]; } }

        public static TPredefinedPageSize csLetterB5 { get { return _Dict[TKey.csLetterB5]; } }

        public static TPredefinedPageSize csLetterC5 { get { return _Dict[TKey.csLetterC5]; } }

        public static TPredefinedPageSize csLetterDL { get { return _Dict[TKey.csLetterDL]; } }

        public static TPredefinedPageSize csLetterMonarch { get { return _Dict[TKey.csLetterMonarch]; } }

        #endregion

        #region Overloads Methods

        /// <summary>
        /// Returns the description, which is also the text that Parse matches against.
        /// </summary>
        public override string ToString()
        {
            return _Description;
        }

        #endregion
    }

    /// <summary>
    /// Describes one export format: its localized description, file extension and enum key. Raster
    /// formats also carry an ImageFormat; the others carry the type that produces the output
    /// instead.
    /// </summary>
    [Description("Types of export format")]
    public class TConvertType
    {
        #region Fields

        private string _Description;
        private string _Extention;
        private TKey _ConvertType;
        private ImageFormat _ImageFormat;
        private Type _TypeCreator;
        private System.Drawing.Image _Icon;
        private System.Windows.Media.ImageSource _ImageSource;

        #endregion

        #region Properties

        /// <summary>
        /// Setting the icon also converts it to a WPF ImageSource, which keeps Image in step with
        /// Icon. The setter is private, so only code in this class assigns icons.
        /// </summary>
        public System.Drawing.Image Icon { get { return _Icon; } private set { 
            _Icon = value;
            _ImageSource=Common.Extentions.ConvertToImageSource(_Icon);
        } }

        public System.Windows.Media.ImageSource Image { get { return _ImageSource; } }

        #endregion

        #region Methods

        /// <summary>
        /// Has no initializer, so the static constructor creates the dictionary before its first
        /// AddNew call.
        /// </summary>
        private static Dictionary<TKey, TConvertType> _Dict;

        internal enum TKey
        {
            ctTXT,
            ctCSV,
            ctBMP,
            ctTIFF,
            ctJPG,
            ctPNG,
            ctGIF,
            ctHTML,
            ctPDF,
            ctXLS,
            ctXML
        }

        internal static Dictionary<TKey, TConvertType>.ValueCollection Items { get { return _Dict.Values; } }

        public static IEnumerable<TConvertType> AllTypes { get { return Items; } }

        /// <summary>
        /// Stores the given values. ItsImage later depends only on whether AImageFormat is null.
        /// </summary>
        internal TConvertType(string ADescription, string AExt, TKey ACT,
          ImageFormat AImageFormat, bool AText, Type AType)
        {
            _Description = ADescription;
            _Extention = AExt;
            _ConvertType = ACT;
            _ImageFormat = AImageFormat;
            _TypeCreator = AType;
        }

        /// <summary>
        /// Registers five raster formats, each with an ImageFormat and no creator type, then six
        /// formats with a creator type and no ImageFormat. Descriptions are read from resource
        /// strings. Icons are assigned only after every entry exists, because each assignment
        /// indexes the dictionary by key.
        /// </summary>
        static TConvertType()
        {
            if (_Dict == null) _Dict = new Dictionary<TKey, TConvertType>();
            AddNew(RadarUtils.GetResStr("exprt_Bmp_Format"), "bmp", TKey.ctBMP, ImageFormat.Bmp, false, null);
            AddNew(RadarUtils.GetResStr("exprt_Gif_Format"), "gif", TKey.ctGIF, ImageFormat.Gif, false, null);
            AddNew(RadarUtils.GetResStr("exprt_Jpg_Format"), "jpg", TKey.ctJPG, ImageFormat.Jpeg, false, null);
            AddNew(RadarUtils.GetResStr("exprt_Png_Format"), "png", TKey.ctPNG, ImageFormat.Png, false, null);
            AddNew(RadarUtils.GetResStr("exprt_Tiff_Format"), "tiff", TKey.ctTIFF, ImageFormat.Tiff, false, null);
            AddNew(RadarUtils.GetResStr("exprt_Text_Format"), "txt", TKey.ctTXT, null, true, typeof(TExportToText));
            AddNew(RadarUtils.GetResStr("exprt_Csv_Format"), "csv", TKey.ctCSV, null, true, typeof(TExportToCSV));
            AddNew(RadarUtils.GetResStr("exprt_Html_Format"), "html", TKey.ctHTML, null, false, typeof(TExportToHTMLBase));
            AddNew(RadarUtils.GetResStr("exprt_Pdf_Format"), "pdf", TKey.ctPDF, null, false, typeof(TExportToPDF));
            AddNew(RadarUtils.GetResStr("exprt_Xls_Format"), "xls", TKey.ctXLS, null, false, typeof(TExportToXLS));
            AddNew(RadarUtils.GetResStr("exprt_Xml_Format"), "xml", TKey.ctXML, null, false, typeof(TExportToXML));
            _Dict[TKey.ctBMP].Icon = TCommon.GetResBitmap("e_bmp");
            _Dict[TKey.ctGIF].Icon = TCommon.GetResBitmap("e_gif");
            _Dict[TKey.ctJPG].Icon = TCommon.GetResBitmap("e_jpg");
            _Dict[TKey.ctPNG].Icon = TCommon.GetResBitmap("e_png");
            _Dict[TKey.ctTIFF].Icon = TCommon.GetResBitmap("e_tiff");
            _Dict[TKey.ctTXT].Icon = TCommon.GetResBitmap("e_txt");
            _Dict[TKey.ctCSV].Icon = TCommon.GetResBitmap("e_csv");
            _Dict[TKey.ctHTML].Icon = TCommon.GetResBitmap("e_html");
            _Dict[TKey.ctPDF].Icon = TCommon.GetResBitmap("e_pdf");
            _Dict[TKey.ctXLS].Icon = TCommon.GetResBitmap("e_xls");
            _Dict[TKey.ctXML].Icon = TCommon.GetResBitmap("e_xml");
        }

        /// <summary>
        /// Creates and registers an entry. Calling it again with a key that already exists throws
        /// ArgumentException from Dictionary.Add.
        /// </summary>
        internal static void AddNew(string Description, string Ext, TKey ACT,
          ImageFormat AIF, bool AItsText, Type AType)
        {
            TConvertType et = new TConvertType(Description, Ext, ACT, AIF, AItsText, AType);
            _Dict.Add(ACT, et);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Each of these properties returns the single registered instance for its key.
        /// </summary>
        public static TConvertType ctBMP { get { return _Dict[TKey.ctBMP]; } }

        public static TConvertType ctGIF { get { return _Dict[TKey.ctGIF]; } }

        public static TConvertType ctJPG { get { return _Dict[TKey.ctJPG]; } }

        public static TConvertType ctPNG { get { return _Dict[TKey.ctPNG]; } }

        public static TConvertType ctTIFF { get { return _Dict[TKey.ctTIFF]; } }

        public static TConvertType ctCSV { get { return _Dict[TKey.ctCSV]; } }

        public static TConvertType ctHTML { get { return _Dict[TKey.ctHTML]; } }

        public static TConvertType ctPDF { get { return _Dict[TKey.ctPDF]; } }

        public static TConvertType ctTXT { get { return _Dict[TKey.ctTXT]; } }

        public static TConvertType ctXLS { get { return _Dict[TKey.ctXLS]; } }

        public static TConvertType ctXML { get { return _Dict[TKey.ctXML]; } }

        #endregion

        #region Internal Properties

        internal string Description { get { return _Description; } }

        internal ImageFormat ImageFormat { get { return _ImageFormat; } }

        /// <summary>
        /// True for exactly BMP, GIF, JPG, PNG and TIFF, the entries registered with a non-null
        /// ImageFormat.
        /// </summary>
        internal bool ItsImage { get { return _ImageFormat != null; } }

        /// <summary>
        /// Null for the five raster formats. It is set for TXT, CSV, HTML, PDF, XLS and XML.
        /// </summary>
        internal Type TypeCreator { get { return _TypeCreator; } }

        public string Extention { get { return _Extention; } }

        #endregion

        #region Overloads Methods

        /// <summary>
        /// Looks up the description through the dictionary by this entry's own key. For entries
        /// created by AddNew, that is this same instance, so it returns its own description.
        /// </summary>
        public override string ToString()
        {
            return _Dict[_ConvertType].Description;
        }

        #endregion
    }
}
