/*
 * Checks and normalizes a measurement typed into a text box whose DataContext is a
 * CustomFilterCondition, then writes the result back to the condition's InputValue. Typed
 * characters are checked in PreviewTextInput against the unit's allowed character set and a
 * MeasureParser built for the selected unit. Pastes cannot be checked that way, so the paste
 * handler only records the prior text and the next TextChanged restores it. The _ignoreTextChanged
 * flag lets TextChanged rewrite the box without reprocessing its own change. PreviewTextInput uses
 * the parser that Loaded creates, and a unit change rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Mirilix.Core.Application;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    /// <summary>
    /// CustomNumberControl.xaml の相互作用ロジック
    /// </summary>
    public partial class CustomNumberControl : UserControl
    {
        #region Member Variables

        /// <summary>
        /// Parser limited to the currently selected unit. It is created in TextboxTarget_Loaded and
        /// replaced whenever the unit combo box changes selection.
        /// </summary>
        private MeasureParser _parser;
        /// <summary>
        /// Set just before this control assigns Text itself. The TextChanged raised by that
        /// assignment clears it and returns instead of processing the text again.
        /// </summary>
        private bool _ignoreTextChanged = false;
        /// <summary>
        /// Text the box held before a rejected paste. It is non-null only between the paste handler
        /// and the next TextChanged, which restores it and resets it to null.
        /// </summary>
        private string _textBeforePaste = null;

        #endregion

        #region Constructors

        public CustomNumberControl()
        {
            InitializeComponent();
            textboxTarget.TextChanged += TextboxTarget_TextChanged;

            // Pasted text does not raise PreviewTextInput, so it needs its own handler.
            DataObject.AddPastingHandler(textboxTarget, PasteHandler);
        }

        #endregion

        #region Event Handlers

        private void TextboxTarget_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This keeps ignoring the text changed event fired in the event handler
            // so the event isn't fired twice
            if (_ignoreTextChanged)
            {
                _ignoreTextChanged = false;
                return;
            }

            TextBox target = sender as TextBox;
            if (target == null)
                return;

            // Remove whitespace characters in the number
            if (target.Text.Contains(" "))
            {
                _ignoreTextChanged = true;
                target.Text = target.Text.Replace(" ", string.Empty);
                // Puts the caret at the offset of the first reported change so it stays near the
                // edit, or at 0 when no change is reported.
                target.CaretIndex = e.Changes?.First()?.Offset ?? 0;
            }

            // If a paste is invalid, replace the text with the last valid value
            if (_textBeforePaste != null)
            {
                // Assigning the same text leaves the property unchanged and raises no TextChanged,
                // so the flag is set only when the restore really changes the text; otherwise it
                // would stay set and swallow the user's next edit.
                _ignoreTextChanged = target.Text != _textBeforePaste;
                target.Text = _textBeforePaste;
                target.CaretIndex = e.Changes?.First()?.Offset ?? 0;
                _textBeforePaste = null;
            }
        }

        private void PasteHandler(object sender, DataObjectPastingEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                CustomFilterCondition filter = textBox.DataContext as CustomFilterCondition;
                if (filter != null && filter.SelectedUnit != null)
                {
                    // Foot-and-inch units use a narrower allowed set than other units.
                    HashSet<char> allowedChars = filter.SelectedUnit.IsFootAndInch ? MeasureUnitHelper.AllowedCharsFootInchOnly : MeasureUnitHelper.AllowedCharsAllUnitTypes;

                    string pasteText = e.DataObject.GetData(typeof(string)) as string;
                    // The paste is not cancelled here: it goes ahead, and recording the old text
                    // makes the following TextChanged put it back. A paste is rejected when any
                    // character is outside the allowed set, or when both the pasted text and the
                    // current text contain the decimal separator, e.g. pasting "0.5" into "1.2".
                    if (pasteText.Any(x => !allowedChars.Contains(x)) ||
                        pasteText.Contains(NumberUtil.DecimalSeparator) && textBox.Text.Contains(NumberUtil.DecimalSeparator))
                        _textBeforePaste = textBox.Text;
                }
            }
        }

        private void TextboxTarget_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox tbTarget = sender as TextBox;
            if (tbTarget != null)
            {
                CustomFilterCondition condition = tbTarget.DataContext as CustomFilterCondition;
                if (condition != null && condition.SelectedUnit != null)
                {
                    // The parser accepts only the selected unit, so text in any other unit fails
                    // to parse.
                    var units = new List<MeasureUnit>() { condition.SelectedUnit };
                    _parser = new MeasureParser(units, condition.PrecisionTarget.PrecisionDecimalAlternate);
                    // Shows the stored value and then normalizes it, so the box and InputValue
                    // agree from the start.
                    tbTarget.Text = condition.InputValue;
                    UpdateTargetValue(tbTarget, condition);
                }
            }
        }

        private void TextboxTarget_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox != null)
            {
                CustomFilterCondition condition = textbox.DataContext as CustomFilterCondition;
                if (condition != null)
                {
                    // Input of more than one character at once is rejected outright.
                    if (e.Text.Length != 1)
                    {
                        e.Handled = true;
                        return;
                    }

                    char inputChar = Convert.ToChar(e.Text);

                    // Each check below can only set Handled to true, so the character is inserted
                    // only if every check passes.
                    bool validInput = condition.SelectedUnit.IsFootAndInch ? MeasureUnitHelper.AllowedCharsFootInchOnly.Contains(inputChar) :
                        MeasureUnitHelper.AllowedCharsAllUnitTypes.Contains(inputChar);

                    // A minus sign is accepted at the start of the text even if the allowed set
                    // lacks it.
                    if (inputChar == '-' && textbox.SelectionStart == 0)
                    {
                        validInput = true;
                    }

                    // Don't allow non-numeric characters (as long as they aren't control characters)
                    if (char.IsControl(inputChar) || !validInput)
                    {
                        e.Handled = true;
                    }

                    // The text hasn't actually changed yet at this point in the callback, so we need to mimic what the result would be
                    string resultingText = string.IsNullOrEmpty(textbox.SelectedText) ? textbox.Text.Insert(textbox.SelectionStart, e.Text) : textbox.Text.Remove(textbox.SelectionStart, textbox.SelectionLength).Insert(textbox.SelectionStart, e.Text);

                    // Rejects a second decimal separator: typing "." at the end of "1.5" gives
                    // "1.5.", which has two.
                    if (inputChar == NumberUtil.DecimalSeparator && resultingText.Count(x => x == inputChar) > 1)
                    {
                        e.Handled = true;
                    }

                    // If it doesn't pass our parser test, don't allow it
                    if (_parser.Parse(resultingText.ToLower()) == null)
                    {
                        // The simulated text is lowercased before parsing, and a null result means
                        // the parser could not read it as a measurement in the selected unit.
                        e.Handled = true;
                    }
                }
            }
        }

        private void TextboxTarget_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox target = sender as TextBox;
            if (target != null)
            {
                CustomFilterCondition condition = target.DataContext as CustomFilterCondition;
                if (condition != null)
                {
                    UpdateTargetValue(target, condition);
                }
            }
        }

        private void TextboxTarget_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox target = sender as TextBox;
                if (target != null)
                {
                    CustomFilterCondition condition = target.DataContext as CustomFilterCondition;
                    if (condition != null)
                    {
                        UpdateTargetValue(target, condition);
                        // After committing, the caret moves to the end of the normalized text and
                        // the key is marked handled.
                        target.Select(target.Text.Length, 0);
                        e.Handled = true;
                    }
                }
            }
        }

        private void ComboboxTargetUnits_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skipped until Loaded has created the parser, so a selection change during initial
            // setup does not reformat the text.
            if (_parser != null)
            {
                ComboBox combobox = sender as ComboBox;
                if (combobox != null)
                {
                    CustomFilterCondition condition = combobox.DataContext as CustomFilterCondition;
                    if (condition != null)
                    {
                        // Re-renders the stored InputValue, parsed as a float, in the new unit's
                        // style. Foot-and-inch units use their own Format and other units plain
                        // decimal formatting, both at PrecisionDecimalAlternate.
                        textboxTarget.Text = condition.SelectedUnit.IsFootAndInch
                            ? condition.SelectedUnit.Format(float.Parse(condition.InputValue), condition.PrecisionTarget.PrecisionDecimalAlternate, false)
                            : DecimalValue.Format(float.Parse(condition.InputValue), condition.PrecisionTarget.PrecisionDecimalAlternate);
                        // The parser is rebuilt for the new unit so later input is checked against
                        // it.
                        var units = new List<MeasureUnit>() { condition.SelectedUnit };
                        _parser = new MeasureParser(units, condition.PrecisionTarget.PrecisionDecimalAlternate);
                    }
                }
            }
        }

        private void UpdateTargetValue(TextBox pTextbox, CustomFilterCondition pCondition)
        {
            // Empty text is treated as zero.
            if (string.IsNullOrEmpty(pTextbox.Text))
                pTextbox.Text = "0";

            if (pCondition.SelectedUnit?.IsFootAndInch ?? false)
            {
                // For foot-and-inch units the text goes through the unit parser, and if that fails
                // the previous InputValue is used. The box shows the value in foot-and-inch form
                // while InputValue stores it as a decimal string, both at Precision.
                var value = _parser.Parse(pTextbox.Text);
                var fractionalValue = value?.NumericValue ?? float.Parse(pCondition.InputValue);
                pTextbox.Text = pCondition.SelectedUnit.Format(fractionalValue, pCondition.PrecisionTarget.Precision, false).Trim();
                pCondition.InputValue = DecimalValue.Format(fractionalValue, pCondition.PrecisionTarget.Precision);
            }
            else
            {
                // Other units keep the text as typed if float.TryParse accepts it; otherwise both
                // the box and InputValue become "0".
                var inputValue = float.TryParse(pTextbox.Text, out var result) ? pTextbox.Text : "0";
                pTextbox.Text = inputValue;
                pCondition.InputValue = inputValue;
            }
        }

        #endregion
    }
}
