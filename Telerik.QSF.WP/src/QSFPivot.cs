/*
 * A Pivot that can start on a chosen item and reports its title TextBlock to the hosting page. A
 * caller sets DesiredSelectedIndex before items are prepared, and the first container preparation
 * applies it once. After the first layout pass, the pivot registers the TextBlock named
 * TitleTextBlock as the page's RadSlideContinuumAnimation header element.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Primitives;
using Telerik.Windows.Controls;
using System;

namespace Telerik.QSF.WP
{
    public class QSFPivot : Pivot
    {
        private bool indexUpdated;
        /// <summary>
        /// A value of -1 means no start index was requested, and the pivot keeps its default
        /// selection.
        /// </summary>
        private int desiredSelectedIndex = -1;
        private PivotHeadersControl headers;
        private TextBlock titleElement;

        public QSFPivot() 
        {
            this.DefaultStyleKey = typeof(QSFPivot);
            this.LayoutUpdated += this.OnLayoutUpdated;
        }

        public int DesiredSelectedIndex
        {
            get { return desiredSelectedIndex; }
            set { desiredSelectedIndex = value; }
        }

        public TextBlock TitleElement
        {
            get
            {
                return this.titleElement;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.headers = this.GetTemplateChild("HeadersListElement") as PivotHeadersControl;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            
            // indexUpdated limits this to the first container prepared. The headers control, found
            // when the template is applied, gets the same index as SelectedIndex.
            if ((!this.indexUpdated) && (this.desiredSelectedIndex != -1))
            {
                this.indexUpdated = true;

                if (this.headers != null)
                {
                    this.headers.VisualFirstIndex = this.desiredSelectedIndex;
                }

                this.SelectedIndex = this.desiredSelectedIndex;
            }
        }

        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            this.titleElement = ElementTreeHelper.FindVisualDescendant<TextBlock>(this, obj => obj is TextBlock && ((obj as TextBlock).Name == "TitleTextBlock"));

            // The handler unsubscribes itself, so the search runs only after the first layout
            // update, even if no title was found.
            this.LayoutUpdated -= this.OnLayoutUpdated;

            if (this.titleElement != null)
            {
                Page parent = ElementTreeHelper.FindVisualAncestor<Page>(this);
                if (parent != null)
                {
                    parent.SetValue(RadSlideContinuumAnimation.ApplicationHeaderElementProperty, this.titleElement);
                }
            }
        }
    }
}
