/*
 * Code-behind for a user control that shows a title and a message. Both properties read and write
 * the Text of the markup's named elements, title and message, so no separate field holds them.
 */
using System.Windows.Controls;

namespace Telerik.Examples.WP.MessageBox
{
    public partial class CustomHeaderedContentControl : UserControl
    {
      public CustomHeaderedContentControl()
        {
            InitializeComponent();
        }

      public string Title
      {
          get
          {
              return this.title.Text;
          }
          set
          {
              this.title.Text = value;
          }
      }

      public string Message
      {
          get
          {
              return this.message.Text;
          }
          set
          {
              this.message.Text = value;
          }
      }
    }
}
