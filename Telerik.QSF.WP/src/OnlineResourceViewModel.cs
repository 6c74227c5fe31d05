/*
 * Action item that opens the online resource page and passes its Uri as the only load parameter.
 * It paints itself with an opaque brush of RGB 10, 210, 151.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace Telerik.QSF.WP
{
    public class OnlineResourceViewModel : ActionItemViewModel
    {
        string uri;
        public string Uri
        {
            get
            {
                return this.uri;
            }
            set
            {
                this.uri = value;
            }
        }
        public override void Execute(params object[] parameters)
        {
            NavigationInfo info = new NavigationInfo("/Telerik.QSF.WP;component/Pages/OnlineResourcePage.xaml");
            // The Uri is wrapped even when it is null, so the page always receives a one-element
            // array.
            info.LoadParams = new string[] { this.Uri };
            MainViewModel.Instance.NavigateTo(info);
        }
        public override Brush AssociatedBrush
        {
            get
            {
                // Each read creates a new brush, so callers never share an instance.
                return new SolidColorBrush(Color.FromArgb(255, 10, 210, 151));
            }
        }
    }
}
