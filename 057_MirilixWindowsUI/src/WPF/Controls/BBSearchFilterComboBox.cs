using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Mirilix.Core.Utilities.Eventing;

namespace Mirilix.Windows.UI.WPF.Controls
{

    /// <summary>
    /// Enables filtering within ComboBox's drop-down area.
    /// Initially comes with intentions of being in a "for" loop
    /// 
    /// ex. <usercontrol name="SearchComboBox" ns><SearchComboBox.Items>A panel with a 
    /// textbox as child, such as Grid, StackPanel etc.</SearchComboBox.Items></usercontrol>
    /// 
    /// Number of controls can very, but a TextBox must be present for search to be functional.
    /// For a design-time example, see BBSearchFilterComboBox.xaml.
    /// </summary>
    public class BBSearchFilterComboBox
        : ComboBox
    {
        #region Private Members
        /// <summary>
        /// Starts null, so the first ClearSearch in the constructor counts as a change and runs
        /// FilterItems once.
        /// </summary>
        private string _searchFilter;
        /// <summary>
        /// Holds a value only while the drop-down is open with PreserveSelection on. It is cleared
        /// on close.
        /// </summary>
        private object _cachedSelection;
        #endregion

        #region Static Constructor
        static BBSearchFilterComboBox()
        {
            // Makes a theme style keyed by this type apply instead of the plain ComboBox style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(BBSearchFilterComboBox),
                new FrameworkPropertyMetadata(
                    typeof(BBSearchFilterComboBox)));
        }
        #endregion

        #region Constructor
        // Constructor
        public BBSearchFilterComboBox()
        {
            // Turn off the standard ComboBox search
            IsTextSearchEnabled = false;
            // Outside an open drop-down the cache stays null, so RestoreSelection does nothing
            // there.
            _cachedSelection = null;

            // Bind our clear command
            ClearSearchCommand = new RelayCommand<object>(ClearSearch);

            // Reset the search
            ClearSearch(null);

            // Subscribe to the necessary events
            PreviewKeyDown += OnKeyPress;
            // Opened caches the selection before the search is cleared. Closed restores it after
            // the search is cleared.
            DropDownOpened += OnDropDownOpened;
            DropDownClosed += OnDropDownClosed;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Command used to clear the contents of the search filter
        /// (SearchFilter)
        /// </summary>
        public ICommand ClearSearchCommand { get; }

        /// <summary>
        /// The current search filter
        /// </summary>
        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                // Assigning the same string does nothing, so re-filtering only happens on a real
                // change.
                if (_searchFilter != value)
                {
                    //set the new filter and request a re-filter
                    _searchFilter = value;
                    FilterItems();
                }
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Key press event handler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void OnKeyPress(object sender, KeyEventArgs e)
        {
            // ensure the drop-down is open
            if (IsDropDownOpen == false)
            {
                // Any key opens the drop-down first. Tab and Return then close it again in the
                // same call. The key is not marked handled, so the ComboBox still processes it.
                IsDropDownOpen = true;
            }

            switch (e.Key)
            {
                case Key.Tab:
                case Key.Return:
                    // if there is one item, we can preselect it
                    if (Items.Count == 1)
                    {
                        // Items is the filtered view, so Count is the number of matches. A filter
                        // of "ban" over "apple" and "banana" leaves one item, and banana is
                        // chosen.
                        SelectedItem = Items[0];
                    }

                    // close the dropdown
                    IsDropDownOpen = false;
                    break;

                // Delete clears the whole filter, not one character.
                case Key.Delete:
                    // clear the search filter
                    SearchFilter = string.Empty;
                    break;
            }
        }
        #endregion

        #region Filtering Logic
        /// <summary>
        /// Filter the items in the items collection
        /// </summary>
        private void FilterItems()
        {
            // If there is no filter, clear it
            if (String.IsNullOrEmpty(SearchFilter))
            {
                // Null shows every item without calling the predicate for each one.
                Items.Filter = null;
            }
            else
            {
                Items.Filter = MatchSearchString;
            }
            // Filtering can hide the selected item. This brings the cached one back once it
            // matches again.
            RestoreSelection();
        }

        private bool MatchSearchString(object o)
        {
            // Case-insensitive substring test on ToString(), so "NEW" matches "Renewal". Items
            // without a ToString override are matched on their type name.
            return o.ToString().IndexOf(SearchFilter, StringComparison.OrdinalIgnoreCase) != -1;
        }

        /// <summary>
        /// "Opened" event handler for the drop-down. Caches or resets the
        /// selection and clears the search.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void OnDropDownOpened(object sender, EventArgs e)
        {
            // If the prop is set, cache the selected value
            if (PreserveSelection)
            {
                // Cached before ClearSearch below, so the cached item survives the filter reset.
                _cachedSelection = SelectedItem;
            }
            // Else reset it
            else
            {
                // Without PreserveSelection, opening the drop-down always drops the current
                // selection.
                SelectedValue = null;
            }

            // clear the search
            ClearSearch(null);

            // set edtiable to true for visuals/display with no items
            IsEditable = true;
        }

        /// <summary>
        /// "Closed" event handler for the drop-down. Handles closing the dropdown.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void OnDropDownClosed(object sender, EventArgs e)
        {
            // clear the search
            ClearSearch(null);

            // set editable to be false for visual conviencence
            IsEditable = false;

            // make sure to restore the selection anyway to handle the case where
            // the user closed the drop down without making a selecton
            RestoreSelection();

            // Clear the cached selection
            _cachedSelection = null;
        }

        /// <summary>
        /// Called when the template has been applied
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The base call must run first, or GetTemplateChild finds no template parts. A
            // template without the text box simply gets no focus change.
            base.OnApplyTemplate();
            // find the part within the template
            if (GetTemplateChild("PART_FilterSearchTextBox") is TextBox searchTemplate)
            {
                // assign focus to it
                Keyboard.Focus(searchTemplate);
            }
        }

        /// <summary>
        /// Helper function that will restore selection if needed within the
        /// combo box
        /// </summary>
        private void RestoreSelection()
        {
            // If the prop is set, the cached value is not null, this value
            // has currently not been set and the item is in the collection,
            // set it
            if (PreserveSelection && _cachedSelection != null && SelectedValue == null &&
                Items.Contains(_cachedSelection))
            {
                // Only fills an empty selection, and only with an item the current filter still
                // shows.
                SelectedItem = _cachedSelection;
            }
        }
        #endregion


        #region Command Logic
        /// <summary>
        /// Clears the currently selected search within the combobox
        /// </summary>
        /// <param name="arg">param for the delegate</param>
        private void ClearSearch(object arg)
        {
            // When the filter is already empty this setter skips FilterItems, so the next line
            // clears Items.Filter explicitly.
            SearchFilter = string.Empty;
            Items.Filter = null;
        }
        #endregion


        /// <summary>
        /// The watermark text just override the DP so this is all just a convencience property
        /// </summary>
        public string WatermarkText
        {
            get => (string)GetValue(WatermarkTextProperty);
            set => SetValue(WatermarkTextProperty, value);
        }

        /// <summary>
        /// Defaults to an empty string. Nothing in this class reads it; only the control's style
        /// can use it.
        /// </summary>
        public static readonly DependencyProperty WatermarkTextProperty = DependencyProperty.Register(
            "WatermarkText",
            typeof(string),
            typeof(BBSearchFilterComboBox),
            new PropertyMetadata(
                ""));

        /// <summary>
        /// Empty items message shows up when empty which is when the search has failed AND no search
        /// was already in the textbox (ex. start value with a search add/remove/add sequence)
        /// </summary>
        public string EmptyItemsMessage
        {
            // Only stored here. Showing it is left to the control's style.
            get => (string)GetValue(EmptyItemsMessageProperty);
            set => SetValue(EmptyItemsMessageProperty, value);
        }

        public static readonly DependencyProperty EmptyItemsMessageProperty = DependencyProperty.Register(
            "EmptyItemsMessage",
            typeof(string),
            typeof(BBSearchFilterComboBox),
            new PropertyMetadata(""));

        /// <summary>
        /// When enabled, will show the clear/remove filter button next to the filter search box
        /// only when there is filter content
        /// </summary>
        public bool ShowClearButtonWhenNotEmpty
        {
            get => (bool)GetValue(ShowClearButtonWhenNotEmptyProperty);
            set => SetValue(ShowClearButtonWhenNotEmptyProperty, value);
        }

        /// <summary>
        /// Off by default.
        /// </summary>
        public static readonly DependencyProperty ShowClearButtonWhenNotEmptyProperty = DependencyProperty.Register(
            "ShowClearButtonWhenNotEmpty",
            typeof(bool),
            typeof(BBSearchFilterComboBox),
            new PropertyMetadata(
                false));

        /// <summary>
        /// When enabled, the selected item will be preserved while leaving the
        /// drop-down open and reselected if they leave the drop-down closed without
        /// making a selection
        /// </summary>
        public bool PreserveSelection
        {
            get => (bool)GetValue(PreserveSelectionProperty);
            set => SetValue(PreserveSelectionProperty, value);
        }

        /// <summary>
        /// Off by default. When off, opening the drop-down clears the selection and nothing is
        /// restored.
        /// </summary>
        public static readonly DependencyProperty PreserveSelectionProperty = DependencyProperty.Register(
            "PreserveSelection",
            typeof(bool),
            typeof(BBSearchFilterComboBox),
            new PropertyMetadata(
                false));
    }
}
