// Stand-in for the Stimulsoft reporting library: WinForms dialog asking the password of an encrypted file.
using System.Windows.Forms;

namespace Stimulsoft.Report
{
    public class StiLoadPasswordForm : Form
    {
        private readonly Label label = new Label { Dock = DockStyle.Top, AutoEllipsis = true };
        private readonly TextBox textBox = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true };

        public StiLoadPasswordForm()
        {
            Text = "Password";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(320, 80);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            Controls.AddRange(new Control[] { textBox, label, buttons });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string FileName
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public string Password => textBox.Text;
    }
}
