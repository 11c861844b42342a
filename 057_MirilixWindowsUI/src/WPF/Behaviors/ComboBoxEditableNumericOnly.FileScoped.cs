/*
 * Attached properties that limit an editable ComboBox's text box to numeric input. Setting
 * AllowNumericOnly wires PreviewTextInput and PreviewKeyDown. The text handler builds the text as
 * it would read after the keystroke and cancels the input when that text doesn't parse as a
 * double, is above MaxValue, is negative and below MinValue, or has more digits after the decimal
 * separator than Precision allows. Enter clears keyboard focus. Precision, MinValue and MaxValue
 * are read on every keystroke, so changing them needs no re-wiring.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Mirilix.Core.Logger.Interfaces;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Windows.UI.WPF.Behaviors;

public static class ComboBoxEditableNumericOnly
{
    /// <summary>
    /// This is the only property with a change callback. Precision, MinValue and MaxValue are read
    /// by the handler instead.
    /// </summary>
    public static readonly DependencyProperty AllowNumericOnlyProperty =
        DependencyProperty.RegisterAttached("AllowNumericOnly", typeof(bool), typeof(ComboBoxEditableNumericOnly),
            new PropertyMetadata(false, AllowNumericOnlyChanged));

    /// <summary>
    /// With the default 0, the separator may be typed as the last character ("12." passes), but any
    /// digit after it is refused ("12.5").
    /// </summary>
    public static readonly DependencyProperty PrecisionProperty =
        DependencyProperty.RegisterAttached("Precision", typeof(int), typeof(ComboBoxEditableNumericOnly),
            new PropertyMetadata(0));

    /// <summary>
    /// Together with the MinValue default, the accepted range is 0 to 100 unless changed.
    /// </summary>
    public static readonly DependencyProperty MaxValueProperty =
        DependencyProperty.RegisterAttached("MaxValue", typeof(double), typeof(ComboBoxEditableNumericOnly),
            new PropertyMetadata(100.0));

    public static readonly DependencyProperty MinValueProperty =
        DependencyProperty.RegisterAttached("MinValue", typeof(double), typeof(ComboBoxEditableNumericOnly),
            new PropertyMetadata(0.0));

    public static readonly DependencyProperty HideValueOnDisabledProperty =
        DependencyProperty.RegisterAttached("HideValueOnDisabled", typeof(bool), typeof(ComboBoxEditableNumericOnly),
            new PropertyMetadata(false));

    #region Properties

    public static bool GetAllowNumericOnly(DependencyObject obj)
    {
        return (bool)obj.GetValue(AllowNumericOnlyProperty);
    }

    public static void SetAllowNumericOnly(DependencyObject obj, bool val)
    {
        obj.SetValue(AllowNumericOnlyProperty, val);
    }

    public static int GetPrecision(DependencyObject obj)
    {
        return (int) obj.GetValue(PrecisionProperty);
    }

    public static void SetPrecision( DependencyObject obj, int val)
    {
        obj.SetValue(PrecisionProperty, val);
    }

    public static double GetMaxValue(DependencyObject obj)
    {
        return (double)obj.GetValue(MaxValueProperty);
    }

    public static void SetMaxValue(DependencyObject obj, double val)
    {
        obj.SetValue(MaxValueProperty, val);
    }

    public static double GetMinValue(DependencyObject obj)
    {
        return (double)obj.GetValue(MinValueProperty);
    }

    public static void SetMinValue(DependencyObject obj, double val)
    {
        obj.SetValue(MinValueProperty, val);
    }
    
    public static bool GetHideValueOnDisabled(DependencyObject obj)
    {
        return (bool)obj.GetValue(HideValueOnDisabledProperty);
    }

    public static void SetHideValueOnDisabled(DependencyObject obj, bool val)
    {
        obj.SetValue(HideValueOnDisabledProperty, val);
    }

    #endregion

    public static void AllowNumericOnlyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        ComboBox cb = sender as ComboBox;
        if (cb is null) return;

        // Both handlers are removed before the optional re-add, so repeated sets leave at most one
        // of each. The callback only acts on a ComboBox.
        cb.PreviewKeyDown -= Cb_PreviewKeyDown;
        cb.PreviewTextInput -= Cb_PreviewTextInput;
        
        if ((bool)e.NewValue)
        {
            cb.PreviewKeyDown += Cb_PreviewKeyDown;
            cb.PreviewTextInput += Cb_PreviewTextInput;
        }
    }

    private static void Cb_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        try
        {
            ComboBox cb = sender as ComboBox;
            if (cb is null) return;
            // Text input from the ComboBox's inner TextBox reaches this handler. Input from any
            // other source, or from a TextBox without keyboard focus, passes through untouched.
            TextBox tb = e.OriginalSource as TextBox;
            if (tb is not {IsKeyboardFocused: true}) return;

            // Convert.ToChar throws when the culture's separator is not exactly one character. The
            // catch below then logs it and the keystroke is not cancelled.
            char numberSeparator = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            string fullText = tb.Text ?? "";
            // The selected text is removed before the new text is inserted at the caret, because
            // typed text replaces the selection. Without a selection, "12" with the caret at 1 and
            // "5" typed becomes "152".
            if (tb.SelectionLength > 0)
                fullText = fullText.Remove(tb.SelectionStart, tb.SelectionLength);

            // insert at caret
            fullText = fullText.Insert(tb.CaretIndex, e.Text);

            // TryParse uses the current culture. A lone "-" or a lone separator fails to parse, so
            // such a first keystroke is refused.
            bool success = double.TryParse(fullText, out double val);
            if (!success)
            {
                e.Handled = true;
                return;
            }

            // MaxValue is checked on every candidate text. With the default 100, after "10" typing
            // "1" is refused (101) but "0" is accepted (100).
            double min = GetMinValue(cb);
            double max = GetMaxValue(cb);
            // A non-negative value below the minimum may still be the start of a valid number
            // (e.g. "1" before "15"), so only negative values are refused for being below it.
            if ((val < min && val < 0) || val > max)
            {
                e.Handled = true;
                return;
            }

            // With Precision 2, "3.141" has the separator at index 1, and 1 < 5 - 2 - 1 = 2, so
            // the third decimal is refused. "3.14" gives 1 < 1, which is false, so it is accepted.
            int separatorIndex = fullText.IndexOf(numberSeparator);
            if (separatorIndex != -1 && separatorIndex < fullText.Length - GetPrecision(cb) - 1)
            {
                e.Handled = true;
            }
        }
        catch (Exception ex)
        {
            // Any exception is logged and the input is left unhandled, so the keystroke goes
            // through.
            UtilitiesFactory.Worker.GetLogger().Err("ComboBoxEditableNumericOnly", "Exception when editing text", ex);
        }
    }

    private static void Cb_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Only Enter reacts here, by clearing keyboard focus. The key event itself is not marked
        // handled.
        if (e.Key != Key.Return) return;

        Keyboard.ClearFocus();
    }
}
