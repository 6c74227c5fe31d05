/*
 * Event arguments handed to code that computes a member's cell, carrying the evaluator and the
 * cell address in and a computed value, arbitrary data and text formatting back out. Each output
 * slot starts empty or at a normal default, so the handler fills in only what it wants to
 * override. The internal constructor and fields mean the arguments are created and filled inside
 * the library.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace SydeMex.CyriTia.WPF
{
	public class TCalcMemberArgs : EventArgs
	{
		internal TEvaluator fEvaluator;
		internal string fValue = null;
		object fReturnData = (null);
		Brush fBackground = null;
		Brush fForeground = null;
		FontStyle fFontStyle;
		FontFamily fFontName = null;
		double? fFontSize = null;
		FontWeight fFontWeight;
		TextDecorationCollection fTextDecorations = new TextDecorationCollection();
		/// <summary>
		/// FontStyle and FontWeight are structs, so they are set to Normal here rather than left at
		/// their default struct values.
		/// </summary>
		internal TCalcMemberArgs()
			: base()
		{
			FontStyle = FontStyles.Normal;
			FontWeight = FontWeights.Normal;
		}

		/// <summary>
		/// Each read returns a new Clone of the evaluator's current address, and it needs
		/// fEvaluator assigned first.
		/// </summary>
		public ICubeAddress CurrentAddress
		{
			get
			{
				return fEvaluator.fAddress.Clone();
			}
		}

		public TEvaluator Evaluator
		{
			get
			{
				return fEvaluator;
			}
		}

		public object ReturnData
		{
			get
			{
				return fReturnData;
			}
			set
			{
				fReturnData = value;
			}
		}

		public string ReturnValue
		{
			get
			{
				if (fValue == null)
				{
					return null;
				}
				return fValue;
			}
			set
			{
				fValue = value;
			}
		}

		public Brush ReturnBackground
		{
			get
			{
				return fBackground;
			}
			set
			{
				fBackground = value;
			}
		}

		public Brush ReturnForeground
		{
			get
			{
				return fForeground;
			}
			set
			{
				fForeground = value;
			}
		}

		public FontStyle FontStyle
		{
			get
			{
				return fFontStyle;
			}
			set
			{
				fFontStyle = value;
			}
		}

		public FontFamily FontName
		{
			get
			{
				return fFontName;
			}
			set
			{
				fFontName = value;
			}
		}

		public double? FontSize
		{
			get
			{
				return fFontSize;
			}
			set
			{
				fFontSize = value;
			}
		}

		public FontWeight FontWeight
		{
			get
			{
				return fFontWeight;
			}
			set
			{
				fFontWeight = value;
			}
		}

		/// <summary>
		/// The collection exists from construction and has no setter, so handlers add decorations
		/// to it instead of replacing it.
		/// </summary>
		public TextDecorationCollection TextDecorations
		{
			get
			{
				return fTextDecorations;
			}
		}
	}
}
