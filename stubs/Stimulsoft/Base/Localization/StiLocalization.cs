// Stand-in for the Stimulsoft reporting library: UI texts from XML localization files
// (<Localization language=".." cultureName=".." version=".."><Category Key="text" .../></Localization>),
// with the built-in English file as fallback.
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Stimulsoft.Base.Localization
{
    public static class StiLocalization
    {
        private static readonly Dictionary<string, string> defaults =
            Read(XElement.Load(typeof(StiLocalization).Assembly.GetManifestResourceStream("Stimulsoft.Localization.en.xml")));
        private static Dictionary<string, string> texts = new Dictionary<string, string>();
        private static string localization = string.Empty;

        static StiLocalization()
        {
            StiSettings.Load();
            Localization = StiSettings.Get("Localization", "FileName", string.Empty);
        }

        /// <summary>File name of the active localization file in the localization folder; empty for the built-in texts.</summary>
        public static string Localization
        {
            get { return localization; }
            set
            {
                localization = value ?? string.Empty;
                var path = Path.Combine(StiConfig.GetDirectoryLocalization(), localization);
                texts = localization.Length > 0 && File.Exists(path) ? Read(XElement.Load(path)) : new Dictionary<string, string>();
            }
        }

        public static string Get(string category, string key)
        {
            string text;
            if (texts.TryGetValue(category + "." + key, out text) || defaults.TryGetValue(category + "." + key, out text)) return text;
            return key;
        }

        /// <summary>Reads the language, culture and version of a localization file; all null when it is not one.</summary>
        public static void GetParam(string file, out string name, out string culture, out string version)
        {
            name = culture = version = null;
            try
            {
                var root = XElement.Load(Path.Combine(StiConfig.GetDirectoryLocalization(), file));
                if (root.Name != "Localization") return;
                name = (string)root.Attribute("language");
                culture = (string)root.Attribute("cultureName");
                version = (string)root.Attribute("version");
            }
            catch (XmlException)
            {
            }
        }

        private static Dictionary<string, string> Read(XElement root)
        {
            var result = new Dictionary<string, string>();
            foreach (var category in root.Elements())
                foreach (var key in category.Attributes())
                    result[category.Name.LocalName + "." + key.Name.LocalName] = key.Value;
            return result;
        }
    }
}
