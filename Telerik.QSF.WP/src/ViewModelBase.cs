/*
 * Base for view models that notify bindings through INotifyPropertyChanged.
 */
using System.ComponentModel;

namespace Telerik.QSF.WP
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propName)
        {
            // The handler is copied first, so an unsubscription between the null check and the
            // call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }
    }    
}
