/*
 * Code-behind for a page whose two buttons open RadMessageBox dialogs. One is a plain OK/Cancel
 * confirmation. The other uses three CustomHeaderedContentControl instances as button contents and
 * a callback that tells the chosen button apart by its Title.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.MessageBox
{
    public partial class FirstLook : UserControl
    {
        public FirstLook()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The last argument is null, so no callback receives the result of this confirmation.
            RadMessageBox.Show("Delete project", MessageBoxButtons.OKCancel, "Are you sure you want to delete the project with its content?", "Delete content", false, true, HorizontalAlignment.Stretch, VerticalAlignment.Top, null);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            CustomHeaderedContentControl[] buttonContents = new CustomHeaderedContentControl[] 
            {
                new CustomHeaderedContentControl { Title = "Save", Message = "This message will be saved to your drafts folder." },
                new CustomHeaderedContentControl { Title = "Discard", Message = "This message will be deleted from your phone." },
                new CustomHeaderedContentControl { Title = "Cancel", Message = "Return to the message for further editing."}
            };

            RadMessageBox.Show(buttonContents, "Close", "You are about to close the mail client. What do you want to do with the message?", null,  false, false, HorizontalAlignment.Stretch, VerticalAlignment.Top, args =>
             {
                 // The callback returns early when no clicked button is reported, before the cast
                 // below would dereference it.
                 if (args.ClickedButton == null)
                     return;

                 // Content is cast back to the control type because each button was given one of
                 // the array's controls. The Title checks below must match the strings set in that
                 // array.
                 var buttonContent = (CustomHeaderedContentControl)args.ClickedButton.Content;

                 if (buttonContent.Title == "Save")
                 {
                      // Handle Save
                 }

                 if (buttonContent.Title == "Discard")
                 {
                     // Handle Discard
                 }

                 if (buttonContent.Title == "Cancel")
                 {
                     // Handle Cancel
                 }
             });
        }
    }
}
