using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia.WPF;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
    /// <summary>
    /// A demo in the example tree. Execute builds a new grid or chart on the shared cube, lets the
    /// example lay it out in Init and shows it in the view.
    /// </summary>
    internal abstract class Example : TreeNode, IOperation
    {
        /// <summary>
        /// The cube every example works on, and the program's way to open it (its Helper.InitCube);
        /// both are set by the program at start.
        /// </summary>
        internal static TCyriTia Cube;
        internal static Action<TCyriTia> OpenCube;

        private readonly IView view;
        private ReadOnlyCollection<Control> contextControls;
        protected IOLAPControl anOLAPControl;

        protected Example(IView view)
        {
            this.view = view;
        }

        /// <summary>
        /// Name of the page under html/ that describes the example.
        /// </summary>
        public abstract string DescriptionFile { get; }

        public IOLAPControl OLAPControl
        {
            get { return anOLAPControl; }
        }

        public ReadOnlyCollection<Control> ContextControls
        {
            get { return contextControls; }
        }

        protected abstract IOLAPControl MakeOLAPControl();

        /// <summary>
        /// Controls shown above the example (buttons and the like); none unless an example adds some.
        /// </summary>
        protected virtual IList<Control> MakeContextControls()
        {
            return new List<Control>();
        }

        /// <summary>
        /// Lays out the grid or chart; it runs after the control is joined to the cube.
        /// </summary>
        protected abstract void Init();

        /// <summary>
        /// Opens the shared cube the first time an example needs its data.
        /// </summary>
        protected void InitCube()
        {
            if (!Cube.Active)
                OpenCube(Cube);
        }

        /// <summary>
        /// Lets go of the control and detaches its grid from the cube; overrides undo their own
        /// changes first and then call this.
        /// </summary>
        public virtual void Clear()
        {
            if (anOLAPControl == null)
                return;
            anOLAPControl.GridGeneric.Cube = null;
            anOLAPControl = null;
            contextControls = null;
        }

        /// <summary>
        /// Running an example that is already open clears it first, so it starts over on a new
        /// control. An error on the way is shown and the example is not opened.
        /// </summary>
        public void Execute()
        {
            view.BeginLongProcessing();
            try
            {
                // Overrides of Clear use the control, so it runs only while one exists.
                if (anOLAPControl != null)
                    Clear();
                anOLAPControl = MakeOLAPControl();
                anOLAPControl.GridGeneric.Cube = Cube;
                contextControls = new ReadOnlyCollection<Control>(MakeContextControls());
                Init();
                view.ShowExample(this);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, DisplayName, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                view.EndLongProcessing();
            }
        }
    }
}
