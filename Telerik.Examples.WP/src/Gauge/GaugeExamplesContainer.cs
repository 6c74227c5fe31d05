/*
 * Holds a row of gauge examples and shows one at a time, switching on a horizontal swipe from a
 * touch manipulation or a left-button mouse drag. A swipe moves one step and never wraps. A slot
 * that is still empty is filled through ExampleNeededCallback when it is first reached. The
 * leaving example is stopped before the new one is shown and started. UpdateUI must be called once
 * to show the first page, because otherwise only a move sets Content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Examples.WP.Gauge
{
    /// <summary>
    /// Shows one gauge page at a time; a horizontal swipe (touch or mouse drag) moves to the next
    /// or previous page. Empty page slots are filled through ExampleNeededCallback when reached.
    /// </summary>
    public class GaugeExamplesContainer : ContentControl
    {
        /// <summary>
        /// Minimum horizontal travel, in device-independent pixels, for a release to count as a
        /// swipe.
        /// </summary>
        private const double SwipeDistance = 50;
        private int currentIndex;
        private Point? dragStart;

        public GaugeExamplesContainer()
        {
            this.IsManipulationEnabled = true;
            // A transparent background, unlike a null one, makes empty areas hit-testable, so
            // mouse drags that start there still arrive.
            this.Background = System.Windows.Media.Brushes.Transparent;
        }

        public RadGaugeExample[] Pages { get; set; }

        public Func<int, RadGaugeExample> ExampleNeededCallback { get; set; }

        public RadGaugeExample CurrentExample
        {
            get
            {
                return this.Pages == null ? null : this.Pages[this.currentIndex];
            }
        }

        /// <summary>Shows the current page.</summary>
        public void UpdateUI()
        {
            this.Content = this.CurrentExample;
        }

        /// <summary>
        /// Stays on the current page if the target is out of range or the callback leaves the slot
        /// null.
        /// </summary>
        private void MoveBy(int step)
        {
            int index = this.currentIndex + step;
            if (this.Pages == null || index < 0 || index >= this.Pages.Length)
            {
                return;
            }

            if (this.Pages[index] == null && this.ExampleNeededCallback != null)
            {
                this.Pages[index] = this.ExampleNeededCallback(index);
            }

            if (this.Pages[index] == null)
            {
                return;
            }

            RadGaugeExample previous = this.CurrentExample;
            if (previous != null)
            {
                previous.Stop();
            }

            this.currentIndex = index;
            this.UpdateUI();
            this.CurrentExample.Start();
        }

        private void OnSwipe(double distance)
        {
            if (Math.Abs(distance) >= SwipeDistance)
            {
                // Leftward travel is negative and moves forward: a drag from x 300 to x 220 gives
                // -80, whose size is at least 50, so the next page is shown.
                this.MoveBy(distance < 0 ? 1 : -1);
            }
        }

        protected override void OnManipulationCompleted(ManipulationCompletedEventArgs e)
        {
            base.OnManipulationCompleted(e);
            this.OnSwipe(e.TotalManipulation.Translation.X);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.dragStart = e.GetPosition(this);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (this.dragStart.HasValue)
            {
                this.OnSwipe(e.GetPosition(this).X - this.dragStart.Value.X);
                this.dragStart = null;
            }
        }
    }
}
