/*
 * Keeps a set of tracked drawing properties tied to one settings object: colours, gradients, light
 * and shadow effects, borders, image, font, text format, alignment and padding. The constructor
 * stores the settings and builds each tracked property from the matching setting value through the
 * shared property list. AssignIfNull then creates any of its listed properties that are still
 * null, including the two alignment properties. SettingChanged, which has an event-handler
 * signature, resets every existing property from the current settings and then raises Changed
 * once. The cell subclass fixes the settings type to ISettings and supplies Clone, which builds a
 * new instance on the same settings and optionally loads this instance's values into it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Windows.Forms;
using SydeMex.CyriTia.WPF;
using DrawingFontStyle=System.Drawing.FontStyle;
using DrawingFont=System.Drawing.Font;
using FontFamily=System.Windows.Media.FontFamily;
using FontStyle=System.Windows.FontStyle;
using FontStretch=System.Windows.FontStretch;
using FontWeight=System.Windows.FontWeight;


namespace SydeMex.CyriTia.WPF.Export
{
	/// <summary>
	/// Generic layer over TDrawDataChangeAble that binds the tracked properties to a settings
	/// object of type T; subclasses must supply Clone.
	/// </summary>
	internal abstract class TDrawDataChangeAble<T> : TDrawDataChangeAble
		where T : ISettings
	{
		/// <summary>
		/// The settings object every tracked property is built from and later reset from; the shown
		/// code assigns it only in the constructor.
		/// </summary>
		protected internal T FSettings;
		
		/// <summary>
		/// In the cell implementation, passing true returns a copy whose values come from the
		/// settings rather than from this instance's edits.
		/// </summary>
		public abstract Object Clone(Boolean ResetToDefault);
		
		#region Settings
		internal T Settings
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get  {return FSettings;}
		}
		#endregion Settings		

		#region SettingChanged
		/// <summary>
		/// Each property is reset only if it already exists, so a property that was never created
		/// stays null and is not built here. Changed fires once, after every reset, so a listener
		/// reading any property sees all the new values together.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		override public void SettingChanged( Object sender, EventArgs e)
		{
			if( FInnerColor != null )
			{
				FInnerColor.ResetValues( FSettings.Background);
			}

			if( FGradient != null )
			{
				FGradient.ResetValues( FSettings.Gradient);
			}

			if( FOuterColor != null )
			{
				FOuterColor.ResetValues( FSettings.Outer);
			}

			if( FBoundColor != null )
			{
				FBoundColor.ResetValues( FSettings.BorderColor);
			}

			if( FDecreases != null )
			{
				FDecreases.ResetValues( FSettings.Decreases);
			}

			if( FRadiuses != null )
			{
				FRadiuses.ResetValues( FSettings.Radiuses);
			}

			if( FLines3D != null )
			{
				FLines3D.ResetValues( FSettings.Lines3D);
			}

			if( FFillType != null )
			{
				FFillType.ResetValues( FSettings.FillType);
			}

			if( FImage != null )
			{
				FImage.ResetValues( FSettings.Image);
			}

			if( FImagePosition != null )
			{
				FImagePosition.ResetValues( FSettings.ImagePosition);
			}

			if( FForeColor != null )
			{
				FForeColor.ResetValues( FSettings.ForeColor);
			}

			if( FFontText != null )
			{
				FFontText.ResetValues( FSettings.Font);
			}

			if( FStringFormat != null )
			{
				FStringFormat.ResetValues( FSettings.StringFormat);
			}

			if( FAlignLine != null )
			{
				FAlignLine.ResetValues( FSettings.AlignLine);
			}

			if( FAlignText != null )
			{
				FAlignText.ResetValues(FSettings.AlignText);
			}

			if( FWordWrap != null )
			{
				// The word-wrap property is driven by the AllowHyphernation setting, not by a
				// setting of its own name.
				FWordWrap.ResetValues(FSettings.AllowHyphernation);
			}

			if( FBoundImages != null )
			{
				// FBoundImages tracks the BorderWidth setting, which is a Single value.
				FBoundImages.ResetValues( FSettings.BorderWidth);
			}

			if( FOuterLight != null )
			{
				FOuterLight.ResetValues( FSettings.OutingLight);
			}

			if( FInnerLight != null )
			{
				FInnerLight.ResetValues( FSettings.InnerLight);
			}

			if( FShadow != null )
			{
				FShadow.ResetValues( FSettings.Shadow);
			}

			if( FImageStretch != null )
			{
				FImageStretch.ResetValues( FSettings.ImageStretch);
			}

			if( FTextGap != null )
			{
				FTextGap.ResetValues( FSettings.TextGap);
			}
			Changed( this , EventArgs.Empty );
		}
		#endregion SettingChanged

		#region AssignIfNull
		/// <summary>
		/// Creates each of the properties listed below that is still null, reading its start value
		/// from the current settings, and leaves existing ones untouched. A second call therefore
		/// creates nothing new.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		override protected void AssignIfNull()
		{
			if( FInnerColor == null )
			{
				FInnerColor = new TChangableProperty<Color>( FSettings.Background , ListPropertyes );
			}

			if( FGradient == null )
			{
				FGradient = new TChangableProperty<TGradientColor>( FSettings.Gradient , ListPropertyes);
			}

			if( FOuterColor == null )
			{
				FOuterColor = new TChangableProperty<Color>( FSettings.Outer , ListPropertyes );
			}

			if( FBoundColor == null )
			{
				FBoundColor = new TChangableProperty<Color>( FSettings.BorderColor , ListPropertyes);
			}

			if( FLines3D == null )
			{
				FLines3D = new TChangableProperty<TLines3D>( FSettings.Lines3D , ListPropertyes);
			}

			if( FFillType == null )
			{
				FFillType = new TChangableProperty<TFillType>( FSettings.FillType , ListPropertyes);
			}

			if( FForeColor == null )
			{
				FForeColor = new TChangableProperty<Color>( FSettings.ForeColor , ListPropertyes);
			}

			if( FImageStretch == null )
			{
				FImageStretch = new TChangableProperty<Boolean>( FSettings.ImageStretch , ListPropertyes);
			}

			if( FOuterLight == null )
			{
				FOuterLight = new TChangableProperty < TGradientColorMarginal > ( FSettings.OutingLight , ListPropertyes);
			}

			if( FInnerLight == null )
			{
				FInnerLight = new TChangableProperty < TGradientColorMarginal > ( FSettings.InnerLight , ListPropertyes);
			}

			if( FShadow == null )
			{
				FShadow = new TChangableProperty < TGradientColorMarginal > ( FSettings.Shadow , ListPropertyes);
			}

			if( FStringFormat == null )
			{
				FStringFormat = new TChangableProperty < StringFormat > ( FSettings.StringFormat , ListPropertyes);
			}

			if( FAlignLine == null )
			{
				FAlignLine = new TChangableProperty < StringAlignment > ( FSettings.AlignLine , ListPropertyes);
				// Unlike the other properties here, the alignment values get a tween object built
				// with TCommon.ComparerStringAlignment.
				FAlignLine._Tweans = new TTweans<StringAlignment>(TCommon.ComparerStringAlignment);
			}

			if( FAlignText == null )
			{
				FAlignText = new TChangableProperty < StringAlignment > ( FSettings.AlignText , ListPropertyes);
				FAlignText._Tweans = new TTweans<StringAlignment>(TCommon.ComparerStringAlignment);
			}

			if( FTextGap == null )
			{
				FTextGap = new TChangableProperty < Padding > ( FSettings.TextGap , ListPropertyes);
			}
		}
		#endregion AssignIfNull

		#region TDrawDataChangeAble
		/// <summary>
		/// ASettings must not be null, because every tracked property reads from it straight away.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDrawDataChangeAble(T ASettings): base()
		{
				// The shared list is emptied before any property is built with it, so entries from
				// before this constructor do not remain in it.
				ListPropertyes.Clear();
				FSettings = ASettings;

			// Every property here reads FSettings at once, so FSettings must be set first. The two
			// alignment properties are not created in this constructor.
			FInnerColor = new TChangableProperty<Color>( FSettings.Background , ListPropertyes);
			
			FGradient = new TChangableProperty<TGradientColor>( FSettings.Gradient , ListPropertyes );
			
			FOuterColor = new TChangableProperty<Color>( FSettings.Outer , ListPropertyes );
			
			FBoundColor = new TChangableProperty<Color>( FSettings.BorderColor , ListPropertyes);
			
			FBoundImages = new TChangableProperty<Single>( FSettings.BorderWidth , ListPropertyes);

			FOuterLight = new TChangableProperty < TGradientColorMarginal > ( FSettings.OutingLight , ListPropertyes ) ;

			FShadow = new TChangableProperty < TGradientColorMarginal > ( FSettings.Shadow , ListPropertyes );

			FInnerLight = new TChangableProperty < TGradientColorMarginal > ( FSettings.InnerLight , ListPropertyes);
		
			FDecreases = new TChangableProperty<Padding>( FSettings.Decreases , ListPropertyes);
			
			FRadiuses = new TChangableProperty<TRadiuses>( FSettings.Radiuses , ListPropertyes);

			FLines3D = new TChangableProperty<TLines3D>( FSettings.Lines3D , ListPropertyes);

			FFillType = new TChangableProperty<TFillType>( FSettings.FillType , ListPropertyes);

			FImage = new TChangableProperty<Image>( FSettings.Image , ListPropertyes);

			FImagePosition = new TChangableProperty<TImagePosition>(FSettings.ImagePosition , ListPropertyes);

			FImageStretch = new TChangableProperty<Boolean>( FSettings.ImageStretch , ListPropertyes);

			FForeColor = new TChangableProperty<Color>( FSettings.ForeColor , ListPropertyes);

			FFontText = new TChangableProperty<DrawingFont>( FSettings.Font , ListPropertyes);

			FStringFormat = new TChangableProperty < StringFormat > ( FSettings.StringFormat , ListPropertyes);

			FWordWrap = new TChangableProperty<Boolean>(FSettings.AllowHyphernation , ListPropertyes);

			FTextGap = new TChangableProperty < Padding > ( FSettings.TextGap , ListPropertyes);
		}
		#endregion TDrawDataChangeAble
	}
	
	/// <summary>
	/// Concrete cell variant that uses the ISettings interface itself as its settings type.
	/// </summary>
	internal class TDrawDataChangeAbleCell : TDrawDataChangeAble<ISettings>
	{
		#region TDrawDataChangeAbleCell
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDrawDataChangeAbleCell(ISettings AT):base(AT)
		{
			
		}
		#endregion TDrawDataChangeAbleCell
		
		#region Clone
		[MethodImpl(MethodImplOptions.NoInlining)]
		override public Object Clone(Boolean ResetToDefault )
		{
			// The copy is built on the same settings object, so both instances take their start
			// values from it. Later SettingChanged calls on either instance reset it from that
			// same source.
			TDrawDataChangeAbleCell res=new TDrawDataChangeAbleCell(Settings);
			// This instance is passed as the ISettings source of the edited values. The conversion
			// compiles because the class implements ISettings through its base types.
			ISettings AT=this;
			// When a reset is requested, the edited values are not copied, so the copy keeps the
			// values its constructor read from the settings and this instance keeps its edits.
			if( !ResetToDefault )
			{
				LoadToClone( res , AT );
			}
			return res;
		}
		#endregion Clone
	}
}
