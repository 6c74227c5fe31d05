/*
 * Writes an ApplicationSettings object into memory with XmlSerializer, reads it back and checks
 * that the favorites, search text, selection indexes and saved version all survive the round trip.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Telerik.QSF.WP;
using Xunit;

namespace Tests.Phone
{
    public class ApplicationSettingsTests
    {
        // Same serializer, writer and reader calls as MainViewModel.SaveSettings/LoadSettings use for settings.xml.
        [Fact]
        public void SettingsSurviveTheSettingsFileRoundTrip()
        {
            var settings = new ApplicationSettings { SearchString = "chart", SelectedExampleGroupIndex = 3, SelectedExampleIndex = 1, LastSavedVersion = "Q1 2013 WP8" };
            // Favorites is used right after construction, so the constructor has to create the
            // list.
            settings.Favorites.Add("Chart_Pie");
            settings.Favorites.Add("Gauge_Radial");
            var serializer = new XmlSerializer(typeof(ApplicationSettings));
            var stream = new MemoryStream();
            serializer.Serialize(XmlWriter.Create(stream), settings);
            // Rewinds the stream so that deserialization reads from the start.
            stream.Position = 0;

            var loaded = (ApplicationSettings)serializer.Deserialize(XmlReader.Create(stream));

            Assert.Equal(new[] { "Chart_Pie", "Gauge_Radial" }, loaded.Favorites);
            Assert.Equal("chart", loaded.SearchString);
            Assert.Equal(3, loaded.SelectedExampleGroupIndex);
            Assert.Equal(1, loaded.SelectedExampleIndex);
            Assert.Equal("Q1 2013 WP8", loaded.LastSavedVersion);
        }
    }
}
