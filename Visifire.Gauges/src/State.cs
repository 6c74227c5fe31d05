using System.Windows;
using System.Windows.Media;

namespace Visifire.Gauges
{
    /// <summary>
    /// Every property change calls back into the owning indicator, so setting several properties on
    /// an attached State re-applies the indicator once per change. No order between StartValue and
    /// EndValue is enforced here. With no default given in the metadata, both values start at 0,
    /// the brushes and Text at null, and BorderThickness at zero on all sides.
    /// </summary>
    public class State: DependencyObject
    {
        /// <summary>
        /// Value of the StartValue dependency property
        /// </summary>
        public static readonly DependencyProperty StartValueProperty = DependencyProperty.Register( "StartValue", typeof( double ), typeof( State ), new PropertyMetadata( new PropertyChangedCallback( OnStartValuePropertyChanged ) ) );

        /// <summary>
        /// StartValue of the indicator
        /// </summary>
        public double StartValue
        {
            get
            {
                return ( double )GetValue( State.StartValueProperty );
            }
            set
            {
                SetValue( State.StartValueProperty, value );
            }
        }

        /// <summary>
        /// Value of the EndValue dependency property
        /// </summary>
        public static readonly DependencyProperty EndValueProperty = DependencyProperty.Register( "EndValue", typeof( double ), typeof( State ), new PropertyMetadata( new PropertyChangedCallback( OnEndValuePropertyChanged ) ) );

        /// <summary>
        /// EndValue of the state
        /// </summary>
        public double EndValue
        {
            get
            {
                return ( double )GetValue( State.EndValueProperty );
            }
            set
            {
                SetValue( State.EndValueProperty, value );
            }
        }

        /// <summary>
        /// Value of the Background dependency property
        /// </summary>
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(State), new PropertyMetadata(new PropertyChangedCallback(OnBackgroundPropertyChanged)));

        /// <summary>
        /// Background of the state
        /// </summary>
        public Brush Background
        {
            get
            {
                return (Brush)GetValue(State.BackgroundProperty);
            }
            set
            {
                SetValue(State.BackgroundProperty, value);
            }
        }

        /// <summary>
        /// Value of the BorderBrush dependency property
        /// </summary>
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(State), new PropertyMetadata(new PropertyChangedCallback(OnBorderBrushPropertyChanged)));

        /// <summary>
        /// BorderBrush of the state
        /// </summary>
        public Brush BorderBrush
        {
            get
            {
                return (Brush)GetValue(State.BorderBrushProperty);
            }
            set
            {
                SetValue(State.BorderBrushProperty, value);
            }
        }

        /// <summary>
        /// Value of the BorderThickness dependency property
        /// </summary>
        public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.Register("BorderThickness", typeof(Thickness), typeof(State), new PropertyMetadata(new PropertyChangedCallback(OnBorderThicknessPropertyChanged)));

        /// <summary>
        /// BorderThickness of the state
        /// </summary>
        public Thickness BorderThickness
        {
            get
            {
                return (Thickness)GetValue(State.BorderThicknessProperty);
            }
            set
            {
                SetValue(State.BorderThicknessProperty, value);
            }
        }


        /// <summary>
        /// Text for the state
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(State), new PropertyMetadata(new PropertyChangedCallback(OnTextPropertyChanged)));

        /// <summary>
        /// Text for the state
        /// </summary>
        public string Text
        {
            get
            {
                return (string)GetValue(State.TextProperty);
            }
            set
            {
                SetValue(State.TextProperty, value);
            }
        }

        // Parent StateIndicator object
        internal StateIndicator Parent
        {
            // Stays null until a StateIndicator assigns itself here. While it is null, property
            // values are stored but have no effect on any display.
            get;
            set;
        }

        #region Private Methods

        // Update indicator when a dependency property is set (Called from Static methods)
        private void UpdateIndicator()
        {
            // A State filled in before it has a parent skips these updates. Nothing in this class
            // replays them when Parent is later set.
            if (Parent == null)
                return;

            // Re-applies the indicator's current state as a whole rather than just the property
            // that changed.
            Parent.ApplyState();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// StartValue dependency property changed event handle
        /// </summary>
        /// <param name="d">Instance of State whose StartValue has changed</param>
        /// <param name="e">Event Arguments</param>
        private static void OnStartValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback runs only when the effective value changes, so assigning the same value
            // again does not re-apply the state. The cast cannot yield null here because every
            // property is registered with State as its owner type. The other handlers below follow
            // the same pattern.
            State state = d as State;
            state.UpdateIndicator();
        }

        /// <summary>
        /// EndValue dependency property changed event handler
        /// </summary>
        /// <param name="d">Instance of State whose EndValue has changed</param>
        /// <param name="e">Event Arguments</param>
        private static void OnEndValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            State state = d as State;
            state.UpdateIndicator();
        }

        /// <summary>
        /// Text dependency property changed event handler
        /// </summary>
        /// <param name="d">Instance of State whose Text has changed</param>
        /// <param name="e">Event Arguments</param>
        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            State state = d as State;
            state.UpdateIndicator();
        }

        /// <summary>
        /// Background dependency property changed event handler
        /// </summary>
        /// <param name="d">Instance of State whose Background has changed</param>
        /// <param name="e">Event Arguments</param>
        private static void OnBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            State state = d as State;
            state.UpdateIndicator();
        }

        /// <summary>
        /// BorderBrush dependency property changed event handler
        /// </summary>
        /// <param name="d">Instance of State whose BorderBrush has changed</param>
        /// <param name="e">Event Arguments</param>
        private static void OnBorderBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            State state = d as State;
            state.UpdateIndicator();
        }

        /// <summary>
        /// BorderThickness dependency property changed event handler
        /// </summary>
        /// <param name="d">Instance of State whose BorderThickness has changed</param>
        /// <param name="e">Event Arguments</param>
        private static void OnBorderThicknessPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            State state = d as State;
            state.UpdateIndicator();
        }
        #endregion
    }
}
