// Stand-in for the Windows Phone platform: the application's settings dictionary, saved to a file
// in the user's isolated store of this program (one store per program) and read back at start.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace System.IO.IsolatedStorage
{
    public sealed partial class IsolatedStorageSettings
    {
        const string FileName = "__ApplicationSettings.xml";
        static IsolatedStorageSettings applicationSettings;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings => applicationSettings ?? (applicationSettings = Load());

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key) => values.ContainsKey(key);

        public void Add(string key, object value) => values.Add(key, value);

        /// <summary>
        /// Values reach the file only through Save here; the phone also saves them when the
        /// application closes.
        /// </summary>
        public void Save()
        {
            var root = new XElement("Settings");
            foreach (var pair in values)
            {
                var item = new XElement("Item", new XAttribute("Key", pair.Key));
                if (pair.Value != null)
                {
                    var value = new XDocument();
                    using (var writer = value.CreateWriter())
                        new DataContractSerializer(pair.Value.GetType()).WriteObject(writer, pair.Value);
                    item.Add(new XAttribute("Type", pair.Value.GetType().AssemblyQualifiedName), value.Root);
                }
                root.Add(item);
            }
            using (var store = IsolatedStorageFile.GetUserStoreForDomain())
            using (var stream = store.CreateFile(FileName))
                root.Save(stream);
        }

        static IsolatedStorageSettings Load()
        {
            var settings = new IsolatedStorageSettings();
            using (var store = IsolatedStorageFile.GetUserStoreForDomain())
            {
                if (!store.FileExists(FileName))
                    return settings;
                using (var stream = store.OpenFile(FileName, FileMode.Open))
                    foreach (var item in XElement.Load(stream).Elements("Item"))
                    {
                        var type = (string)item.Attribute("Type");
                        settings.values[(string)item.Attribute("Key")] = type == null ? null
                            : new DataContractSerializer(Type.GetType(type, true)).ReadObject(item.Elements().First().CreateReader());
                    }
            }
            return settings;
        }
    }
}
