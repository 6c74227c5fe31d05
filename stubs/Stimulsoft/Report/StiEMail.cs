// Stand-in for the Stimulsoft reporting library: hands a saved file to the user's mail program (mailto: link;
// mailto cannot attach files, so the message names the file to attach).
using System;
using System.Diagnostics;
using System.IO;

namespace Stimulsoft.Report
{
    internal static class StiEMail
    {
        internal static void Send(string file)
        {
            Process.Start("mailto:?subject=" + Uri.EscapeDataString(Path.GetFileName(file)) +
                "&body=" + Uri.EscapeDataString("Attached: " + file));
        }
    }
}
