/*
 * Wraps the Visual Basic input box and the WPF message box so that a missing caption is filled in
 * first, using the main window's title when there is one and otherwise a resource string.
 */
using System.Windows;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF {
    internal static class Windows {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string InputBox(string Prompt, string Title = "", string DefaultResponse = "", int XPos = -1, int YPos = -1) {
            Title = RefreshTitle(Title);
            return Microsoft.VisualBasic.Interaction.InputBox(Prompt, Title, DefaultResponse, XPos, YPos);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string RefreshTitle(string Title) {
            if (string.IsNullOrEmpty(Title) && Application.Current != null && Application.Current.MainWindow != null) {
                Title = Application.Current.MainWindow.Title;
            }
            // Only a null title reaches this fallback, so an empty title passed in with no main
            // window stays empty.
            Title = Title ?? SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("rsOLAPTitle");
            return Title;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Show(string messageBoxText, string caption = null, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None) {
            caption = RefreshTitle(caption);
            MessageBox.Show(messageBoxText, caption, button, icon);
        }
    }
}
