/*
 * Keeps one set of drawing settings (colors, gradient, lights, shadow, border, radii, image and
 * text layout), each held in a TChangableProperty whose Item is the current value. LoadToClone
 * builds every property with the instance's shared TListPropertyes, and ResetChanges,
 * ReplaceChangedSource and ChangedPropes act on that list as a whole. AssignDrawData pushes the
 * values of an IDrawData into the existing properties and then raises OnChanged once. The explicit
 * ISettingsColor, ISettingsSizing and ISettingsText accessors call the abstract AssignIfNull
 * whenever their backing property is missing, then read or write its Item. Equals and GetHashCode
 * work on the current Item values, and Dispose releases the list and the properties under a lock.
 */
using SydeMex.Common;
using SydeMex.CyriTia.WinForms.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// Derived classes supply SettingChanged and AssignIfNull; the members declared here rely on
    /// AssignIfNull leaving the TChangableProperty fields non-null before they use them.
    /// </summary>
    internal abstract class TDrawDataChangeAble : ISettingsSizing, ISettingsColor, ISettings, IEventCleaner, IIsDisposable, ISettingsText
    {
        /// <summary>
        /// Created in the constructor and passed to each property that LoadToClone builds.
        /// Close(true) disposes it and sets it to null.
        /// </summary>
        private TListPropertyes FListPropertyes;

        internal TListPropertyes ListPropertyes
        {
            get { return FListPropertyes; }
        }

        protected TChangableProperty<Color> FInnerColor;
        protected TChangableProperty<TGradientColor> FGradient;
        protected TChangableProperty<Color> FOuterColor;
        protected TChangableProperty<Color> FBoundColor;
        protected TChangableProperty<Padding> FDecreases;
        protected TChangableProperty<TGradientColorMarginal> FOuterLight;
        protected TChangableProperty<TGradientColorMarginal> FInnerLight;
        protected TChangableProperty<TGradientColorMarginal> FShadow;
        protected TChangableProperty<TRadiuses> FRadiuses;
        protected TChangableProperty<TLines3D> FLines3D;
        protected TChangableProperty<TFillType> FFillType;
        protected TChangableProperty<float> FBoundImages;
        protected TChangableProperty<Padding> FTextGap;
        protected TChangableProperty<System.Drawing.Image> FImage;
        protected TChangableProperty<TImagePosition> FImagePosition;
        protected TChangableProperty<bool> FImageStretch;
        protected TChangableProperty<Color> FForeColor;
        protected TChangableProperty<Font> FFontText;
        protected TChangableProperty<StringFormat> FStringFormat;
        protected TChangableProperty<StringFormatFlags> FStringFormatFlags;
        protected TChangableProperty<StringAlignment> FAlignText;
        protected TChangableProperty<StringAlignment> FAlignLine;
        protected TChangableProperty<bool> FWordWrap;

        /// <summary>
        /// Backing delegate for OnChanged; the custom add and remove accessors combine into and
        /// remove from it, and Changed invokes it.
        /// </summary>
        private EventHandler th;

        #region common
        /// <summary>
        /// Сбрасывает изменения .
        /// </summary>
        public virtual void ResetChanges()
        {
            // Delegates to the shared list. The method is virtual, so a derived class can add its
            // own reset steps around this call.
            FListPropertyes.SetALL();
        }

        public void ReplaceChangedSource()
        {
            FListPropertyes.ReplaceChangedSoureses();
        }

        public bool ChangedPropes()
        {
            // True when the shared list reports any change. After Dispose the list is null, so
            // this and the two methods above must only be called before disposal.
            return FListPropertyes.ChangedAny();
        }

        /// <summary>
        /// Stores the image first, then optionally makes one color transparent on the stored bitmap
        /// and records that color.
        /// </summary>
        internal void SetImage(Image image, Color transparentColor)
        {
            FImage.Item = image;
            // Color.Empty means "no transparent color", so the step is skipped. Color.Transparent
            // is not Empty and does go through. A null image is skipped as well.
            if ((transparentColor != Color.Empty) && (image != null))
            {
                // Only a Bitmap has MakeTransparent. Any other Image type is stored unchanged, and
                // the transparent color is still recorded below.
                Bitmap bmImage = FImage.Item as Bitmap;
                if (bmImage != null)
                {
                    bmImage.MakeTransparent(transparentColor);
                }
            }
            // Recorded even when no bitmap was altered, so the field always holds the last color
            // passed in.
            TransparentColor = transparentColor;
        }

        /// <summary>
        /// Returns the inner margin available for text. Each side adds the text gap, the matching
        /// decrease and a third of the larger radius of that side's two corners, using integer
        /// division.
        /// </summary>
        public Padding GetConstrains()
        {
            TRadiuses r = FRadiuses.Item;
            Padding d = FDecreases.Item;
            Padding g = FTextGap.Item;
            int rlt = r.LeftTop;
            int rrt = r.RightTop;
            int rlb = r.LeftBottom;
            int rrb = r.RightBottom;
            // Example: radii LeftTop 9, LeftBottom 6, RightTop 3, RightBottom 12, decreases 2 on
            // every side, gap 1 on every side. Left = 1+2+9/3 = 6, Top = 1+2+9/3 = 6, Right =
            // 1+2+12/3 = 7, Bottom = 1+2+12/3 = 7. Because g is a local Padding struct, these sums
            // do not alter the stored text gap.
            g.Left += d.Left + (Math.Max(rlt, rlb) / 3);
            g.Top += d.Top + (Math.Max(rlt, rrt) / 3);
            g.Right += d.Right + (Math.Max(rrb, rrt) / 3);
            g.Bottom += d.Bottom + (Math.Max(rrb, rlb) / 3);
            return g;
        }
        #endregion

        #region Ctor
        protected TDrawDataChangeAble()
        {
            // The list must exist before any property is built, because LoadToClone passes
            // ListPropertyes to each TChangableProperty constructor.
            FListPropertyes = new TListPropertyes(16);
        }
        #endregion

        #region IEventCleaner members
        public Action<object> EventHandlerRemover { get; set; }

        /// <summary>
        /// Explicit accessors store handlers in th instead of a field-like event; OnChangedIsNULL
        /// reads th directly to tell whether anyone is subscribed.
        /// </summary>
        public event System.EventHandler OnChanged
        {
            add { th = (System.EventHandler)Delegate.Combine(th, value); }
            remove { th = (System.EventHandler)Delegate.Remove(th, value); }
        }
        #endregion

        /// <summary>
        /// Raises OnChanged with this instance as sender, whatever sender was passed in. Nothing is
        /// raised when no handler is attached.
        /// </summary>
        protected virtual void Changed(object sender, EventArgs e)
        {
            if (th != null)
                th.Invoke(this, e);
        }

        #region public
        /// <summary>
        /// Pushes every value of DBU into the existing properties through ResetValues, then
        /// notifies subscribers once at the end, not once per property.
        /// </summary>
        internal void AssignDrawData(IDrawData DBU)
        {
            // A missing FInnerColor is taken as a sign that the properties were never set up, so
            // the derived SettingChanged runs before AssignIfNull fills them.
            if (FInnerColor == null)
            {
                SettingChanged(this, EventArgs.Empty);
            }
            // Called unconditionally so that every field used below exists. BorderWidth goes into
            // FBoundImages and AllowHyphernation into FWordWrap.
            AssignIfNull();
            FInnerColor.ResetValues(DBU.Background);
            FGradient.ResetValues(DBU.Gradient);
            FOuterColor.ResetValues(DBU.Outer);

            FInnerLight.ResetValues(DBU.InnerLight);
            FShadow.ResetValues(DBU.Shadow);
            FBoundColor.ResetValues(DBU.BorderColor);

            FBoundImages.ResetValues(DBU.BorderWidth);
            FDecreases.ResetValues(DBU.Decreases);
            FRadiuses.ResetValues(DBU.Radiuses);
            FLines3D.ResetValues(DBU.Lines3D);
            FFillType.ResetValues(DBU.FillType);
            FOuterLight.ResetValues(DBU.OutingLight);
            FShadow.ResetValues(DBU.Shadow);
            FImage.ResetValues(DBU.Image);
            FImagePosition.ResetValues(DBU.ImagePosition);
            FImageStretch.ResetValues(DBU.ImageStretch);
            FForeColor.ResetValues(DBU.ForeColor);
            FFontText.ResetValues(DBU.Font);
            FStringFormat.ResetValues(DBU.StringFormat);
            FAlignLine.ResetValues(DBU.AlignLine);
            FAlignText.ResetValues(DBU.AlignText);
            FWordWrap.ResetValues(DBU.AllowHyphernation);
            FTextGap.ResetValues(DBU.TextGap);
            // Sent after all values are in place, so handlers never see a partly assigned state.
            Changed(this, EventArgs.Empty);
        }
        #endregion

        #region Operator ==
        /// <summary>
        /// Two instances are equal only if their runtime types match exactly and every compared
        /// setting matches. The image is compared by the Data string of a TxmlImage built from each
        /// side.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // A base-typed instance and a derived-typed instance are never equal, even when all
            // settings match.
            if (GetType() != obj.GetType())
            {
                return false;
            }
            TDrawDataChangeAble p = (TDrawDataChangeAble)obj;

            if (!object.Equals(FBoundColor.Item, p.FBoundColor.Item))
            {
                return false;
            }
            if (!object.Equals(FForeColor.Item, p.FForeColor.Item))
            {
                return false;
            }
            if (!object.Equals(FInnerColor.Item, p.FInnerColor.Item))
            {
                return false;
            }
            if (!object.Equals(FOuterColor.Item, p.FOuterColor.Item))
            {
                return false;
            }
            if (!object.Equals(FOuterLight.Item, p.FOuterLight.Item))
            {
                return false;
            }
            if (!object.Equals(FShadow.Item, p.FShadow.Item))
            {
                return false;
            }
            if (!object.Equals(FInnerLight.Item, p.FInnerLight.Item))
            {
                return false;
            }
            if (!object.Equals(FWordWrap.Item, p.FWordWrap.Item))
            {
                return false;
            }
            if (!object.Equals(FFillType.Item, p.FFillType.Item))
            {
                return false;
            }
            if (!object.Equals(FFontText.Item, p.FFontText.Item))
            {
                return false;
            }
            if (!object.Equals(FRadiuses.Item, p.FRadiuses.Item))
            {
                return false;
            }
            if (!object.Equals(FDecreases.Item, p.FDecreases.Item))
            {
                return false;
            }
            if (!object.Equals(FGradient.Item, p.FGradient.Item))
            {
                return false;
            }
            if (!object.Equals(FImagePosition.Item, p.FImagePosition.Item))
            {
                return false;
            }
            if (!object.Equals(FImageStretch.Item, p.FImageStretch.Item))
            {
                return false;
            }
            // StringAlignment is an enum, so != compares the underlying values directly.
            if (FAlignLine.Item != p.FAlignLine.Item)
            {
                return false;
            }
            if (FAlignText.Item != p.FAlignText.Item)
            {
                return false;
            }

            if (!object.Equals(FBoundImages.Item, p.FBoundImages.Item))
            {
                return false;
            }
            // FLines3D.Item may be null, so object.Equals compares it without throwing.
            if (!object.Equals(FLines3D.Item, p.FLines3D.Item))
            {
                return false;
            }
            // Padding.Equals compares all four sides. FTextGap.Item is dereferenced without a null
            // check, so FTextGap must exist on both instances.
            if (!FTextGap.Item.Equals(p.FTextGap.Item))
            {
                return false;
            }
            // Each image is wrapped and compared through its Data text. string.Compare returns 0
            // when both strings are null, so the comparison also covers the case where neither
            // instance has an image.
            TxmlImage fImx = new TxmlImage(FImage.Item), pImx = new TxmlImage(p.FImage.Item);
            if (string.Compare(fImx.Data, pImx.Data) != 0)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region GetHashCode
        /// <summary>
        /// XORs the hashes of most settings. The image is not included, and FFontText.Item is
        /// dereferenced directly, so a font must be set before hashing.
        /// </summary>
        public override int GetHashCode()
        {
            int Result = 0;
            // HashIndex starts at 16 and is bumped only on the terms that use it. When OuterLight
            // is null, InnerLight takes 19 instead of 20, and the later terms shift down the same
            // way.
            int HashIndex = 16;
            Result ^= TCommon.Hash(FBoundColor.Item);
            Result ^= HashIndex++ ^ FDecreases.Item.GetHashCode();
            Result ^= (int)FFillType.Item;
            // The font is hashed from its style, its size in points times 100 (12.5 pt gives
            // 1250), its family and its height, not from the Font object itself.
            Font fontText = FFontText.Item;
            Result ^= Convert.ToInt32(fontText.Style);
            Result ^= Convert.ToInt32(fontText.SizeInPoints * 100);
            Result ^= fontText.FontFamily.GetHashCode();
            Result ^= fontText.Height;
            Result ^= HashIndex++ ^ TCommon.Hash(FForeColor.Item);
            Result ^= HashIndex++ ^ FGradient.Item.GetHashCode();
            // Null light values are left out of the hash entirely and do not consume a HashIndex
            // value.
            if (FOuterLight.Item != null)
            {
                Result ^= HashIndex++ ^ FOuterLight.Item.GetHashCode();
            }
            if (FInnerLight.Item != null)
            {
                Result ^= HashIndex++ ^ FInnerLight.Item.GetHashCode();
            }
            Result ^= FBoundImages.Item.GetHashCode();
            Result ^= (int)FImagePosition.Item;
            Result ^= HashIndex++ ^ TCommon.Hash(FInnerColor.Item);
            if (FLines3D.Item != null)
            {
                Result ^= FLines3D.Item.GetHashCode();
            }
            Result ^= HashIndex++ ^ TCommon.Hash(FOuterColor.Item);
            Result ^= FRadiuses.Item.GetHashCode();
            Result ^= FWordWrap.Item.GetHashCode();
            Result ^= FImageStretch.Item.GetHashCode();
            Result ^= FTextGap.Item.GetHashCode();
            return Result;
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Finalization is suppressed first, then resources are released through the virtual
        /// Close(), and only afterwards does IsDisposed report true.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Close();
            _IsDisposed = true;
        }

        protected virtual void Close(bool disposing)
        {
            // The lock on this instance keeps two Close calls from running the release steps at
            // the same time.
            lock (this)
            {
                if (disposing)
                {
                    // The list is disposed and set to null, so a later Close(true) skips it. It
                    // also means that ResetChanges, ReplaceChangedSource and ChangedPropes cannot
                    // be used afterwards.
                    if (FListPropertyes != null)
                    {
                        FListPropertyes.Dispose();
                        FListPropertyes = null;
                    }

                    // The properties are gathered into a temporary list and disposed in order. A
                    // null entry, for example a property never created, is skipped.
                    List<IDisposable> localList = new List<IDisposable>();
                    localList.AddRange(new IDisposable[]{
                FInnerColor, FOuterColor, FBoundColor,  FLines3D, FFillType,
                FForeColor, FInnerColor, FGradient, FGradient, FOuterColor,
                    FBoundColor, FDecreases, FRadiuses,
                    FLines3D, FFillType, FImage,
                    FImagePosition, FForeColor, FFontText, FWordWrap,});

                    foreach (IDisposable item in localList)
                    {
                        if (item != null)
                            item.Dispose();
                    }
                    localList.Clear();
                }
            }
        }
        #endregion [ IDisposable Members]

        #region internal
        internal bool OnChangedIsNULL
        {
            get { return th == null; }
        }

        private bool _IsDisposed = false;
        public bool IsDisposed
        {
            get { return _IsDisposed; }
        }
        #endregion

        #region internal static
        /// <summary>
        /// Replaces the properties of clone with new TChangableProperty instances that hold the
        /// values read from DBR, each constructed with clone's own ListPropertyes. The clone must
        /// therefore have been constructed first.
        /// </summary>
        internal static void LoadToClone(TDrawDataChangeAble clone, ISettings DBR)
        {
            clone.FInnerColor = new TChangableProperty<Color>(DBR.Background, clone.ListPropertyes);
            clone.FGradient = new TChangableProperty<TGradientColor>(DBR.Gradient, clone.ListPropertyes);
            clone.FOuterColor = new TChangableProperty<Color>(DBR.Outer, clone.ListPropertyes);

            clone.FBoundColor = new TChangableProperty<Color>(DBR.BorderColor, clone.ListPropertyes);

            clone.FBoundImages = new TChangableProperty<float>(DBR.BorderWidth, clone.ListPropertyes);
            clone.FDecreases = new TChangableProperty<Padding>(DBR.Decreases, clone.ListPropertyes);
            clone.FRadiuses = new TChangableProperty<TRadiuses>(DBR.Radiuses, clone.ListPropertyes);
            clone.FLines3D = new TChangableProperty<TLines3D>(DBR.Lines3D, clone.ListPropertyes);
            clone.FFillType = new TChangableProperty<TFillType>(DBR.FillType, clone.ListPropertyes);
            clone.FOuterLight = new TChangableProperty<TGradientColorMarginal>(DBR.OutingLight, clone.ListPropertyes);
            clone.FInnerLight = new TChangableProperty<TGradientColorMarginal>(DBR.InnerLight, clone.ListPropertyes);
            clone.FShadow = new TChangableProperty<TGradientColorMarginal>(DBR.Shadow, clone.ListPropertyes);

            // A non-null image is copied with Image.Clone, so the clone gets its own image object
            // instead of sharing DBR's. A null image is passed through as null.
            if (DBR.Image != null)
            {
                clone.FImage = new TChangableProperty<System.Drawing.Image>((System.Drawing.Image)DBR.Image.Clone(), clone.ListPropertyes);
            }
            else
            {
                clone.FImage = new TChangableProperty<System.Drawing.Image>(DBR.Image, clone.ListPropertyes);
            }

            clone.FImagePosition = new TChangableProperty<TImagePosition>(DBR.ImagePosition, clone.ListPropertyes);
            clone.FImageStretch = new TChangableProperty<bool>(DBR.ImageStretch, clone.ListPropertyes);
            clone.FForeColor = new TChangableProperty<Color>(DBR.ForeColor, clone.ListPropertyes);
            clone.FFontText = new TChangableProperty<Font>(DBR.Font, clone.ListPropertyes);

            clone.FStringFormat = new TChangableProperty<StringFormat>(DBR.StringFormat, clone.ListPropertyes);
            clone.FAlignLine = new TChangableProperty<StringAlignment>(DBR.AlignLine, clone.ListPropertyes);
            clone.FAlignText = new TChangableProperty<StringAlignment>(DBR.AlignText, clone.ListPropertyes);
            // Only the two alignment properties get a TTweans built on
            // TCommon.ComparerStringAlignment. All other properties keep whatever their
            // constructor sets.
            clone.FAlignLine._Tweans = new TTweans<StringAlignment>(TCommon.ComparerStringAlignment);
            clone.FAlignText._Tweans = new TTweans<StringAlignment>(TCommon.ComparerStringAlignment);

            clone.FWordWrap = new TChangableProperty<bool>(DBR.AllowHyphernation, clone.ListPropertyes);
            clone.FTextGap = new TChangableProperty<Padding>(DBR.TextGap, clone.ListPropertyes);
        }
        #endregion

        #region ISettingsColor Members

        /// <summary>
        /// Explicit interface member, reachable only through an ISettingsColor reference. Like
        /// every accessor below, it calls AssignIfNull when its field is null and then uses Item,
        /// so it depends on AssignIfNull creating that field.
        /// </summary>
        Color ISettingsColor.Background
        {
            get
            {
                if (FInnerColor == null)
                {
                    AssignIfNull();
                }
                return FInnerColor.Item;

            }
            set
            {
                if (FInnerColor == null)
                {
                    AssignIfNull();
                }
                FInnerColor.Item = value;
            }
        }

        Color ISettingsColor.BorderColor
        {
            get
            {
                if (FBoundColor == null)
                {
                    AssignIfNull();
                }
                return FBoundColor.Item;

            }
            set
            {
                if (FBoundColor == null)
                {
                    AssignIfNull();
                }
                FBoundColor.Item = value;
            }
        }

        TFillType ISettingsColor.FillType
        {
            get
            {
                if (FFillType == null)
                {
                    AssignIfNull();
                }
                return FFillType.Item;
            }
            set
            {
                if (FFillType == null)
                {
                    AssignIfNull();
                }
                FFillType.Item = value;
            }
        }

        Color ISettingsColor.ForeColor
        {
            get
            {
                if (FForeColor == null)
                {
                    AssignIfNull();
                }
                return FForeColor.Item;

            }
            set
            {
                if (FForeColor == null)
                {
                    AssignIfNull();
                }
                FForeColor.Item = value;
            }
        }

        TGradientColor ISettingsColor.Gradient
        {
            get
            {
                if (FGradient == null)
                {
                    AssignIfNull();
                }
                return FGradient.Item;

            }
            set
            {
                if (FGradient == null)
                {
                    AssignIfNull();
                }
                FGradient.Item = value;
            }
        }

        TLines3D ISettingsColor.Lines3D
        {
            get
            {
                if (FLines3D == null)
                {
                    AssignIfNull();
                }
                return FLines3D.Item;

            }
            set
            {
                if (FLines3D == null)
                {
                    AssignIfNull();
                }
                FLines3D.Item = value;
            }
        }

        Color ISettingsColor.Outer
        {
            get
            {
                if (FOuterColor == null)
                {
                    AssignIfNull();
                }
                return FOuterColor.Item;

            }
            set
            {
                if (FOuterColor == null)
                {
                    AssignIfNull();
                }
                FOuterColor.Item = value;
            }
        }

        TGradientColorMarginal ISettingsColor.OutingLight
        {
            set
            {
                if (FOuterLight == null)
                {
                    AssignIfNull();
                }
                FOuterLight.Item = value;
            }
            get
            {
                if (FOuterLight == null)
                {
                    AssignIfNull();
                }
                return FOuterLight.Item;
            }
        }

        TGradientColorMarginal ISettingsColor.InnerLight
        {
            set
            {
                if (FInnerLight == null)
                {
                    AssignIfNull();
                }
                FInnerLight.Item = value;
            }
            get
            {
                if (FInnerLight == null)
                {
                    AssignIfNull();
                }
                return FInnerLight.Item;
            }
        }

        TGradientColorMarginal ISettingsColor.Shadow
        {
            set
            {
                if (FShadow == null)
                {
                    AssignIfNull();
                }
                FShadow.Item = value;
            }
            get
            {
                if (FShadow == null)
                {
                    AssignIfNull();
                }
                return FShadow.Item;
            }
        }
        #endregion

        #region ISettingsSizing Members

        TSizeConstraintsRec ISettingsSizing.Constraints
        {
            get
            {
                // Always returns the zero-initialized TSizeConstraintsRec, and the setter discards
                // its value, so constraints set through this interface are never kept.
                return default(TSizeConstraintsRec);
            }
            set
            {
                //Not supported
            }
        }

        Padding ISettingsSizing.Decreases
        {
            get
            {
                if (FDecreases == null)
                {
                    AssignIfNull();
                }
                return FDecreases.Item;
            }
            set
            {
                if (FDecreases == null)
                {
                    AssignIfNull();
                }
                FDecreases.Item = value;
            }
        }

        TRadiuses ISettingsSizing.Radiuses
        {
            get
            {
                if (FRadiuses == null)
                {
                    AssignIfNull();
                }
                return FRadiuses.Item;
            }
            set
            {
                if (FRadiuses == null)
                {
                    AssignIfNull();
                }
                FRadiuses.Item = value;
            }
        }

        /// <summary>
        /// Border width is kept in FBoundImages, the same field that AssignDrawData fills from
        /// DBU.BorderWidth and that LoadToClone fills from DBR.BorderWidth.
        /// </summary>
        float ISettingsSizing.BorderWidth
        {
            get
            {
                if (FBoundImages == null)
                {
                    AssignIfNull();
                }
                return FBoundImages.Item;
            }
            set
            {
                if (FBoundImages == null)
                {
                    AssignIfNull();
                }
                FBoundImages.Item = value;
            }
        }

        System.Drawing.Image ISettingsSizing.Image
        {
            get
            {
                if (FImage == null)
                {
                    AssignIfNull();
                }
                return FImage.Item;
            }
            set
            {
                if (FImage == null)
                {
                    AssignIfNull();
                }
                FImage.Item = value;
            }
        }

        TImagePosition ISettingsSizing.ImagePosition
        {
            get
            {
                if (FImagePosition == null)
                {
                    AssignIfNull();
                }
                return FImagePosition.Item;
            }
            set
            {
                if (FImagePosition == null)
                {
                    AssignIfNull();
                }
                FImagePosition.Item = value;
            }
        }

        bool ISettingsSizing.ImageStretch
        {
            get
            {
                if (FImageStretch == null)
                {
                    AssignIfNull();
                }
                return FImageStretch.Item;
            }
            set
            {
                if (FImageStretch == null)
                {
                    AssignIfNull();
                }
                FImageStretch.Item = value;
            }
        }

        #endregion

        #region ISettingsText Members

        StringAlignment ISettingsText.AlignLine
        {
            get
            {
                if (FAlignLine == null)
                {
                    AssignIfNull();
                }
                return FAlignLine.Item;
            }
            set
            {
                if (FAlignLine == null)
                {
                    AssignIfNull();
                }
                FAlignLine.Item = value;
            }
        }

        StringAlignment ISettingsText.AlignText
        {
            get
            {
                if (FAlignText == null)
                {
                    AssignIfNull();
                }
                return FAlignText.Item;
            }
            set
            {
                if (FAlignText == null)
                {
                    AssignIfNull();
                }
                FAlignText.Item = value;
            }
        }

        /// <summary>
        /// Hyphenation is kept in FWordWrap, the field that Equals and GetHashCode also compare.
        /// </summary>
        bool ISettingsText.AllowHyphernation
        {
            get
            {
                if (FWordWrap == null)
                {
                    AssignIfNull();
                }
                return FWordWrap.Item;
            }
            set
            {
                if (FWordWrap == null)
                {
                    AssignIfNull();
                }
                FWordWrap.Item = value;
            }
        }

        Font ISettingsText.Font
        {
            get
            {
                if (FFontText == null)
                {
                    AssignIfNull();
                }
                return FFontText.Item;
            }
            set
            {
                if (FFontText == null)
                {
                    AssignIfNull();
                }
                FFontText.Item = value;
            }
        }

        StringFormat ISettingsText.StringFormat
        {
            get
            {
                if (FStringFormat == null)
                {
                    AssignIfNull();
                }
                return FStringFormat.Item;
            }
            set
            {
                if (FStringFormat == null)
                {
                    AssignIfNull();
                }
                FStringFormat.Item = value;
            }
        }

        Padding ISettingsText.TextGap
        {
            get
            {
                if (FTextGap == null)
                {
                    AssignIfNull();
                }
                return FTextGap.Item;
            }
            set
            {
                if (FTextGap == null)
                {
                    AssignIfNull();
                }
                FTextGap.Item = value;
            }
        }
        #endregion ISettingsText Members

        #region protected virtual

        /// <summary>
        /// Derived classes respond here to a settings change. AssignDrawData calls it before
        /// AssignIfNull when FInnerColor has not been created.
        /// </summary>
        public abstract void SettingChanged(object sender, EventArgs e);

        /// <summary>
        /// Must leave every TChangableProperty field non-null. Each interface accessor and
        /// AssignDrawData dereference the fields right after calling it.
        /// </summary>
        protected abstract void AssignIfNull();
        #endregion protected virtual

        /// <summary>
        /// Holds the color last passed to SetImage, starting as Color.Transparent.
        /// </summary>
        Color TransparentColor = Color.Transparent;

        /// <summary>
        /// Dispose calls this parameterless overload. It forwards to Close(true), so the managed
        /// resources are released. Either overload can be overridden.
        /// </summary>
        protected virtual void Close()
        {
            Close(true);
        }
    }
}
