/*
 * A templated control that fills six named TextBlocks in its template with the two lines of the
 * first three slogans from MainViewModel.Instance.Slogans. The text is set in OnApplyTemplate,
 * after the template parts exist, so it is set again each time a template is applied.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Telerik.QSF.WP
{
    public class HomePanoramaSloganControl : Control
    {
        public HomePanoramaSloganControl()
        {
            this.DefaultStyleKey = typeof(HomePanoramaSloganControl);
        }

        QSFSlogan Slogan1
        {
            get { return MainViewModel.Instance.Slogans[0]; }
        }

        QSFSlogan Slogan2
        {
            get { return MainViewModel.Instance.Slogans[1]; }
        }

        QSFSlogan Slogan3
        {
            get { return MainViewModel.Instance.Slogans[2]; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.SetSlogans();
        }

        /// <summary>
        /// Needs at least three slogans and all six template parts, named slogan1Line1 through
        /// slogan3Line2. Index 0 feeds the slogan1 blocks, index 1 feeds slogan2 and index 2 feeds
        /// slogan3.
        /// </summary>
        private void SetSlogans()
        {
            TextBlock slogan1Line1 = this.GetTemplateChild("slogan1Line1") as TextBlock;
            slogan1Line1.Text = Slogan1.Line1;
            TextBlock slogan1Line2 = this.GetTemplateChild("slogan1Line2") as TextBlock;
            slogan1Line2.Text = Slogan1.Line2;

            TextBlock slogan2Line1 = this.GetTemplateChild("slogan2Line1") as TextBlock;
            slogan2Line1.Text = Slogan2.Line1;
            TextBlock slogan2Line2 = this.GetTemplateChild("slogan2Line2") as TextBlock;
            slogan2Line2.Text = Slogan2.Line2;

            TextBlock slogan3Line1 = this.GetTemplateChild("slogan3Line1") as TextBlock;
            slogan3Line1.Text = Slogan3.Line1;
            TextBlock slogan3Line2 = this.GetTemplateChild("slogan3Line2") as TextBlock;
            slogan3Line2.Text = Slogan3.Line2;
        }

    }
}
