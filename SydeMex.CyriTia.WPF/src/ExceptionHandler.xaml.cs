/*
 * Shows an exception in a modal window with localized labels. The window gives the exception's
 * type and message, plus a text block with its stack trace followed by the type, message and stack
 * trace of each inner exception. ShowException builds and fills the window, the copy button
 * rebuilds a report from the current box contents, and OK closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Interaction logic for ExceptionHandler.xaml
    /// </summary>
    internal partial class ExceptionHandler : Window
    {
        public ExceptionHandler()
        {
            this.InitializeComponent();
            Icon = RadarExtensions.GetAppMainWinIcon(this);
            btOk.Content = RadarUtils.GetResStr("rsOk");
            btCopyClipboard.Content = RadarUtils.GetResStr("rsCopyToClipboard");
            lbMessage.Text = RadarUtils.GetResStr("rsErrorMessage");
            lbExceptionText.Text = RadarUtils.GetResStr("rsAdditionalInfo");
        }

        internal static void ShowException(Exception ex, TCustomOLAPGrid grid)
        {
            // Exception for methods invocation via reflection
            while (ex is TargetInvocationException && ex.InnerException != null)
                ex = ex.InnerException;

            var eh = new ExceptionHandler();

            // After unwrapping, a TargetInvocationException around an InvalidOperationException
            // around an ArgumentException gives a header naming InvalidOperationException. The
            // ArgumentException then appears in the inner-exception section below.
            eh.lbExceptionText.Text = String.Format(RadarUtils.GetResStr("rsExceptionRaised"), ex.GetType().FullName);
            eh.tbMessage.Text = ex.Message;
            StringBuilder sb = new StringBuilder("Stack trace:");
            sb.AppendLine();
            sb.Append(ex.StackTrace);
            // Starts from the first inner exception so the outer one shown above is not repeated.
            // Each pass adds a separator block and goes one level deeper, stopping when
            // InnerException is null.
            ex = ex.InnerException;
            while (ex != null)
            {
                sb.AppendLine();
                sb.AppendLine("-------------");
                sb.AppendLine();
                sb.Append("Inner exception: " + ex.GetType().FullName);
                sb.AppendLine();
                sb.Append("Message:");
                sb.AppendLine();
                sb.Append(ex.Message);
                sb.AppendLine();
                sb.AppendLine();
                sb.Append("Stack trace:");
                sb.AppendLine();
                sb.Append(ex.StackTrace);
                ex = ex.InnerException;
            }
            eh.tbErrorStack.Text = sb.ToString();
            eh.ShowDialog();
        }

        private void btCopyClipboard_Click(object sender, RoutedEventArgs e)
        {
            // Built from the current text of the labels and boxes, so the copied report matches
            // what the window shows.
            StringBuilder sb = new StringBuilder(lbExceptionText.Text);
            sb.AppendLine();
            sb.AppendLine(tbMessage.Text);
            sb.AppendLine();
            sb.AppendLine("Stack trace:");
            sb.AppendLine(tbErrorStack.Text);
            System.Windows.Clipboard.SetText(sb.ToString());
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }

}
