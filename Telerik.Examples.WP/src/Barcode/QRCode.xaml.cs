/*
 * Shows contact details as a QR code and can pin that code to a live tile. The three text boxes
 * share one Contact instance as their DataContext. When the page loads, values from the tile's
 * query string fill the fields and render a code right away. A click on the generate button hides
 * the placeholders after the first valid entry. Generating sets the pin image, and OnPin accepts a
 * tap only once that image is set; the tile it creates carries the contact in a URI that
 * PopulateFields can read back.
 */
namespace Telerik.Examples.WP.Barcode
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using Telerik.Windows.Controls;

    public partial class QRCode : UserControl
    {
        /// <summary>
        /// Shared by the three text boxes and read by ValidateData, OnGenerateCode and CreateUri.
        /// </summary>
        private readonly Contact contact = new Contact();
        /// <summary>
        /// Relative image path; OnPin compares the pin image's URI with this exact string.
        /// </summary>
        private readonly string pin = "Images\\pin.png";

        public QRCode()
        {
            InitializeComponent();

            this.Loaded += this.OnLoaded;

            this.nameTextBox.DataContext = this.contact;
            this.phoneTextBox.DataContext = this.contact;
            this.mailTextBox.DataContext = this.contact;


            // This handler detaches itself after its first valid click, so the placeholders are
            // hidden only once.
            this.generateCode.Click += this.HideInitialUI;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Assumes the DataContext is an ExampleViewModel; any other type makes this cast
            // throw.
            var viewModel = (QSF.WP.ExampleViewModel)this.DataContext;
            PopulateFields(viewModel.NavigationInfo.TileQueryString);

        }

        private void PopulateFields(IDictionary<string, string> queryString)
        {
            // With no query string, the placeholders stay visible and no code is rendered.
            if (queryString == null)
            {
                return;
            }
            string value;

            // Each key found fills its field and hides that field's placeholder; a missing key
            // leaves the field as it was.
            if (queryString.TryGetValue("Name", out value))
            {
                this.name.Text = value;
                this.namePlaceholder.Opacity = 0;
            }

            if (queryString.TryGetValue("Phone", out value))
            {
                this.phone.Text = value;
                this.phonePlaceholder.Opacity = 0;
            }

            if (queryString.TryGetValue("Email", out value))
            {
                this.email.Text = value;
                this.emailPlaceholder.Opacity = 0;
            }

            // Built from the displayed texts rather than from the shared contact, so missing keys
            // use whatever those fields already held.
            var contactTile = new Contact { Name = this.name.Text, Email = this.email.Text, Phone = this.phone.Text };
            this.qrCode.Text = contactTile.AllData;
            this.qrCode.Opacity = 1;
            this.qrPlaceholder.Opacity = 0;

        }

        private void HideInitialUI(object sender, RoutedEventArgs e)
        {
            // Nothing happens until at least one field has a value, and the handler stays attached
            // for the next click.
            if (!this.ValidateData())
            {
                return;
            }
            this.generateCode.Click -= this.HideInitialUI;
            this.namePlaceholder.Opacity = 0;
            this.phonePlaceholder.Opacity = 0;
            this.emailPlaceholder.Opacity = 0;
            this.qrPlaceholder.Opacity = 0;
            this.qrCode.Opacity = 1;
        }

        private void OnGenerateCode(object sender, RoutedEventArgs e)
        {
            // Stops here when all three contact values are empty.
            if (!this.ValidateData())
            {
                return;
            }
            this.name.Text = this.contact.Name;
            this.email.Text = this.contact.Email;
            this.phone.Text = this.contact.Phone;

            this.qrCode.Text = this.contact.AllData;

            // Sets the image that OnPin checks, which enables pinning.
            this.pinImage.Source = new BitmapImage(new Uri(this.pin, UriKind.Relative));
        }

        private bool ValidateData()
        {
            // True if any one value is non-empty: Name "", Email null, Phone "5" gives true.
            return !string.IsNullOrEmpty(this.contact.Name) || !string.IsNullOrEmpty(this.contact.Email) || !string.IsNullOrEmpty(this.contact.Phone);
        }

        private void OnPin(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Taps are ignored until OnGenerateCode has set the pin image.
            if (this.pinImage.Source == null)
            {
                return;
            }
            if ((this.pinImage.Source as BitmapImage).UriSource.OriginalString != this.pin)
            {
                return;
            }

            // The QR code element becomes the tile's visual, and the URI holds the current contact
            // values.
            LiveTileHelper.CreateOrUpdateTile(new RadExtendedTileData() { VisualElement = this.qrCode }, this.CreateUri());
        }

        /// <summary>
        /// Creates the URI shown on the Tile tap.
        /// </summary>
        private Uri CreateUri()
        {
            var examplePath = "Barcode.QRCode";

            var builder = new System.Text.StringBuilder();

            // The values are appended as they are. For example, Name "Ann", Phone "5" and Email
            // "x" give "/MainPage.xaml?ExamplePath=Barcode.QRCode&Name=Ann&Phone=5&Email=x", and
            // these keys match the ones PopulateFields reads.
            builder.Append("/MainPage.xaml");
            builder.Append("?ExamplePath=");
            builder.Append(examplePath);
            builder.Append("&Name=");
            builder.Append(this.contact.Name);
            builder.Append("&Phone=");
            builder.Append(this.contact.Phone);
            builder.Append("&Email=");
            builder.Append(this.contact.Email);

            return new Uri(builder.ToString(), UriKind.RelativeOrAbsolute);
        }
    }
}
