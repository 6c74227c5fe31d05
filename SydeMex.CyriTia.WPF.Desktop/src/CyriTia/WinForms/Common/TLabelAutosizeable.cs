/*
 * A Label that, when WrapText is on and it has a parent, sizes itself to the parent's width and to
 * the height its text takes when wrapped at that width. It also paints the text itself so that the
 * drawing matches that measurement. GetPreferredSize and OnPaint use the same typographic format,
 * and OnTextChanged calls GetPreferredSize after each text change.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WinForms.Common
{
    #region Label + Autosizeable + WrapText, FWPPopup + FWPLabel
    public class TLabelAutosizeable : Label
    {
        /// <summary>
        /// Off by default, so GetPreferredSize returns the base Label size until WrapText is set.
        /// </summary>
        bool FWrapText = false;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TLabelAutosizeable()
            : base()
        {
            // Repaints the whole control on every resize, so the wrapped text reflows to the new
            // width.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }

        [Category("Appearance")]
        public bool WrapText
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return FWrapText; }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { FWrapText = value; }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override Size GetPreferredSize(Size proposedSize)
        {
            Size result = base.GetPreferredSize(proposedSize);
            if (!FWrapText || this.Parent == null)
            {
                return result;
            }
            // Find if the text wraps with the new method
            Graphics g = this.CreateGraphics();
            // Width available for the text; for example, parent width 300 minus margin total 6 and
            // padding total 4 gives 290.
            int strWidth = this.Parent.Width - Margin.Size.Width - Padding.Size.Width;
            StringFormat sf = StringFormat.GenericTypographic;
            sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            SizeF prefSizeF = g.MeasureString(this.Text, this.Font, strWidth, sf);
            Size prefSize = prefSizeF.ToSize();
            result = new Size(strWidth, prefSize.Height);
            Size nowSize = g.MeasureString(" ", this.Font, 100, sf).ToSize();
            g.Dispose();
            // For example, a text height of 32 with margin 6, padding 4 and a space line of 16
            // gives 58.
            result.Height += (base.Margin.Size.Height + base.Padding.Size.Height + nowSize.Height);
            return result;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics gr = e.Graphics;
            Rectangle r = this.ClientRectangle;
            gr.FillRectangle(new SolidBrush(this.BackColor), r);
            StringFormat sf = StringFormat.GenericTypographic;
            sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            sf.Alignment = StringAlignment.Near;
            // Drawing into the client rectangle wraps the text at its width.
            gr.DrawString(this.Text, this.Font, new SolidBrush(this.ForeColor), r, sf);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            GetPreferredSize(new Size(this.Width, this.Height));
        }
    }
    #endregion Label + Autosizeable + WrapText, FWPPopup + FWPLabel
}
