/*
 * Turns a ComboBox into a type-to-filter list in which keys and typed characters build a search
 * string, and the items view keeps only entries whose text contains it. PreviewKeyDown handles
 * Tab, Return, Backspace and Delete, PreviewTextInput appends printable characters, and both then
 * call FilterItems. The search string is mirrored into Text, so the edit box shows what was typed.
 * Opening the drop-down resets selection, filter and search and makes the box editable, and
 * closing it clears the search and makes the box read-only.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Mirilix.Windows.UI.WPF.Controls
{
    /// <summary>
    /// Style a ComboBox so that it is filterable
    /// </summary>
    public class BBComboBoxFiltered : ComboBox
    {
        private string _searchString;
        
        static BBComboBoxFiltered()
        {
            // Lets a theme style keyed by this type replace the ComboBox default style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BBComboBoxFiltered),
                new FrameworkPropertyMetadata(typeof(BBComboBoxFiltered)));
        }

        public BBComboBoxFiltered()
        {
            // We handle filtering ourselves.
            IsTextSearchEnabled = false; 

            _searchString = string.Empty;
            Items.Filter = null;

            PreviewKeyDown += OnKeyPress;
            PreviewTextInput += OnTextInput;

            DropDownOpened += OnDropDownOpened;
            DropDownClosed += OnDropDownClosed;
        }

        #region Properties
        public string SearchString
        {
            get => _searchString;

            set
            {
                if (_searchString != value)
                {
                    _searchString = value;
                    Text = _searchString;
                }
            }
        }
        #endregion

        #region Methods
        private void OnKeyPress(object sender, KeyEventArgs e)
        {
            // Any key but Tab (and the Shift of Shift+Tab) opens the list so the filtered entries
            // are visible while typing; opening clears the selection, which moving on must keep.
            if (!IsDropDownOpen && e.Key != Key.Tab && e.Key != Key.LeftShift && e.Key != Key.RightShift)
            {
                IsDropDownOpen = true;
            }

            switch (e.Key)
            {
                case Key.Tab:
                    // Items.Count counts only entries that pass the filter. For example, typing
                    // "lin" over Berlin and Paris leaves one item, and Tab selects Berlin.
                    if (Items.Count == 1)
                    {
                        SelectedItem = Items[0];
                    }

                    IsDropDownOpen = false;
                    break;
                case Key.Return:
                    if (Items.Count == 1)
                    {
                        SelectedItem = Items[0];
                    }

                    // An empty search makes the FilterItems call below remove the filter, so every
                    // entry shows again.
                    SearchString = string.Empty;
                    break;
                case Key.Back:
                    if (SearchString.Length > 0)
                    {
                        // For example, "abc" becomes "ab", and on an empty search Backspace
                        // changes nothing.
                        SearchString = SearchString.Substring(0, SearchString.Length - 1);
                    }

                    break;
                case Key.Delete:
                    SearchString = string.Empty;
                    break;
            }

            FilterItems();
        }

        private void OnTextInput(object sender, TextCompositionEventArgs e)
        {
            // A null or empty Text gives char.MinValue, which is a control character and is
            // dropped below.
            var nextChar = e.Text?.FirstOrDefault() ?? char.MinValue;

            if (char.IsControl(nextChar))
            {
                return;
            }

            SearchString += nextChar.ToString();
            // Marking the input handled stops the edit box from inserting the character itself, so
            // the shown text comes only from SearchString.
            e.Handled = true;
            FilterItems();
        }

        private void FilterItems()
        {
            if (string.IsNullOrEmpty(SearchString))
            {
                Items.Filter = null;
                return;
            }

            Items.Filter = MatchSearchString;
        }

        private bool MatchSearchString(object o)
        {
            // This is a case-insensitive substring test on each item's ToString, so "ER" matches
            // both "Berlin" and "Alberta".
            return !(o.ToString().IndexOf(SearchString, StringComparison.OrdinalIgnoreCase) == -1);
        }

        private void OnDropDownOpened(object sender, EventArgs e)
        {
            SelectedValue = null;
            Items.Filter = null;
            IsEditable = true;
            SearchString = string.Empty;
        }

        private void OnDropDownClosed(object sender, EventArgs e)
        {
            SearchString = string.Empty;
            IsEditable = false;
        }

        #endregion
    }
}
