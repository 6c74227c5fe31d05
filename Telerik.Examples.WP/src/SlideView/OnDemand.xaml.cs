/*
 * Shows a slide view of animal pictures whose items are built once from an XML resource and shared
 * by every instance through a static list. Arrow taps move to the previous or next slide. A tap on
 * the top stroke animates a private double dependency property between 0 and -200 over 100 ms. Its
 * change callback writes each animated value into the top margin of the Grid that contains the
 * tapped element, sliding that content up or back down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Xml.Linq;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.SlideView
{
    public partial class OnDemand : UserControl
    {
        public class ViewModel
        {
            public string ImageUri
            {
                get;
                set;
            }

            public string PreviewImageUri
            {
                get;
                set;
            }

            public string Title
            {
                get;
                set;
            }

            public string Content
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Exists only as an animation target: the storyboard animates it and OnMarginUpdateChanged
        /// turns each new value into a margin.
        /// </summary>
        private static readonly DependencyProperty MarginUpdateProperty;

        /// <summary>
        /// Filled once by the static constructor and reused as ItemsSource by every OnDemand
        /// instance.
        /// </summary>
        private static List<ViewModel> data;

        private bool expanded;
        private DoubleAnimation marginAnimation;
        private Storyboard marginStoryboard;

        private Grid marginUpdateTarget;

        static OnDemand()
        {
            MarginUpdateProperty = DependencyProperty.Register("MarginUpdate", typeof(double), typeof(OnDemand), new PropertyMetadata(0.0, OnMarginUpdateChanged));
            data = new List<ViewModel>();
            LoadData();
        }

        private static void LoadData()
        {
            Uri uri = new Uri("SlideView/OnDemandData.xml", UriKind.Relative);
            StreamResourceInfo info = Application.GetResourceStream(uri);
            string xmlData;

            using (StreamReader sr = new StreamReader(info.Stream))
            {
                xmlData = sr.ReadToEnd();
            }

            XDocument doc = XDocument.Parse(xmlData);
            // One-based, so the first XML element maps to animals-1.jpg and its preview
            // animals-1s.jpg.
            int index = 1;

            foreach (var element in doc.Root.Elements())
            {
                var model = new ViewModel()
                    {
                        ImageUri = "Images/OnDemand/animals-" + index + ".jpg",
                        PreviewImageUri = "Images/OnDemand/animals-" + index + "s.jpg",
                    };

                // A Title attribute sets Title, and every other attribute is written to Content,
                // so with several non-Title attributes the last one wins.
                foreach (var attribute in element.Attributes())
                {
                    if (attribute.Name == "Title")
                    {
                        model.Title = attribute.Value;
                    }
                    else
                    {
                        model.Content = attribute.Value;
                    }
                }

                data.Add(model);
                ++index;
            }
        }

        public OnDemand()
        {
            InitializeComponent();
            this.slideView.ItemsSource = data;

            this.marginAnimation = new DoubleAnimation();
            this.marginAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(100));

            this.marginStoryboard = new Storyboard();
            this.marginStoryboard.Children.Add(this.marginAnimation);
            Storyboard.SetTarget(this.marginAnimation, this);
            Storyboard.SetTargetProperty(this.marginAnimation, new PropertyPath(MarginUpdateProperty));
        }

        private void OnLeftArrowTap(object sender, GestureEventArgs e)
        {
            this.slideView.MoveToPreviousItem(true);
        }

        private void OnRightArrowTap(object sender, GestureEventArgs e)
        {
            this.slideView.MoveToNextItem(true);
        }

        private void OnTopStrokeTap(object sender, GestureEventArgs e)
        {
            // Unless the storyboard is already holding its end value, it is jumped to its end
            // before the new target is set.
            if (!(this.marginStoryboard.GetCurrentState() == ClockState.Filling))
            {
                this.marginStoryboard.SkipToFill();
            }

            // From is never set, so each run starts from the current value: a collapsed view runs
            // 0 to -200, an expanded one runs -200 back to 0.
            if (this.expanded)
            {
                this.marginAnimation.To = 0.0;
            }
            else
            {
                this.marginAnimation.To = -200;
            }

            // Looked up on every tap; until the first tap it is null and margin updates are
            // ignored.
            this.marginUpdateTarget = ElementTreeHelper.FindVisualAncestor<Grid>(sender as FrameworkElement);

            this.marginStoryboard.Begin();
            this.expanded = !this.expanded;
        }
        
        private static void OnMarginUpdateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OnDemand instance = d as OnDemand;

            instance.UpdateContentMargin((double)e.NewValue);
        }

        private void UpdateContentMargin(double offset)
        {
            if (this.marginUpdateTarget == null)
            {
                return;
            }

            // Only the top margin changes; a value of -200 moves the Grid 200 units up.
            Thickness margin = new Thickness(0.0, offset, 0.0, 0.0);
            this.marginUpdateTarget.Margin = margin;
        }
    }
}
