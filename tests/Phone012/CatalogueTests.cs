using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Threading;
using System.Xml.Linq;
using Telerik.Examples.Data;
using Telerik.Examples.WP.Chart;
using Xunit;

namespace Tests.Phone012
{
    /// <summary>
    /// The example catalogue embedded in the examples program, read as plain XML: 005's loader and
    /// the example classes need WPF, which Mono lacks, so class names are read from the metadata.
    /// </summary>
    public class CatalogueTests
    {
        // A plain class of the program: loading it needs no WPF assembly.
        static readonly Assembly Program = typeof(ChartBusinessObject).Assembly;

        static XElement Load(string name)
        {
            using (Stream stream = Program.GetManifestResourceStream("Telerik.Examples.WP." + name))
                return XElement.Load(stream);
        }

        static IEnumerable<string> ContentTypes()
        {
            return Load("Examples.xml").Descendants("Example").Select(e => (string)e.Attribute("ContentType"));
        }

        [Fact]
        public void EveryContentTypeNamesAClassOfTheProgram()
        {
            HashSet<string> classes;
            using (var pe = new PEReader(File.OpenRead(Program.Location)))
            {
                MetadataReader md = pe.GetMetadataReader();
                classes = new HashSet<string>(md.TypeDefinitions.Select(md.GetTypeDefinition)
                    .Select(t => md.GetString(t.Namespace) + "." + md.GetString(t.Name)));
            }

            // ExampleViewModel.CreateContent creates "Telerik.Examples.WP." + ContentType.
            Assert.DoesNotContain(ContentTypes(), type => !classes.Contains("Telerik.Examples.WP." + type));
        }

        [Fact]
        public void EveryExampleFindsItsOwnDescription()
        {
            // ExampleViewModel takes the first resource whose name contains "<ContentType>.txt".
            string[] resources = Program.GetManifestResourceNames();
            Assert.DoesNotContain(ContentTypes().Select(type => type + ".txt"),
                file => resources.FirstOrDefault(r => r.Contains(file)) != "Telerik.Examples.WP.Descriptions." + file);
        }

        [Fact]
        public void EveryWhatsInKeyNamesAnExample()
        {
            // Keys are "group header_example header"; MainViewModel silently skips unknown ones.
            var keys = Load("Examples.xml").Elements("ExampleGroup")
                .SelectMany(g => g.Elements("Example").Select(e => (string)g.Attribute("HeaderText") + "_" + (string)e.Attribute("HeaderText")));
            Assert.Empty(Load("WhatsIn.xml").Element("Examples").Elements("Example").Select(e => (string)e.Attribute("Key")).Except(keys));
        }

        [Fact]
        public void PhotoServiceOutOfReachRaisesRequestFailed()
        {
            // The photo examples show their error state on RequestFailed; no page is delivered.
            string address = FiveHundredPxAPI.PhotosAddress;
            var failed = new ManualResetEventSlim();
            bool delivered = false;
            EventHandler onFailed = (sender, e) => failed.Set();
            FiveHundredPxAPI.PhotosAddress = "http://photos.invalid/v1/photos";
            FiveHundredPxAPI.RequestFailed += onFailed;
            try
            {
                FiveHundredPxAPI.BeginGetPhotosByCategory("popular", 1, context => delivered = true);
                Assert.True(failed.Wait(TimeSpan.FromSeconds(60)));
                Assert.False(delivered);
            }
            finally
            {
                FiveHundredPxAPI.RequestFailed -= onFailed;
                FiveHundredPxAPI.PhotosAddress = address;
            }
        }
    }
}
