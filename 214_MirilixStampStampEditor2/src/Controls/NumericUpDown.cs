/*
 * Builds a numeric spinner control on RangeBase whose Value is clamped to Minimum and Maximum and
 * optionally rounded on every set. Up and Down keys are bound for the whole class to static
 * commands that step Value by SmallChange and wrap it by ModValue. When the template's
 * PART_ValueDisplay text box loses focus, or Enter is pressed in it, the text is checked:
 * unparseable text is restored from its binding, and parseable text is wrapped by ModValue.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    /// <summary>
    /// Provides a textbox with increment/decrement buttons.
    /// </summary>
    /// <remarks>
    /// This WPF implementation is intended to mirror this Windows Forms control:
    /// http://msdn2.microsoft.com/en-us/library/system.windows.forms.numericupdown_properties(VS.80).aspx
    /// </remarks>
    public class NumericUpDown : RangeBase
    {
        /// <summary>
        /// Default -1 turns rounding off; a value of 0 or more is the number of decimals passed to
        /// Math.Round, which throws above 15.
        /// </summary>
        public static readonly DependencyProperty RoundToProperty = DependencyProperty.Register("RoundTo",
                    typeof(int),
                    typeof(NumericUpDown),
                    new FrameworkPropertyMetadata(-1));

        /// <summary>
        /// Registered without metadata, so it defaults to 0, which disables wrapping everywhere it
        /// is checked.
        /// </summary>
        public static readonly DependencyProperty ModValueProperty = DependencyProperty.Register("ModValue",
                    typeof(double), typeof(NumericUpDown));

        /// <summary>
        /// Registers the class commands, picks the themed default style for this type, and hooks
        /// coercion onto the inherited Value property.
        /// </summary>
        static NumericUpDown()
        {
            InitializeCommands();

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericUpDown),
                new FrameworkPropertyMetadata(typeof(NumericUpDown)));

            RangeBase.ValueProperty.OverrideMetadata(typeof(NumericUpDown),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(OnValuePropertyChanged),
                new CoerceValueCallback(OnCoerceValue)));

        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The part is optional; when it is missing or is not a FrameworkElement, no text
            // handlers are attached.
            FrameworkElement valueDisplay = (GetTemplateChild("PART_ValueDisplay") as FrameworkElement);
            if (valueDisplay != null)
            {
                valueDisplay.LostFocus += new RoutedEventHandler(fe_LostFocus);
                valueDisplay.KeyDown += new KeyEventHandler(fe_KeyDown);
            }
        }

        #region Protected and Static Methods

        /// <summary>
        /// Only casts the sender; no value change is handled here.
        /// </summary>
        protected static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumericUpDown control = d as NumericUpDown;
        }

        protected static object OnCoerceValue(DependencyObject d, object value)
        {
            NumericUpDown control = d as NumericUpDown;
            if (control != null)
            {
                return control.OnCoerceValue((double)value);
            }
            return value;
        }

        /// <summary>
        /// Clamps first and rounds second; with range 0 to 10 and RoundTo 1, 12.345 becomes 10 and
        /// 3.456 becomes 3.5, and Math.Round's default to-even rule turns 2.25 into 2.2.
        /// </summary>
        private double OnCoerceValue(double value)
        {
            if (value > Maximum)
                value = Maximum;

            if (value < Minimum)
                value = Minimum;

            if (RoundTo < 0)
                return value;

            return Math.Round(value, RoundTo);
        }

        protected virtual void OnValuePropertyChanged(object oldVal, object newVal, DependencyProperty prop)
        {
            throw new NotImplementedException();
        }

        #endregion

        public int RoundTo
        {
            get { return (int)GetValue(RoundToProperty); }
            set { SetValue(RoundToProperty, value); }
        }

        private void fe_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and Return are the same WPF key; raising LostFocus runs the commit handler
            // without actually moving focus.
            if (e.Key == System.Windows.Input.Key.Enter || e.Key == System.Windows.Input.Key.Return)
            {
                (sender as TextBox).RaiseEvent(new RoutedEventArgs(UIElement.LostFocusEvent, sender));
            }
        }

        private void fe_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox t = sender as TextBox;
            if (t == null)
                return;

            double val;
            // Parsing uses the current culture; on failure the existing Text binding is set again
            // so the displayed text is refreshed from its source.
            if (!double.TryParse(t.Text, out val))
            {
                Binding b = BindingOperations.GetBinding(t, TextBox.TextProperty);
                t.SetBinding(TextBox.TextProperty, b);
                return;
            }

            // The parsed number reaches Value only through the Text binding; e.g. with ModValue
            // 360, typing 400 becomes "40", and with ModValue 0 or less the text stays as typed.
            if (ModValue > 0)
            {
                val %= ModValue;
                t.Text = val.ToString();
            }
        }

        public double ModValue
        {
            get { return (double)GetValue(ModValueProperty); }
            set { SetValue(ModValueProperty, value); }
        }

        #region Commands

        /// <summary>
        /// Static, so every NumericUpDown shares the same two command objects.
        /// </summary>
        private static RoutedCommand m_IncreaseCommand = new RoutedCommand("IncreaseCommand", typeof(NumericUpDown));
        private static RoutedCommand m_DecreaseCommand = new RoutedCommand("DecreaseCommand", typeof(NumericUpDown));



        public static RoutedCommand IncreaseCommand
        {
            get { return m_IncreaseCommand; }
        }

        public static RoutedCommand DecreaseCommand
        {
            get { return m_DecreaseCommand; }
        }

        /// <summary>
        /// Class-level bindings make the Up and Down arrow keys run the commands on every instance
        /// without any per-instance setup.
        /// </summary>
        private static void InitializeCommands()
        {
            CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown),
                                                  new CommandBinding(m_IncreaseCommand, OnIncreaseCommand));

            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown),
                                                new InputBinding(m_IncreaseCommand, new KeyGesture(System.Windows.Input.Key.Up)));

            CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown),
                                                  new CommandBinding(m_DecreaseCommand, OnDecreaseCommand));

            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown),
                new InputBinding(m_DecreaseCommand, new KeyGesture(System.Windows.Input.Key.Down)));
        }

        private static void OnIncreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {

            NumericUpDown control = sender as NumericUpDown;
            if (control != null)
            {
                control.OnIncrease();
            }
        }

        private static void OnDecreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {

            NumericUpDown control = sender as NumericUpDown;
            if (control != null)
            {
                control.OnDecrease();
            }
        }

        /// <summary>
        /// Steps up by SmallChange, stops at Maximum, then wraps; with Maximum 10, ModValue 10 and
        /// Value 9.5, the value goes to 10 and then to 0.
        /// </summary>
        protected virtual void OnIncrease()
        {
            double val = Value + SmallChange;
            if (val > Maximum)
            {
                Value = Maximum;
            }
            else
            {
                Value = val;
            }

            if (ModValue > 0)
            {
                Value %= ModValue;
            }
        }

        /// <summary>
        /// Steps down and stops at Minimum; C# % keeps the sign of the dividend, so with ModValue
        /// 360 a value of -10 stays -10.
        /// </summary>
        protected virtual void OnDecrease()
        {
            double val = Value - SmallChange;
            if (val < Minimum)
            {
                Value = Minimum;
            }
            else
            {
                Value = val;
            }

            if (ModValue > 0)
            {
                Value %= ModValue;
            }
        }

        #endregion

    }
}
