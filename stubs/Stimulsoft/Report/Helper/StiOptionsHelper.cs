// Stand-in for the Stimulsoft reporting library: sets StiOptions from XML whose element path names the option,
// e.g. <StiOptions><Viewer><Windows><ShowInTaskbar>true</ShowInTaskbar></Windows></Viewer></StiOptions>.
// Elements that name no option of this stand-in are skipped.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Stimulsoft.Report.Helper
{
    public static class StiOptionsHelper
    {
        public static void LoadOptions(Stream stream)
        {
            var root = XElement.Load(stream);
            foreach (var element in root.Descendants().Where(e => !e.HasElements))
            {
                Type type = typeof(StiOptions);
                foreach (var parent in element.Ancestors().TakeWhile(e => e != root).Reverse())
                    type = type?.GetNestedType(parent.Name.LocalName);
                var property = type?.GetProperty(element.Name.LocalName, BindingFlags.Public | BindingFlags.Static);
                if (property != null)
                    property.SetValue(null, Convert.ChangeType(element.Value, property.PropertyType, CultureInfo.InvariantCulture));
            }
        }
    }
}
