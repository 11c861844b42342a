/*
 * Edits the two numbers of a slope filter, slope and pitch run, in two text boxes bound to a
 * CustomFilterCondition. It commits them as doubles to InputValueSlope and InputValuePitchRun on
 * Return or when focus leaves. Both boxes share one PreviewTextInput check and one TextChanged
 * routine, but each box keeps its own ignore flag and saved pre-paste text. These are passed by
 * reference so the shared routine updates the right pair. Per-box handlers screen pastes by
 * recording the old text, and the following TextChanged restores it; text that does not parse
 * commits as 0.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    /// <summary>
    /// CustomSlopeControl.xaml の相互作用ロジック
    /// </summary>
    public partial class CustomSlopeControl : UserControl
    {
        #region Member Variables

        /// <summary>
        /// Slope box flag, set before this control rewrites the box's text so the TextChanged
        /// raised by that rewrite is skipped.
        /// </summary>
        private bool _ignoreSlopeTextChanged = false;
        /// <summary>
        /// Slope box text saved by a rejected paste; the next TextChanged restores it and clears
        /// it.
        /// </summary>
        private string _textSlopeBeforePaste = null;
        /// <summary>
        /// Pitch-run box flag, with the same role as the slope flag.
        /// </summary>
        private bool _ignorePitchRunTextChanged = false;
        /// <summary>
        /// Pitch-run box text saved by a rejected paste; the next TextChanged restores it and
        /// clears it.
        /// </summary>
        private string _textPitchRunBeforePaste = null;

        #endregion

        #region Constructors

        public CustomSlopeControl()
        {
            this.InitializeComponent();

            textboxSlope.TextChanged += TextboxSlope_TextChanged;
            textboxPitchRun.TextChanged += TextboxPitchRun_TextChanged;

            // Paste does not raise PreviewTextInput, so each box gets a paste handler of its own.
            DataObject.AddPastingHandler(textboxSlope, SlopePasteHandler);
            DataObject.AddPastingHandler(textboxPitchRun, PitchRunPasteHandler);
        }

        #endregion

        #region Event Handler

        private void SlopePasteHandler(object sender, DataObjectPastingEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                CustomFilterCondition filter = textBox.DataContext as CustomFilterCondition;
                if (filter != null)
                {
                    string pasteText = e.DataObject.GetData(typeof(string)) as string;
                    // Rejects pasted text that has any character outside the general allowed set,
                    // or a decimal separator when the box already holds one. The paste is not
                    // cancelled, and the saved text lets TextChanged undo it.
                    if (pasteText.Any(x => !MeasureUnitHelper.AllowedCharsAllUnitTypes.Contains(x)) ||
                        pasteText.Contains(NumberUtil.DecimalSeparator) && textBox.Text.Contains(NumberUtil.DecimalSeparator))
                        _textSlopeBeforePaste = textBox.Text;
                }
            }
        }

        private void PitchRunPasteHandler(object sender, DataObjectPastingEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                CustomFilterCondition filter = textBox.DataContext as CustomFilterCondition;
                if (filter != null)
                {
                    string pasteText = e.DataObject.GetData(typeof(string)) as string;
                    // Same check as the slope box, recording into the pitch-run field instead.
                    if (pasteText.Any(x => !MeasureUnitHelper.AllowedCharsAllUnitTypes.Contains(x)) ||
                        pasteText.Contains(NumberUtil.DecimalSeparator) && textBox.Text.Contains(NumberUtil.DecimalSeparator))
                        _textPitchRunBeforePaste = textBox.Text;
                }
            }
        }

        private void TextboxSlope_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This keeps ignoring the text changed event fired in the event handler
            // so the event isn't fired twice
            if (_ignoreSlopeTextChanged)
            {
                _ignoreSlopeTextChanged = false;
                return;
            }

            TextBox target = sender as TextBox;
            if (target == null)
                return;

            // Passing the fields by reference lets the shared routine set and clear this box's own
            // state.
            OnTextChanged(target, e, ref _ignoreSlopeTextChanged, ref _textSlopeBeforePaste);
        }

        private void TextboxPitchRun_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This keeps ignoring the text changed event fired in the event handler
            // so the event isn't fired twice
            if (_ignorePitchRunTextChanged)
            {
                _ignorePitchRunTextChanged = false;
                return;
            }

            TextBox target = sender as TextBox;
            if (target == null)
                return;

            OnTextChanged(target, e, ref _ignorePitchRunTextChanged, ref _textPitchRunBeforePaste);
        }

        /// <summary>
        /// Removes spaces and then undoes a rejected paste, writing through the ref parameters into
        /// the caller's fields.
        /// </summary>
        private void OnTextChanged(TextBox pTextBox, TextChangedEventArgs pEvent, ref bool pIgnore, ref string pText)
        {
            // Remove whitespace characters in the number
            if (pTextBox.Text.Contains(" "))
            {
                // Set before assigning Text so the caller's check skips the TextChanged raised by
                // the assignment.
                pIgnore = true;
                pTextBox.Text = pTextBox.Text.Replace(" ", string.Empty);
                pTextBox.CaretIndex = pEvent.Changes?.First()?.Offset ?? 0;
            }

            // If a paste is invalid, replace the text with the last valid value
            if (pText != null)
            {
                // The flag is set only when the restore changes the text, since assigning the same
                // text raises no TextChanged and the flag would then swallow the next real edit.
                pIgnore = pTextBox.Text != pText;
                pTextBox.Text = pText;
                pTextBox.CaretIndex = pEvent.Changes?.First()?.Offset ?? 0;
                // Clearing through the ref parameter resets the caller's field, so a later
                // ordinary edit is not reverted.
                pText = null;
            }
        }

        private void Textbox_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox != null)
            {
                CustomFilterCondition condition = textbox.DataContext as CustomFilterCondition;

                if (condition != null)
                {
                    // Multi-character input is rejected.
                    if (e.Text.Length != 1)
                    {
                        e.Handled = true;
                        return;
                    }

                    char inputChar = Convert.ToChar(e.Text);

                    // There is no unit-specific set and no leading-minus exception here, so a
                    // minus is accepted only if the general set contains it.
                    bool validInput = MeasureUnitHelper.AllowedCharsAllUnitTypes.Contains(inputChar);

                    // Don't allow non-numeric characters (as long as they aren't control characters)
                    if (char.IsControl(inputChar) || !validInput)
                    {
                        e.Handled = true;
                    }

                    // The text hasn't actually changed yet at this point in the callback, so we need to mimic what the result would be
                    string resultingText = string.IsNullOrEmpty(textbox.SelectedText) ? textbox.Text.Insert(textbox.SelectionStart, e.Text) : textbox.Text.Remove(textbox.SelectionStart, textbox.SelectionLength).Insert(textbox.SelectionStart, e.Text);
                    // A single decimal separator returns early and skips the TryParse check, so
                    // text such as "3." in mid-entry is not judged by it; a second one, as in
                    // "3.5.", is rejected. Returning keeps any rejection already set above.
                    if (inputChar == NumberUtil.DecimalSeparator)
                    {
                        if (resultingText.Count(x => x == inputChar) > 1)
                            e.Handled = true;
                        else
                            return;
                    }

                    // If it doesn't pass our parser test, don't allow it
                    if (!double.TryParse(resultingText, out double result))
                    {
                        // Any other character is kept only if the whole simulated text parses as a
                        // double.
                        e.Handled = true;
                    }
                }
            }
        }

        private void InputValueSlope_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox target = sender as TextBox;
            // Acts only once focus has left the box entirely, not when it moves to an element
            // inside it.
            if (target != null && !target.IsKeyboardFocusWithin)
            {
                CustomFilterCondition condition = target.DataContext as CustomFilterCondition;
                if (condition != null)
                {
                    // Text that does not parse commits as 0.
                    double newValue = double.TryParse(target.Text, out double result) ? result : 0;
                    // When both the old and new values are 0, the property is first set to 1, so
                    // the assignment of 0 that follows is a change from 1 rather than a repeat of
                    // 0.
                    if (newValue == 0d && condition.InputValueSlope == 0d)
                        condition.InputValueSlope = 1d;
                    condition.InputValueSlope = newValue;
                }
            }
        }

        private void InputValuePitchRun_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox target = sender as TextBox;
            if (target != null && !target.IsKeyboardFocusWithin)
            {
                CustomFilterCondition condition = target.DataContext as CustomFilterCondition;
                if (condition != null)
                {
                    double newValue = double.TryParse(target.Text, out double result) ? result : 0;
                    // Same step through 1 for the pitch run when both values are 0.
                    if (newValue == 0d && condition.InputValuePitchRun == 0d)
                        condition.InputValuePitchRun = 1d;
                    condition.InputValuePitchRun = newValue;
                }
            }
        }

        private void InputValueSlope_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox target = sender as TextBox;
                if (target != null)
                {
                    CustomFilterCondition condition = target.DataContext as CustomFilterCondition;
                    if (condition != null)
                    {
                        // Return commits the same way as losing focus, but without the step
                        // through 1, and the key is not marked handled.
                        condition.InputValueSlope = double.TryParse(target.Text, out double result) ? result : 0;
                    }
                }
            }
        }

        private void InputValuePitchRun_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox target = sender as TextBox;
                if (target != null)
                {
                    CustomFilterCondition condition = target.DataContext as CustomFilterCondition;
                    if (condition != null)
                    {
                        // Same Return commit for the pitch-run box.
                        condition.InputValuePitchRun = double.TryParse(target.Text, out double result) ? result : 0;
                    }
                }
            }
        }

        #endregion
    }
}
