using Mirilix.Revu.ViewModel.Core.Interfaces;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Mirilix.Windows.UI.WPF.Controls
{
    /// <summary>
    /// A control that allows a textbox with autocomplete dropdowns which can be navigated with the keyboard
    /// </summary>
    public partial class TextBoxAutocomplete : UserControl
    {
        private TextBox _textBox;

        private bool _committedOnTab;

        /// <summary>
        /// Handlers go on tb here. IsSearchBox is not known until Loaded, so the move to sb happens
        /// there.
        /// </summary>
        public TextBoxAutocomplete()
        {
            InitializeComponent();

            _textBox = tb;

            InitializeTextBox();

            // Moving focus between the text box and the popup list comes through the same handler,
            // which commits only once neither one holds focus.
            p.IsKeyboardFocusWithinChanged += OnIsKeyboardFocusedChanged;

            Loaded += TextBoxAutocomplete_Loaded;
        }

        /// <summary>
        /// A value the consumer sets for IsSearchBox is applied after the constructor, so it is
        /// read here. The handlers move to sb and come off the hidden tb, so only one box raises
        /// commands.
        /// </summary>
        private void TextBoxAutocomplete_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsSearchBox) // if we're the search box the value binding must be on the SearchBox
            {
                _textBox = sb;

                InitializeTextBox();

                p.PlacementTarget = sb;

                tb.PreviewKeyDown -= TextBoxOnPreviewKeyDown;
                tb.TextChanged -= TextBoxOnTextChanged;
                tb.IsKeyboardFocusWithinChanged -= OnIsKeyboardFocusedChanged;
            }
        }

        /// <summary>
        /// Each handler is removed before it is added, so calling this twice on the same box never
        /// doubles the commands.
        /// </summary>
        private void InitializeTextBox()
        {
            _textBox.PreviewKeyDown -= TextBoxOnPreviewKeyDown;
            _textBox.PreviewKeyDown += TextBoxOnPreviewKeyDown;

            _textBox.TextChanged -= TextBoxOnTextChanged;
            _textBox.TextChanged += TextBoxOnTextChanged;

            _textBox.IsKeyboardFocusWithinChanged -= OnIsKeyboardFocusedChanged;
            _textBox.IsKeyboardFocusWithinChanged += OnIsKeyboardFocusedChanged;
        }

        #region DependencyProperty
        public static readonly DependencyProperty TextBoxAutocompleteProperty
        = DependencyProperty.Register("AutoCompleteDropdown",
        typeof(ITextBoxAutocomplete), typeof(TextBoxAutocomplete));

        public static readonly DependencyProperty IsSearchBoxProperty
        = DependencyProperty.Register("IsSearchBox",
        typeof(bool), typeof(TextBoxAutocomplete), new PropertyMetadata(false));

        public ITextBoxAutocomplete AutoCompleteDropdown
        {
            get => (ITextBoxAutocomplete)GetValue(TextBoxAutocompleteProperty);
            set => SetValue(TextBoxAutocompleteProperty, value);
        }

        public bool IsSearchBox
        {
            get => (bool)GetValue(IsSearchBoxProperty);
            set => SetValue(IsSearchBoxProperty, value);
        }
        #endregion

        /// <summary>
        /// The key is not marked handled, so the TextBox still processes it and Tab still moves
        /// focus. The focus change that follows a Tab commit does not commit again, so
        /// OnTextEnteredCommand runs once for one entry.
        /// </summary>
        private void TextBoxOnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            if (AutoCompleteDropdown == null)
            {
                return;
            }

            switch (keyEventArgs.Key)
            {
                case Key.Tab:
                case Key.Enter:
                case Key.Escape:
                    {
                        // only default if the dropdown's open and the we can handle eating the escape.
                        if (keyEventArgs.Key == Key.Escape && AutoCompleteDropdown.IsDropdownOpen)
                        {
                            AutoCompleteDropdown.IsDropdownOpen = false;

                            return;
                        }

                        _committedOnTab = keyEventArgs.Key == Key.Tab;

                        // Now handle the tab/enter firing a property change
                        if (AutoCompleteDropdown.SelectedItem?.DisplayValue != null)
                        {
                            AutoCompleteDropdown.OnTextEnteredCommand.Execute(AutoCompleteDropdown.SelectedItem.DisplayValue);

                            // TextBoxDisplayValue must be non-null after the command runs, or
                            // Length throws here.
                            _textBox.CaretIndex = AutoCompleteDropdown.TextBoxDisplayValue.Length;
                        }
                        else if (_textBox.Text != null)
                        {
                            AutoCompleteDropdown.OnTextEnteredCommand.Execute(_textBox.Text);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Only typing while focused counts, so Text refreshed from the OneWay binding to
        /// TextBoxDisplayValue does not start a new search.
        /// </summary>
        private void TextBoxOnTextChanged(object sender, EventArgs e)
        {
            if (!_textBox.IsKeyboardFocusWithin)
            {
                return;
            }

            AutoCompleteDropdown?.OnTextChangedCommand.Execute(_textBox.Text);
        }

        private void OnIsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (AutoCompleteDropdown == null)
            {
                return;
            }

            // if we lost focus, then open/close the dropdown and raise events
            if (!_textBox.IsKeyboardFocusWithin && !p.IsKeyboardFocusWithin)
            {
                AutoCompleteDropdown.IsDropdownOpen = false;

                if (_committedOnTab)
                {
                    _committedOnTab = false;
                }
                else if (_textBox.Text != null)
                {
                    AutoCompleteDropdown.OnTextEnteredCommand.Execute(_textBox.Text);
                }
            }
            else if (_textBox.IsKeyboardFocusWithin)
            {
                _committedOnTab = false;
            }
        }
    }
}
