/*
 * Demonstrates a window whose open and close animations and easings are picked at runtime through
 * two selector controls. The constructor builds five animations, their opposites for closing, and
 * two parallel easing lists that share one set of display names: EaseOut for opening and EaseIn
 * for closing. It assigns the first entries to the window at once, then hands the same object
 * instances to the selectors once the page has loaded. Selector events swap the window's animation
 * and reapply the chosen easing, so animation and easing can change independently and in either
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using Telerik.QSF.WP;
using Telerik.QSF.WP.Helpers;

namespace Telerik.Examples.WP.RadWindow
{
    public partial class Animations : RadWindowExample
    {
        /// <summary>
        /// Shared by all five animations below, so each runs for one second; each also keeps its
        /// end state through HoldEnd.
        /// </summary>
        static readonly Duration oneSecond = new Duration(TimeSpan.FromSeconds(1));

        /// <summary>
        /// Opening animations; the array order decides the default, which is the first entry, Fade.
        /// </summary>
        AnimationInfo[] animations;
        /// <summary>
        /// Closing counterparts of animations, index for index. They are built once, so the close
        /// selector and the initial close selection refer to the same instances.
        /// </summary>
        IEnumerable<AnimationInfo> oppositeAnimations;
        IEnumerable<EasingInfo> openEasings;
        IEnumerable<EasingInfo> closeEasings;

        AnimationInfo initialOpenAnimation;
        AnimationInfo initialCloseAnimation;
        EasingInfo initialOpenEasing;
        EasingInfo initialCloseEasing;

        /// <summary>
        /// Labels reused by both easing lists, so an open easing and its close counterpart show the
        /// same name.
        /// </summary>
        readonly string quadratic = "Quadratic Ease";
        readonly string cubic = "Cubic Ease";
        readonly string quartic = "Quartic Ease";
        readonly string quintic = "Quintic Ease";
        readonly string elastic = "Elastic Ease";

        public Animations()
        {
            InitializeComponent();
            AddWindow(window);

            animations = new[] {
                new AnimationInfo("Fade", new RadFadeAnimation { FillBehavior = AnimationFillBehavior.HoldEnd, Duration = oneSecond }),
                new AnimationInfo("Slide", new RadSlideAnimation { FillBehavior = AnimationFillBehavior.HoldEnd, Duration = oneSecond, MoveDirection = MoveDirection.Right }),
                new AnimationInfo("Scale", new RadScaleAnimation { FillBehavior = AnimationFillBehavior.HoldEnd, Duration = oneSecond }),
                new AnimationInfo("Plane Projection", new RadPlaneProjectionAnimation { FillBehavior = AnimationFillBehavior.HoldEnd, Duration = oneSecond }),
                new AnimationInfo("Resize", new RadResizeAnimation { FillBehavior = AnimationFillBehavior.HoldEnd, Duration = oneSecond, StartSize = new Size(0d, 0d) })
            };

            // Close easings use EaseIn, so the motion starts slowly and speeds up as the window
            // leaves.
            closeEasings = new[] {
                new EasingInfo(quadratic, new QuadraticEase { EasingMode = EasingMode.EaseIn }),
                new EasingInfo(cubic, new CubicEase { EasingMode = EasingMode.EaseIn }),
                new EasingInfo(quartic, new QuarticEase { EasingMode = EasingMode.EaseIn }),
                new EasingInfo(quintic, new QuinticEase { EasingMode = EasingMode.EaseIn }),
                new EasingInfo(elastic, new ElasticEase { EasingMode = EasingMode.EaseIn })
            };

            // Open easings use EaseOut, so the motion slows down as the window arrives.
            openEasings = new[] {
                new EasingInfo(quadratic, new QuadraticEase { EasingMode = EasingMode.EaseOut }),
                new EasingInfo(cubic, new CubicEase { EasingMode = EasingMode.EaseOut }),
                new EasingInfo(quartic, new QuarticEase { EasingMode = EasingMode.EaseOut }),
                new EasingInfo(quintic, new QuinticEase { EasingMode = EasingMode.EaseOut }),
                new EasingInfo(elastic, new ElasticEase { EasingMode = EasingMode.EaseOut })
            };

            // Must run after animations is filled; each opposite keeps the name of its source
            // entry.
            oppositeAnimations = animations.CreateOpposite();

            initialOpenAnimation = animations.First();
            initialCloseAnimation = oppositeAnimations.First();
            initialOpenEasing = openEasings.First();
            initialCloseEasing = closeEasings.First();

            // Assigned here so the window has animations even before LoadedHandler fills the
            // selectors.
            window.OpenAnimation = initialOpenAnimation.Animation;
            window.CloseAnimation = initialCloseAnimation.Animation;
            Loaded += LoadedHandler;
        }

        private void LoadedHandler(object sender, RoutedEventArgs e)
        {
            // Sources are set before selections, so each selected instance, taken from these same
            // lists, is already present in its source.
            openSelector.DataSource = animations;
            closeSelector.DataSource = oppositeAnimations;
            openSelector.EasingsSource = openEasings;
            closeSelector.EasingsSource = closeEasings;

            openSelector.SelectedAnimation = initialOpenAnimation;
            closeSelector.SelectedAnimation = initialCloseAnimation;
            openSelector.SelectedEasing = initialOpenEasing;
            closeSelector.SelectedEasing = initialCloseEasing;
        }

        private void ButtonOpenClick(object sender, RoutedEventArgs e)
        {
            // Matches the window to the layout root's current rendered size just before it opens.
            window.WindowSize = LayoutRoot.RenderSize;
            window.IsOpen = true;
        }

        /// <summary>
        /// Reads the open selector's current choices into a two-entry map keyed "Animation" and
        /// "Easing"; CloseWindowInfo does the same for the close selector.
        /// </summary>
        private IDictionary<string, string> OpenWindowInfo()
        {
            var info = new Dictionary<string, string>();
            info.Add("Animation", openSelector.SelectedAnimation.AnimationName);
            info.Add("Easing", openSelector.SelectedEasing.EasingName);
            return info;
        }

        private void CloseWindowClick(object sender, RoutedEventArgs e)
        {
            window.IsOpen = false;
        }

        private IDictionary<string, string> CloseWindowInfo()
        {
            var info = new Dictionary<string, string>();
            info.Add("Animation", closeSelector.SelectedAnimation.AnimationName);
            info.Add("Easing", closeSelector.SelectedEasing.EasingName);
            return info;
        }

        /// <summary>
        /// The newly selected animation object still carries whatever easing it last had, so the
        /// current easing is copied onto it. The easing can still be unset when an animation is
        /// chosen first.
        /// </summary>
        private void openSelector_AnimationSelected(object sender, EventArgs e)
        {           
            window.OpenAnimation = openSelector.SelectedAnimation.Animation;

            if (openSelector.SelectedEasing != null)
            {
                window.OpenAnimation.Easing = openSelector.SelectedEasing.Easing;
            }
        }

        /// <summary>
        /// Mirrors the open handler for the close animation and its easing.
        /// </summary>
        private void closeSelector_AnimationSelected(object sender, EventArgs e)
        {            
            window.CloseAnimation = closeSelector.SelectedAnimation.Animation;

            if (closeSelector.SelectedEasing != null)
            {
                window.CloseAnimation.Easing = closeSelector.SelectedEasing.Easing;
            }
        }

        /// <summary>
        /// Changes only the close animation that is current now; choosing a different animation
        /// later copies the easing across again.
        /// </summary>
        private void closeSelector_EasingSelected(object sender, EventArgs e)
        {
            window.CloseAnimation.Easing = closeSelector.SelectedEasing.Easing;
        }

        private void openSelector_EasingSelected(object sender, EventArgs e)
        {
            window.OpenAnimation.Easing = openSelector.SelectedEasing.Easing;
        }
    }

    public static class EnumerableAnimationExtensions
    {
        /// <summary>
        /// Builds a list at once instead of a lazy sequence, so repeated enumeration (First() and
        /// the selector's source) yields the same instances. Entries keep their order and names.
        /// </summary>
        public static IEnumerable<AnimationInfo> CreateOpposite(this IEnumerable<AnimationInfo> infos)
        {
            var opposites = new List<AnimationInfo>();
            foreach (var info in infos)
            {
                var opposite = new AnimationInfo(info.AnimationName, info.Animation.CreateOpposite());
                opposites.Add(opposite);
            }
            return opposites;
        }
    }
}
