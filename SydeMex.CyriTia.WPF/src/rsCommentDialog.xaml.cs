/*
 * Shows a small window that prompts for a cell comment, with button captions, prompt text and
 * title taken from resource strings. UserClosed tells the caller whether OK ended the dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    public partial class CommentDialog : Window
    {

        /// <summary>
        /// Stays false unless OK is clicked, so closing from the title bar reads the same as
        /// Cancel.
        /// </summary>
        private bool userClosed = false;
        public CommentDialog()
        {
            InitializeComponent();
            this.Icon = this.GetAppMainWinIcon();
            this.btOk.Content = RadarUtils.GetResStr("rsOk");
            this.btOk.Click += new RoutedEventHandler(btOk_Click);
            this.btCancel.Content = RadarUtils.GetResStr("rsCancel");
            this.btCancel.Click += new RoutedEventHandler(btCancel_Click);

            // The prompt is the text box's initial content, so it remains as the text if the user
            // confirms without editing.
            this.tbText.Text = RadarUtils.GetResStr("rsCommentCellPrompt");

            Title = RadarUtils.GetResStr("rsCommentDialogName");

            // These are set after InitializeComponent, so they override any size given in markup.
            this.Width = 350;
            this.Height = 225;
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            userClosed = false;
            this.Close();
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            userClosed = true;
            this.Close();
        }

        public bool UserClosed
        {
            get
            {
                return this.userClosed;
            }
        }
    }
}
