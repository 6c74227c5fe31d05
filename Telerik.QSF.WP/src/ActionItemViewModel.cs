/*
 * Abstract base for list items shown with a header, descriptions, an image and a brush, whose
 * subclasses decide what Execute does. The image is loaded lazily from an embedded resource named
 * by the logos prefix plus ImageName, then cached. None of the setters raise PropertyChanged, so
 * bindings see only the values present when they first read.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Telerik.QSF.WP
{
    /// <summary>
    /// Represents a view model which exposes commanding logic and properties required by specific views
    /// </summary>
    public abstract class ActionItemViewModel : ViewModelBase
    {
        private readonly string LogosPath = "Telerik.Examples.WP.Images.Logos.";
        private ImageSource image;
        private string headerText;
        private string description;
        private string imageName;
        private string shortDescription;

        /// <summary>
        /// Defines the logic which should execute when the command is invoked
        /// </summary>
        public abstract void Execute(params object[] parameters);

        public virtual Brush AssociatedBrush
        {
            get
            {
                // Returns a new transparent brush on each read; subclasses override it to supply a
                // real colour.
                return new SolidColorBrush(Colors.Transparent);
            }
        }
        public virtual string HeaderText
        {
            get { return this.headerText; }
            set { this.headerText = value; }
        }

        public virtual string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public virtual string ShortDescription
        {
            get { return this.shortDescription; }
            set { this.shortDescription = value; }
        }

        public virtual ImageSource Image
        {
            get
            {
                // An image assigned through the setter, or one already loaded, wins over
                // ImageName.
                if (this.image != null)
                {
                    return this.image;
                }

                if (!string.IsNullOrEmpty(this.ImageName))
                {
                    var source = new BitmapImage();
                    // Resources are looked up in the assembly of the running Application's type,
                    // not in the assembly of this class.
                    var assembly = Application.Current.GetType().Assembly;
                    using (var stream = assembly.GetManifestResourceStream(LogosPath + this.ImageName))
                    {
                        if (stream != null)
                        {
                            source.SetSource(stream);
                        }
                        else
                        {
                            // When no resource matches the name, the embedded Missing.png is
                            // loaded instead.
                            using (var missingStream = assembly.GetManifestResourceStream(LogosPath + "Missing.png"))
                            {
                                source.SetSource(missingStream);
                            }
                        }
                        
                    }

                    // Cached here, so changing ImageName after the first successful read does not
                    // reload the image. If ImageName is null or empty, nothing is cached and null
                    // is returned.
                    this.image = source;
                }

                return this.image;
            }
            set
            {
                this.image = value;
            }
        }

        public string ImageName
        {
            get
            {
                return this.imageName;
            }
            set
            {
                this.imageName = value;
            }
        }
    }
}
