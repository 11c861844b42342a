/*
 * Extends TextBox into a search field with a placeholder label, a search button and a clear button
 * taken from its template. The search button's command records the submitted text as the previous
 * query and forwards non-empty text to SearchCommand, and pressing Return runs that same command.
 * UpdateButtons shows the clear button while the text equals the last submitted query, or whenever
 * ShowClearButtonWhenNotEmpty is set; edits after a search bring back the search button. The clear
 * button empties both the text and the stored query, then calls ClearSearchCommand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;

namespace Mirilix.Windows.UI.WPF.Controls
{
    public class BBSearchBox : TextBox
    {
        public static readonly DependencyProperty ShowClearButtonWhenNotEmptyProperty = DependencyProperty.Register(
            "ShowClearButtonWhenNotEmpty", typeof(bool), typeof(BBSearchBox), new PropertyMetadata(false));
        /// <summary>
        /// The default placeholder text comes from the localized string table.
        /// </summary>
        public static readonly DependencyProperty SearchLabelProperty                 = DependencyProperty.Register(
            "SearchLabel", typeof(string), typeof(BBSearchBox), new PropertyMetadata(CoreLoc.Translated.StrAutoCompleteCategorySearch));
        public static readonly DependencyProperty SearchCommandProperty               = DependencyProperty.Register(
            "SearchCommand", typeof(ICommand), typeof(BBSearchBox), new PropertyMetadata(null));
        public static readonly DependencyProperty ClearSearchCommandProperty          = DependencyProperty.Register(
            "ClearSearchCommand", typeof(ICommand), typeof(BBSearchBox), new PropertyMetadata(null));

        private TextBlock        _searchLabelTextBlock;
        private Button           _searchButton;
        private Button           _clearButton;
        private Control          _contentHost;
        /// <summary>
        /// Text of the last submitted search; starting empty means non-empty text shows the search
        /// button until a search is run, unless ShowClearButtonWhenNotEmpty is set.
        /// </summary>
        private string           _previousSearchQuery = "";
        
        public BBSearchBox()
        {
            // Hides the placeholder whenever there is text and re-evaluates which button to show.
            TextChanged += (sender, args) =>
            {
                if (_searchLabelTextBlock != null)
                    _searchLabelTextBlock.Visibility = !string.IsNullOrEmpty(Text) ? Visibility.Collapsed : Visibility.Visible;
                UpdateButtons();
            };

            PreviewKeyDown += (sender, args) =>
            {
                if (args.Key == Key.Return)
                {
                    args.Handled = true;
                    // Runs the button's internal command even while the button is disabled or
                    // collapsed, so an empty Return records an empty query without calling
                    // SearchCommand.
                    _searchButton?.Command?.Execute(null);
                }
            };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _searchLabelTextBlock = GetTemplateChild("PART_SearchLabel") as TextBlock;
            _contentHost          = GetTemplateChild("PART_ContentHost") as Control;
            
            _searchButton = GetTemplateChild("PART_SearchButton") as Button;
            if (_searchButton != null)
                _searchButton.Command = new RelayCommand<object>(args =>
                    {
                        // Storing the query before UpdateButtons makes the text match it, which
                        // switches to the clear button.
                        _previousSearchQuery = Text;
                        UpdateButtons();
                        if (!string.IsNullOrEmpty(Text))
                            SearchCommand?.Execute(Text);
                    });
                
            _clearButton = GetTemplateChild("PART_ClearButton") as Button;
            if (_clearButton != null)
            {
                _clearButton.Command = new RelayCommand<object>(args =>
                {
                    // The stored query is emptied before Text is set, so the TextChanged handler
                    // already sees both empty. The explicit UpdateButtons call also covers text
                    // that was already empty, when no TextChanged event occurs.
                    Text = _previousSearchQuery = "";
                    UpdateButtons();
                    ClearSearchCommand?.Execute(null);
                });
                // Starts hidden; UpdateButtons then sets the real state only if the search button
                // also exists.
                _clearButton.Visibility = Visibility.Collapsed;
            }

            UpdateButtons();
        }
        
        public bool ShowClearButtonWhenNotEmpty
        {
            get
            {
                return (bool) GetValue(ShowClearButtonWhenNotEmptyProperty);
            }
            set
            {
                SetValue(ShowClearButtonWhenNotEmptyProperty, value);
            }
        }

        public string SearchLabel
        {
            get
            {
                return (string)GetValue(SearchLabelProperty);
            }
            set
            {
                SetValue(SearchLabelProperty, value);
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                return (ICommand) GetValue(SearchCommandProperty);
            }
            set
            {
                SetValue(SearchCommandProperty, value);
            }
        }

        public ICommand ClearSearchCommand
        {
            get
            {
                return (ICommand) GetValue(ClearSearchCommandProperty);
            }
            set
            {
                SetValue(ClearSearchCommandProperty, value);
            }
        }

        /// <summary>
        /// Does nothing unless both buttons exist. Example: after searching "abc" the clear button
        /// shows; typing "abcd" brings back an enabled search button, and deleting back to "abc"
        /// shows the clear button again.
        /// </summary>
        private void UpdateButtons()
        {
            if (_searchButton != null && _clearButton != null)
            {
                if (string.IsNullOrEmpty(Text))
                {
                    _clearButton.Visibility = Visibility.Collapsed;
                    _searchButton.Visibility = Visibility.Visible;
                    // Empty text keeps the search button visible but disabled.
                    _searchButton.IsEnabled  = false;
                }
                else if (Text.Equals(_previousSearchQuery) || ShowClearButtonWhenNotEmpty)
                {
                    _clearButton.Visibility = Visibility.Visible;
                    _searchButton.Visibility = Visibility.Collapsed;
                }
                else
                {
                    _clearButton.Visibility = Visibility.Collapsed;
                    _searchButton.Visibility = Visibility.Visible;
                    _searchButton.IsEnabled = true;
                }
            }
        }
    }
}
