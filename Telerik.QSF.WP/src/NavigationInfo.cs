/*
 * Describes one navigation target: page URI, display text, margin, an optional bullet image, an
 * enabled flag, load parameters and tile query values. View models build one and pass it to
 * MainViewModel.NavigateTo. The bullet bitmap is created only when Image is first read while
 * ShowImage is true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Telerik.QSF.WP
{
    public class NavigationInfo
    {
        private string pageUri;
        /// <summary>
        /// Defaults to false because no constructor sets it.
        /// </summary>
        private bool enabled;
        /// <summary>
        /// Stays null unless set. OnlineResourceViewModel stores its URI here as a one-element
        /// array.
        /// </summary>
        private object[] loadParams;
        private string text;
        private Thickness margin;
        private bool showImage;
        private BitmapSource image;

        /// <summary>
        /// Uses an empty page URI and empty text. Callers set PageUri later.
        /// </summary>
        public NavigationInfo() 
            :this(string.Empty, string.Empty)
        {
           
        }
        public NavigationInfo(string pageUri)
            : this(pageUri, string.Empty)
        {
        }

        public NavigationInfo(string pageUri, string text)
        {
            this.pageUri = pageUri;
            this.text = text;
            // Every instance starts with a 10-unit left margin and the image shown.
            this.margin = new Thickness(10, 0, 0, 0);
            this.showImage = true;
        }
        public bool ShowImage
        {
            get
            {
                return this.showImage;
            }
            set
            {
                this.showImage = value;
            }
        }
        public ImageSource Image
        {
            get
            {
                // Returns null while the image is hidden, and does so without creating the bitmap.
                if (!this.showImage)
                {
                    return null;
                }

                // The bitmap is cached after the first read, so turning ShowImage off and on again
                // reuses the same instance.
                if (this.image == null)
                {
                    this.image = new BitmapImage(new Uri("/Images/bullet.png", UriKind.Relative));
                }

                return this.image;
            }
        }
        public Thickness Margin
        {
            get
            {
                return this.margin;
            }
            set
            {
                this.margin = value;
            }
        }
        public string PageUri
        {
            get
            {
                return this.pageUri;
            }
            set
            {
                this.pageUri = value;
            }
        }
        public bool Enabled 
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        public object[] LoadParams
        {
            get
            {
                return this.loadParams;
            }
            set
            {
                this.loadParams = value;
            }
        }

        /// <summary>
        /// Null unless a caller assigns it.
        /// </summary>
        public IDictionary<string, string> TileQueryString { get; set; }
    }
}
