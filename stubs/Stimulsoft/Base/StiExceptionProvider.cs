// Stand-in for the Stimulsoft reporting library: shows an error to the user in the selected GUI mode.
using System;
using Stimulsoft.Report;
using Stimulsoft.Report.Helper;

namespace Stimulsoft.Base
{
    public static class StiExceptionProvider
    {
        public static void Show(Exception exception)
        {
            if (StiSelectGuiHelper.GuiMode == StiGuiMode.Wpf)
                System.Windows.MessageBox.Show(exception.Message, exception.GetType().Name,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            else
                System.Windows.Forms.MessageBox.Show(exception.Message, exception.GetType().Name,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }
    }
}
