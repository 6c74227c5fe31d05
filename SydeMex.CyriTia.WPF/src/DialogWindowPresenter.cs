/*
 * Hosts dialog content in a templated control and supplies the OK, Cancel and Clear buttons found
 * in its template. Their clicks are turned into OkClick, CancelClick and ClearClick events with
 * this control as sender. Button captions come from resource strings once the template is applied.
 * OK-enabled and clear-visibility settings made before then are held in fields and copied onto the
 * buttons in OnApplyTemplate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using Microsoft.VisualBasic;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    public class DialogWindowPresenter : ContentControl
    {
        public event EventHandler OkClick;
        public event EventHandler ClearClick;
        public event EventHandler CancelClick;

        private bool fEnabled = true;

        /// <summary>
        /// Before the template is applied btOk is null, so the value is kept in fEnabled and copied
        /// to the button later; afterwards the button is read and written directly.
        /// </summary>
        public bool OkButtonEnabled
        {
            get
            {
                return btOk == null ? fEnabled : btOk.IsEnabled;
            }
            set
            {
                if (btOk == null)
                    fEnabled = value;
                else
                    btOk.IsEnabled = value;
                ;
            }
        }

        /// <summary>
        /// Unlike OkButtonEnabled, a value set before the template is applied is dropped, and the
        /// getter reports Collapsed until btOk exists.
        /// </summary>
        public Visibility OkButtonVisibility
        {
            get
            {
                return btOk == null ? Visibility.Collapsed : btOk.Visibility;
            }
            set
            {
                if (btOk != null)
                    btOk.Visibility = value;
            }
        }

        static DialogWindowPresenter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DialogWindowPresenter), new FrameworkPropertyMetadata(typeof(DialogWindowPresenter)));
        }

        public DialogWindowPresenter()
        {
            IsClearButtonVisible = false;
        }

        public Button btOk;
        public Button btCancel;
        public Button btClear;

        /// <summary>
        /// Each part is cast and used without a null check, so the template must contain buttons
        /// named btCancel, btOk and btClear.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            btCancel = (Button)GetTemplateChild("btCancel");
            btCancel.Content = RadarUtils.GetResStr("rsCancel");
            btCancel.Click += new RoutedEventHandler(btCancel_Click);

            btOk = (Button)GetTemplateChild("btOk");
            btOk.Content = RadarUtils.GetResStr("rsOk");
            btOk.Click += new RoutedEventHandler(btOk_Click);
            btOk.IsEnabled = fEnabled;

            btClear = (Button)GetTemplateChild("btClear");
            btClear.Content = RadarUtils.GetResStr("repResetFilter");
            // IsClearButtonVisible is read only here, so changing it after the template is applied
            // leaves the button as it was.
            btClear.Visibility = IsClearButtonVisible ? Visibility.Visible : Visibility.Collapsed;
            btClear.Click += new RoutedEventHandler(btClear_Click);
        }

        void btCancel_Click(object sender, RoutedEventArgs e)
        {
            if (CancelClick != null)
                CancelClick(this, EventArgs.Empty);
        }

        void btClear_Click(object sender, RoutedEventArgs e)
        {
            if (ClearClick != null)
                ClearClick(this, EventArgs.Empty);
        }

        private bool clearClickVis = false;

        [DefaultValue(false)]
        public bool IsClearButtonVisible
        {
            get { return clearClickVis; }
            set { clearClickVis = value; }
        }

        void btOk_Click(object sender, RoutedEventArgs e)
        {
            if (OkClick != null)
                OkClick(this, EventArgs.Empty);
        }

    }
}
