/*
 * An action item tied to an example. It takes its brush from that example, and executing it
 * navigates to the example.
 */
using System.Windows.Media;

namespace Telerik.QSF.WP
{
    public class WhatsInViewModel : ActionItemViewModel
    {
        private ExampleViewModel associatedExample;

        public ExampleViewModel AssociatedExample
        {
            get { return this.associatedExample; }
            set { this.associatedExample = value; }
        }

        public override Brush AssociatedBrush
        {
            get
            {
                // Without an associated example, it falls back to the transparent default brush.
                if (this.AssociatedExample != null)
                {
                    return this.AssociatedExample.AssociatedBrush;
                }

                return base.AssociatedBrush;
            }
        }

        public override void Execute(params object[] parameters)
        {
            // Parameters are ignored. The shared main view model is asked to navigate even when
            // AssociatedExample is null.
            MainViewModel.Instance.NavigateTo(this.AssociatedExample);
        }
    }    
}
