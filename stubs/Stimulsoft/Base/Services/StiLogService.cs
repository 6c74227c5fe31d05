// Stand-in for the Stimulsoft reporting library: appends log lines to a file in the temp folder.
using System;
using System.IO;

namespace Stimulsoft.Base.Services
{
    public static class StiLogService
    {
        private static readonly string file = Path.Combine(Path.GetTempPath(), "Stimulsoft.Report.log");

        public static void Write(Type type, string message)
        {
            File.AppendAllText(file, DateTime.Now.ToString("u") + " " + type.FullName + ": " + message + Environment.NewLine);
        }

        public static void Write(Type type, Exception exception)
        {
            Write(type, exception.ToString());
        }
    }
}
