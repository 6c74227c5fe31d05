// Stand-in for the Stimulsoft reporting library: user settings kept in an XML file under the application data folder.
using System;
using System.IO;
using System.Xml.Linq;

namespace Stimulsoft.Base
{
    public static class StiSettings
    {
        private static readonly string file = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Stimulsoft", "Stimulsoft.Report.Settings.xml");
        private static XElement settings = new XElement("Settings");

        public static void Load()
        {
            settings = File.Exists(file) ? XElement.Load(file) : new XElement("Settings");
        }

        public static void Set(string section, string key, object value)
        {
            var element = settings.Element(section);
            if (element == null) settings.Add(element = new XElement(section));
            element.SetElementValue(key, value);
        }

        public static string Get(string section, string key, string defaultValue)
        {
            return settings.Element(section)?.Element(key)?.Value ?? defaultValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            settings.Save(file);
        }
    }
}
