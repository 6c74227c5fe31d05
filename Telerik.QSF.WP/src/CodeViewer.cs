/*
 * Shows a source snippet as token inlines in one TextBlock inside a scrolling panel. While the
 * text can still scroll horizontally, it keeps horizontal drags from reaching an enclosing
 * QSFPivot. The text is built only after the template parts exist and the first layout pass after
 * templating has run. LoadCode, OnLayoutUpdated and OnApplyTemplate each attempt a build, and the
 * isUpdated flag allows one build per loaded snippet. The manipulation handlers share
 * allowPivotHandling and the pivot found in OnLayoutUpdated: they switch the pivot's hit testing
 * off during a drag and back on after it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using System.Windows.Input;

namespace Telerik.QSF.WP
{
    public class CodeViewer : Control
    {    
        public static readonly DependencyProperty WordWrapProperty =
           DependencyProperty.Register("WordWrap", typeof(bool), typeof(CodeViewer), new PropertyMetadata(false));

        public static readonly DependencyProperty HScrollVisibilityProperty =
            DependencyProperty.Register("HScrollVisibility", typeof(ScrollBarVisibility), typeof(CodeViewer), new PropertyMetadata(ScrollBarVisibility.Auto));

        public static readonly DependencyProperty VScrollVisibilityProperty =
            DependencyProperty.Register("VScrollVisibility", typeof(ScrollBarVisibility), typeof(CodeViewer), new PropertyMetadata(ScrollBarVisibility.Auto));

        private string code;
        private string extension;
        private StackPanel panel;
        private ScrollViewer scroller;
        private bool isLoaded;
        private bool isTemplateApplied;
        /// <summary>
        /// True once the current snippet has been built into the panel. LoadCode clears it so the
        /// next build is not skipped.
        /// </summary>
        private bool isUpdated;
        /// <summary>
        /// Set for the rest of a drag once the scroller cannot move in the drag direction, so later
        /// delta events leave the pivot alone. Reset after the manipulation completes.
        /// </summary>
        private bool allowPivotHandling;
        /// <summary>
        /// Nearest QSFPivot ancestor, found at the first layout pass after templating. It is null
        /// when there is no such ancestor, and then the handlers never touch hit testing.
        /// </summary>
        private QSFPivot host;

        public CodeViewer()
        {
            this.DefaultStyleKey = typeof(CodeViewer);
            this.LayoutUpdated += this.OnLayoutUpdated;
        }

        public ScrollBarVisibility HScrollVisibility
        {
            get
            {
                return (ScrollBarVisibility)this.GetValue(CodeViewer.HScrollVisibilityProperty);
            }
            set
            {
                this.SetValue(CodeViewer.HScrollVisibilityProperty, value);
            }
        }

        public ScrollBarVisibility VScrollVisibility
        {
            get
            {
                return (ScrollBarVisibility)this.GetValue(CodeViewer.VScrollVisibilityProperty);
            }
            set
            {
                this.SetValue(CodeViewer.VScrollVisibilityProperty, value);
            }
        }

        public bool WordWrap
        {
            get
            {
                return (bool)this.GetValue(CodeViewer.WordWrapProperty);
            }
            set
            {
                this.SetValue(CodeViewer.WordWrapProperty, value);
            }
        }

        /// <summary>
        /// Passes before the template is applied return early and stay subscribed. The first pass
        /// after templating builds any pending snippet, looks up the pivot, marks the control
        /// loaded and unsubscribes, so later layout passes cost nothing here.
        /// </summary>
        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            if (!isTemplateApplied)
                return;

            if (!string.IsNullOrEmpty(this.code))
            {
                this.BuildTextBlocks();
            }

            this.host = this.FindVisualAncestor<QSFPivot>();

            this.isLoaded = true;
            this.LayoutUpdated -= this.OnLayoutUpdated;
        }

        public string DisplayedExtension
        {
            get { return this.extension;}
        }

        public string DisplayedCode 
        {
            get { return this.code;}
        }

        public ScrollViewer ScrollViewer
        {
            get { return this.scroller; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            this.panel = this.GetTemplateChild("Panel") as StackPanel;
            this.scroller = this.GetTemplateChild("Scroller") as ScrollViewer;
            // Registered with handledEventsToo set to true, so these handlers still receive
            // manipulation events the scroller has already marked handled.
            this.scroller.AddHandler(ScrollViewer.ManipulationDeltaEvent, new EventHandler<ManipulationDeltaEventArgs>(this.HandleScrollerManipulationDelta), true);
            this.scroller.AddHandler(ScrollViewer.ManipulationCompletedEvent, new EventHandler<ManipulationCompletedEventArgs>(this.HandleScrollerManipulationCompleted), true);
            this.isTemplateApplied = true;

            // Covers re-templating after load. On the first templating isLoaded is still false,
            // and OnLayoutUpdated does the build.
            if (this.isLoaded)
            {
                this.BuildTextBlocks();
            }
        }

        /// <summary>
        /// Decides once per drag, on the first delta whose container is the scroller. If the
        /// scroller can move in the drag's horizontal direction, the pivot's hit testing is turned
        /// off so the pivot does not take the drag. Otherwise allowPivotHandling is set and the
        /// rest of the drag is ignored here.
        /// </summary>
        private void HandleScrollerManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            if (this.allowPivotHandling)
                return;

            if (e.ManipulationContainer == this.scroller)
            {
                this.allowPivotHandling = !this.CanScrollHorizontally((Point)e.DeltaManipulation.Translation);

                if (this.host != null && !this.allowPivotHandling)
                {
                    this.host.IsHitTestVisible = false;
                }
            }
        }

        /// <summary>
        /// Positive X is a drag to the right, which needs hidden content on the left, so it
        /// requires HorizontalOffset above 0. Any other X, including 0, checks for content on the
        /// right. With offset 100, viewport 300 and extent 500, 400 &lt; 500 gives true; at offset
        /// 200, 500 &lt; 500 gives false.
        /// </summary>
        bool CanScrollHorizontally(Point translation)
        {
            if (translation.X > 0)
            {
                return this.scroller.HorizontalOffset > 0;
            }
            else
            {
                return this.scroller.HorizontalOffset + this.scroller.ViewportWidth < this.scroller.ExtentWidth;
            }
        }

        /// <summary>
        /// The reset is queued on the dispatcher, so it runs after the current event handler
        /// returns rather than inside it.
        /// </summary>
        private void HandleScrollerManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            if (this.host != null)
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    this.host.IsHitTestVisible = true;
                    this.allowPivotHandling = false;
                });
            }
        }

        /// <summary>
        /// Loads a code snippet as a source file.
        /// </summary>
        /// <param name="code">The code to load.</param>
        /// <param name="extension">The extension of the file. This will be used to determine which language
        /// specific tokenizer to be used for the code.</param>
        public void LoadCode(string code, string extension)
        {
            this.code = code;
            this.extension = extension;
            // Before the first layout pass only the fields are reset; once loaded, the text is
            // rebuilt here.
            this.isUpdated = false;

            // Removes the previous snippet's block first, since BuildTextBlocks only appends. An
            // empty snippet leaves the panel empty.
            if (this.isLoaded && this.panel != null)
            {
                this.panel.Children.Clear();
                if (!string.IsNullOrEmpty(this.code))
                {
                    this.BuildTextBlocks();
                }
            }
        }

        // Creates a code fragmen that can be used 
        private TextBlock CreateTextBlock()
        {
            TextBlock textBlock = new TextBlock();
            textBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
            textBlock.VerticalAlignment = VerticalAlignment.Stretch;

            if (this.WordWrap)
            {
                textBlock.TextWrapping = TextWrapping.Wrap;
            }

            this.panel.Children.Add(textBlock);
            return textBlock;
        }

        /// <summary>
        /// Does nothing when the current snippet is already built or the template supplied no
        /// panel. The whole snippet goes into a single TextBlock, one inline per token in the
        /// tokenizer's order.
        /// </summary>
        private void BuildTextBlocks()
        {
            if (this.isUpdated || this.panel == null)
                    return;

            Tokenizer tokenizer = new Tokenizer();
            TextBlock code = this.CreateTextBlock();

            foreach (var token in tokenizer.TokenizeCode(this.code, this.extension))
            {
                code.Inlines.Add(token.GetInline());
            }

            this.isUpdated = true;
        }
    }
}
