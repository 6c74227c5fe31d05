// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Primitives): usage counting, live tiles, the interaction
// (tilt) effect and the trial reminders. Persistent data lives in the user's isolated storage. This stand-in knows no store
// licence, so every application counts as a trial (unpaid).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Telerik.Windows.Controls
{
    public static class ApplicationUsageHelper
    {
        private const string FileName = "ApplicationUsage.txt";

        public static DateTime InitialInstallationDate { get; private set; }
        public static int ApplicationRunsCountTotal { get; private set; }
        public static string ApplicationVersion { get; private set; }

        /// <summary>Counts one more run; the first run ever records the installation date.</summary>
        public static void Init(string version)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                InitialInstallationDate = DateTime.Now;
                ApplicationRunsCountTotal = 0;
                if (store.FileExists(FileName))
                {
                    using (var reader = new StreamReader(store.OpenFile(FileName, FileMode.Open)))
                    {
                        string[] parts = reader.ReadToEnd().Split('|');
                        InitialInstallationDate = DateTime.Parse(parts[0], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                        ApplicationRunsCountTotal = int.Parse(parts[1], CultureInfo.InvariantCulture);
                    }
                }

                ApplicationRunsCountTotal++;
                ApplicationVersion = version;
                using (var writer = new StreamWriter(store.OpenFile(FileName, FileMode.Create)))
                {
                    writer.Write(InitialInstallationDate.ToString("o", CultureInfo.InvariantCulture) + "|" + ApplicationRunsCountTotal.ToString(CultureInfo.InvariantCulture));
                }
            }
        }
    }

    public class RadExtendedTileData
    {
        public string Title { get; set; }
        public UIElement VisualElement { get; set; }
    }

    public static class LiveTileHelper
    {
        private static readonly Dictionary<Uri, string> tiles = new Dictionary<Uri, string>();

        public static IDictionary<Uri, string> Tiles { get { return tiles; } }

        /// <summary>Renders the tile's visual element to a PNG in isolated storage and records it for the navigation URI.</summary>
        public static void CreateOrUpdateTile(RadExtendedTileData data, Uri navigationUri)
        {
            // All this stub does is save a PNG under Shared/ShellContent and record it in Tiles.
            // No start-screen tile is created or updated, which the library does through the
            // phone's shell tiles.
            string imageName = "Shared/ShellContent/tile" + ((uint)navigationUri.OriginalString.GetHashCode()).ToString(CultureInfo.InvariantCulture) + ".png";
            FrameworkElement element = data.VisualElement as FrameworkElement;
            if (element != null && element.ActualWidth > 0 && element.ActualHeight > 0)
            {
                var bitmap = new RenderTargetBitmap((int)element.ActualWidth, (int)element.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                bitmap.Render(element);
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    store.CreateDirectory("Shared/ShellContent");
                    using (Stream stream = store.OpenFile(imageName, FileMode.Create))
                    {
                        encoder.Save(stream);
                    }
                }
            }

            tiles[navigationUri] = imageName;
        }
    }

    /// <summary>Elements of the allowed types tilt slightly while pressed.</summary>
    public static class InteractionEffectManager
    {
        private static readonly List<Type> allowedTypes = new List<Type>();

        static InteractionEffectManager()
        {
            // Pressing scales the element to 97% around its centre and releasing sets the scale
            // back to 1, and each press or release replaces the element's RenderTransform. The
            // library's effect tilts the element in perspective instead of shrinking it.
            EventManager.RegisterClassHandler(typeof(UIElement), UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler((s, e) => Tilt(s, 0.97)));
            EventManager.RegisterClassHandler(typeof(UIElement), UIElement.PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler((s, e) => Tilt(s, 1)));
        }

        public static IList<Type> AllowedTypes { get { return allowedTypes; } }

        private static void Tilt(object sender, double scale)
        {
            UIElement element = sender as UIElement;
            if (element != null && allowedTypes.Contains(sender.GetType()))
            {
                element.RenderTransformOrigin = new Point(0.5, 0.5);
                element.RenderTransform = new ScaleTransform(scale, scale);
            }
        }
    }

    public abstract class RadTrialReminderBase
    {
        private int occurrences;

        protected RadTrialReminderBase()
        {
            this.OccurrenceUsageCount = 1;
        }

        public int OccurrenceUsageCount { get; set; }
        public bool SimulateTrialForTests { get; set; }
        public bool AllowUsersToSkipFurtherReminders { get; set; }
        public bool SkipFurtherReminders { get; private set; }

        /// <summary>No licence is known here, so the application always runs as a trial.</summary>
        public bool IsTrial
        {
            get { return true; }
        }

        public abstract bool IsTrialExpired { get; }

        /// <summary>Shows the expiry message once the trial is over, else a reminder every OccurrenceUsageCount calls once free use is spent.</summary>
        public void Notify()
        {
            if (!this.IsTrial)
            {
                return;
            }

            if (this.IsTrialExpired)
            {
                RadMessageBox.Show("trial expired", MessageBoxButtons.OK, "The trial period is over. Buy the full version to go on using this.");
                return;
            }

            if (this.SkipFurtherReminders || !this.IsFreeUseSpent)
            {
                return;
            }

            this.occurrences++;
            if (this.occurrences % Math.Max(1, this.OccurrenceUsageCount) == 0)
            {
                string check = this.AllowUsersToSkipFurtherReminders ? "don't remind me again" : null;
                RadMessageBox.Show("trial reminder", MessageBoxButtons.OK, this.ReminderMessage, check, false, true, HorizontalAlignment.Stretch, VerticalAlignment.Top,
                    e => this.SkipFurtherReminders = e.IsCheckBoxChecked);
            }
        }

        protected virtual bool IsFreeUseSpent { get { return true; } }

        protected abstract string ReminderMessage { get; }
    }

    public class RadTrialApplicationReminder : RadTrialReminderBase
    {
        public RadTrialApplicationReminder()
        {
            this.AllowedTrialPeriod = TimeSpan.FromDays(30);
        }

        public TimeSpan AllowedTrialPeriod { get; set; }

        public override bool IsTrialExpired
        {
            get { return DateTime.Now - ApplicationUsageHelper.InitialInstallationDate >= this.AllowedTrialPeriod; }
        }

        protected override string ReminderMessage
        {
            get
            {
                TimeSpan left = this.AllowedTrialPeriod - (DateTime.Now - ApplicationUsageHelper.InitialInstallationDate);
                return string.Format(CultureInfo.CurrentCulture, "This is a trial. {0} days left.", Math.Max(0, left.Days));
            }
        }
    }

    public class RadTrialFeatureReminder : RadTrialReminderBase
    {
        public int FeatureId { get; set; }
        public int UsageCount { get; set; }
        public int AllowedTrialUsageCount { get; set; }
        public int FreeUsageCount { get; set; }

        public override bool IsTrialExpired
        {
            get { return this.UsageCount > this.AllowedTrialUsageCount; }
        }

        protected override bool IsFreeUseSpent
        {
            get { return this.UsageCount > this.FreeUsageCount; }
        }

        protected override string ReminderMessage
        {
            get { return string.Format(CultureInfo.CurrentCulture, "This feature is a trial. {0} uses left.", Math.Max(0, this.AllowedTrialUsageCount - this.UsageCount)); }
        }
    }
}
