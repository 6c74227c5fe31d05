/*
 * A templated picker control that shows animation and easing choices in two list boxes inside a
 * RadPickerBox popup, and reports picks through the AnimationSelected and EasingSelected events.
 * OnApplyTemplate looks up the named template parts and hooks a popup-opening handler that
 * preselects the first item of each list. It then calls SyncStateWithSelectorMode, which reads
 * AnimationSelectorMode as bit flags to choose which panels show and which list selection handlers
 * are attached. That method also decides whether a pick closes the popup at once or the user
 * confirms with the application bar OK button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.QSF.WP.Helpers;
using Telerik.Windows.Controls;
using System.Collections.Generic;

namespace Telerik.QSF.WP
{
    public class AnimationSelector : Control
    {
       
        /// <summary>
        /// Names of the template parts looked up in OnApplyTemplate. The control template must
        /// define each one, because the fields they fill are later used without null checks.
        /// </summary>
        const string ANIMATIONS_LISTBOX_PART = "PART_AnimationsListBox";
        const string EASINGS_LISTBOX_PART = "PART_EasingsListBox";
        const string EASINGS_PANEL_PART = "PART_EasingsPanel";
        const string ANIMATIONS_PANEL_PART = "PART_AnimationsPanel";
        const string PICKERBOX_PART = "PART_PickerBox";

        private ListBox animationsListBox;
        private ListBox easingsListBox;
        private Panel easingsPanel;
        private Panel animationsPanel;
        private ApplicationBarInfo appBarInfo;
        private RadPickerBox pickerBox;

        /// <summary>
        /// False only in easings-only mode, where the popup stays open after an easing pick until
        /// the OK button closes it. Otherwise a pick closes the popup at once.
        /// </summary>
        bool closeOnSelection = true;

        public static DependencyProperty OpenAnimationProperty =
               DependencyProperty.Register("OpenAnimation", typeof(RadAnimation), typeof(AnimationSelector), new PropertyMetadata(null));

        public static DependencyProperty CloseAnimationProperty =
               DependencyProperty.Register("CloseAnimation", typeof(RadAnimation), typeof(AnimationSelector), new PropertyMetadata(null));

        public static DependencyProperty PopupPlacementTargetProperty =
               DependencyProperty.Register("PopupPlacementTarget", typeof(UIElement), typeof(AnimationSelector), new PropertyMetadata(null));

        public static DependencyProperty SelectedAnimationProperty =
               DependencyProperty.Register("SelectedAnimation", typeof(AnimationInfo), typeof(AnimationSelector), new PropertyMetadata(null));

        public static DependencyProperty DataSourceProperty =
               DependencyProperty.Register("DataSource", typeof(IEnumerable<AnimationInfo>), typeof(AnimationSelector), new PropertyMetadata(null));

        public static DependencyProperty SelectedEasingProperty =
            DependencyProperty.Register("SelectedEasing", typeof(EasingInfo), typeof(AnimationSelector), new PropertyMetadata(null));

        public static DependencyProperty EasingsSourceProperty =
            DependencyProperty.Register("EasingsSource", typeof(IEnumerable<EasingInfo>), typeof(AnimationSelector), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to Animations. Without a setting, only the animations panel is shown and each
        /// pick closes the popup.
        /// </summary>
        public static DependencyProperty AnimationSelectorModeProperty =
            DependencyProperty.Register("AnimationSelectorMode", typeof(AnimationSelectorMode), typeof(AnimationSelector), new PropertyMetadata(AnimationSelectorMode.Animations));

        public AnimationSelector()
        {
            this.DefaultStyleKey = typeof(AnimationSelector);

            // Built once per instance through the virtual factory, so a subclass can supply other
            // buttons. The override runs during base construction, before the subclass constructor
            // body. A click on any bar button closes the popup.
            this.appBarInfo = CreateAppBarInfo();
            this.appBarInfo.ButtonClick += AppBarInfoButtonClick;
        }

        /// <summary>
        /// Builds a bar with a single OK button whose icon is a relative image path.
        /// </summary>
        protected virtual ApplicationBarInfo CreateAppBarInfo()
        {
            var appInfo = new ApplicationBarInfo()
            {
                Buttons = 
                {
                    new ApplicationBarButton() { Text = "OK", IconUri = new Uri("/Images/DateTimePickerOK.png", UriKind.Relative) }
                }
            };

            return appInfo;
        }

        public EasingInfo SelectedEasing
        {
            get 
            {
                return this.GetValue(AnimationSelector.SelectedEasingProperty) as EasingInfo;
            }
            set 
            {
                this.SetValue(AnimationSelector.SelectedEasingProperty, value);
            }
        }

        public IEnumerable<EasingInfo> EasingsSource
        {
            get 
            {
                return this.GetValue(AnimationSelector.EasingsSourceProperty) as IEnumerable<EasingInfo>; 
            }
            set 
            {
                this.SetValue(AnimationSelector.EasingsSourceProperty, value);
            }
        }

        public AnimationSelectorMode AnimationSelectorMode
        {
            get 
            {
                return (AnimationSelectorMode)this.GetValue(AnimationSelector.AnimationSelectorModeProperty);
            }
            set 
            {
                this.SetValue(AnimationSelector.AnimationSelectorModeProperty, value);
            }
        }

        public UIElement PopupPlacementTarget
        {
            get
            {
                return this.GetValue(AnimationSelector.PopupPlacementTargetProperty) as UIElement;
            }
            set 
            {
                this.SetValue(AnimationSelector.PopupPlacementTargetProperty, value);
            }
        }

        public RadAnimation OpenAnimation
        {
            get
            {
                return this.GetValue(AnimationSelector.OpenAnimationProperty) as RadAnimation;
            }
            set
            {
                this.SetValue(AnimationSelector.OpenAnimationProperty, value);
            }
        }

        public RadAnimation CloseAnimation
        {
            get
            {
                return this.GetValue(AnimationSelector.CloseAnimationProperty) as RadAnimation;
            }
            set
            {
                this.SetValue(AnimationSelector.CloseAnimationProperty, value);
            }
        }

        public AnimationInfo SelectedAnimation
        {
            get
            {
                return this.GetValue(AnimationSelector.SelectedAnimationProperty) as AnimationInfo;
            }
            set
            {
                this.SetValue(AnimationSelector.SelectedAnimationProperty, value);
            }
        }

        public IEnumerable<AnimationInfo> DataSource
        {
            get
            {
                return this.GetValue(AnimationSelector.DataSourceProperty) as IEnumerable<AnimationInfo>;
            }
            set
            {
                this.SetValue(AnimationSelector.DataSourceProperty, value);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.animationsListBox = this.GetTemplateChild(ANIMATIONS_LISTBOX_PART) as ListBox;
            this.easingsListBox = this.GetTemplateChild(EASINGS_LISTBOX_PART) as ListBox;
            this.easingsPanel = this.GetTemplateChild(EASINGS_PANEL_PART) as Panel;
            this.animationsPanel = this.GetTemplateChild(ANIMATIONS_PANEL_PART) as Panel;
            this.pickerBox = this.GetTemplateChild(PICKERBOX_PART) as RadPickerBox;
            
            // InitListBox unsubscribes itself, so the preselection runs only on the first popup
            // opening after the template is applied.
            this.pickerBox.PopupOpening += InitListBox;

            // Runs after all parts are found, since it sets their visibility and subscribes to
            // both list boxes.
            this.SyncStateWithSelectorMode();
        }

        /// <summary>
        /// Only reachable when the bar is attached, which happens only in easings-only mode.
        /// Closing the popup here is the confirmation step that replaces close-on-selection.
        /// </summary>
        private void AppBarInfoButtonClick(object sender, ApplicationBarButtonClickEventArgs e)
        {
            this.pickerBox.IsPopupOpen = false;
        }

        /// <summary>
        /// Moving a list from another selection to index 0 raises SelectionChanged, so any
        /// subscribed selection handler runs and the matching selected event fires for the first
        /// item. Lists with no items are skipped.
        /// </summary>
        private void InitListBox(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.animationsListBox.Items.Count > 0)
            {
                this.animationsListBox.SelectedIndex = 0;
            }

            if (this.easingsListBox.Items.Count > 0)
            {
                this.easingsListBox.SelectedIndex = 0;
            }

            this.pickerBox.PopupOpening -= InitListBox;
        }

        private static void AnimationSelectorModeChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as AnimationSelector).OnAnimationSelectorModeChanged(args);
        }

        protected virtual void OnAnimationSelectorModeChanged(DependencyPropertyChangedEventArgs args)
        {
            this.SyncStateWithSelectorMode();
        }

        /// <summary>
        /// Collapses both panels, then shows each one whose flag is set in the mode. With exactly
        /// Animations, only the animations panel shows and picks close the popup. With exactly
        /// Easings, only the easings panel shows, picks leave the popup open and the OK bar is
        /// attached. With a value holding both flags, both panels show and picks close the popup.
        /// </summary>
        private void SyncStateWithSelectorMode()
        {
            //init basic state
            this.animationsPanel.Visibility = Visibility.Collapsed;
            this.easingsPanel.Visibility = Visibility.Collapsed;

            if ((this.AnimationSelectorMode & AnimationSelectorMode.Animations) == AnimationSelectorMode.Animations)
            {
                this.animationsPanel.Visibility = Visibility.Visible;

                //subscribe only if animations are shown
                this.animationsListBox.SelectionChanged += AnimationsListBoxSelectionChanged;
            }

            if ((this.AnimationSelectorMode & AnimationSelectorMode.Easings) == AnimationSelectorMode.Easings)
            {
                this.easingsPanel.Visibility = Visibility.Visible;

                //subscribe only if easings are shown
                this.easingsListBox.SelectionChanged += EasingsListBoxSelectionChanged;
            }

            // Uses equality rather than a flag test: only the pure easings mode needs explicit
            // confirmation, so a combined mode keeps closing on selection.
            if (this.AnimationSelectorMode == AnimationSelectorMode.Easings)
            {
                this.closeOnSelection = false;
                this.pickerBox.ApplicationBarInfo = this.appBarInfo;
            }
            else
            {
                this.closeOnSelection = true;
                this.pickerBox.ApplicationBarInfo = null;
            }
        }

        /// <summary>
        /// The event is raised with null event args, so its arguments carry no data.
        /// </summary>
        protected virtual void OnAnimationSelected()
        {
            if (this.AnimationSelected != null)
            {
                this.AnimationSelected(this, null);
            }
        }

        protected virtual void OnEasingSelected()
        {
            if (this.EasingSelected != null)
            {
                this.EasingSelected(this, null);
            }
        }

        /// <summary>
        /// Copies SelectedAnimation into the picker box content so the closed picker displays it.
        /// This class never assigns SelectedAnimation itself, so the value comes from outside the
        /// class. The method then raises AnimationSelected and closes the popup when
        /// closeOnSelection is set.
        /// </summary>
        void AnimationsListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.pickerBox as ContentControl).Content = this.SelectedAnimation;

            this.OnAnimationSelected();

            if (this.closeOnSelection)
            {
                this.pickerBox.IsPopupOpen = false;
            }
        }

        /// <summary>
        /// Raises EasingSelected before the close check, so handlers run while the popup is still
        /// open.
        /// </summary>
        void EasingsListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.OnEasingSelected();

            if (this.closeOnSelection)
            {
                this.pickerBox.IsPopupOpen = false;
            }
        }

        public event EventHandler AnimationSelected;

        public event EventHandler EasingSelected;
    }
}
