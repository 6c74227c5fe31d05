/*
 * A spin control holding a decimal Value that the Up and Down keys move by one within 2 to 15. Any
 * set of Value, from code or from a command, runs OnValueChanged, which raises the bubbling
 * ValueChanged routed event with the old and new values. The key gestures and command handlers are
 * registered for the whole class through CommandManager, so they reach a focused NumericUpDown and
 * call its virtual OnIncrease or OnDecrease.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SydeMex.CyriTia.WPF.Chart
{
    public class NumericUpDown : Control
    {
        /// <summary>
        /// These bounds limit only the commands; assigning Value directly is not clamped.
        /// </summary>
        private static readonly decimal MinValue = 2m;
        private static readonly decimal MaxValue = 15m;

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(decimal),
            typeof(NumericUpDown),
            new FrameworkPropertyMetadata(2m, OnValueChanged));

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged",
                                            RoutingStrategy.Bubble,
                                            typeof(RoutedPropertyChangedEventHandler<decimal>),
                                            typeof(NumericUpDown));

        static NumericUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericUpDown), new FrameworkPropertyMetadata(typeof(NumericUpDown)));
        }

        public NumericUpDown()
        {
            InitializeCommands();
        }

        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctl = (NumericUpDown)obj;
            // Builds typed routed args from the property-change values, so listeners read OldValue
            // and NewValue as decimals.
            var e = new RoutedPropertyChangedEventArgs<decimal>((decimal)args.OldValue, (decimal)args.NewValue, ValueChangedEvent);
            ctl.OnValueChanged(e);
        }

        public event RoutedPropertyChangedEventHandler<decimal> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<decimal> args)
        {
            RaiseEvent(args);
        }

        private static RoutedCommand _increaseCommand;
        private static RoutedCommand _decreaseCommand;

        /// <summary>
        /// Null until the first NumericUpDown is constructed, because the instance constructor
        /// creates the commands.
        /// </summary>
        public static RoutedCommand IncreaseCommand
        {
            get { return _increaseCommand; }
        }

        public static RoutedCommand DecreaseCommand
        {
            get { return _decreaseCommand; }
        }

        /// <summary>
        /// Runs from each instance constructor. Each call creates new command objects and registers
        /// their class bindings to Up and Down.
        /// </summary>
        private static void InitializeCommands()
        {
            _increaseCommand = new RoutedCommand("IncreaseCommand", typeof(NumericUpDown));
            CommandManager.RegisterClassCommandBinding(
                typeof(NumericUpDown), new CommandBinding(_increaseCommand, OnIncreaseCommand));
            CommandManager.RegisterClassInputBinding(
                typeof(NumericUpDown), new InputBinding(_increaseCommand, new KeyGesture(Key.Up)));

            _decreaseCommand = new RoutedCommand("DecreaseCommand", typeof(NumericUpDown));
            CommandManager.RegisterClassCommandBinding(
                typeof(NumericUpDown), new CommandBinding(_decreaseCommand, OnDecreaseCommand));
            CommandManager.RegisterClassInputBinding(
                typeof(NumericUpDown), new InputBinding(_decreaseCommand, new KeyGesture(Key.Down)));
        }

        private static void OnIncreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            NumericUpDown ctl = sender as NumericUpDown;
            // The sender is the element where the class binding matched; any other sender is
            // ignored.
            if (ctl != null)
            {
                ctl.OnIncrease();
            }
        }

        private static void OnDecreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            NumericUpDown ctl = sender as NumericUpDown;
            if (ctl != null)
            {
                ctl.OnDecrease();
            }
        }

        protected virtual void OnIncrease()
        {
            // Steps by 1 and stops at the bound: 14 becomes 15, and at 15 the key does nothing.
            // OnDecrease works the same way at 2.
            if (Value < MaxValue)
                Value++;
        }

        protected virtual void OnDecrease()
        {
            if (Value > MinValue)
                Value--;
        }
    }
}
