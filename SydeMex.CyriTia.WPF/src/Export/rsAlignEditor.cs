/*
 * Holds a StringFormat passed in at construction plus two StringAlignment values, Alignment and
 * LineAlign, which are plain stored fields; nothing here copies them into or out of the stored
 * StringFormat.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Windows.Forms.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SydeMex.CyriTia.WPF.Export
{
    internal class rsAlignEditor
    {
        /// <summary>
        /// Kept only as a reference; no member here reads or changes it.
        /// </summary>
        StringFormat stringFormat;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public rsAlignEditor(StringFormat stringFormat)
		{
            this.stringFormat = stringFormat;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ShowEditor() 
        {

        }

        StringAlignment alignment;

        public StringAlignment Alignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return alignment; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { alignment = value; }
        }

        StringAlignment lineAlign;

        public StringAlignment LineAlign
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return lineAlign; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { lineAlign = value; }
        }
    }
}
