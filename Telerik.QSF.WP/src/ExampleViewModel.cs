/*
 * Turns one catalog entry into a view model: it holds the attributes parsed from the examples XML,
 * links to its owning group, and loads its screenshot and description lazily from resources
 * embedded in the running application's assembly. Several values fall back on the parent group:
 * the key is prefixed with the parent's header, IsNew takes on the parent's flag, and the info
 * button is hidden once a parent exists. CreateContent builds the example's UserControl from its
 * type name and binds it to this object. Execute and NavigateTo go through MainViewModel, which
 * makes this the owning group's current example before it navigates.
 */
namespace Telerik.QSF.WP
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Telerik.Windows;

    public class ExampleViewModel : ActionItemViewModel
    {
        /// <summary>
        /// Changed only through the internal IsFavorite setter, which MainViewModel uses when it
        /// adds, removes or restores favorites.
        /// </summary>
        private bool isFavourite;
        private ExampleGroupViewModel parent;

        private List<string> tags;
        private string contentType;

        private string screenShotName;
        private bool isNew;
        private bool isFeatured;

        /// <summary>
        /// Every instance gets the same group page here; NavigateTo passes this to
        /// MainViewModel.NavigateTo(NavigationInfo).
        /// </summary>
        private NavigationInfo navigation;
        /// <summary>
        /// Caches the decoded screenshot, so the embedded resource is read at most once after it
        /// loads.
        /// </summary>
        private ImageSource screenShot;

        public ExampleViewModel()
        {
            this.navigation = new NavigationInfo(@"/Telerik.QSF.WP;component/Pages/ExampleGroupPage.xaml");
            this.tags = new List<string>();
        }

        /// <summary>
        /// Fixed at 24 here; because the property is virtual, derived types may return another
        /// size.
        /// </summary>
        public virtual double HeaderTextFontSize
        {
            get
            {
                return 24;
            }
        }

        public override Brush AssociatedBrush
        {
            get
            {
                // A new opaque brush is created on every read, so two reads never return the same
                // object.
                return new SolidColorBrush(Color.FromArgb(255, 238, 103, 170));
            }
        }

        public bool IsFeatured
        {
            get
            {
                return this.isFeatured;
            }
            set
            {
                this.isFeatured = value;
            }
        }

        public bool IsFavorite
        {
            get
            {
                return this.isFavourite;
            }
            internal set
            {
                this.isFavourite = value;
            }
        }

        public string Key
        {
            get
            {
                // With a parent, the key becomes "<group header>_<header>". For example,
                // "Overview" in group "Chart" gives "Chart_Overview". MainViewModel stores
                // favorites by this key and looks up what's-new entries with it.
                string key = this.HeaderText;
                if (this.parent != null)
                {
                    key = this.parent.HeaderText + "_" + key;
                }

                return key;
            }
        }

        public List<string> Tags
        {
            get
            {
                return this.tags;
            }
        }

        public string ScreenshotName
        {
            get
            {
                return this.screenShotName;
            }
            set
            {
                this.screenShotName = value;
            }
        }

        public bool IsNew
        {
            get
            {
                // The result is true if either this example's own flag or its parent's IsNew is
                // set. The setter writes only the own flag, so after setting false the property
                // still reads true under a new group.
                if (this.isNew)
                {
                    return true;
                }

                if (this.parent != null)
                {
                    return this.parent.IsNew;
                }

                return false;
            }
            set
            {
                this.isNew = value;
            }
        }

        /// <summary>
        /// Returns the same field as Parent. MainViewModel.NavigateTo(ExampleViewModel) reads it
        /// and refuses to navigate when it is null.
        /// </summary>
        public virtual ExampleGroupViewModel Owner
        {
            get
            {
                return this.parent;
            }
        }

        public ExampleGroupViewModel Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                this.parent = value;
            }
        }

        public ImageSource Screenshot
        {
            get
            {
                if (this.screenShot != null)
                {
                    return this.screenShot;
                }

                // With no screenshot name, nothing is loaded and the property returns null.
                // Otherwise the resource "<ExamplesNamespace>.Images.Screenshots.<name>" is
                // decoded once and cached.
                if (!string.IsNullOrEmpty(this.screenShotName))
                {
                    BitmapImage screenshotImage = new BitmapImage();
                    Assembly exampleAssembly = Application.Current.GetType().Assembly;
                    Stream stream = exampleAssembly.GetManifestResourceStream(MainViewModel.ExamplesNamespace + ".Images.Screenshots." + this.screenShotName);

                    // The stream is disposed right after SetSource has read it into the bitmap.
                    using (stream)
                    {
                        screenshotImage.SetSource(stream);
                        this.screenShot = screenshotImage;
                    }
                }

                return this.screenShot;
            }
        }

        public string ContentType
        {
            get
            {
                return this.contentType;
            }
            set
            {
                this.contentType = value;
            }
        }

        public string IsNewText
        {
            get
            {
                if (this.IsNew)
                {
                    // The other branch returns a single space rather than an empty string.
                    return "new";
                }

                return " ";
            }
        }

        public override string Description
        {
            get
            {
                // The description is resolved only while the stored value is null or empty. If no
                // matching resource exists, the lookup returns null and runs again on every read.
                if (string.IsNullOrEmpty(base.Description))
                {
                    base.Description = this.TryResolveDescriptionString();
                }

                return base.Description;
            }
            set
            {
                base.Description = value;
            }
        }

        public Visibility InfoButtonVisibility
        {
            get
            {
                // Only top-level entries (those with no parent) show the info button.
                if (this.parent != null)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public NavigationInfo NavigationInfo
        {
            get
            {
                return this.navigation;
            }
        }

        /// <summary>
        /// Creates the content for single example.
        /// </summary>
        public UserControl CreateContent()
        {
            // The type name is the content type under the examples namespace. For example,
            // ContentType "Chart.FirstLook" gives "Telerik.Examples.WP.Chart.FirstLook", which is
            // looked up in the application assembly.
            string typeName = MainViewModel.ExamplesNamespace + "."+ this.contentType;
            Type exampleType = MainViewModel.Instance.ExamplesAssembly.GetType(typeName);
            UserControl example = Activator.CreateInstance(exampleType) as UserControl;
            example.Background = new SolidColorBrush(Colors.Transparent);

            // With this as DataContext, bindings inside the example control resolve against this
            // view model.
            example.DataContext = this;

            return example;
        }

        public override void Execute(params object[] parameters)
        {
            // Goes through MainViewModel so the owning group's CurrentExample and the selected
            // group are set before NavigateTo runs.
            MainViewModel.Instance.NavigateTo(this);
        }

        public bool NavigateTo()
        {
            this.ReportNavigation(this.Key);
            // Returns false when the frame already shows the group page, otherwise the frame's
            // Navigate result.
            return MainViewModel.Instance.NavigateTo(this.navigation);
        }

        private void ReportNavigation(string Control)
        {
        }

        // 1. Look for ContentType.txt (override version)
        // 2. Look for HeaderText.txt
        private string TryResolveDescriptionString()
        {
            Assembly exampleAssembly = Application.Current.GetType().Assembly;

            string[] manifestResourceNames = exampleAssembly.GetManifestResourceNames();
            // Spaces in the header become underscores. For example, "First Look" searches for
            // "First_Look.txt".
            string name = this.contentType ?? this.HeaderText.Replace(' ', '_');
            string filename = name + ".txt";

            string description = null;
            
            foreach (var resource in manifestResourceNames)
            {
                // Matching uses Contains, so the first resource name that includes the file name
                // wins, such as one ending in "Another_First_Look.txt".
                if (resource.Contains(filename))
                {
                    Stream stream = exampleAssembly.GetManifestResourceStream(resource);
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        // The text is trimmed and each line break becomes a space, so the
                        // description reads as one line.
                        description = reader.ReadToEnd().Trim().Replace(Environment.NewLine, " ");
                    }
                    break;
                }
            }

            return description;
        }
    }
}
