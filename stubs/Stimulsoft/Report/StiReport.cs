// Stand-in for the Stimulsoft reporting library: a report holds the template text read from its file and
// its rendered pages. There is no report engine: rendering makes one page per form-feed-separated part of
// the template. Documents are XML (<Document><Page Width=".." Height="..">text</Page>...</Document>).
// .mrz/.mdz files are GZip-compressed; .mrx/.mdx files are AES-encrypted (16-byte salt, then the
// ciphertext; key and IV derived from the password with PBKDF2, 10000 rounds).
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using Stimulsoft.Report.Viewer;

namespace Stimulsoft.Report
{
    public class StiReport
    {
        internal string ReportFile { get; private set; }
        internal string ReportText { get; private set; }
        public List<StiPage> RenderedPages { get; } = new List<StiPage>();

        internal string ReportName => ReportFile == null ? "Report" : Path.GetFileNameWithoutExtension(ReportFile);

        public void Load(string path)
        {
            LoadTemplate(path, null);
        }

        public void LoadEncryptedReport(string path, string password)
        {
            LoadTemplate(path, password);
        }

        public void LoadDocument(string path)
        {
            LoadPages(path, null);
        }

        public void LoadEncryptedDocument(string path, string password)
        {
            LoadPages(path, password);
        }

        /// <summary>Renders the template into pages; rendering here is immediate, so there is no progress to show.</summary>
        public void RenderWithWpf(bool showProgress)
        {
            RenderedPages.Clear();
            RenderedPages.AddRange((ReportText ?? string.Empty).Split('\f').Select(text => new StiPage { Text = text }));
        }

        public void ShowWithWpf(bool dialogWindow)
        {
            if (RenderedPages.Count == 0) RenderWithWpf(false);
            var viewer = new StiWpfViewerControl();
            var window = new Window
            {
                Title = ReportName,
                Width = 900,
                Height = 700,
                Content = viewer,
                ShowInTaskbar = StiOptions.Viewer.Windows.ShowInTaskbar
            };
            viewer.Close += (sender, e) => window.Close();
            viewer.Report = this;
            if (dialogWindow) window.ShowDialog();
            else window.Show();
        }

        internal void SaveDocument(string path)
        {
            var document = new XElement("Document", RenderedPages.Select(page => new XElement("Page",
                new XAttribute("Width", page.PageWidth), new XAttribute("Height", page.PageHeight), page.Text)));
            var bytes = Encoding.UTF8.GetBytes(document.ToString());
            using (var file = File.Create(path))
            using (var stream = IsCompressed(path) ? new GZipStream(file, CompressionMode.Compress) : (Stream)file)
                stream.Write(bytes, 0, bytes.Length);
        }

        private void LoadTemplate(string path, string password)
        {
            ReportText = Read(path, password);
            ReportFile = path;
            RenderedPages.Clear();
        }

        private void LoadPages(string path, string password)
        {
            var document = XElement.Parse(Read(path, password));
            RenderedPages.Clear();
            RenderedPages.AddRange(document.Elements("Page").Select(page => new StiPage
            {
                Text = page.Value,
                PageWidth = (double?)page.Attribute("Width") ?? 794,
                PageHeight = (double?)page.Attribute("Height") ?? 1123
            }));
            ReportFile = path;
        }

        private static bool IsCompressed(string path)
        {
            var extension = Path.GetExtension(path).ToLowerInvariant();
            return extension == ".mrz" || extension == ".mdz";
        }

        private static string Read(string path, string password)
        {
            Stream stream = File.OpenRead(path);
            if (password != null)
            {
                var salt = new byte[16];
                if (stream.Read(salt, 0, salt.Length) != salt.Length) throw new InvalidDataException("The file is not an encrypted report: " + path);
                var derived = new Rfc2898DeriveBytes(password, salt, 10000);
                var aes = Aes.Create();
                stream = new CryptoStream(stream, aes.CreateDecryptor(derived.GetBytes(32), derived.GetBytes(16)), CryptoStreamMode.Read);
            }
            var buffer = new MemoryStream();
            using (stream) stream.CopyTo(buffer);
            buffer.Position = 0;
            if (buffer.Length > 2 && buffer.GetBuffer()[0] == 0x1f && buffer.GetBuffer()[1] == 0x8b)
            {
                var unpacked = new MemoryStream();
                using (var zip = new GZipStream(buffer, CompressionMode.Decompress)) zip.CopyTo(unpacked);
                buffer = unpacked;
                buffer.Position = 0;
            }
            using (var reader = new StreamReader(buffer, Encoding.UTF8, true)) return reader.ReadToEnd();
        }
    }
}
