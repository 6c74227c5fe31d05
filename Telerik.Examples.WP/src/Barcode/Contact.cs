namespace Telerik.Examples.WP.Barcode
{
    /// <summary>
    /// The contact that the QR code carries; the text boxes edit it through bindings.
    /// </summary>
    public class Contact
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }

        /// <summary>The contact as a MECARD text, the form phone readers take as a contact.</summary>
        public string AllData
        {
            get { return string.Format("MECARD:N:{0};TEL:{1};EMAIL:{2};;", this.Name, this.Phone, this.Email); }
        }
    }
}
