/*
 * Holds the image-export options: an indent for atypical hierarchies and the pixel format for the
 * rendered bitmap. The constructor sets both to the values named in their DefaultValue attributes
 * (16 and Format32bppPArgb), and Assign copies them from another instance.
 */
namespace SydeMex.CyriTia.WPF
{
    #region Using directives
    using System.ComponentModel;
    using System.Drawing.Imaging;
    using System.Runtime.CompilerServices;
    #endregion

    /// <summary>
    /// Methods and properties of class TFormatOptionsImage
    ///</summary>
    public class TFormatOptionsImage : TFormatOptions
    {
        #region Properties

        private int _Indent;

        /// <summary>
        ///Indent for atypical hierarchy
        ///</summary>
        [Description("Indent for atypical hierarchy ")]
        [DefaultValue(16)]
        public int Indent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._Indent; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._Indent = value; }
        }
        private PixelFormat _PixelFormat;
        /// <summary>
        ///PixelFormat
        ///</summary>
        [Description("PixelFormat")]
		[DefaultValue(PixelFormat.Format32bppPArgb)]
        public PixelFormat PixelFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._PixelFormat; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._PixelFormat = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// TFormatOptionsImage constructor.
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TFormatOptionsImage()
          : base()
        {
            // These values match the DefaultValue attributes, so a designer sees a new instance as
            // unchanged.
            this._Indent = 16;
            this._PixelFormat = PixelFormat.Format32bppPArgb;
        }
        #endregion

        #region Methods

        #region Assign
        /// <summary>
        ///Assign method.
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Assign(TFormatOptionsImage AFO)
        {
            // Only these two fields are copied, and nothing from TFormatOptions is copied here;
            // passing null throws NullReferenceException when AFO.Indent is read.
            this._Indent = AFO.Indent;
            this._PixelFormat = AFO.PixelFormat;
        }
        #endregion

        #endregion

    }
}
