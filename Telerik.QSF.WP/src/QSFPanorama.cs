/*
 * A Panorama that exposes its template's background and title panning layers, and lets callers
 * size the background border and set the title layer's data context. Values set before the
 * template is applied are kept and pushed to the template parts in OnApplyTemplate. A later
 * TitleDataContext change goes straight to the title layer.
 */
using System.Windows.Controls;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Primitives;

namespace Telerik.QSF.WP
{
    public class QSFPanorama : Panorama
    {
        private Border background;
        private PanningLayer backgroundLayer;
        private PanningTitleLayer titleLayer;
        private object titleDataContext;
        
        public QSFPanorama()
            : base()
        {
        }

        /// <summary>
        /// Zero means unset: for a 0 value, OnApplyTemplate leaves the border's size from the
        /// template as it is.
        /// </summary>
        public double BackgroundWidth { get; set; }
        public double BackgroundHeight { get; set; }

        public PanningLayer BackgroundLayer
        {
            get
            {
                return this.backgroundLayer;
            }
        }

        public PanningTitleLayer TitleLayer
        {
            get
            {
                return this.titleLayer;
            }
        }

        public object TitleDataContext
        {
            get
            {
                return this.titleDataContext;
            }
            set
            {
                // The value is stored even while the title layer does not exist yet, so that
                // OnApplyTemplate can apply it later.
                this.titleDataContext = value;
                if (this.titleLayer != null)
                {
                    this.titleLayer.DataContext = value;
                }
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.backgroundLayer = GetTemplateChild("BackgroundLayer") as PanningLayer;
            this.titleLayer = GetTemplateChild("TitleLayer") as PanningTitleLayer;
            this.background = GetTemplateChild("background") as Border;
            if (this.BackgroundHeight != 0)
            {
                this.background.Height = this.BackgroundHeight;
            }
            if (this.BackgroundWidth != 0)
            {
                this.background.Width = this.BackgroundWidth;
            }
            if (this.titleDataContext != null)
            {
                this.titleLayer.DataContext = this.titleDataContext;
            }
        }
    }
}
