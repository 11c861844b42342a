/*
 * Restricts an editable ComboBox's text to numbers within a range and a limited count of decimals,
 * using attached properties. Turning AllowNumericOnly on hooks PreviewTextInput and
 * PreviewKeyDown. The text handler builds the text the keystroke would produce and cancels the
 * input when that text would not parse, would leave the range, or would carry more decimals than
 * Precision allows. Precision, MinValue and MaxValue are read on every keystroke, so they can
 * change at any time without re-hooking. Return clears keyboard focus.
 */
using System.Windows;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
    /// <summary>
    /// Class representing an extension method for the combo box to only allow numeric input
    /// </summary>
    public static class ComboBoxEditableNumericOnly
    {
        #region DependencyObjects
        /// <summary>
        /// Only this property has a change callback; setting it is what hooks or unhooks the input
        /// handlers.
        /// </summary>
        public static readonly DependencyProperty AllowNumericOnlyProperty = DependencyProperty.RegisterAttached("AllowNumericOnly", typeof(bool), typeof(ComboBoxEditableNumericOnly), new PropertyMetadata(false, AllowNumericOnlyChanged));

        /// <summary>
        /// Number of digits allowed after the decimal separator. The default 0 still accepts the
        /// separator itself but refuses any digit typed after it.
        /// </summary>
        public static readonly DependencyProperty PrecisionProperty = DependencyProperty.RegisterAttached("Precision", typeof(int), typeof(ComboBoxEditableNumericOnly), new PropertyMetadata(0));

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.RegisterAttached("MaxValue", typeof(double), typeof(ComboBoxEditableNumericOnly), new PropertyMetadata(100.0));

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.RegisterAttached("MinValue", typeof(double), typeof(ComboBoxEditableNumericOnly), new PropertyMetadata(0.0));

        public static readonly DependencyProperty HideValueOnDisabledProperty = DependencyProperty.RegisterAttached("HideValueOnDisabled", typeof(bool), typeof(ComboBoxEditableNumericOnly), new PropertyMetadata(false));
        #endregion

        #region Property Getters/Setters
        public static bool GetAllowNumericOnly(DependencyObject obj) { return (bool)obj.GetValue(AllowNumericOnlyProperty); }
        public static void SetAllowNumericOnly(DependencyObject obj, bool val) { obj.SetValue(AllowNumericOnlyProperty, val); }

        public static int GetPrecision(DependencyObject obj) { return (int)obj.GetValue(PrecisionProperty); }
        public static void SetPrecision(DependencyObject obj, int val) { obj.SetValue(PrecisionProperty, val); }

        public static double GetMaxValue(DependencyObject obj) { return (double)obj.GetValue(MaxValueProperty); }
        public static void SetMaxValue(DependencyObject obj, double val) { obj.SetValue(MaxValueProperty, val); }

        public static double GetMinValue(DependencyObject obj) { return (double)obj.GetValue(MinValueProperty); }
        public static void SetMinValue(DependencyObject obj, double val) { obj.SetValue(MinValueProperty, val); }


        public static bool GetHideValueOnDisabled(DependencyObject obj) { return (bool)obj.GetValue(HideValueOnDisabledProperty); }
        public static void SetHideValueOnDisabled(DependencyObject obj, bool val) { obj.SetValue(HideValueOnDisabledProperty, val); }
        #endregion

        #region Event Handlers
        public static void AllowNumericOnlyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is ComboBox cb)
            {
                // Unsubscribing first keeps one subscription per box when true is set repeatedly.
                // Setting false leaves both handlers removed.
                cb.PreviewKeyDown -= Cb_PreviewKeyDown;
                cb.PreviewTextInput -= Cb_PreviewTextInput;
                if ((bool)e.NewValue == true)
                {
                    cb.PreviewKeyDown += Cb_PreviewKeyDown;
                    cb.PreviewTextInput += Cb_PreviewTextInput;
                }
            }

        }

        private static void Cb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Acts only on text typed into the ComboBox's inner editable TextBox while it
                // holds keyboard focus; any other input passes through unchanged.
                if (sender is ComboBox cb && e.OriginalSource is TextBox info && info.IsKeyboardFocused)
                {
                    // Convert.ToChar throws if the culture's separator is not exactly one
                    // character. The catch below then logs the exception and lets the input
                    // through.
                    char dec = System.Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    string txt = info.Text;
                    // Builds the text as it would look after the keystroke: a selection is removed
                    // first, then the input is inserted at the caret. For example, text "12" with
                    // the caret at 2 and "3" typed gives "123".
                    if (info.SelectionLength > 0)
                        txt = txt.Remove(info.SelectionStart, info.SelectionLength);
                    txt = txt.Insert(info.CaretIndex, e.Text);
                    // Any resulting text that does not parse as a double under the current culture
                    // is refused.
                    if (!double.TryParse(txt, out double val))
                    {
                        e.Handled = true;
                        return;
                    }
                    
                    // The range is checked on each keystroke, with defaults 0 to 100. A value
                    // below MinValue is refused only when negative, since a positive partial
                    // entry such as "5" may still grow to reach a MinValue of 10.
                    if ((val < GetMinValue(cb) && val < 0) || (val > GetMaxValue(cb)))
                    {
                        e.Handled = true;
                        return;
                    }

                    // Precision check: with Precision 2, "1.234" has the separator at index 1, and
                    // 1 < 5 - 2 - 1 = 2, so the third decimal is refused. "1.23" gives 1 < 1,
                    // which is false, so it passes. Text without a separator is never limited
                    // here.
                    var decIndex = txt.IndexOf(dec);
                    if (decIndex != -1 && decIndex < (txt.Length - GetPrecision(cb) - 1))
                    {
                        e.Handled = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The exception is logged and swallowed. Handled stays unset, so the keystroke
                // reaches the box.
                UtilitiesFactory.Worker.GetLogger().Err(nameof(ComboBoxEditableNumericOnly), "Exception when editing text", ex);
            }
        }

        private static void Cb_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return drops keyboard focus, ending the edit the same way leaving the field would.
            if (e.Key == Key.Return)
            {
                Keyboard.ClearFocus();
            }
        }
        #endregion
    }
}
