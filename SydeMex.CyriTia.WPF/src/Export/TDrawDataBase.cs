/*
 * Holds the geometry and text measurements of one drawable cell and forwards its appearance
 * settings to a swappable TDrawDataChangeAble source. The text area starts from Rect, which is
 * shrunk by the user margins and then by the source's constraints, and may be pushed down or right
 * by MaxTop and MaxLeft. Text is measured with GDI+ on a private 1x1 bitmap graphics into two
 * cached sizes: a one-line size from RefreshStringOnce and a width-limited size from
 * RefreshStringLimited. MinSize and MinSizeFULL combine these sizes with margins, constraints and
 * the image. Most IDrawData members are reached through DBR, which is this object typed as the
 * interface, so the public properties end up in the explicit implementations. Every settings
 * accessor dereferences the current source; Stored and Restored swap in a fresh copy of it and
 * later bring the saved one back.
 */
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Export
{
    using System.Windows.Forms;
    using SydeMex.CyriTia.WinForms.Common;
    using System;
    using System.Drawing;

    /// <summary>
    /// Settings are exposed twice: explicit members for callers holding an interface, and public
    /// members for callers holding the class. Both sets forward to the same source, mostly under
    /// the same names. The Shadow getter is the one member whose behaviour differs between the two
    /// sets.
    /// </summary>
    internal class TDrawDataBase : ISettings, IDrawData, IDisposable, ISettingsColor, IEventCleaner,
                                   ISettingsText, ISettingsSizing
    {
        public Action<object> EventHandlerRemover { get; set; }

        #region FListStyle
        /// <summary>
        /// Current settings source. It is replaced by the DrawDataChangeble setter, by Stored and
        /// by Restored, and it is disposed by Close.
        /// </summary>
        private TDrawDataChangeAble _DrawDataChangeble;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Reading Constrains here calls the source's GetConstrains, so ToString also needs a
            // source to be assigned.
            return string.Format("Text:\"{0}\" Rect:{1} Constrains:{2}", DrawingText, Rect, Constrains);
        }
        
        /// <summary>
        /// Ссылка на взаимозаменимый объект, с которым работает GDIDraw
        /// </summary>
        public TDrawDataChangeAble DrawDataChangeble { [MethodImpl(MethodImplOptions.NoInlining)]get { return _DrawDataChangeble; } 
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _DrawDataChangeble = value;
                // Clears the cached interface view. DBR rebuilds it from this object on its next
                // read, so it never points at the source itself.
                _DBR = null;
            }
        }
        /// <summary>
        /// Cached reference to this object, typed as IDrawData.
        /// </summary>
        private IDrawData _DBR;

        /// <summary>
        /// Always yields this object. Reading members through the interface type routes the public
        /// DrawingText, MarginTIUser, StringOnce and similar properties into their explicit
        /// IDrawData implementations, which hold the actual logic.
        /// </summary>
        private IDrawData DBR { [MethodImpl(MethodImplOptions.NoInlining)]get { return _DBR ?? (_DBR = this); } }
        
        private ISettings  Changable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns null both when no source is assigned and when the source reports
                // IsDisposed. Every settings property dereferences this result directly, so
                // reading or writing any of them without a live source throws
                // NullReferenceException.
                if (_DrawDataChangeble == null)
                {
                    return null;
                }
                if (_DrawDataChangeble.IsDisposed)
                {
                    return null;
                }
                return _DrawDataChangeble;
            }
        }

        /// <summary>
        /// Virtual so subclasses can supply their own constraints. The base goes through
        /// IDrawData.Constrains to the source's GetConstrains, which needs an assigned source but
        /// does not check IsDisposed.
        /// </summary>
        public virtual System.Windows.Forms.Padding Constrains { [MethodImpl(MethodImplOptions.NoInlining)]get { return DBR.Constrains; } }

        /// <summary>
        /// Builds a minimum cell size from a text size. Constraints plus user margins form the
        /// frame, the image widens or heightens the text space according to ImagePosition, and the
        /// two are added. Example: constraints 4x2 in total, margins 6x4, text 50x12 and a 16x16
        /// image at ipLeftOnText. The frame becomes 10+16+2=28 by 6 and the text space 50 by
        /// max(16,12)=16, so the result is 78x22.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Size MinSizeUniversal(Size ATextSize)
        {
            // This local hides the field _DBR and is simply this, so Image and ImagePosition below
            // come from the public properties and therefore from the current source.
            var _DBR = this;
            var constraints = Constrains;

            var result = new Size(constraints.Horizontal + FMarginTIUser.Horizontal,
                                  constraints.Vertical + FMarginTIUser.Vertical);
            Size textSpace = ATextSize;
            // With no image, or with a position the switch does not list, the text size is added
            // unchanged.
            if (_DBR.Image != null)
                switch (_DBR.ImagePosition)
                {
                    // Image stacked with the text: its height goes into the frame, and the text
                    // space is widened to the wider of image and text plus 2. With a 10x6 frame, a
                    // 16x16 image and 50x12 text, the frame becomes 10x22, the text space 52x12
                    // and the result 62x34.
                    case TImagePosition.ipTopOnText:
                    case TImagePosition.ipBottomOnText:
                        result.Height += _DBR.Image.Height;
                        textSpace.Width = Math.Max(_DBR.Image.Width, ATextSize.Width) + 2;
                        break;
                    // Image beside the text: its width plus 2 pixels goes into the frame, and the
                    // text space is made at least as tall as the image.
                    case TImagePosition.ipLeftOnText:
                    case TImagePosition.ipRightOnText:
                        result.Width += _DBR.Image.Width + 2;
                        textSpace.Height = Math.Max(_DBR.Image.Height, ATextSize.Height);
                        break;
                    // Image behind the text: the frame stays unchanged, and the text space becomes
                    // the larger of the two in each direction minus 2. A 16x16 image under 50x12
                    // text gives a 48x14 text space.
                    case TImagePosition.ipUnderText:
                        textSpace.Width = Math.Max(_DBR.Image.Width, ATextSize.Width) - 2;
                        textSpace.Height = Math.Max(_DBR.Image.Height, ATextSize.Height) - 2;
                        break;

                }
            result = Size.Add(result, textSpace);
            return result;
        }

        public virtual Size MinSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // With wrapping allowed, the text contributes only a square one line high
                // (StringOnce.Height on both axes), so the cell may become as narrow as one line
                // is tall. Without wrapping, the full one-line width is needed. Both branches rely
                // on RefreshStringOnce having run.
                return DBR.AllowHyphernation ? MinSizeUniversal(new Size(FStringOnce.Height, FStringOnce.Height)) :
                    MinSizeUniversal(new Size(FStringOnce.Width, FStringOnce.Height));
            }
        }

        /// <summary>
        /// Минимальная ширина и неограничена по высоте, при этом текст полностью отображается
        /// </summary>
        public Size MinSizeFULL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // With wrapping, this uses the size wrapped to the text-area width as last stored
                // by RefreshStringLimited, not a fresh measurement. Without wrapping, it uses the
                // single-line size.
                return DBR.AllowHyphernation
                           ? MinSizeUniversal(new Size(FStringLimited.Width, FStringLimited.Height))
                           : MinSizeUniversal(new Size(FStringOnce.Width, FStringOnce.Height));
            }
        }
        internal int MaxTop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The field holds -1 until set, and any value at or below -1 is reported as 0.
                // RectTIArea treats 0 as no lower bound for the top edge.
                return FMaxTop <= -1 ? 0 : FMaxTop;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                FMaxTop = value;
            }
        }

        internal int MaxLeft
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Same mapping as MaxTop: -1 and below read as 0, which RectTIArea ignores.
                return FMaxLeft <= -1 ? 0 : FMaxLeft;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                FMaxLeft = value;
            }
        }
        /// <summary>
        /// Текстовая область с учетом отступов от рамки
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        private Rectangle RectTIAreaUserBASE
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Rectangle Result = FRectangle;
                // Skips the decrease when all margins are zero and returns the rectangle as is.
                // Otherwise, a width or height driven below zero by large margins is clamped to 0.
                if (FMarginTIUser != Padding.Empty)
                {
                    Result = TCommon.RectDecrease(Result, FMarginTIUser);
                    Result.Width = Result.Width < 0 ? 0 : Result.Width;
                    Result.Height = Result.Height < 0 ? 0 : Result.Height;
                }
                return Result;
            }
        }

        /// <summary>
        /// Текстовая область с учетом отступов от рамки, ограничений и кнопок
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual Rectangle RectTIAreaUser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Adds only a second clamp to zero, applied after RectTIArea has adjusted Top and
                // Left. IDrawData.RectTIArea returns this value.
                Rectangle Result = RectTIArea;
                Result.Width = Result.Width < 0 ? 0 : Result.Width;
                Result.Height = Result.Height < 0 ? 0 : Result.Height;
                return Result;
            }
        }

        /// <summary>
        /// Only the Left side is exposed, through MarginByBtnsLEFT. Padding is a struct, and
        /// because this is a field the setter edits it in place.
        /// </summary>
        private Padding _MarginByBtns;

        /// <summary>
        /// Внутренний отступ слева для кнопок
        /// </summary>
        public int MarginByBtnsLEFT
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _MarginByBtns.Left; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _MarginByBtns.Left = value; }
        }

        /// <summary>
        /// User margins around the text area. As a struct field, it lets each Margin* setter change
        /// one side without touching the others. An all-zero value makes RectTIAreaUserBASE skip
        /// the decrease.
        /// </summary>
        private Padding FMarginTIUser = new Padding();
        /// <summary>
        /// -1 means unset; see MaxTop and MaxLeft.
        /// </summary>
        private int FMaxTop = -1;
        private int FMaxLeft = -1;

        /// <summary>
        /// Внутренний отступ слева для текстовой области
        /// </summary>
        public int MarginLeft
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FMarginTIUser.Left; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FMarginTIUser.Left = value; }
        }

        /// <summary>
        /// Внутренний отступ справа для текстовой области
        /// </summary>
        public int MarginRight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FMarginTIUser.Right; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FMarginTIUser.Right = value; }
        }

        /// <summary>
        /// Внутренний отступ сверху для текстовой области
        /// </summary>
        public int MarginTop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FMarginTIUser.Top; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FMarginTIUser.Top = value; }
        }

        /// <summary>
        ///   <para> Rectangle занимаемый дочерней областью. This includes the borders, padding, and scroll bars (if visible).</para>
        /// </summary>
        public Rectangle Rect
        {
            // Shares FRectangle with IDrawData.Rect, so both views always agree. Setting it does
            // not refresh the cached text sizes.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FRectangle; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FRectangle = value; }
        }

        /// <summary>
        /// Минимальный размер, при котором ячейка будет отображена расчетная ширина для областей зависит от ограничений
        /// </summary>
        protected virtual Size ActuallySize { [MethodImpl(MethodImplOptions.NoInlining)]get { return FRectangle.Size; } }

        /// <summary>
        /// Рекомендуемое положение левой верхней позиции
        /// </summary>
        protected virtual Point ActuallyLocation { [MethodImpl(MethodImplOptions.NoInlining)]get { return FRectangle.Location; } }

        private string FText;
        /// <summary>
        /// Text size at the text-area width when wrapping is allowed, or that width by one line
        /// height when it is not. Filled by RefreshStringLimited, and filled lazily by
        /// IDrawData.StringLimit.
        /// </summary>
        private Size FStringLimited;
        private Rectangle FRectangle;
        /// <summary>
        /// Text size measured with no width limit. Only RefreshStringOnce fills it.
        /// </summary>
        private Size FStringOnce;

        internal string TextSTART
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Compares strings by value, so assigning an equal string, or null over null, does
                // not raise DoAfterTextChanged. The field is written before the hook runs, so
                // overrides see the new text.
                bool NeedUpdate = FText != value;
                FText = value;
                if (NeedUpdate)
                {
                    DoAfterTextChanged();
                }
            }
        }

        /// <summary>
        /// Hook for subclasses after a real text change. The base does nothing and does not
        /// remeasure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void DoAfterTextChanged()
        {
        }

        /// <summary>
        /// Обновляет данные зависимые от высоты ,шрфта
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RefreshStringOnce()
        {
            // Int32.MaxValue as the layout width means no wrapping by width, so the result is the
            // natural width of the text and the height of its lines. Call this after text or font
            // changes, since StringOnce never refreshes itself.
            FStringOnce = SizeByGDIPLUS(Int32.MaxValue);
        }

        /// <summary>
        /// Обновляет данные зависимые от ширине текстовой области
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void RefreshStringLimited()
        {
            ISettings _DBR = this;
            var TextMaxWidth = RectTIAreaUser.Width;

            // The constructor sets _lastwidth to Int32.MaxValue, so the first call always
            // measures. Later calls return early when the text-area width equals the stored width,
            // which avoids another MeasureString in repeated layout passes.
            if (_lastwidth == TextMaxWidth)
            {
                return;
            }

            if (_DBR.Image != null)
                switch (_DBR.ImagePosition)
                {
                    case TImagePosition.ipLeftOnText:
                    case TImagePosition.ipRightOnText:
                        // Side images take their width and the horizontal TextGap out of the space
                        // the text may use. Example: area width 100, a 16-pixel image and a
                        // TextGap of 2 left and 2 right give 100 - (16 + 4) = 80.
                        TextMaxWidth -= _DBR.Image.Width + _DBR.TextGap.Horizontal;
                        break;
                }
            // Without wrapping, nothing is measured: the width is used as is and the height comes
            // from FStringOnce. RefreshStringOnce must therefore have run first for the height to
            // be meaningful.
            FStringLimited = _DBR.AllowHyphernation? SizeByGDIPLUS(TextMaxWidth) : new Size(TextMaxWidth, FStringOnce.Height);
            _lastwidth = TextMaxWidth;
        }

        /// <summary>
        /// Создаем графику 
        /// </summary>
        public Graphics graphics
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Created once on first use and kept until Close. The 1x1 bitmap only supplies a
                // device context for MeasureString; nothing is drawn on it.
                if (Fg == null)
                {
                    Bitmap bitmap = new Bitmap(1, 1);
                    Fg = Graphics.FromImage(bitmap);
                }
                return Fg;
            }
        }

        /// <summary>
        /// Nount of pixels width and height for the DrawingText
        /// </summary>
        /// <param name="AWidth">How much space to use (pixels)</param>
        /// <returns>Required to display DrawingText</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Size SizeByGDIPLUS(int AWidth)
        {
            IDrawData _DBR = this;
            // Measures DrawingText with the current font and StringFormat, which the StringFormat
            // getter has just aligned with AlignText and AlignLine. Size.Ceiling rounds each
            // dimension up rather than truncating, so 52.3 by 13.6 becomes 53 by 14.
            SizeF s = graphics.MeasureString(_DBR.DrawingText, _DBR.Font, AWidth, _DBR.StringFormat);
            return Size.Ceiling(s);
        }
        
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TDrawDataBase()
        {
            // Makes the first RefreshStringLimited measure, since no real text area is that wide.
            _lastwidth = Int32.MaxValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Close()
        {
            // Assumes a source is assigned. Close disposes the current source and, if Stored has
            // run, the saved one as well. It also drops the cached path and Graphics references.
            _DrawDataChangeble.Dispose();
            _DBR = null;
            if(_changeable != null)
            {
                _changeable.Dispose();
                _changeable = null;
            }
            _GraphicsPath = null;
            Fg = null;
        }
        /// <summary>
        /// Change tracking, source replacement and copying from another IDrawData are handled
        /// entirely by the source. These members only pass through and need a source to be
        /// assigned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ResetChanges()
        {
            _DrawDataChangeble.ResetChanges();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReplaceChangedSource()
        {
            _DrawDataChangeble.ReplaceChangedSource();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Assign(IDrawData ADrawData)
        {
            _DrawDataChangeble.AssignDrawData(ADrawData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Assign(ISettings ASettings)
        {
            // Writes go through the ISettings view, so each assignment lands in the current source
            // via the explicit members. Font and StringFormat are not part of this copy and keep
            // their current values.
            ISettings _DBR = this;
            _DBR.AlignLine = ASettings.AlignLine;
            _DBR.AlignText = ASettings.AlignText;
            _DBR.AllowHyphernation = ASettings.AllowHyphernation;
            _DBR.Background = ASettings.Background;
            _DBR.BorderColor = ASettings.BorderColor;
            _DBR.BorderWidth = ASettings.BorderWidth;
            _DBR.Constraints = ASettings.Constraints;
            _DBR.Decreases = ASettings.Decreases;
            _DBR.FillType = ASettings.FillType;
            _DBR.ForeColor = ASettings.ForeColor;
            _DBR.Gradient = ASettings.Gradient;
            _DBR.Image = ASettings.Image;
            _DBR.ImagePosition = ASettings.ImagePosition;
            _DBR.ImageStretch = ASettings.ImageStretch;
            _DBR.InnerLight = ASettings.InnerLight;
            _DBR.Lines3D = ASettings.Lines3D;
            _DBR.Outer = ASettings.Outer;
            _DBR.OutingLight = ASettings.OutingLight;
            _DBR.Radiuses = ASettings.Radiuses;
            _DBR.Shadow = ASettings.Shadow;
            _DBR.TextGap = ASettings.TextGap;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ChangedPropes()
        {
            return _DrawDataChangeble.ChangedPropes();
        }


        string IDrawData.DrawingText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { TextSTART = value; }
        }

        Size IDrawData.StringOnce
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FStringOnce; }
        }

        Size IDrawData.StringLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Measures lazily on read: when text exists but no limited size has been computed,
                // RefreshStringLimited runs first. When the text is empty, the stored size is
                // returned untouched.
                if(!String.IsNullOrEmpty(DrawingText) && FStringLimited.IsEmpty)
                {
                    RefreshStringLimited();
                }
                return FStringLimited;
            }
        }

        /// <summary>
        /// Interface callers get the text area clamped at zero.
        /// </summary>
        Rectangle IDrawData.RectTIArea { [MethodImpl(MethodImplOptions.NoInlining)]get { return RectTIAreaUser; } }

        /// <summary>
        /// Same storage as MarginLeft, MarginRight and MarginTop. Assigning here also replaces the
        /// bottom side, which has no separate property.
        /// </summary>
        Padding IDrawData.MarginTIUser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FMarginTIUser; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FMarginTIUser = value; }
        }

        /// <summary>
        /// Width last used for the limited measurement; Int32.MaxValue until the first measurement.
        /// </summary>
        private int _lastwidth;
        private Graphics Fg;
        private bool _ClipInPaint;
        private GraphicsPath _GraphicsPath;

        bool IDrawData.ClipInPaint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ClipInPaint; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _ClipInPaint = value; }
        }

        GraphicsPath IDrawData.GraphicsPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _GraphicsPath; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _GraphicsPath = value; }
        }

        /// <summary>
        /// Reads the source field directly, without the IsDisposed check that Changable applies.
        /// </summary>
        System.Windows.Forms.Padding IDrawData.Constrains {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _DrawDataChangeble.GetConstrains(); }
        }

        Rectangle IDrawData.Rect
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FRectangle; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FRectangle = value; }
        }


        /// <summary>
        /// Explicit ISettingsColor members each forward straight to the source through Changable.
        /// Unlike the public Shadow getter, none of them creates a default value.
        /// </summary>
        Color ISettingsColor.Background
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Background; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Background = value; } 
        }

        Color ISettingsColor.BorderColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.BorderColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.BorderColor = value; }
        }

        TFillType ISettingsColor.FillType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.FillType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.FillType = value; }
        }

        Color ISettingsColor.ForeColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.ForeColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.ForeColor = value; }
        }

        TGradientColor ISettingsColor.Gradient
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Gradient; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Gradient = value; }
        }
        
        TLines3D ISettingsColor.Lines3D
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Lines3D; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Lines3D = value; }
        }
        
        Color ISettingsColor.Outer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Outer; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Outer = value; }
        }

        TGradientColorMarginal ISettingsColor.OutingLight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.OutingLight; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.OutingLight = value; }
        }

        TGradientColorMarginal ISettingsColor.InnerLight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.InnerLight; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.InnerLight = value; }
        }

        /// <summary>
        /// Can return null, because this member creates nothing. Assign(ISettings) reads and writes
        /// this form.
        /// </summary>
        TGradientColorMarginal ISettingsColor.Shadow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Shadow; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Shadow = value; }
        }

        /// <summary>
        /// Sizing members forward the same way. The public counterpart of BorderWidth is named
        /// BoundImages.
        /// </summary>
        TSizeConstraintsRec ISettingsSizing.Constraints
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Constraints; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Constraints = value; }
        }

        Padding ISettingsSizing.Decreases
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Decreases; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Decreases = value; }
        }

        TRadiuses ISettingsSizing.Radiuses
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Radiuses; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Radiuses = value; }
        }

        float ISettingsSizing.BorderWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.BorderWidth; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.BorderWidth = value; }
        }

        Image ISettingsSizing.Image
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Image; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Image = value; }
        }

        TImagePosition ISettingsSizing.ImagePosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.ImagePosition; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.ImagePosition = value; }
        }

        bool ISettingsSizing.ImageStretch
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.ImageStretch; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.ImageStretch = value; }
        }

        /// <summary>
        /// Text members forward the same way. The public counterpart of AllowHyphernation is
        /// AllowWrappingText.
        /// </summary>
        StringAlignment ISettingsText.AlignLine
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.AlignLine; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.AlignLine = value; }
        }

        StringAlignment ISettingsText.AlignText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.AlignText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.AlignText = value; }
        }

        bool ISettingsText.AllowHyphernation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.AllowHyphernation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.AllowHyphernation = value; }
        }

        Font ISettingsText.Font
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Font; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Font = value; }
        }
        
        /// <summary>
        /// Formatting information for DrawingText.
        /// Устаревший класс, поэтому зовем метод который был внутренним аналогом\synonim
        /// </summary>
        [Obsolete("Use AlignLine and AlignText")]
        StringFormat ISettingsText.StringFormat
        {
            // The getter returns the format already aligned by the internal StringFormat property,
            // while the setter stores the given object without aligning it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StringFormat; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.StringFormat = value; }
        }

        Padding ISettingsText.TextGap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.TextGap; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.TextGap = value; }
        }


        

        /// <summary>
        /// Through DBR, the getter reads FText and the setter writes via TextSTART.
        /// </summary>
        public string DrawingText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DBR.DrawingText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DBR.DrawingText = value; }
        }

        public Size StringOnce { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DBR.StringOnce; }
        }

        /// <summary>
        /// Reading this can trigger a measurement; see IDrawData.StringLimit.
        /// </summary>
        public Size StringLimit { [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DBR.StringLimit; }
        }

        /// <summary>
        /// Область рисования текста
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Rectangle RectTIArea
        {
            // Builds the text area in three steps. First come the user margins from
            // RectTIAreaUserBASE, then the source's constraints, each result clamped at zero.
            // Last, Top and Left are raised to MaxTop and MaxLeft when those are set. With MaxTop
            // 30, a computed top of 12 becomes 30, while a top of 40 stays 40.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Rectangle Result = RectTIAreaUserBASE;
                Result = TCommon.RectDecrease(Result, Constrains);
                Result.Width = Result.Width < 0 ? 0 : Result.Width;
                Result.Height = Result.Height < 0 ? 0 : Result.Height;

                TRectUsial New = new TRectUsial(Result);
                if (MaxTop != 0) { New.Top = Math.Max(New.Top, MaxTop); }
                if (MaxLeft != 0) { New.Left = Math.Max(New.Left, MaxLeft); }
                Result = New.RectSharp;
                return Result;
            }
        }

        /// <summary>
        /// Текстовая область с учетом отступов от рамки
        /// </summary>
        public Padding MarginTIUser
        {
            // Reads and writes the same FMarginTIUser field as the single-side Margin properties.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DBR.MarginTIUser; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DBR.MarginTIUser = value; }
        }

        public bool ClipInPaint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DBR.ClipInPaint; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DBR.ClipInPaint = value; }
        }

        /// <summary>
        /// Группа точек, соединенных линиями и кривыми, вместе с типами маркеров точек, определенными для каждой точки
        /// </summary>
        public GraphicsPath GraphicsPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DBR.GraphicsPath; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DBR.GraphicsPath = value; }
        }

        /// <summary>
        /// The public settings from here on mirror the explicit interface members and need a live
        /// source in the same way.
        /// </summary>
        public Color Background
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Background; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Background = value; } 
        }

        public Color BorderColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.BorderColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.BorderColor = value; }
        }

        public TFillType FillType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.FillType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.FillType = value; }
        }

        public Color ForeColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.ForeColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.ForeColor = value; }
        }

        public TGradientColor Gradient
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Gradient; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Gradient = value; }
        }
        
        public TLines3D Lines3D
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Lines3D; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Lines3D = value; }
        }
        
        public Color Outer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Outer; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Outer = value; }
        }

        public TGradientColorMarginal OutingLight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.OutingLight; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.OutingLight = value; }
        }

        public TGradientColorMarginal InnerLight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.InnerLight; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.InnerLight = value; }
        }

        public TGradientColorMarginal Shadow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Creates and stores a default TGradientColorMarginal in the source when none is
                // set. This getter therefore does not return null while a source is live, and a
                // plain read can write to the source.
                if (Changable.Shadow == null)
                {
                    Changable.Shadow = new TGradientColorMarginal();
                }
                return Changable.Shadow;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Shadow = value; }
        }

        public Padding Decreases
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Decreases; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Decreases = value; }
        }

        public TRadiuses Radiuses
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Radiuses; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Radiuses = value; }
        }

        /// <summary>
        /// Reads and writes the source's BorderWidth.
        /// </summary>
        public float BoundImages
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.BorderWidth; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.BorderWidth = value; }
        }

        public Image Image
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Image; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.Image = value; }
        }

        public TImagePosition ImagePosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.ImagePosition; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.ImagePosition = value; }
        }

        public bool ImageStretch
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.ImageStretch; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.ImageStretch = value; }
        }

        public StringAlignment AlignLine
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.AlignLine; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.AlignLine = value; }
        }

        public StringAlignment AlignText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Changable.AlignText;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Changable.AlignText = value;
            }
        }

        /// <summary>
        /// Alias for the source's AllowHyphernation flag, which chooses between wrapped and
        /// one-line sizing in MinSize, MinSizeFULL and RefreshStringLimited.
        /// </summary>
        public bool AllowWrappingText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.AllowHyphernation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.AllowHyphernation = value; }
        }

        public Font Font
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.Font; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting the font does not remeasure text. The cached sizes keep the old font
                // until RefreshStringOnce and RefreshStringLimited run, and RefreshStringLimited
                // returns early while the width is unchanged.
                Changable.Font = value;
            }
        }

        /// <summary>
        /// Formatting information for DrawingText.
        /// Устаревший класс, так что просто переводим Alignment
        /// </summary>
        [Obsolete("Use AlignLine and AlignText")]
        internal StringFormat StringFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Every read writes AlignText and AlignLine into the source's StringFormat object
                // before returning it. The alignment properties therefore win over anything set on
                // that object directly, and a null StringFormat in the source throws here.
                Changable.StringFormat.Alignment = AlignText;
                Changable.StringFormat.LineAlignment = AlignLine;
                return Changable.StringFormat;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Changable.StringFormat = value; }
        }

        public Padding TextGap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Changable.TextGap; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { 
                Changable.TextGap = value; }
        }
        /// <summary>
        /// Source saved by Stored and reinstated by Restored; it is null when Stored has not run.
        /// Close disposes it as well.
        /// </summary>
        private TDrawDataChangeAble _changeable;
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDrawData.Stored()
        {
            // Keeps the current source and installs a fresh one of the same kind built from the
            // same Settings. Changes made until Restored go to the fresh copy. Calling this twice
            // overwrites the saved source.
            _changeable = _DrawDataChangeble;
            // A source that is neither TDrawDataChangeAbleAdvanced nor TDrawDataChangeAbleCell
            // fails the cast and throws InvalidCastException. A null source throws
            // NullReferenceException when Settings is read.
            if(_DrawDataChangeble is TDrawDataChangeAbleAdvanced)
            {
                _DrawDataChangeble = new TDrawDataChangeAbleAdvanced(((TDrawDataChangeAbleAdvanced)_DrawDataChangeble).Settings);
            } else
            {
                _DrawDataChangeble = new TDrawDataChangeAbleCell(((TDrawDataChangeAbleCell)_DrawDataChangeble).Settings);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDrawData.Restored()
        {
            // Brings back the saved source, so later reads see the settings as they were before
            // Stored. Without a prior Stored, _changeable is null, the source becomes null, and
            // every settings accessor then fails.
            _DrawDataChangeble = _changeable;
        }
    }
}
