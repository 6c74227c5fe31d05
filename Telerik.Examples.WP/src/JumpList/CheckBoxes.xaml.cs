/*
 * Shows songs grouped by album in a jump list whose check mode drives the phone page's application
 * bar. Tapping the create-playlist item enters check mode, which locks the enclosing Pivot and
 * replaces the app bar with one green play button. Leaving check mode unlocks the Pivot, restores
 * the app bar colour and asks the current page to rebuild its bar. Radio buttons choose how
 * checking a group header affects its songs.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml;
using System.Xml.Serialization;
using Telerik.Examples.WP.JumpList.Data;
using Telerik.QSF.WP;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace Telerik.Examples.WP.JumpList
{
    public partial class CheckBoxes : UserControl
    {
        public CheckBoxes()
        {
            InitializeComponent();

            // Songs are grouped by their AlbumInfo, and the groups are sorted in descending order.
            this.JumpList.GroupDescriptors.Add(new GenericGroupDescriptor<Song, AlbumInfo>() { SortMode = ListSortMode.Descending, KeySelector = song => song.AlbumInfo });
            this.JumpList.ItemsSource = BindJumpList();
            this.JumpList.IsCheckModeActiveChanged += new EventHandler<IsCheckModeActiveChangedEventArgs>(JumpList_IsCheckModeActiveChanged);
        }

        /// <summary>
        /// Runs on every change of IsCheckModeActive, so each branch undoes the other branch's
        /// changes to the shared app bar and Pivot.
        /// </summary>
        void JumpList_IsCheckModeActiveChanged(object sender, IsCheckModeActiveChangedEventArgs e)
        {
            if (this.JumpList.IsCheckModeActive)
            {
                // Locks the outermost Pivot ancestor so it cannot be swiped away while items are
                // being checked.
                Telerik.Windows.Controls.ElementTreeHelper.FindLastVisualAncestor<Pivot>(this, null).IsLocked = true;
                IApplicationBar newAppBar = ((Microsoft.Phone.Controls.PhoneApplicationPage)MainViewModel.Instance.CurrentPage).ApplicationBar;

                // Existing menu items and buttons are removed so the play button is the only
                // command.
                newAppBar.MenuItems.Clear();
                newAppBar.Buttons.Clear();

                ApplicationBarIconButton playButton = new ApplicationBarIconButton(new Uri("Images/AppBarIcons/PlayBtn.png", UriKind.RelativeOrAbsolute));
                playButton.Text = "play";
                playButton.Click += new EventHandler(OnPlayButton_Click);
                newAppBar.Buttons.Add(playButton);

                newAppBar.BackgroundColor = System.Windows.Media.Color.FromArgb(255, 51, 153, 51);
            }
            else
            {
                // The background comes back from the app-wide AppBarBackground resource, and the
                // play button is cleared before UpdateAppBar refills the bar.
                Telerik.Windows.Controls.ElementTreeHelper.FindLastVisualAncestor<Pivot>(this, null).IsLocked = false;
                ((Microsoft.Phone.Controls.PhoneApplicationPage)MainViewModel.Instance.CurrentPage).ApplicationBar.BackgroundColor = (Application.Current.Resources["AppBarBackground"] as System.Windows.Media.SolidColorBrush).Color;

                ((Microsoft.Phone.Controls.PhoneApplicationPage)MainViewModel.Instance.CurrentPage).ApplicationBar.Buttons.Clear();
                MainViewModel.Instance.CurrentPage.UpdateAppBar();
            }
        }

        private void OnPlayButton_Click(object sender, EventArgs e)
        {
            // Turning check mode off raises IsCheckModeActiveChanged, so the app bar is restored
            // before the message is shown.
            this.JumpList.IsCheckModeActive = false;
            RadMessageBox.Show("Playlist created!", MessageBoxButtons.OK);
        }

        private IEnumerable<Song> BindJumpList()
        {
            // Reads the whole song list from Data/Songs.xml with XmlSerializer, and the reader is
            // closed before the list is returned.
            using (XmlReader reader = XmlReader.Create("Data/Songs.xml"))
            {
                XmlSerializer xs = new XmlSerializer(typeof(List<Song>));
                var songs = xs.Deserialize(reader) as List<Song>;

                return songs;
            }
        }

        private void rdBtnAuto_Click(object sender, RoutedEventArgs e)
        {
            this.JumpList.GroupCheckMode = GroupCheckMode.AutoCheck;
            txtInfo.Text = "Group children are auto-checked";
        }

        private void radioStandard_Click(object sender, RoutedEventArgs e)
        {
            this.JumpList.GroupCheckMode = GroupCheckMode.Standard;
            txtInfo.Text = "Each item is checked separately";
        }

        private void radioNone_Click(object sender, RoutedEventArgs e)
        {
            this.JumpList.GroupCheckMode = GroupCheckMode.None;
            txtInfo.Text = "No check mode for groups";
        }

        private void CreatePlaylistItem_ManipulationCompleted(object sender, System.Windows.Input.ManipulationCompletedEventArgs e)
        {
            this.JumpList.IsCheckModeActive = true;
        }
    }
}
