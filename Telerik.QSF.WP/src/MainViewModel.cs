/*
 * Serves as the application-wide view model, reached through the lazily created Instance property.
 * It loads the example catalog, navigation links, what's-new items and slogans from embedded XML,
 * keeps the favorites list and the selected example group, and navigates pages through the phone
 * frame. LoadData runs once and raises DataLoaded. It loads examples first because the what's-new
 * lookup and the restoring of favorites and selection search the parsed examples. Settings are
 * read from isolated storage while loading and written back on deactivation or closing, carrying
 * favorite keys, the selected group and example indexes, and the version last seen. MainFrame must
 * be assigned before navigating, since NavigateTo(NavigationInfo) reads its Source.
 */
namespace Telerik.QSF.WP
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Reflection;
    using System.Windows;
    using Telerik.Windows;
    using Telerik.Windows.Controls;

    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;
    
    public sealed class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Serves as the prefix for embedded example resources (catalog, screenshots, what's-new
        /// file) and for the type names that CreateContent instantiates.
        /// </summary>
        public const string ExamplesNamespace = "Telerik.Examples.WP";
        /// <summary>
        /// Name of the settings file kept in the assembly's isolated storage.
        /// </summary>
        public const string SettingsFileName = "settings.xml";
        
        /// <summary>
        /// ThreadStatic gives each thread its own copy of this field, so Instance creates and keeps
        /// a separate object for each thread that reads it.
        /// </summary>
        [ThreadStatic]
        private static MainViewModel instance;
        private List<QSFSlogan> slogans;
        private List<ExampleGroupViewModel> examples;
        private List<ExampleViewModel> favorites;
        private List<ExampleViewModel> featured;
        private List<OnlineResourceViewModel> onlineResources;
        private List<WhatsInViewModel> whatsInExamples;
        private ApplicationSettings appSettings;
        private ExampleGroupViewModel selectedExamples;
        private List<NavigationInfo> homePageLinks;
        /// <summary>
        /// Keyed by each link's Text attribute from the navigation XML. FindNavigationInfo and the
        /// home page links resolve through it.
        /// </summary>
        private Dictionary<string, NavigationInfo> allLinks;
        private bool isLoaded;

        private bool isDarkTheme;
        private AppState appState;
        private int homePanoramaSelectedIndex;
        private bool isDataLoaded;

        /// <summary>
        /// Time of the previous Log call. The first call measures from DateTime.MinValue.
        /// </summary>
        private DateTime lastLog;
        private string version;
        private RadPhoneApplicationFrame mainFrame;
        private QSFPage startPage;
        private QSFPage currentPage;
        private NavigationInfo currentNavigationInfo;

        public void Log(string message)
        {
            // Writes the time elapsed since the previous Log call before the message, then resets
            // the reference time.
            Debug.WriteLine("VM [{0}] {1}", DateTime.Now - this.lastLog, message);
            this.lastLog = DateTime.Now;
        }

        /// <summary>
        /// Private, so the only way in is the Instance property.
        /// </summary>
        private MainViewModel()
        {
            this.Log("Constructor started");
            this.onlineResources = new List<OnlineResourceViewModel>();
            this.whatsInExamples = new List<WhatsInViewModel>();
            this.examples = new List<ExampleGroupViewModel>();
            this.featured = new List<ExampleViewModel>();
            this.favorites = new List<ExampleViewModel>();
            this.homePageLinks = new List<NavigationInfo>();
            this.allLinks = new Dictionary<string, NavigationInfo>();
            this.slogans = new List<QSFSlogan>();
            this.version = "Q1 2013 WP8";

            // Adds WhatsInItem to the element types that Telerik's InteractionEffectManager
            // allows.
            Telerik.Windows.Controls.InteractionEffectManager.AllowedTypes.Add(typeof(WhatsInItem));

            this.Log("Constructor done");
        }

        public event EventHandler DataLoaded;
        /// <summary>
        /// Invoked for each inner example as it is parsed, after the example has been added to its
        /// group and given its parent.
        /// </summary>
        public Action<ExampleViewModel> ExampleLoaded { get; set; }

        public string Version
        {
            get
            {
                return this.version;
            }
        }

        public bool IsNewVersion
        {
            get
            {
                // Reads false until LoadSettings has produced a settings object.
                if (this.appSettings == null)
                {
                    return false;
                }

                // True when the version saved last differs from the current Version. SaveSettings
                // records the current one.
                return this.version != this.appSettings.LastSavedVersion;
            }
        }

        #region ApplicationState
        public bool IsDarkTheme
        {
            get
            {
                return this.isDarkTheme;
            }
            set
            {
                this.isDarkTheme = value;
            }
        }

        public AppState ApplicationState
        {
            get
            {
                return this.appState;
            }
        }
        #endregion

        public int HomePanoramaSelectedIndex
        {
            get
            {
                return this.homePanoramaSelectedIndex;
            }
            set
            {
                this.homePanoramaSelectedIndex = value;
            }
        }

        public NavigationInfo CurrentNavigationInfo
        {
            get
            {
                return this.currentNavigationInfo;
            }
        }

        #region Data
        public List<QSFSlogan> Slogans
        {
            get
            {
                return this.slogans;
            }
        }

        public string PreviousSearchString
        {
            get
            {
                // Reads and writes the settings object directly, so it needs LoadSettings to have
                // run first.
                return this.appSettings.SearchString;
            }
            set
            {
                this.appSettings.SearchString = value;
            }
        }


        public List<OnlineResourceViewModel> OnlineResources
        {
            get
            {
                return this.onlineResources;
            }
        }

        public List<WhatsInViewModel> HotExamples
        {
            get
            {
                return this.whatsInExamples;
            }
        }


        public List<ExampleViewModel> Featured
        {
            get
            {
                return this.featured;
            }
        }

        public List<ExampleGroupViewModel> Examples
        {
            get
            {
                return this.examples;
            }
        }

        public List<ExampleViewModel> Favorites
        {
            get
            {
                return this.favorites;
            }
        }

        /// <summary>
        /// The application's own assembly. LoadSlogans and LoadNavigation instead read the assembly
        /// that contains MainViewModel.
        /// </summary>
        public Assembly ExamplesAssembly
        {
            get
            {
                return Application.Current.GetType().Assembly;
            }
        }

        public List<NavigationInfo> HomePageLinks
        {
            get
            {
                return this.homePageLinks;
            }
        }
        #endregion

        public ExampleGroupViewModel SelectedExamples
        {
            get
            {
                return this.selectedExamples;
            }
            set
            {
                this.selectedExamples = value;
            }
        }

        public RadPhoneApplicationFrame MainFrame
        {
            get
            {
                return this.mainFrame;
            }
            set
            {
                this.mainFrame = value;
                // Assigning the frame is what marks the view model as loaded.
                this.isLoaded = true;
            }
        }

        public QSFPage StartPage
        {
            get
            {
                return this.startPage;
            }
            set
            {
                // A null page trips a debug assertion and leaves the previous start page in place.
                if (value == null)
                {
                    Debug.Assert(false, "Cannot set null as main page.");
                    return;
                }
                
                this.startPage = value;
            }
        }

        public QSFPage CurrentPage
        {
            get
            {
                return this.currentPage;
            }
            set
            {
                this.currentPage = value;
            }
        }

        public ApplicationSettings Settings
        {
            get
            {
                return this.appSettings;
            }
        }

        public bool IsDataLoaded
        {
            get
            {
                return this.isDataLoaded;
            }
            set
            {
                this.isDataLoaded = value;
            }
        }

        #region Singleton
        public static MainViewModel Instance
        {
            get
            {
                // Created on first access without locking. Combined with ThreadStatic, each thread
                // makes its own instance.
                if (instance == null)
                {
                    instance = new MainViewModel();
                }

                return instance;
            }
        }
        #endregion

        #region ApplicationLifecycle
        public void OnApplicationLaunching()
        {
            // Launching records the state but loads no data here; OnApplicationActivated calls
            // LoadData.
            ApplicationUsageHelper.Init(this.Version);

            this.appState = AppState.Launched;
        }

        public void OnApplicationActivated()
        {
            // The state is set before LoadData because LoadSettings restores the selected example
            // only when the state is Activated.
            this.appState = AppState.Activated;

            this.LoadData();
        }

        public void OnApplicationDeactivated()
        {
            this.appState = AppState.Deactivating;

            // SaveSettings needs the settings loaded by LoadData; otherwise it asserts and writes
            // nothing.
            this.SaveSettings();
        }

        public void OnApplicationClosing(ClosingEventArgs e)
        {
            this.appState = AppState.Closing;

            this.SaveSettings();
        }
        #endregion

        #region Navigation

        public bool NavigateTo(ExampleViewModel example)
        {
            ExampleGroupViewModel owner = example.Owner;

            if (owner == null)
            {
                Debug.Assert(false, "Failed to find the owning group.");
                return false;
            }

            // The group's current example and the selection are set before navigating, so the
            // group page can find the example through SelectedExamples.
            owner.CurrentExample = example;
            this.selectedExamples = owner;
            
            return example.NavigateTo();
        }

        public bool NavigateToCurrentExample()
        {
            // Returns false when no group is selected or the selected group has no current
            // example.
            if (this.SelectedExamples != null && this.SelectedExamples.CurrentExample != null)
            {
                return this.NavigateTo(this.SelectedExamples.CurrentExample);
            }

            return false;
        }

        public bool NavigateTo(NavigationInfo info)
        {
            if (string.IsNullOrEmpty(info.PageUri))
            {
                Debug.Assert(false, "No page Uri specified.");
                return false;
            }

            // Returns false when the frame already shows this exact URI string; only a differing
            // string counts as a new page.
            if (this.mainFrame.Source.OriginalString == info.PageUri)
            {
                return false;
            }

            // Recorded only when a navigation is actually attempted, so CurrentNavigationInfo
            // keeps the previous value after a rejected request.
            this.currentNavigationInfo = info;

            return this.mainFrame.Navigate(new Uri(info.PageUri, UriKind.Relative));
        }

        public bool NavigateTo(string navigationInfoName)
        {
            // Names are the Text attributes of the links in the navigation XML. An unknown name
            // returns false without navigating.
            NavigationInfo info = this.FindNavigationInfo(navigationInfoName);
            
            if (info != null)
            {
                return this.NavigateTo(info);
            }

            return false;
        }

        public NavigationInfo FindNavigationInfo(string name)
        {
            NavigationInfo info;
            // On a miss, TryGetValue leaves info null, which the method returns.
            this.allLinks.TryGetValue(name, out info);
            return info;
        }
        #endregion

        #region Favourites
        public void AddCurrentExampleAsFavorite()
        {
            // Does nothing while no group is selected.
            if (this.selectedExamples == null)
            {
                return;
            }

            this.AddFavorite(this.selectedExamples.CurrentExample);
        }

        public void AddFavorite(ExampleViewModel example)
        {
            // The Contains check keeps each example in the list at most once and ends the
            // recursion for entries already added.
            if (this.favorites.Contains(example))
            {
                return;
            }
            
            ExampleGroupViewModel groupExample = example as ExampleGroupViewModel;
            // For a group, each inner example is added first, then the group itself. For example,
            // a group with two children gives the order child1, child2, group.
            if (groupExample != null)
            {
                foreach (ExampleViewModel innerExample in groupExample.Examples)
                {
                    this.AddFavorite(innerExample);
                }
            }

            example.IsFavorite = true;
            this.favorites.Add(example);

            // Receives the composite key, such as "Group_Example".
            this.ReportFavoriteAdded(example.Key);
        }

        private void ReportFavoriteAdded(string Control)
        {
        }

        public void RemoveFavorite(ExampleViewModel example)
        {
            // Does nothing for an example that is not a favorite. Unlike AddFavorite, removing a
            // group leaves its inner examples as favorites.
            if (!this.favorites.Contains(example))
            {
                return;
            }

            example.IsFavorite = false;
            this.favorites.Remove(example);

            this.ReportFavoriteRemoved(example.Key);
        }

        private void ReportFavoriteRemoved(string Control)
        {
        }


        public void RemoveCurrentExampleFromFavorites()
        {
            if (this.selectedExamples == null)
            {
                return;
            }

            this.RemoveFavorite(this.selectedExamples.CurrentExample);
        }
        #endregion

        #region Loading
        public void LoadData()
        {
            // Later activations return here, so the lists are filled only once per instance.
            if (this.IsDataLoaded)
            {
                return;
            }

            // Examples load first: LoadWhatsInItems resolves keys against them, and LoadSettings
            // restores favorites and selection from them. LoadSettings comes last.
            this.LoadExamples();
            this.LoadNavigation();
            this.LoadWhatsInItems();
            this.LoadSlogans();
            this.LoadSettings();

            this.IsDataLoaded = true;
            this.OnDataLoaded(EventArgs.Empty);
        }

        private void OnDataLoaded(EventArgs e)
        {
            // Copying the delegate to a local keeps the null check and the call on the same set of
            // handlers.
            EventHandler handler = this.DataLoaded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void LoadSlogans()
        {
            // Reads Slogans.xml from the namespace of MainViewModel inside MainViewModel's own
            // assembly.
            Stream stream = this.GetType().Assembly.GetManifestResourceStream(typeof(MainViewModel).Namespace + ".Slogans.xml");
            System.Xml.Linq.XElement element = System.Xml.Linq.XElement.Load(stream);
            this.ParseSlogans(element);

            stream.Close();
        }

        private void ParseSlogans(System.Xml.Linq.XElement element)
        {
            // Each child element becomes one slogan, even one with neither Line1 nor Line2. Other
            // attributes are ignored.
            foreach (var item in element.Elements())
            {
                var slogan = new QSFSlogan();
                foreach (var attribute in item.Attributes())
                {
                    switch (attribute.Name.LocalName)
                    {
                        case "Line1":
                            slogan.Line1 = attribute.Value;
                            break;
                        case "Line2":
                            slogan.Line2 = attribute.Value;
                            break;
                    }
                }
                this.slogans.Add(slogan);
            }
        }

        private void LoadSettings()
        {
            this.Log("LoadSettings start");
            using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                // On first run there is no file, so fresh default settings are used and no
                // favorites or selection are restored.
                if (!file.FileExists(SettingsFileName))
                {
                    this.appSettings = new ApplicationSettings();
                    return;
                }

                this.Log("LoadSettings.startLoadStream");
                using (var stream = file.OpenFile(SettingsFileName, FileMode.Open))
                {
                    System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream);
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ApplicationSettings));
                    this.appSettings = serializer.Deserialize(reader) as ApplicationSettings;
                }

                this.Log("LoadSettings.doneSerialization");

                // The as-cast yields null when the deserialized object is not ApplicationSettings.
                // Loading then stops after an assertion, leaving appSettings null.
                if (this.appSettings == null)
                {
                    Debug.Assert(false, "Failed to read application settings.");
                    return;
                }

                this.Log("LoadSettings.readingFavorites");
                this.ReadFavourites();
                this.Log("LoadSettings.UpdatingSelectedExamples");
                // The saved selection is restored only when loading happens during activation.
                if (this.appState == AppState.Activated)
                {
                    this.UpdateSelectedExamples();
                }
            }

            this.Log("LoadSettings done");
        }

        private void UpdateSelectedExamples()
        {
            int groupIndex = this.appSettings.SelectedExampleGroupIndex;
            // The saved index is capped at the last valid index. For example, saved group 7 with 5
            // groups gives index 4, and the same applies to the example inside the group.
            groupIndex = Math.Min(groupIndex, this.examples.Count - 1);
            this.selectedExamples = this.examples[groupIndex];

            int exampleIndex = this.appSettings.SelectedExampleIndex;
            exampleIndex = Math.Min(exampleIndex, this.selectedExamples.Examples.Count - 1);
            this.selectedExamples.CurrentExample = this.selectedExamples.Examples[exampleIndex];
        }

        private void SaveSettings()
        {
            this.Log("SaveSettings started");
            // Without a settings object nothing is written, and the file on disk keeps its
            // previous contents.
            if (this.appSettings == null)
            {
                Debug.Assert(false, "Invalid state: there is no ApplicationSettings instance.");
            }
            else
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(
                    typeof(ApplicationSettings));

                // The favorite keys are rebuilt from the live favorites list before serializing,
                // so the file matches the current list.
                this.BuildFavourites();

                if (this.selectedExamples != null)
                {
                    // Positions in the lists are saved, not keys, so they point to the same items
                    // only if the catalog order stays the same.
                    this.appSettings.SelectedExampleGroupIndex = this.examples.IndexOf(this.selectedExamples);
                    this.appSettings.SelectedExampleIndex = this.selectedExamples.Examples.IndexOf(this.selectedExamples.CurrentExample);
                }

                this.appSettings.LastSavedVersion = this.version;

                using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    // FileMode.Create replaces any existing file, so the whole settings object is
                    // rewritten on each save.
                    using (Stream stream = file.OpenFile(SettingsFileName, FileMode.Create))
                    {
                        System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream);
                        serializer.Serialize(writer, this.appSettings);
                    }
                }

                this.Log("SaveSettings ended");
            }
        }

        private void ReadFavourites()
        {
            this.favorites.Clear();
            // Only examples inside groups are checked against the saved keys; the groups
            // themselves are not.
            foreach (ExampleGroupViewModel group in this.examples)
            {
                foreach (ExampleViewModel example in group.Examples)
                {
                    if (this.appSettings.Favorites.Contains(example.Key))
                    {
                        example.IsFavorite = true;
                        this.favorites.Add(example);
                    }
                }
            }
        }

        private WhatsInViewModel GetExampleByKey(string key)
        {
            WhatsInViewModel whatsInExample;
            // Groups and their inner examples are searched in catalog order, and the first
            // matching Key wins. Each match gets a new WhatsInViewModel wrapping the example.
            foreach (var example in this.examples)
            {
                if (example.Key == key)
                {
                    whatsInExample = new WhatsInViewModel();
                    whatsInExample.AssociatedExample = example;
                    return whatsInExample;
                }

                foreach (var innerExample in example.Examples)
                {
                    if (innerExample.Key == key)
                    {
                        whatsInExample = new WhatsInViewModel();
                        whatsInExample.AssociatedExample = innerExample;
                        return whatsInExample;
                    }
                }
            }

            return null;
        }

        private void BuildFavourites()
        {
            // Clearing first means keys removed from favorites do not linger in the saved list.
            this.appSettings.Favorites.Clear();
            foreach (ExampleViewModel example in this.favorites)
            {
                this.appSettings.Favorites.Add(example.Key);
            }
        }

        private void LoadWhatsInItems()
        {
            // Reads the what's-new file from the application assembly under the examples
            // namespace.
            using (Stream stream = Application.Current.GetType().Assembly.GetManifestResourceStream("Telerik.Examples.WP.WhatsIn.xml"))
            {
                System.Xml.Linq.XElement element = System.Xml.Linq.XElement.Load(stream);
                this.ParseWhatsInItems(element);
            }
        }

        private void ParseWhatsInItems(System.Xml.Linq.XElement root)
        {
            // Both sections are optional; a missing one leaves its list as it was.
            System.Xml.Linq.XElement onlineResourcesElement = root.Element(@"OnlineResources");
            if (onlineResourcesElement != null)
            {
                this.ParseOnlineResources(onlineResourcesElement);
            }

            System.Xml.Linq.XElement whatsInExamplesElement = root.Element(@"Examples");
            if (whatsInExamplesElement != null)
            {
                this.ParseWhatsInExamples(whatsInExamplesElement);
            }
        }

        private void ParseOnlineResources(System.Xml.Linq.XElement root)
        {
            this.onlineResources.Clear();
            foreach (System.Xml.Linq.XElement onlineResourceElement in root.Elements(@"OnlineResource"))
            {
                OnlineResourceViewModel onlineResource = new OnlineResourceViewModel();
                // HeaderText and Uri are read without null checks, so every OnlineResource element
                // needs both. ImageName and ShortDescription may be left out.
                onlineResource.HeaderText = onlineResourceElement.Attribute(@"HeaderText").Value;

                System.Xml.Linq.XAttribute imageNameAttribute = onlineResourceElement.Attribute(@"ImageName");
                if (imageNameAttribute != null)
                {
                    onlineResource.ImageName = imageNameAttribute.Value;
                }

                System.Xml.Linq.XAttribute shortDescriptionAttribute = onlineResourceElement.Attribute(@"ShortDescription");
                if (shortDescriptionAttribute != null)
                {
                    onlineResource.ShortDescription = shortDescriptionAttribute.Value;
                }

                onlineResource.Uri = onlineResourceElement.Attribute(@"Uri").Value;

                this.onlineResources.Add(onlineResource);
            }
        }

        private void ParseWhatsInExamples(System.Xml.Linq.XElement root)
        {
            this.whatsInExamples.Clear();
            foreach (System.Xml.Linq.XElement exampleElement in root.Elements(@"Example"))
            {
                string key = exampleElement.Attribute(@"Key").Value;
                // Keys that match no example are skipped. A match takes its header from the
                // what's-new entry and its short description from the catalog example.
                WhatsInViewModel example = this.GetExampleByKey(key);
                if (example != null)
                {
                    example.HeaderText = exampleElement.Attribute(@"HeaderText").Value;
                    example.ShortDescription = example.AssociatedExample.ShortDescription;
                    this.whatsInExamples.Add(example);
                }
            }
        }

        private void LoadExamples()
        {
            this.Log("LoadExamples started");
            // The catalog is the Examples.xml resource under the examples namespace in the
            // application assembly.
            Stream stream = this.ExamplesAssembly.GetManifestResourceStream(MainViewModel.ExamplesNamespace + ".Examples.xml");
            System.Xml.Linq.XElement element = System.Xml.Linq.XElement.Load(stream);
            this.ParseExamples(element);

            stream.Close();
            this.Log("LoadExamples done");
        }

        private void ParseExamples(System.Xml.Linq.XElement element)
        {
            foreach (System.Xml.Linq.XElement exampleElement in element.Elements(@"ExampleGroup"))
            {
                ExampleGroupViewModel model = new ExampleGroupViewModel();
                this.ParseSingleExample(model, exampleElement);
                // Each group is parsed first, then its Example children. Groups nested deeper are
                // not read.
                foreach (System.Xml.Linq.XElement innerExampleElement in exampleElement.Elements(@"Example"))
                {
                    ExampleViewModel innerModel = new ExampleViewModel();
                    this.ParseSingleExample(innerModel, innerExampleElement);
                    // Parent must be set so that Key, IsNew, Owner and InfoButtonVisibility use
                    // the group.
                    innerModel.Parent = model;
                    model.Examples.Add(innerModel);

                    if (this.ExampleLoaded != null)
                    {
                        this.ExampleLoaded(innerModel);
                    }

                    // The first inner example becomes the group's default current example.
                    if (model.CurrentExample == null)
                    {
                        model.CurrentExample = innerModel;
                    }

                    if (innerModel.IsFeatured)
                    {
                        this.featured.Add(innerModel);
                    }
                }

                // Featured inner examples are added before their group, so the featured order
                // follows the catalog with children ahead of their parent.
                if (model.IsFeatured)
                {
                    this.featured.Add(model);
                }

                this.examples.Add(model);
            }
        }

        private void ParseSingleExample(ExampleViewModel model, System.Xml.Linq.XElement element)
        {
            // Attributes are matched by local name, and unknown ones are ignored.
            foreach (System.Xml.Linq.XAttribute attribute in element.Attributes())
            {
                switch (attribute.Name.LocalName)
                {
                    case "HeaderText":
                        model.HeaderText = attribute.Value;
                        break;
                    case "Image":
                        model.ImageName = attribute.Value;
                        break;
                    case "ContentType":
                        model.ContentType = attribute.Value;
                        break;
                    case "New":
                        // bool.Parse accepts "true" or "false" in any letter case and throws
                        // FormatException for other text, which stops loading the catalog.
                        model.IsNew = bool.Parse(attribute.Value);
                        break;
                    case "Tags":
                        // Split on commas without trimming, so "Chart, Grid" yields "Chart" and "
                        // Grid".
                        var tags = attribute.Value.Split(new[] { ',' });
                        foreach (string tag in tags)
                        {
                            model.Tags.Add(tag);
                        }

                        break;
                    case "IsFeatured":
                        model.IsFeatured = bool.Parse(attribute.Value);
                        break;
                    case "Screenshot":
                        model.ScreenshotName = attribute.Value;
                        break;
                    case "ShortDescription":
                        model.ShortDescription = attribute.Value;
                        break;
                }
            }
        }

        private void LoadNavigation()
        {
            this.Log("LoadNavigation.starting");

            // Like the slogans, Navigation.xml comes from MainViewModel's namespace and assembly.
            Stream stream = this.GetType().Assembly.GetManifestResourceStream(typeof(MainViewModel).Namespace + ".Navigation.xml");
            this.Log("LoadNavigation.got Resoruce");

            System.Xml.Linq.XElement element = System.Xml.Linq.XElement.Load(stream);
            this.Log("LoadNavigation.gotStream");

            // All links are parsed before the home links, because home links are resolved by Text
            // against allLinks.
            this.ParseAllLinks(element);
            this.ParseHomeLinks(element);
            this.Log("LoadNavigation.linksParsed");

            stream.Close();

            this.Log("LoadNavigation.done");
        }

        private void ParseAllLinks(System.Xml.Linq.XElement navigationElement)
        {
            System.Xml.Linq.XElement element = navigationElement.Element(@"All");
            if (element == null)
            {
                return;
            }

            foreach (System.Xml.Linq.XElement linkElement in element.Elements(@"Link"))
            {
                NavigationInfo model = new NavigationInfo();
                foreach (System.Xml.Linq.XAttribute attribute in linkElement.Attributes())
                {
                    switch (attribute.Name.LocalName)
                    {
                        case "PageUri":
                            model.PageUri = attribute.Value;
                            break;
                        case "Text":
                            model.Text = attribute.Value;
                            break;
                        case "LoadParams":
                            // Semicolon-separated, for example "a;b" gives two parameters.
                            model.LoadParams = attribute.Value.Split(';');
                            break;
                        case "ShowImage":
                            model.ShowImage = bool.Parse(attribute.Value);
                            break;
                        case "Margin":
                            // One value gives a uniform margin, for example "5" gives 5 on every
                            // side. Four values map in order to left, top, right and bottom, so
                            // "1,2,3,4" gives left 1 and bottom 4. Any other count, or a value
                            // double.TryParse rejects under the current culture, leaves the margin
                            // unset.
                            string[] elements = attribute.Value.Split(',');

                            if (elements.Length == 1)
                            {
                                double margin;
                                if (double.TryParse(elements[0], out margin))
                                {
                                    model.Margin = new Thickness(margin);
                                }
                            }
                            else if (elements.Length == 4)
                            {
                                double left, top, right, bottom;
                                if (double.TryParse(elements[0], out left) &&
                                    double.TryParse(elements[1], out top) &&
                                    double.TryParse(elements[2], out right) &&
                                    double.TryParse(elements[3], out bottom))
                                {
                                    model.Margin = new Thickness(left, top, right, bottom);
                                }
                            }

                            break;
                    }
                }

                // Dictionary.Add throws on a Text already present or a link with no Text, so each
                // link needs a unique Text.
                this.allLinks.Add(model.Text, model);
            }
        }

        private void ParseHomeLinks(System.Xml.Linq.XElement navigationElement)
        {
            System.Xml.Linq.XElement element = navigationElement.Element(@"HomePage");
            if (element == null)
            {
                return;
            }

            foreach (System.Xml.Linq.XElement linkElement in element.Elements(@"Link"))
            {
                System.Xml.Linq.XAttribute textAttribute = linkElement.Attribute(@"Text");
                // Home links only name entries from the All section. Unknown names are dropped,
                // and the rest keep document order.
                NavigationInfo navigationInfo = this.FindNavigationInfo(textAttribute.Value);

                if (navigationInfo != null)
                {
                    this.homePageLinks.Add(navigationInfo);
                }
            }
        }
        #endregion
    }
}
