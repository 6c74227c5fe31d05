/*
 * Shows a small modal dialog with a caption, a prompt label and one text box, and reads an integer
 * from it. Query builds the form, fills the text box with a starting text and returns the edited
 * text only when the dialog closes with OK. InputValue calls Query in a loop. It parses the text
 * as decimal, or as hexadecimal after '#' or '0x'. It asks again until the number parses and lies
 * within min..max, or until the user cancels.
 */
#region Usings

using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SydeMex.CyriTia.WPF.Common;

#endregion //Usings

namespace SydeMex.CyriTia.WinForms.Common
{
    internal class InputBox : Form
    {

        #region InputBox Stuff

        /// <summary>
        /// These controls are created in the private constructor, and Query reads textValue after
        /// the dialog closes.
        /// </summary>
        private System.Windows.Forms.Label label;
        private System.Windows.Forms.TextBox textValue;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        /// <summary>
        /// The constructor is private, so only code in this class creates the dialog, here Query.
        /// Caption becomes the window title and Text becomes the prompt above the text box.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private InputBox(string Caption, string Text)
        {
            label = new System.Windows.Forms.Label();
            textValue = new System.Windows.Forms.TextBox();
            buttonOK = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();			

            // Layout is suspended while controls are placed and added, then resumed at the end so
            // the form lays out once.
            this.SuspendLayout();

            label.AutoSize = true;
            label.Location = new System.Drawing.Point(9, 13);
            label.Name = "label";
            label.Size = new System.Drawing.Size(31, 13);
            label.TabIndex = 1;
            label.Text = Text;
            
            textValue.Location = new System.Drawing.Point(12, 31);
            textValue.Name = "textValue";
            textValue.Size = new System.Drawing.Size(245, 20);
            textValue.TabIndex = 2;
            textValue.WordWrap = false;
            
            // Setting DialogResult on the button makes a click close the modal dialog with OK,
            // which Query checks, so no click handler is needed.
            buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonOK.Location = new System.Drawing.Point(57, 67);
            buttonOK.Size = new System.Drawing.Size(75, 23);
            buttonOK.TabIndex = 3;
            buttonOK.Text = RadarUtils.GetResStr("rsOk");
            buttonOK.UseVisualStyleBackColor = true;
            
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(138, 67);
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 4;
            buttonCancel.Text = RadarUtils.GetResStr("rsCancel");
            buttonCancel.UseVisualStyleBackColor = true;

            // AcceptButton and CancelButton map Enter and Esc to the OK and Cancel buttons, so the
            // keyboard gives the same results as clicks.
            this.AcceptButton = buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = buttonCancel;
            this.ClientSize = new System.Drawing.Size(270, 103);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.textValue);
            this.Controls.Add(this.label);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = Caption;

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Returns true and overwrites s_val with the edited text only when the dialog ends with
        /// OK. Cancel, Esc or closing the window return false and leave s_val as it was passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Query(string Caption, string Text, ref string s_val)
        {
            InputBox oForm = new InputBox(Caption, Text);

            // Filling the box with s_val lets the caller propose a default, and lets InputValue
            // show the rejected text again.
            oForm.textValue.Text = s_val;

            if (oForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return false;

            s_val = oForm.textValue.Text;
            return true;
        }

        #endregion

        /// <summary>
        /// On success, value receives the parsed number and true is returned; on cancel, false is
        /// returned and value is unchanged. Both bounds are inclusive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool InputValue(string Caption, string Text, string prefix, string format, ref int value, int min, int max)
        {
            int i = value;

            // The first text shown is prefix followed by value in the given format; for example,
            // prefix "#" and format "X" show 255 as #FF, which the '#' branch parses back.
            String str = prefix + value.ToString(format);
            bool OK;

            do
            {
                OK = true;
                // str keeps the user's last entry between passes, so after an error the dialog
                // reopens with that entry instead of the starting value.
                if (!InputBox.Query(Caption, Text, ref str))
                    return false;
                try
                {
                    String text = str.Trim();
                    // A leading '#' or a lowercase '0x' selects base 16; for example, "0x1F" loses
                    // two characters and "1F" parses as 31. Any other text is read as decimal, so
                    // "0X1F" fails.
                    if ((text.Length > 0) && (text[0] == '#'))
                    {
                        text = text.Remove(0, 1);
                        i = Convert.ToInt32(text, 16);
                    }
                    else if ((text.Length > 1) && (text[1] == 'x') && (text[0] == '0'))
                    {
                        text = text.Remove(0, 2);
                        i = Convert.ToInt32(text, 16);
                    }
                    else
                        i = Convert.ToInt32(text, 10);
                }
                catch
                {
                    // Any parse failure, such as letters in decimal text or a decimal number
                    // beyond Int32, shows the invalid-value message and forces another pass.
                    System.Windows.Forms.MessageBox.Show(RadarUtils.GetResStr("repInputInvalidValue"), RadarUtils.GetResStr("exprt_InputCaption"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    OK = false;
                }

                // The range check runs in every pass. For example, with min 0 and max 100, an
                // entry of 150 shows the range message with both bounds and loops again.
                if ((i < min) || (i > max))
                {
                    System.Windows.Forms.MessageBox.Show(String.Format(RadarUtils.GetResStr("repInputInvalidRange"), min, max),
                        RadarUtils.GetResStr("exprt_InputCaption"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    OK = false;
                }
            }
            while (!OK);

            // value is written only after a pass clears both checks.
            value = i;

            return true;
        }
    }
}
