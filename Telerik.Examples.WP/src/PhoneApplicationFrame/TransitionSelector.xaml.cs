/*
 * Lists named page transitions in a ListBox and reports the user's choice. Each entry pairs an
 * exit RadAnimation and an enter RadAnimation taken from this control's resources. A selection is
 * stored in the public SelectedTransition field, and then TransitionChanged is raised so a host
 * can read that field.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.PhoneApplicationFrame
{
    public partial class AnimationSelector : UserControl
    {
        /// <summary>
        /// Null until an item is selected; it is also null when the selected item is not a
        /// PageTransition.
        /// </summary>
        public PageTransition SelectedTransition;
        /// <summary>
        /// Raised with EventArgs.Empty only after SelectedTransition has been updated, so handlers
        /// read the new choice.
        /// </summary>
        public event System.EventHandler<System.EventArgs> TransitionChanged;

        public AnimationSelector()
        {
            InitializeComponent();
            // The list is built on Loaded, and rebuilt each time Loaded fires, replacing
            // ItemsSource.
            this.Loaded += AnimationSelector_Loaded;
        }

        void AnimationSelector_Loaded(object sender, RoutedEventArgs e)
        {
            PopulateTransitions();
        }
        
        private void PopulateTransitions()
        {
            // Seven entries. A resource that is not a RadAnimation yields null through the "as"
            // cast.
            List<PageTransition> transitions = new List<PageTransition>();
            transitions.Add(new PageTransition() { Name = "Fade", ExitAnimation = this.Resources["Exit_Fade"] as RadAnimation, EnterAnimation = this.Resources["Enter_Fade"] as RadAnimation});
            transitions.Add(new PageTransition() { Name = "PlaneProjection", ExitAnimation = this.Resources["Exit_PlaneProjection"] as RadAnimation, EnterAnimation = this.Resources["Enter_PlaneProjection"] as RadAnimation});
            // Mixes the two resource sets: the PlaneProjection exit paired with the Fade enter.
            // Its name has a carriage return between its two parts.
            transitions.Add(new PageTransition() { Name = "Enter - PlaneProjection\rExit - Fade", ExitAnimation = this.Resources["Exit_PlaneProjection"] as RadAnimation, EnterAnimation = this.Resources["Enter_Fade"] as RadAnimation});
            transitions.Add(new PageTransition() { Name = "Slide", ExitAnimation = this.Resources["Exit_Slide"] as RadAnimation, EnterAnimation = this.Resources["Enter_Slide"] as RadAnimation});
            transitions.Add(new PageTransition() { Name = "Vertical Slide", ExitAnimation = this.Resources["Exit_Slide_Vertical"] as RadAnimation, EnterAnimation = this.Resources["Enter_Slide_Vertical"] as RadAnimation});
            transitions.Add(new PageTransition() { Name = "Slide And Fade", ExitAnimation = this.Resources["Exit_FadeSlide"] as RadAnimation, EnterAnimation = this.Resources["Enter_FadeSlide"] as RadAnimation});
            transitions.Add(new PageTransition() { Name = "Scale", ExitAnimation = this.Resources["Exit_Scale"] as RadAnimation, EnterAnimation = this.Resources["Enter_Scale"] as RadAnimation});
            
            this.TransitionListBox.ItemsSource = transitions;
        }
        
        /// <summary>
        /// Reads the selection from the sender ListBox, then notifies subscribers.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.SelectedTransition = (sender as ListBox).SelectedItem as PageTransition;
            // The null check lets the control run with no subscribers.
            if (this.TransitionChanged != null)
            {
                this.TransitionChanged(this, System.EventArgs.Empty);
            }
        }
    }
}
