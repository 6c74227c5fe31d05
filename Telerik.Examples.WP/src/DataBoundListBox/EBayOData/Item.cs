using System.ComponentModel;
using System.Data.Services.Common;

namespace Telerik.Examples.WP.EBayOData
{
    /// <summary>
    /// An item offered on eBay, as the OData feed delivers it. GalleryUrl notifies, because a
    /// picture that fails to load is replaced by a local one.
    /// </summary>
    [DataServiceKey("ItemId")]
    public class Item : INotifyPropertyChanged
    {
        private string galleryUrl;

        public event PropertyChangedEventHandler PropertyChanged;

        public string ItemId { get; set; }
        public string Title { get; set; }

        public string GalleryUrl
        {
            get { return this.galleryUrl; }
            set
            {
                this.galleryUrl = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("GalleryUrl"));
                }
            }
        }
    }
}
