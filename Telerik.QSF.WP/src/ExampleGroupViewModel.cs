/*
 * Groups child examples under one view model, keeps track of which child is current, and raises
 * CurrentExampleChanged when that changes. The CurrentExample setter accepts a child only when
 * that child's Parent is this group. When Execute receives a single Button, it makes the group's
 * Owner the selected examples on MainViewModel and navigates to the group home page. Any other
 * call to Execute uses the base behaviour.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.QSF.WP
{
    /// <summary>
    /// Represents a group containing several examples.
    /// </summary>
    public class ExampleGroupViewModel : ExampleViewModel
    {
        #region Fields

        /// <summary>
        /// Filled by callers through Examples. Nothing here sets a child's Parent, so adding an
        /// item to the list does not let it become current.
        /// </summary>
        private List<ExampleViewModel> examples;

        /// <summary>
        /// Stays null until a valid child is assigned.
        /// </summary>
        private ExampleViewModel currentExample;
        #endregion

        #region Constructor
        public ExampleGroupViewModel()
        {
            this.examples = new List<ExampleViewModel>();
            // Every new group starts with this image name.
            this.ImageName = "Test.png";
        }
        #endregion

        #region Events

       
        public event EventHandler CurrentExampleChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the font size of the page header text.
        /// </summary>
        public override double HeaderTextFontSize
        {
            get
            {
                return 42;
            }
        }

        /// <summary>
        /// A group with a Parent resolves to that parent, and a top-level group resolves to itself.
        /// Execute therefore selects the outermost of at most two levels.
        /// </summary>
        public override ExampleGroupViewModel Owner
        {
            get
            {
                if (this.Parent != null)
                {
                    return this.Parent;
                }
                return this;
            }
        }

        public ExampleViewModel CurrentExample
        {
            get
            {
                return this.currentExample;
            }
            set
            {
                // Null, a child of another group, and any nested group are all ignored. The
                // current example is left unchanged and no event is raised.
                if (value == null || value.Parent != this || value is ExampleGroupViewModel)
                {
                    return;
                }

                // Assigning the same example again does not raise the event a second time.
                if (value == this.currentExample)
                {
                    return;
                }

                this.currentExample = value;
                this.OnCurrentExampleChanged();
            }
        }

        public List<ExampleViewModel> Examples
        {
            get
            {
                return this.examples;
            }
        }
        #endregion

        #region Methods
        public override void Execute(params object[] parameters)
        {
            // Only an exact single-Button argument list triggers group navigation. Null, empty or
            // longer argument lists fall through to the base implementation.
            if (parameters != null && parameters.Length == 1 && parameters[0] is Button)
            {
                MainViewModel.Instance.SelectedExamples = this.Owner;
                MainViewModel.Instance.NavigateTo(new NavigationInfo("/Telerik.QSF.WP;component/Pages/ExampleGroupHomePage.xaml"));
            }
            else
            {
                base.Execute(parameters);
            }
        }

        private void OnCurrentExampleChanged()
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            var handler = this.CurrentExampleChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
