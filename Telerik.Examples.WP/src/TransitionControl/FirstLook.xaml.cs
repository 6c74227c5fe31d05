/*
 * Cycles three tile images through a RadTransitionControl as a slideshow. On Loaded it builds a
 * one-second timer, loads the images and shows the first one. Each time the new content's
 * transition ends, the timer starts; its tick stops the timer and shows the next image, so each
 * image stays one second after its transition finishes. Two checkboxes set the play mode and the
 * slow-motion durations, and an AnimationSelector swaps the forward animations.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Telerik.Examples.WP.PhoneApplicationFrame;
using Telerik.Windows.Controls;
using System.Windows.Threading;

namespace Telerik.Examples.WP.TransitionControl
{
    public partial class FirstLook : UserControl
    {
        int imageCount = 3;
        List<Image> images;
        /// <summary>
        /// Starts at 1 and indexes the zero-based list, so the cycle runs images[1], images[2],
        /// then resets to images[0]; i.e. Tile2, Tile3, Tile1, Tile2, and so on.
        /// </summary>
        int currentImage = 1;
        DispatcherTimer timer;

        public FirstLook()
        {
            InitializeComponent();
            this.Loaded += FirstLook_Loaded;
        }

        void FirstLook_Loaded(object sender, RoutedEventArgs e)
        {
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(1000);
            timer.Tick += new EventHandler(timer_Tick);
            this.images = new List<Image>(imageCount);

            for (int i = 1; i <= imageCount; i++)
            {
                // Images Tile1.png to Tile3.png are loaded as resources of the Telerik.Examples.WP
                // assembly.
                images.Add(new Image() { Source = new BitmapImage(new Uri("/Telerik.Examples.WP;component/TransitionControl/Tile" + i + ".png", UriKind.RelativeOrAbsolute)) });
            }

            // Subscribed before the first ChangeContent, so the end of the first transition
            // already starts the timer.
            RadTransitionControl1.NewContentTransitionEnded += RadTransitionControl1_NewContentTransitionEnded;

            ChangeContent();
        }

        void RadTransitionControl1_NewContentTransitionEnded(object sender, EventArgs e)
        {
            timer.Start();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // Stopping makes each tick fire once; the timer only restarts when the next transition
            // ends.
            timer.Stop();
            ChangeContent();
        }

        private void ChangeContent()
        {
            if (currentImage == imageCount)
            {
                currentImage = 0;
            }

            // The checkbox is read on every change, and a null IsChecked counts as unchecked,
            // giving Consecutive.
            RadTransitionControl1.Transition.PlayMode = this.SimultaneusPlayMode.IsChecked.HasValue && this.SimultaneusPlayMode.IsChecked.Value ? TransitionPlayMode.Simultaneous : TransitionPlayMode.Consecutive;

            RadTransitionControl1.Content = this.images[currentImage];
            currentImage++;
        }

        private void AnimationSelector_TransitionChanged(object sender, EventArgs e)
        {
            var selectedTransition = (sender as AnimationSelector).SelectedTransition;
            if (selectedTransition == null)
                return;

            // Durations are set on these animation objects themselves, so a newly chosen pair
            // keeps its own Duration until the slow-motion box is clicked again.
            RadTransitionControl1.Transition.ForwardOutAnimation = selectedTransition.ExitAnimation;
            RadTransitionControl1.Transition.ForwardInAnimation = selectedTransition.EnterAnimation;
            // The picker shows the chosen name and closes its popup.
            this.RadPickerBox1.Content = selectedTransition.Name;
            this.RadPickerBox1.IsPopupOpen = false;
        }

        private void EnableSlowMotion_Click(object sender, RoutedEventArgs e)
        {
            RadPhoneApplicationFrame radFrame = Application.Current.RootVisual as RadPhoneApplicationFrame;
            if (this.EnableSlowMotion.IsChecked.HasValue && this.EnableSlowMotion.IsChecked.Value)
            {
                // Slow motion uses 3000 ms for both directions; otherwise both use 500 ms.
                this.RadTransitionControl1.Transition.ForwardOutAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(3000));
                this.RadTransitionControl1.Transition.ForwardInAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(3000));
            }
            else
            {
                this.RadTransitionControl1.Transition.ForwardOutAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(500));
                this.RadTransitionControl1.Transition.ForwardInAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(500));
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Shows the next image at once, outside the timer cycle.
            ChangeContent();
        }
    }
}
