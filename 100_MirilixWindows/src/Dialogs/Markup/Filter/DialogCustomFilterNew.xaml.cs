/*
 * Keeps each CustomFilterCondition's InputValue in step with the combo boxes and text boxes in the
 * custom filter dialog that edit it. The window's Language is set from the current culture, so
 * bound values format with the user's conventions instead of WPF's default en-US. For editable
 * value combo boxes, _tempText and _nullifySelectedValue carry state between PreviewTextInput,
 * SelectionChanged and TextChanged. Typing over a selected item clears the selection and keeps the
 * typed text, and free typing drops SelectedFilterValue.
 */
using Mirilix.Windows.UI.WPF.Controls;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Windows.Markup;
using System.Globalization;

namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    /// <summary>
    /// DialogCustomFilterNew.xaml の相互作用ロジック
    /// </summary>
    public partial class DialogCustomFilterNew : BBWindow
    {
        #region Member Variable

        /// <summary>
        /// Becomes false when an item is selected, so the next text change keeps
        /// SelectedFilterValue. TextChanged sets it back to true, so each text change after that
        /// clears it.
        /// </summary>
        private bool _nullifySelectedValue = false;
        /// <summary>
        /// Character typed while an item was selected. TextChanged uses it as the value in place of
        /// the combo box's text, then clears it.
        /// </summary>
        private string _tempText = null;

        #endregion

        #region Constructors

        public DialogCustomFilterNew()
        {
            var language = CultureInfo.CurrentCulture;
            // Uses the current culture's language tag so bindings format numbers with it.
            this.Language = XmlLanguage.GetLanguage(language.IetfLanguageTag);

            InitializeComponent();
        }

        #endregion

        #region Event Handlers

        private void ComboboxValue_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox combobox = sender as ComboBox;
            if (combobox != null)
            {
                CustomFilterCondition condition = combobox.DataContext as CustomFilterCondition;
                if (condition != null)
                {
                    combobox.Text = condition.InputValue;
                }
            }
        }

        private void ComboboxValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            ComboBox combobox = sender as ComboBox;
            if (combobox == null)
                return;

            // Typing into a box that shows a selected item clears the selection, and the typed
            // text is saved so TextChanged can use it as the new value.
            if (combobox.SelectedIndex >= 0)
            {
                combobox.SelectedIndex = -1;
                _tempText = e.Text;
            }
        }

        private void ComboboxValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count != 0)
                _nullifySelectedValue = false;
        }

        private void ComboboxValue_TextChanged(object sender, System.EventArgs e)
        {
            ComboBox combobox = sender as ComboBox;
            if (combobox == null)
                return;

            CustomFilterCondition condition = combobox.DataContext as CustomFilterCondition;
            if (condition == null)
                return;

            if (_nullifySelectedValue)
                condition.SelectedFilterValue = null;

            _nullifySelectedValue = true;

            string value = combobox.Text;
            if (!string.IsNullOrEmpty(_tempText))
            {
                value = _tempText;
                _tempText = null;
            }

            // A null Text is stored as an empty string.
            condition.InputValue = value ?? string.Empty;
        }

        private void InputValue_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox target = sender as TextBox;
            // Commits the text once the box no longer holds keyboard focus.
            if (target != null && !target.IsKeyboardFocusWithin)
            {
                CustomFilterCondition condition = target.DataContext as CustomFilterCondition;
                if (condition != null)
                {
                    condition.InputValue = target.Text;
                }
            }
        }

        private void InputValue_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox target = sender as TextBox;
                if (target != null)
                {
                    CustomFilterCondition condition = target.DataContext as CustomFilterCondition;
                    if (condition != null)
                    {
                        // Return commits the text without waiting for focus to leave.
                        condition.InputValue = target.Text;
                    }
                }
            }
        }

        #endregion
    }
}
