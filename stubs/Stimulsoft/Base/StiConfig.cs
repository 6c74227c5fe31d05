// Stand-in for the Stimulsoft reporting library: where the localization files are kept.
using System;
using System.IO;

namespace Stimulsoft.Base
{
    public static class StiConfig
    {
        public static string GetDirectoryLocalization()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Localization");
        }
    }
}
