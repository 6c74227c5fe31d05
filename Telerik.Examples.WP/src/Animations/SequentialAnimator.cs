/*
 * Plays animations one after another on chosen targets. PlayAnimation resets the position, plays
 * the first animation at once and starts a DispatcherTimer; each tick plays the next target until
 * the index list runs out, and the timer then stops.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Animations
{
    /// <summary>
    /// Plays a fresh animation from AnimationGenerator on each target, in the order of
    /// AnimationSequenceIndices, starting each one TimeDelta milliseconds after the previous.
    /// </summary>
    public class SequentialAnimator
    {
        private DispatcherTimer timer;
        private int position;

        public UIElementCollection AnimationTargets { get; set; }
        public int[] AnimationSequenceIndices { get; set; }
        public Func<RadAnimation> AnimationGenerator { get; set; }
        public double TimeDelta { get; set; }

        public void PlayAnimation()
        {
            // A new call stops any earlier timer so that two sequences do not interleave.
            if (this.timer != null)
            {
                this.timer.Stop();
            }

            this.position = 0;
            // The interval is at least 1 ms, even for a zero or negative TimeDelta.
            this.timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(Math.Max(1, this.TimeDelta)) };
            this.timer.Tick += this.OnTick;
            this.OnTick(this.timer, EventArgs.Empty);
            this.timer.Start();
        }

        private void OnTick(object sender, EventArgs e)
        {
            if (this.position >= this.AnimationSequenceIndices.Length)
            {
                this.timer.Stop();
                return;
            }

            // Advances the position, and each target gets a fresh animation from the generator.
            UIElement target = this.AnimationTargets[this.AnimationSequenceIndices[this.position++]];
            RadAnimationManager.Play(target, this.AnimationGenerator());
        }
    }
}
