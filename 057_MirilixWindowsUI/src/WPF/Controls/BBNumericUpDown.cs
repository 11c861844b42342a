/*
 * Provides a templated numeric spin box that keeps a nullable decimal Value inside MinValue and
 * MaxValue and shows it formatted with Precision, TrimTrailingDecimalZeros and
 * DisplayStringFormat. OnApplyTemplate finds the text box, the border and the two repeat buttons,
 * then wires their events. Up, Down, PageUp and PageDown keys and button clicks step Value by
 * Interval, and the result is clamped to the bounds. While the text box has keyboard focus it
 * shows the raw value for editing, filters typed characters and commits the parsed text when focus
 * leaves. The text box width is sized to fit the formatted MaxValue.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Mirilix.Windows.UI.Extensions;
using Mirilix.Windows.UI.Themes;
using Mirilix.Core.Localization;


namespace Mirilix.Windows.UI.WPF.Controls
{
    [TemplatePart(Name = PART_TextBox,        Type = typeof(TextBox))]
    [TemplatePart(Name = PART_UpButton,       Type = typeof(RepeatButton))]
    [TemplatePart(Name = PART_DownButton,     Type = typeof(RepeatButton))]
    [TemplatePart(Name = PART_TextBorder,     Type = typeof(Border))]

    public class BBNumericUpDown : Control
    {
        /// <summary>
        /// Template part names that OnApplyTemplate looks up; a template must use these names for
        /// the matching feature to work.
        /// </summary>
        internal const string PART_TextBox        = "PART_TextBox";
        internal const string PART_UpButton       = "PART_UpButton";
        internal const string PART_DownButton     = "PART_DownButton";
        internal const string PART_TextBorder     = "PART_TextBorder";
        /// <summary>
        /// PageUp and PageDown step by Interval times this factor, so with Interval 1 each page key
        /// moves Value by 5.
        /// </summary>
        internal const int PAGE_BUTTON_MULTIPLIER = 5;

        /// <summary>
        /// Raised from OnValueChanged after the text box has been refreshed, so handlers already
        /// see the new text.
        /// </summary>
        public event EventHandler                      ValueChanged;

        /// <summary>
        /// Composite format applied to the already formatted number, so "{0} %" turns "12.50" into
        /// "12.50 %"; a change re-measures the width and refreshes the text.
        /// </summary>
        public static readonly DependencyProperty DisplayStringFormatProperty = DependencyProperty.Register("DisplayStringFormat", typeof(string), typeof(BBNumericUpDown),
            new FrameworkPropertyMetadata("{0}", DisplayStringFormatChanged));

        /// <summary>
        /// Value that any step or page key assigns while Value is null; it is not clamped to
        /// MinValue or MaxValue.
        /// </summary>
        public static readonly DependencyProperty DefaultValueProperty        = DependencyProperty.Register("DefaultValue", typeof(decimal), typeof(BBNumericUpDown),
            new PropertyMetadata(decimal.Zero));

        /// <summary>
        /// Nullable so the box can be empty; two-way binding by default lets a bound view model
        /// follow user edits.
        /// </summary>
        public static readonly DependencyProperty ValueProperty               = DependencyProperty.Register("Value", typeof(decimal?), typeof(BBNumericUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        /// <summary>
        /// MinValue and MaxValue default to 0 and 100; changing either pulls a current Value that
        /// lies outside the new bound onto that bound.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty            = DependencyProperty.Register("MinValue", typeof(decimal), typeof(BBNumericUpDown),
            new PropertyMetadata(decimal.Zero, OnMinValueChanged));

        public static readonly DependencyProperty MaxValueProperty            = DependencyProperty.Register("MaxValue", typeof(decimal), typeof(BBNumericUpDown),
            new PropertyMetadata(100m, OnMaxValueChanged));

        /// <summary>
        /// Executed when a step button is pressed, and EndEditCommand when it is released, so one
        /// press-and-hold with many repeats gives a single begin/end pair.
        /// </summary>
        public static readonly DependencyProperty BeginEditCommandProperty    = DependencyProperty.Register("BeginEditCommand", typeof(ICommand), typeof(BBNumericUpDown));

        public static readonly DependencyProperty EndEditCommandProperty      = DependencyProperty.Register("EndEditCommand", typeof(ICommand), typeof(BBNumericUpDown));

        /// <summary>
        /// When true, UpdateTextBoxSize sets the text box MinWidth so the formatted MaxValue fits.
        /// </summary>
        public static readonly DependencyProperty AutoSizeControlProperty     = DependencyProperty.Register("AutoSizeControl", typeof(bool), typeof(BBNumericUpDown),
            new PropertyMetadata(true));

        public static readonly DependencyProperty IntervalProperty            = DependencyProperty.Register("Interval", typeof(decimal), typeof(BBNumericUpDown),
            new PropertyMetadata(decimal.One));

        /// <summary>
        /// Number of decimal places used for display and width measuring; at 0, PreviewTextInput
        /// rejects the decimal separator.
        /// </summary>
        public static readonly DependencyProperty PrecisionProperty           = DependencyProperty.Register("Precision", typeof(int), typeof(BBNumericUpDown),
            new PropertyMetadata(0, OnPrecisionChanged));

        public static readonly DependencyProperty TrimTrailingDecimalZerosProperty = DependencyProperty.Register("TrimTrailingDecimalZeros", typeof(bool), typeof(BBNumericUpDown),
            new PropertyMetadata(false, TrimTrailingDecimalZerosChanged));

        /// <summary>
        /// Right puts both buttons in grid column 2 and Left in column 0 (see
        /// UpdateButtonPlacement).
        /// </summary>
        public static readonly DependencyProperty ButtonAlignmentProperty     = DependencyProperty.Register("ButtonAlignment", typeof(UpDownButtonAlignment), typeof(BBNumericUpDown),
            new PropertyMetadata(UpDownButtonAlignment.Right, OnButtonAlignmentChanged));

        public static readonly DependencyProperty ButtonVisibilityProperty    = DependencyProperty.Register("ButtonVisibility", typeof(Visibility), typeof(BBNumericUpDown),
            new PropertyMetadata(Visibility.Visible, ButtonVisibilityChanged));

        /// <summary>
        /// Template parts, reassigned on each OnApplyTemplate; each can be null if the template
        /// lacks it, and every use checks for that.
        /// </summary>
        protected TextBox TextBox                                             { get; private set; }
        protected RepeatButton UpButton                                       { get; private set; }
        protected RepeatButton DownButton                                     { get; private set; }
        protected Border TextBorder                                           { get; private set; }

        static BBNumericUpDown()
        {
          // Makes WPF look up the default style keyed by this type, which supplies the template
          // with the PART_ elements.
          DefaultStyleKeyProperty.OverrideMetadata(typeof(BBNumericUpDown), new FrameworkPropertyMetadata(typeof(BBNumericUpDown)));
        }

        public string DisplayStringFormat
        {
            get { return GetValue(DisplayStringFormatProperty)?.ToString(); }
            set { SetValue(DisplayStringFormatProperty, value); }
        }

        private static void DisplayStringFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Refreshes the measured width, using the current MaxValue, before the displayed text,
            // because both depend on the format.
            var numeric = d as BBNumericUpDown;
            var updown = d as BBNumericUpDown;

            if (d != null)
                UpdateTextBoxSize(updown, updown.MaxValue);

            if (numeric == null)
                return;

            numeric.UpdateText();
        }

        public decimal DefaultValue
        {
            get { return (decimal)GetValue(DefaultValueProperty); }
            set { SetValue(DefaultValueProperty, value); }
        }

        /// <summary>
        /// Identifies the Value dependency property.
        /// </summary>
        public decimal? Value
        {
            get { return (decimal?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// While the user is typing, the text box gets the plain Value.ToString() so formatting
        /// does not change the text under the caret; otherwise the fully formatted text is shown.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BBNumericUpDown numeric)
            {
                if (numeric.TextBox != null && numeric.TextBox.IsKeyboardFocused)
                    numeric.TextBox.Text = numeric.Value.ToString();
                else
                    numeric.UpdateText();
                numeric.ValueChanged?.Invoke(numeric, EventArgs.Empty);
            }
        }

        public decimal MinValue
        {
            get { return (decimal)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        /// <summary>
        /// Lifts Value up to a raised minimum; a null Value compares false and stays null.
        /// </summary>
        private static void OnMinValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var numbox = (BBNumericUpDown)d;
            var newValue = (decimal)e.NewValue;

            // Example: Value 5 and a new MinValue 10 makes Value 10, which re-enters
            // OnValueChanged and refreshes the text.
            if (numbox.Value < newValue)
            {
                numbox.Value = (decimal)e.NewValue;
            }
        }

        public decimal MaxValue
        {
            get { return (decimal)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        /// <summary>
        /// Re-measures the width for the new maximum, then lowers a Value above it down to the new
        /// bound, for example Value 150 with a new MaxValue 100 becomes 100.
        /// </summary>
        private static void OnMaxValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var numeric = d as BBNumericUpDown;
            
            if (d != null)
                UpdateTextBoxSize(numeric, (decimal)e.NewValue);

            var numbox = numeric;
            var newValue = (decimal)e.NewValue;

            if (numbox.Value > newValue)
            {
                numbox.Value = (decimal)e.NewValue;
            }
        }

        public ICommand BeginEditCommand
        {
            get { return ((ICommand)(GetValue(BeginEditCommandProperty))); }
            set { SetValue(BeginEditCommandProperty, value); }
        }

        public ICommand EndEditCommand
        {
            get { return ((ICommand)(GetValue(EndEditCommandProperty))); }
            set { SetValue(EndEditCommandProperty, value); }
        }

        public bool AutoSizeControl
        {
            get { return ((bool)(GetValue(AutoSizeControlProperty))); }
            set { SetValue(AutoSizeControlProperty, value); }
        }

        /// <summary>
        /// Measures MaxValue formatted exactly the way UpdateText would show it, so the widest
        /// expected value fits. Example: Precision 2 without trimming in a culture using "." gives
        /// "100.00", while trimming uses "0.##" and gives "100".
        /// </summary>
        private static void UpdateTextBoxSize(BBNumericUpDown updown, decimal maxValue)
        {
            if (updown.TextBox != null && updown.AutoSizeControl)
            {
                var valueString = "";

                if (updown.TrimTrailingDecimalZeros)
                {
                    // The custom pattern "0." followed by Precision '#' signs drops trailing
                    // zeros: 12.50 with Precision 2 gives "12.5".
                    valueString = maxValue.ToString("0." + new string('#', updown.Precision), CultureInfo.CurrentCulture);
                }
                else
                {
#pragma warning disable CA1305 // Specify IFormatProvider
                    // "N" with Precision decimals adds group separators and pads zeros, so 1234.5
                    // with Precision 2 becomes "1,234.50" in a culture using "," and ".".
                    valueString = maxValue.ToString($"N{updown.Precision}");
#pragma warning restore CA1305 // Specify IFormatProvider
                }

                if (updown.DisplayStringFormat != null)
                {
                    valueString = string.Format(updown.DisplayStringFormat, valueString);
                }

                // Builds the typeface from the text box's own font so the measurement matches what
                // is drawn.
                var temptypeface = new Typeface(updown.TextBox.FontFamily, updown.TextBox.FontStyle, updown.TextBox.FontWeight, updown.TextBox.FontStretch);

                if (!temptypeface.IsGlyphTypeface())
                {
                    // When IsGlyphTypeface reports false for the text box font, the theme's glyph
                    // typeface is used for measuring instead.
                    temptypeface = BBTheme.Theme.FontFactory.GlyphTypeface;
                }

#pragma warning disable CS0618 // Type or member is obsolete
                // Pixels-per-dip from the control's DPI makes the measured width match the screen
                // scale.
                FormattedText formattedText = new FormattedText(valueString, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, 
                                                                temptypeface, updown.TextBox.FontSize, Brushes.Black, 
                                                                VisualTreeHelper.GetDpi(updown).PixelsPerDip);
#pragma warning restore CS0618 // Type or member is obsolete

                // Five extra units of width are added on top of the measured text width.
                updown.TextBox.MinWidth = formattedText.Width + 5;
            }
        }

        /// <summary>
        /// Step size for the buttons and the Up/Down keys; page keys use it times
        /// PAGE_BUTTON_MULTIPLIER.
        /// </summary>
        public decimal Interval
        {
            get { return (decimal)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        /// <summary>
        /// Identifies the Precision dependency property.
        /// </summary>
        public int Precision
        {
            get { return (int)GetValue(PrecisionProperty); }
            set { SetValue(PrecisionProperty, value); }
        }

        /// <summary>
        /// Precision affects both the width of the formatted MaxValue and the shown text, so both
        /// are redone.
        /// </summary>
        private static void OnPrecisionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var numeric = (BBNumericUpDown)d;
            UpdateTextBoxSize(numeric, numeric.MaxValue);
            numeric.UpdateText();
        }

        /// <summary>
        /// Identifies the TrimTrailingDecimalZeros dependency property
        /// </summary>
        public bool TrimTrailingDecimalZeros
        {
            get { return (bool)GetValue(TrimTrailingDecimalZerosProperty); }
            set { SetValue(TrimTrailingDecimalZerosProperty, value); }
        }

        private static void TrimTrailingDecimalZerosChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var numeric = (BBNumericUpDown)d;
            UpdateTextBoxSize(numeric, numeric.MaxValue);
            numeric.UpdateText();
        }

        /// <summary>
        /// Identifies the ButtonAlignment dependency property
        /// </summary>
        public UpDownButtonAlignment ButtonAlignment
        {
            get { return (UpDownButtonAlignment)GetValue(ButtonAlignmentProperty); }
            set { SetValue(ButtonAlignmentProperty, value); }
        }
        
        /// <summary>
        /// Moves the buttons at once; OnApplyTemplate calls the same method for a newly applied
        /// template.
        /// </summary>
        private static void OnButtonAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var numeric = (BBNumericUpDown)d;
            numeric.UpdateButtonPlacement();
        }

        public Visibility ButtonVisibility
        {
            get { return (Visibility)GetValue(ButtonVisibilityProperty); }
            set { SetValue(ButtonVisibilityProperty, value); }
        }

        /// <summary>
        /// Pushes the new visibility onto whichever buttons exist; OnApplyTemplate copies the
        /// current value to buttons found later.
        /// </summary>
        public static void ButtonVisibilityChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var numeric = sender as BBNumericUpDown;

            if (numeric != null)
            {
                if (numeric.UpButton != null)
                    numeric.UpButton.Visibility = (Visibility)e.NewValue;
                if (numeric.DownButton != null)
                    numeric.DownButton.Visibility = (Visibility)e.NewValue;
            }
        }

        /// <summary>
        /// Formats a non-null Value with the same rules as UpdateTextBoxSize and writes it to the
        /// text box; a null Value clears the text. With no text box yet it does nothing, and
        /// OnApplyTemplate calls it once the part is found.
        /// </summary>
        private void UpdateText()
        {
            if (TextBox != null)
            {
                if (Value != null)
                {
                    string valueString = TextBox.Text;
                    if (TrimTrailingDecimalZeros)
                    {
                        valueString = Value.Value.ToString("0." + new string('#', Precision), CultureInfo.CurrentCulture);
                    }
                    else
                    {
#pragma warning disable CA1305 // Specify IFormatProvider
                        valueString = Value.Value.ToString($"N{Precision}");
#pragma warning restore CA1305 // Specify IFormatProvider
                    }
                
                    if (DisplayStringFormat != null)
        {
                        valueString = String.Format(DisplayStringFormat, valueString);
                    }
                    TextBox.Text = valueString;
        }
        else
        {
                    TextBox.Text = String.Empty;
                }
            }
        }

        /// <summary>
        /// Both buttons get the same column, so they stay together on one side of the text.
        /// </summary>
        private void UpdateButtonPlacement()
        {
            if (UpButton != null)
                Grid.SetColumn(UpButton, (this.ButtonAlignment == UpDownButtonAlignment.Right) ? 2 : 0);
            
            if (DownButton != null)
                Grid.SetColumn(DownButton, (this.ButtonAlignment == UpDownButtonAlignment.Right) ? 2 : 0);
        }

        #region Event Handlers

        /// <summary>
        /// Each part is unhooked from its previous instance before the new one is fetched, so
        /// applying a new template does not leave handlers on old elements or attach them twice.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Remove handlers for old template parts
            if (TextBox != null)
            {
                TextBox.PreviewTextInput           -= TextBoxOnPreviewTextInput;
                TextBox.GotKeyboardFocus           -= TextBoxOnGotKeyboardFocus;
                TextBox.LostKeyboardFocus          -= TextBoxOnLostKeyboardFocus;
                TextBox.KeyDown                    -= TextBoxOnKeyDown;
                TextBox.KeyUp                      -= TextBoxOnKeyUp;
            }

            // Apply template
            TextBox = GetTemplateChild(PART_TextBox) as TextBox;

            // Add handlers for template parts
            if (TextBox != null)
            {
                TextBox.PreviewTextInput           += TextBoxOnPreviewTextInput;
                TextBox.GotKeyboardFocus           += TextBoxOnGotKeyboardFocus;
                TextBox.LostKeyboardFocus          += TextBoxOnLostKeyboardFocus;
                TextBox.KeyDown                    += TextBoxOnKeyDown;
                TextBox.KeyUp                      += TextBoxOnKeyUp;
                // Text and width can only be set once the text box exists, so changes made before
                // the template was applied show up here.
                UpdateText();
                UpdateTextBoxSize(this, MaxValue);
            }

            // Remove handlers for old template parts
            if (TextBorder != null)
            {
                TextBorder.SizeChanged             -= TextBorderOnSizeChanged;
                TextBorder.MouseLeftButtonDown     -= TextBorderOnMouseLeftButtonDown;

            }

            // Apply template
            TextBorder = GetTemplateChild(PART_TextBorder) as Border;

            // Add handlers for template parts
            if (TextBorder != null)
            {
                // Starts with the border's current width; TextBorderOnSizeChanged refines the
                // limit whenever the border resizes.
                if (TextBox != null)
                    TextBox.MaxWidth = TextBorder.ActualWidth;

                TextBorder.SizeChanged             += TextBorderOnSizeChanged;
                TextBorder.MouseLeftButtonDown     += TextBorderOnMouseLeftButtonDown;
            }

            // Remove handlers for old template parts
            if (UpButton != null)
            {
                UpButton.Click                     -= UpButton_Click;
                UpButton.PreviewMouseDown          -= ButtonOnMouseDown;
            }

            // Apply template
            UpButton = GetTemplateChild(PART_UpButton) as RepeatButton;

            // Add handlers for template parts
            if (UpButton != null)
            {
                UpButton.Visibility = ButtonVisibility;
                UpButton.PreviewMouseDown          += ButtonOnMouseDown;
                UpButton.Click                     += UpButton_Click;
            }

            // Remove handlers for old template parts
            if (DownButton != null)
            {
                DownButton.Click                   -= DownButton_Click;
                DownButton.PreviewMouseDown        -= ButtonOnMouseDown;
            }

            // Apply template
            DownButton = GetTemplateChild(PART_DownButton) as RepeatButton;

            // Add handlers for template parts
            if (DownButton != null)
            {
                DownButton.Visibility = ButtonVisibility;
                DownButton.Click                   += DownButton_Click;
                DownButton.PreviewMouseDown        += ButtonOnMouseDown;
            }

            // Placement runs last, after both buttons have been resolved.
            UpdateButtonPlacement();
        }

        /// <summary>
        /// Releases the capture taken in ButtonOnMouseDown and removes this one-shot handler before
        /// ending the edit.
        /// </summary>
        private void ButtonOnMouseUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            Mouse.Capture(null);
            Mouse.RemovePreviewMouseUpHandler(sender as DependencyObject, ButtonOnMouseUp);
            EndEditCommand?.Execute(null);
        }

        private void ButtonOnMouseDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            BeginEditCommand?.Execute(null);
            // Capturing the mouse on the button means the release is seen here even if the pointer
            // has moved off the button.
            Mouse.Capture(sender as IInputElement);
            Mouse.AddPreviewMouseUpHandler(sender as DependencyObject, ButtonOnMouseUp);
        }

        /// <summary>
        /// Example: border 120 wide with 1-unit left and right borders and 2-unit left and right
        /// text box margins gives a MaxWidth of 114; Math.Max keeps it from going negative.
        /// </summary>
        private void TextBorderOnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            if (TextBox != null)
            {
                // Try to let the textbox to fill the remaining space after the up button
                TextBox.MaxWidth = Math.Max(0d,
                    sizeChangedEventArgs.NewSize.Width - TextBorder.BorderThickness.Left - TextBorder.BorderThickness.Right -
                    TextBox.Margin.Right - TextBox.Margin.Left);
            }
        }

        /// <summary>
        /// Shows the unformatted value for editing, so "1,234.50" becomes "1234.50". SelectAll is
        /// queued on the dispatcher so it runs after the focus change has been processed.
        /// </summary>
        private void TextBoxOnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs keyboardFocusChangedEventArgs)
        {
            TextBox.Text = Value.ToString();
            Dispatcher.BeginInvoke(new Action(TextBox.SelectAll));
        }

        /// <summary>
        /// A click on the border area outside the text box still moves focus into it.
        /// </summary>
        private void TextBorderOnMouseLeftButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            if (TextBox != null) TextBox.Focus();
        }

        /// <summary>
        /// Handled on key release, so each release triggers one step.
        /// </summary>
        private void TextBoxOnKeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    UpButton_Click(this, new RoutedEventArgs());
                    break;
                case Key.Down:
                    DownButton_Click(this, new RoutedEventArgs());
                    break;
                case Key.PageUp:
                    {
                        if (Value != null)
                            Value = Math.Min(Value.Value + Interval * PAGE_BUTTON_MULTIPLIER, MaxValue);
                        else
                            Value = DefaultValue;
                        break;
                    }
                case Key.PageDown:
                    {
                        if (Value != null)
                            Value = Math.Max(Value.Value - Interval * PAGE_BUTTON_MULTIPLIER, MinValue);
                        else
                            Value = DefaultValue;
                        break;
                    }
            }
        }

        /// <summary>
        /// Return clears keyboard focus, which raises LostKeyboardFocus and commits the typed text
        /// there.
        /// </summary>
        private void TextBoxOnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key == Key.Return)
            {
                keyEventArgs.Handled = true;
                Keyboard.ClearFocus();
            }
        }

        /// <summary>
        /// Parses with the current culture, clamps to the bounds and assigns; for example "150"
        /// with MaxValue 100 stores 100. Text that does not parse leaves Value unchanged.
        /// </summary>
        private void TextBoxOnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs keyboardFocusChangedEventArgs)
        {
            if (decimal.TryParse(TextBox.Text, out decimal val))
            {
                if (val < MinValue)
                    val = MinValue;
                if (val > MaxValue)
                    val = MaxValue;
                
                Value = val;                
            }
            // Runs even when Value did not change, because setting an equal value raises no change
            // callback, so this restores the formatted text after editing.
            UpdateText();
        }

        /// <summary>
        /// Checks each typed character: digits pass, and a leading minus passes only at the start
        /// when MinValue is negative. The decimal separator passes only when Precision is above 0
        /// and the text would then hold at most one separator. Any other character marks the whole
        /// input handled, which stops it from being inserted.
        /// </summary>
        private void TextBoxOnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            char point = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

            for (int i = 0; i < e.Text.Length; i++)
            {
                if (!char.IsNumber(e.Text, i))
            {
                    if (e.Text[i] == point && Precision > 0)
                    {
                        if (TextBox.Text.Count(c => c == point) + e.Text.Count(c => c == point) > 1)
                        {
                            e.Handled = true;
                        }
                    }
                    else if (e.Text[i] == '-')
                    {
                        // Requires the minus to be the first typed character with the caret at the
                        // start, so it can only begin the number.
                        if (i == 0 && TextBox.CaretIndex == 0 && MinValue < 0)
                        {
                            continue;
                }
                else
                {
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// A null Value becomes DefaultValue; otherwise Value steps down by Interval and stops at
        /// MinValue.
        /// </summary>
        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            if (Value != null)
                Value = Math.Max(Value.Value - Interval, MinValue);
            else
                Value = DefaultValue;
        }

        /// <summary>
        /// A null Value becomes DefaultValue; otherwise Value steps up by Interval and stops at
        /// MaxValue, for example 99.5 plus 1 with MaxValue 100 gives 100.
        /// </summary>
        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            if (Value != null)
                Value = Math.Min(Value.Value + Interval, MaxValue);
            else
                Value = DefaultValue;
        }

        #endregion

        /// <summary>
        /// Options for placement of the UpDown buttons
        /// </summary>
        public enum UpDownButtonAlignment
        {
            Right,
            Left
        }
    }
}
