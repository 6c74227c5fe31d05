/*
 * Runs a demo that plays a chosen animation across a 3×4 grid of images, one image after another.
 * Tapping an image adds its grid index to orderIndices, and removing the index on a second tap
 * makes it a toggle. Changes to that collection start or stop a looping pulse on the matching
 * image. Choosing an animation or pressing Replay hides every image and starts a half-second
 * timer. On its tick, a tap order that covers all twelve images becomes the animator's sequence,
 * the taps are cleared, and the SequentialAnimator plays clones of the selected animation with the
 * spacing set by upDown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Telerik.QSF.WP;
using Telerik.QSF.WP.Helpers;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Animations
{
    public partial class FirstLook : UserControl
    {
        #region Fields


        /// <summary>
        /// Looping pulse shown on tapped images; a single instance is played on and stopped from
        /// each image.
        /// </summary>
        RadAnimation unselectedAnimation = null;
        IEnumerable<AnimationInfo> animations;
        List<Image> images;
        /// <summary>
        /// Grid indices of tapped images, in tap order; toggling keeps every index unique.
        /// </summary>
        ObservableCollection<int> orderIndices = new ObservableCollection<int>();
        readonly string fadeName = "Fade";
        readonly string scaleName = "Scale";
        readonly string projectionName = "Projection";
        readonly string wideProjectionName = "Wide Projection";
        DispatcherTimer timer;
        SequentialAnimator animator;
        #endregion


#region
        public FirstLook()
        {
            InitializeComponent();

            images = new List<Image>();

            this.unselectedAnimation = this.CreateUnselectedAnimation();

            this.FillGrid();
            this.InitAnimator();

            this.animations = this.CreateAnimations();

            this.timer = this.CreateTimer();

            this.animationSelector.DataSource = this.animations;
            this.animationSelector.AnimationSelected += this.AnimationSelectorAnimationSelected;

            this.Loaded += this.OnLoaded;
            this.timer.Tick += this.OnTimerTick;

            this.upDown.ValueChanged += this.UpDownValueChanged;
            this.orderIndices.CollectionChanged += this.OrderIndicesCollectionChanged;
        }

        #region EventHandlers
        /// <summary>
        /// Add and Remove carry the changed indices, so only those images change. Reset, raised by
        /// Clear, carries no old items, so every image is stopped instead.
        /// </summary>
        void OrderIndicesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            int index;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (int item in e.NewItems)
                    {
                        index = item;
                        this.StartUnselectedIndication(this.imageGrid.Children[index]);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (int item in e.OldItems)
                    {
                        index = item;
                        this.StopUnselectedIndication(this.imageGrid.Children[index]);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    this.ManipulateImages((image) => this.StopUnselectedIndication(image));
                    break;
            }
        }

        void StopUnselectedIndication(UIElement element)
        {
            RadAnimationManager.Stop(element, this.unselectedAnimation);
        }

        void StartUnselectedIndication(UIElement element)
        {
            RadAnimationManager.Play(element, this.unselectedAnimation);
        }

        void UpDownValueChanged(object sender, ValueChangedEventArgs<double> e)
        {
            this.animator.TimeDelta = e.NewValue;
        }

        /// <summary>
        /// The timer is stopped first so each Start gives exactly one tick. Because indices are
        /// unique, a count equal to the child count means every image was tapped. A partial order
        /// is dropped, and the previous sequence is kept.
        /// </summary>
        void OnTimerTick(object sender, EventArgs e)
        {
            this.timer.Stop();
            if (this.orderIndices.Count == this.imageGrid.Children.Count)
            {
                this.animator.AnimationSequenceIndices = this.orderIndices.ToArray();
            }
            // Clearing raises Reset, which stops every pulse before the sequence plays.
            this.orderIndices.Clear();
            this.animator.PlayAnimation();
        }

        void AnimationSelectorAnimationSelected(object sender, EventArgs e)
        {
            this.StartAnimation();
        } 
        #endregion
        
        /// <summary>
        /// Stops each pulse and sets opacity to 0. The timer then delays the sequence by half a
        /// second.
        /// </summary>
        void StartAnimation()
        {
            this.ManipulateImages((image) =>
                {
                    this.StopUnselectedIndication(image);
                    image.Opacity = 0;
                });
            this.timer.Start();
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The animator's generator reads SelectedAnimation at play time, so a selection must
            // exist before any play.
            this.animationSelector.SelectedAnimation = this.animations.First();
        }

        void ManipulateImages(Action<Image> manipulation)
        {
            foreach (var item in this.images)
            {
                manipulation.Invoke(item);
            }
        }



        #region CodeCreation
        /// <summary>
        /// Scales from 0.9 to 1 over 0.3 s, auto-reverses and repeats forever, which makes a
        /// continuous pulse until it is stopped.
        /// </summary>
        RadAnimation CreateUnselectedAnimation()
        {
            RadScaleAnimation animation = new RadScaleAnimation()
            {
                StartScaleX = 0.9,
                EndScaleX = 1,
                StartScaleY = 0.9,
                EndScaleY = 1,
                Duration = new Duration(TimeSpan.FromSeconds(0.3)),
                AutoReverse = true,
                FillBehavior = AnimationFillBehavior.Stop,
                RepeatBehavior = RepeatBehavior.Forever
            };
            return animation;
        }

        /// <summary>
        /// Builds four entries, and Fade is first, so it is the one chosen on load. Apart from
        /// Fade, each entry is a group that pairs a motion with a one-millisecond fade. Each group
        /// gets its own clone of that fade.
        /// </summary>
        IEnumerable<AnimationInfo> CreateAnimations()
        { 
            List<AnimationInfo> animations = new List<AnimationInfo>();

             animations.Add(new AnimationInfo(this.fadeName, new RadFadeAnimation()));

            RadFadeAnimation fadeOut = new RadFadeAnimation();
            fadeOut.Duration = new Duration(TimeSpan.FromSeconds(0.001));

            RadAnimationGroup animation = new RadAnimationGroup();
            animation.Children.Add(new RadScaleAnimation() { Easing = new ExponentialEase() { Exponent = 3, EasingMode = EasingMode.EaseIn } });
            animation.Children.Add(fadeOut.Clone());
            animations.Add(new AnimationInfo(this.scaleName, animation));


            animation = new RadAnimationGroup();
            animation.Children.Add(new RadPlaneProjectionAnimation() { Easing = new ExponentialEase() { Exponent = 3, EasingMode = EasingMode.EaseIn } });
            animation.Children.Add(fadeOut.Clone());
            animations.Add(new AnimationInfo(this.projectionName, animation));


            animation = new RadAnimationGroup();
            animation.Children.Add(fadeOut.Clone());
            // CenterX of -2 moves the projection's pivot away from the image, which turns the
            // rotation into the wider sweep.
            animation.Children.Add(new RadPlaneProjectionAnimation() { Easing = new ExponentialEase() { Exponent = 3, EasingMode = EasingMode.EaseIn }, CenterX = -2, });
            animations.Add(new AnimationInfo(this.wideProjectionName, animation));

            return animations;
        }


        /// <summary>
        /// The tick handler stops this timer, so it acts as a one-shot half-second delay.
        /// </summary>
        DispatcherTimer CreateTimer()
        {
            return new DispatcherTimer()
            {
                Interval = TimeSpan.FromSeconds(0.5),
            };
        }


        /// <summary>
        /// Builds rows i = 0..2 and columns j = 0..3, with counter running 1..12 to pick the image
        /// file. For example, i = 1 and j = 2 gives counter 7, which loads "7.png" at row 1, column
        /// 2.
        /// </summary>
        void FillGrid()
        {
            for (int i = 0, counter = 1; i < 3; i++)
            {
                for (int j = 0; j < 4; j++, counter++)
                {
                    Image image = new Image()
                    {
                        Margin = new Thickness(2),
                        Source = new BitmapImage(new Uri("/Images/Misc/Animations/" + counter + ".png", UriKind.Relative))
                    };
                    this.imageGrid.Children.Add(image);
                    image.SetValue(Grid.ColumnProperty, j);
                    image.SetValue(Grid.RowProperty, i);
                    image.ManipulationCompleted += this.ImageManipulationCompleted;
                    images.Add(image);
                }
            }
        }

        /// <summary>
        /// Only taps count. The image's position in imageGrid.Children is the index stored, so it
        /// must match the index used by the collection handler and the animator.
        /// </summary>
        void ImageManipulationCompleted(object sender, System.Windows.Input.ManipulationCompletedEventArgs e)
        {
            if (e.IsTapGesture())
            {
                Image image = sender as Image;
                int index = this.imageGrid.Children.IndexOf(image);
                if (!this.orderIndices.Contains(index))
                {
                    this.orderIndices.Add(index);
                }
                else
                {
                    this.orderIndices.Remove(index);
                }
            }
        }
        #endregion


        /// <summary>
        /// The targets are the grid's own child collection, so the sequence indices refer to
        /// positions within it. The default sequence lists each of the twelve indices once.
        /// </summary>
        void InitAnimator()
        {
            this.animator = new SequentialAnimator();
            this.animator.AnimationTargets = this.imageGrid.Children;
            this.animator.AnimationSequenceIndices = new int[] { 0, 4, 1, 2, 8, 5, 3, 9, 6, 7, 10, 11 };
            // A fresh clone is made for each image, so every target gets its own animation
            // instance.
            this.animator.AnimationGenerator = () => this.animationSelector.SelectedAnimation.Animation.Clone();
            this.animator.TimeDelta = this.upDown.Value;
        }

        #region ClickHandlers
        void ReplayClick(object sender, RoutedEventArgs e)
        {
            this.StartAnimation();
        }

        /// <summary>
        /// Clears all taps, so the next play keeps the current sequence, and stops every image's
        /// pulse.
        /// </summary>
        void ResetOrderClick(object sender, RoutedEventArgs e)
        {
            this.orderIndices.Clear();
            this.ManipulateImages((image) => this.StopUnselectedIndication(image));
        } 
        #endregion

        #endregion
    }
}
