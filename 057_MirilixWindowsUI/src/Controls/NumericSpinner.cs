/*
 * A decimal spinner whose template supplies a text box and up and down repeat buttons. The buttons
 * add or subtract Interval from Value. The text box commits its text to Value on Return or on
 * losing focus, but only if the user changed it from what was last shown. Every change to Value
 * passes through OnValueChanged, which clamps it into Minimum..Maximum and rewrites the text.
 * Minimum and Maximum changes re-clamp, Precision and FormatString changes re-render, and
 * m_sShownText records the last rendered text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Mirilix.Windows.UI.Controls
{
    /// <summary>
    /// Represents a Numeric Spinner Control.
    /// </summary>
    [TemplatePart(Name = PART_TextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = PART_UpButton, Type = typeof(RepeatButton))]
    [TemplatePart(Name = PART_DownButton, Type = typeof(RepeatButton))]
    public class NumericSpinner : System.Windows.Controls.Control
    {
        #region Template Parts

        /// <summary>The name of the main text box template part.</summary>
        protected const string PART_TextBox = "PART_TextBox";

        /// <summary>The name of the up button template part.</summary>
        protected const string PART_UpButton = "PART_UpButton";

        /// <summary>The name of the down button template part.</summary>
        protected const string PART_DownButton = "PART_DownButton";

        #endregion // Template Parts
        #region Dependency Properties

        /// <summary>
        /// The defaults give Value 0 in a range of 0 to 100, shown with two decimals and stepped by
        /// 1.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
            typeof(Decimal), typeof(NumericSpinner), new PropertyMetadata((Decimal)0, new PropertyChangedCallback(ValueChanged)));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum",
            typeof(decimal), typeof(NumericSpinner), new PropertyMetadata((Decimal)0, new PropertyChangedCallback(MinimumChanged)));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum",
            typeof(decimal), typeof(NumericSpinner), new PropertyMetadata((decimal)100, new PropertyChangedCallback(MaximumChanged)));

        public static readonly DependencyProperty PrecisionProperty = DependencyProperty.Register("Precision",
            typeof(int), typeof(NumericSpinner), new PropertyMetadata((int)2, new PropertyChangedCallback(PrecisionChanged)));

        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register("Interval",
            typeof(decimal), typeof(NumericSpinner), new PropertyMetadata((decimal)1));

        public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register("FormatString",
            typeof(String), typeof(NumericSpinner), new PropertyMetadata("", new PropertyChangedCallback(FormatStringChanged)));

        public static readonly DependencyProperty ButtonAlignmentProperty = DependencyProperty.Register("ButtonAlignment",
            typeof(SpinnerButtonAlignmentEnum), typeof(NumericSpinner), new PropertyMetadata(SpinnerButtonAlignmentEnum.Right));

        #endregion // Dependency Properties

        #region Constructor

        /// <summary>
        /// Initializes the <see cref="NumericSpinner"/> class.
        /// </summary>
        static NumericSpinner()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericSpinner),
                new FrameworkPropertyMetadata(typeof(NumericSpinner)));
        }

        #endregion // Constructor

        #region UpdateText
        /// <summary>
        /// Renders Value with the "N" format at Precision decimals in the current culture; if
        /// FormatString is not empty, the result is inserted as its argument {0}. For Value
        /// 3.14159, Precision 2 and FormatString "{0} kg", the text box shows "3.14 kg" under an
        /// en-US culture.
        /// </summary>
        private void UpdateText()
        {
            if (m_oTextBox != null)
            {
                if (FormatString != "")
                {
                    m_oTextBox.Text = string.Format(FormatString, Value.ToString("N" + Precision.ToString()));
                }
                else
                {
                    m_oTextBox.Text = Value.ToString("N" + Precision.ToString());
                }
                // Remembering the exact rendered text lets the Return and LostFocus handlers tell
                // a user edit from the rendered value, so decorated text such as "3.14 kg" is
                // never parsed back.
                m_sShownText = m_oTextBox.Text;
            }
        }
        #endregion
        #region Events

        /// <summary>
        /// Stays null until a template with a text box is applied, and UpdateText does nothing in
        /// that case.
        /// </summary>
        private TextBox m_oTextBox = null;

        private string m_sShownText = null;

        private ButtonBase m_oUpButton = null;

        private ButtonBase m_oDownButton = null;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each part's old handler is removed before its lookup, so re-applying a template
            // leaves exactly one subscription per part.
            if (m_oUpButton != null)
                m_oUpButton.Click -= UpButton_Click;

            m_oUpButton = GetTemplateChild(PART_UpButton) as RepeatButton;

            if (m_oUpButton != null)
                m_oUpButton.Click += UpButton_Click;

            if (m_oDownButton != null)
                m_oDownButton.Click -= DownButton_Click;

            m_oDownButton = GetTemplateChild(PART_DownButton) as RepeatButton;

            if (m_oDownButton != null)
                m_oDownButton.Click += DownButton_Click;

            if (m_oTextBox != null)
            {
                m_oTextBox.LostFocus -= TextBox_LostFocus;
                m_oTextBox.KeyDown -= TextBox_KeyDown;
            }

            m_oTextBox = GetTemplateChild(PART_TextBox) as TextBox;

            if (m_oTextBox != null)
            {
                m_oTextBox.LostFocus += TextBox_LostFocus;
                m_oTextBox.KeyDown += TextBox_KeyDown;
            }

            // Renders the current Value now, because values set before the template existed found
            // no text box to write to.
            UpdateText();

        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return commits the edit. If parsing fails, d stays 0, so Value becomes 0 and is then
            // clamped, for example up to 5 when Minimum is 5.
            if (e.Key == System.Windows.Input.Key.Return && m_oTextBox.Text != m_sShownText)
            {
                decimal d;
                Decimal.TryParse(m_oTextBox.Text, out d);
                Value = d;
            }

            // This is the bulk of the logic to control the entries of the spinner.  It is in
            // a hard-coded fashion to allow a decimal. 
            if (e.Key > Key.D9 || e.Key < Key.D0)
            {
                // Only top-row digits, keypad digits and the period, decimal and comma keys get
                // through. Every other key, including Return after the commit above, is marked
                // handled so that it is not typed.
                if (e.Key > System.Windows.Input.Key.NumPad9 || e.Key < System.Windows.Input.Key.NumPad0)
                {
                    if (e.Key != Key.OemPeriod && e.Key != Key.Decimal && e.Key != Key.OemComma)
                    {
                        e.Handled = true;
                    }
                }
            }

        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the box without an edit keeps both the formatted text and Value untouched.
            if (m_oTextBox.Text == m_sShownText)
                return;
            decimal d;
            Decimal.TryParse(m_oTextBox.Text, out d);
            Value = d;
        }

        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            // A repeat button raises Click again and again while held, so holding it steps Value
            // by Interval each time, and OnValueChanged stops it at Maximum.
            Value += Interval;
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            Value -= Interval;
        }

        #endregion // Events

        #region Value Equity Wrapper

        public decimal Value
        {
            get
            {
                return (decimal)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
                
            }
        }

        private static void ValueChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            NumericSpinner instance = o as NumericSpinner;
            if (instance != null)
            {
                instance.OnValueChanged();
            }
        }

        /// <summary>
        /// Setting Value here re-enters this callback. Setting 150 with Maximum 100 stores 150; the
        /// callback assigns 100, the nested call renders "100.00", and the outer call renders it
        /// again, so the clamped value is what remains.
        /// </summary>
        protected virtual void OnValueChanged()
        {
            if (Value > Maximum)
                Value = Maximum;

            if (Value < Minimum)
                Value = Minimum;

            UpdateText();
        }

        #endregion

        #region Minimum Equity

        public decimal Minimum
        {
            get
            {
                return (decimal)GetValue(MinimumProperty);
            }
            set
            {
                SetValue(MinimumProperty, value);
            }
        }

        private static void MinimumChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            NumericSpinner instance = o as NumericSpinner;
            if (instance != null)
            {
                instance.OnMinimumChanged();
            }
        }

        /// <summary>
        /// A raised Minimum pulls Value up, and Value's own callback then renders the new text.
        /// </summary>
        private void OnMinimumChanged()
        {
            if (Value < Minimum)
            {
                Value = Minimum;
            }
        }

        #endregion

        #region Maximum Equity

        public decimal Maximum
        {
            get
            {
                return (decimal)GetValue(MaximumProperty);
            }
            set
            {
                SetValue(MaximumProperty, value);
            }
        }

        private static void MaximumChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            NumericSpinner instance = o as NumericSpinner;
            if (instance != null)
            {
                instance.OnMaximumChanged();
            }
        }

        /// <summary>
        /// A lowered Maximum pulls Value down, and the text is refreshed through Value's callback.
        /// </summary>
        private void OnMaximumChanged()
        {
            if (Value > Maximum)
            {
                Value = Maximum;
            }
        }

        #endregion

        #region Precision

        public int Precision
        {
            get
            {
                return (int)GetValue(PrecisionProperty);
            }
            set
            {
                SetValue(PrecisionProperty, value);

            }
        }

        /// <summary>
        /// Precision changes only how Value is rendered, not the stored decimal: at Precision 0,
        /// 3.14 shows as "3" while Value stays 3.14.
        /// </summary>
        private static void PrecisionChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            NumericSpinner instance = o as NumericSpinner;
            if (instance != null)
            {
                instance.UpdateText();
            }
        }

        #endregion

        #region Interval

        public decimal Interval
        {
            get
            {
                return (decimal)GetValue(IntervalProperty);
            }
            set
            {
                SetValue(IntervalProperty, value);
            }
        }

        #endregion

        #region FormatString

        public String FormatString
        {
            get
            {
                return (String)GetValue(FormatStringProperty);
            }
            set
            {
                SetValue(FormatStringProperty, value);
            }
        }

        private static void FormatStringChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            NumericSpinner instance = o as NumericSpinner;
            if (instance != null)
            {
                instance.UpdateText();
            }
        }

        #endregion

        #region Button Alignment

        /// <summary>
        /// Gets or sets the location the buttons should be aligned to.  Does not affect vertical spacing.
        /// </summary>
        public SpinnerButtonAlignmentEnum ButtonAlignment
        {
            get
            {
                return (SpinnerButtonAlignmentEnum)GetValue(ButtonAlignmentProperty);
            }
            set
            {
                SetValue(ButtonAlignmentProperty, value);
            }
        }

        #endregion
    }
}
