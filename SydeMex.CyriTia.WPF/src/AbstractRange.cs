/*
 * Abstract base for a worksheet range. It ties the range to its owning worksheet and declares the
 * value, formula, comment, style and border members that concrete ranges supply. CheckMultiline
 * turns text wrapping on in the style when a string value holds a line break.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF
{
    internal abstract class AbstractRange
    {
        private ExcelWorksheet parent;

        [EditorBrowsable( EditorBrowsableState.Never )]
        [MethodImpl( MethodImplOptions.NoInlining )]
        protected AbstractRange(ExcelWorksheet parent)
        {
            this.parent = parent;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        internal void CheckMultiline( object val )
        {
            // Only a string containing '\n' switches wrapping on; nothing here switches it off, so
            // any other value leaves the current WrapText setting unchanged.
            if ( ( val is string ) && ( ( (string)val ).IndexOf( '\n' ) != -1 ) )
            {
                Style.WrapText = true;
            }
        }

        public abstract ExcelComment Comment { get; set; }

        public abstract string Formula { get; set; }

        internal ExcelWorksheet Parent
        {
            [MethodImpl( MethodImplOptions.NoInlining )] get { return this.parent; }
        }

        public abstract CellStyle Style { get; set; }
        public abstract bool IsStyleDefault { get; }

        public abstract object Value { get; set; }

        public abstract void SetBorders( MultipleBorders multipleBorders, Color lineColor, LineStyle lineStyle );
    }
}
