using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.UI.WPF.Controls
{
    /// <summary>
    /// A ListBox control that does not require CTRL to expose multiple selection.
    /// Will automatically act like a dropdown when in a collapsed state.
    /// Has built in support for displaying the selected items as a string.
    /// Note: will show up as a listbox when in the VS designer.
    /// <para> Use: xmlns:controls="clr-namespace:Mirilix.Windows.UI.WPF.Controls;assembly=Mirilix.Windows.UI" </para>
    /// <para> and  &lt;controls:BBMultiSelectComboBox/&gt; </para>
    /// </summary>
    public class BBMultiSelectComboBox : ListBox
    {       
        /// <summary>
        /// Holds the items shown for the current selection
        /// </summary>
        public static readonly DependencyProperty DisplayedSelectionProperty = DependencyProperty.Register(
            "DisplayedSelection", typeof(List<object>), typeof(BBMultiSelectComboBox), new PropertyMetadata(null));

        /// <summary>
        /// The string that will be displayed when there is no selection
        /// </summary>
        public static readonly DependencyProperty NoSelectionTextProperty = DependencyProperty.Register(
            "NoSelectionText", typeof(string), typeof(BBMultiSelectComboBox), new PropertyMetadata("", NoSelectionTextChanged));

        /// <summary>
        /// Holds a collection of the selected items we want to bind to
        /// When this property is set, we will update the current selection to match
        /// We will also watch the collection for changes, and updat the selection when they happen
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
            nameof(SelectedItems), typeof(IList), typeof(BBMultiSelectComboBox), new PropertyMetadata(null, SelectedItemsChanged));

        /// <summary>
        /// Property that determines how the selected items are shown
        /// </summary>
        public static readonly DependencyProperty SelectionDisplayModeProperty = DependencyProperty.Register(
            nameof(SelectionDisplayMode), typeof(SelectedItemDisplayMode), typeof(BBMultiSelectComboBox), new PropertyMetadata(SelectedItemDisplayMode.Appended));

        /// <summary>
        /// If set to false, will disallow zero selected items.
        /// </summary>
        public static readonly DependencyProperty AllowDeselectAllProperty = DependencyProperty.Register(
            nameof(AllowDeselectAll), typeof(bool), typeof(BBMultiSelectComboBox), new PropertyMetadata(true));

        /// <summary>
        /// The string that will be displayed for multiple selected items in Custom display mode
        /// </summary>
        public static readonly DependencyProperty CustomDisplayStringProperty = DependencyProperty.Register(
            nameof(CustomDisplayString), typeof(string), typeof(BBMultiSelectComboBox), new PropertyMetadata(CoreLoc.Translated.StrCustom));

        /// <summary>
        /// The separator placed between the selected items in Appended display mode
        /// </summary>
        public static readonly DependencyProperty AppendedDisplayStringSeparatorProperty = DependencyProperty.Register(
            nameof(AppendedDisplayStringSeparator), typeof(string), typeof(BBMultiSelectComboBox), new PropertyMetadata(", "));

        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(
            nameof(IsDropDownOpen), typeof(bool), typeof(BBMultiSelectComboBox), new PropertyMetadata(false));


        private bool _ignoreSelectionChanged;
        private bool _ignoreCollectionChanged;

        static BBMultiSelectComboBox()
        {
            // Points the control at its own default style instead of ListBox's, which is what
            // gives it the dropdown look.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BBMultiSelectComboBox), new FrameworkPropertyMetadata(typeof(BBMultiSelectComboBox)));
        }

        /// <summary>
        /// Conatins the string of the currently selected items
        /// </summary>
        public List<object> DisplayedSelection
        {
            get { return (List<object>)GetValue(DisplayedSelectionProperty); }
            set { SetValue(DisplayedSelectionProperty, value); }
        }

        public string NoSelectionText
        {
            get { return (string)GetValue(NoSelectionTextProperty); }
            set { SetValue(NoSelectionTextProperty, value); }
        }

        /// <summary>
        /// Refreshes the text shown when nothing is selected.
        /// </summary>
        private static void NoSelectionTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var multiSelect = (BBMultiSelectComboBox)d;
            multiSelect.UpdateSelectionDisplay();
        }

        public IList SelectedItems
        {
            get { return (IList)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        private static void SelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var multiSelect = (BBMultiSelectComboBox)d;
            // A new null value only unsubscribes. The existing base selection is left as it is.
            if (e.OldValue != null) multiSelect.RemoveCollectionChangedListener(e.OldValue as INotifyCollectionChanged);
            if (e.NewValue != null)
            {
                // A list that does not implement INotifyCollectionChanged is still copied once,
                // but later changes to it are not picked up.
                multiSelect.AddCollectionChangedListener(e.NewValue as INotifyCollectionChanged);
                multiSelect.UpdateSelectedItems();
            }
        }

        internal void AddCollectionChangedListener(INotifyCollectionChanged collection)
        {
            if (collection != null) collection.CollectionChanged += OnCollectionChanged;
        }

        internal void RemoveCollectionChangedListener(INotifyCollectionChanged collection)
        {
            if (collection != null) collection.CollectionChanged -= OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (!_ignoreCollectionChanged) UpdateSelectedItems();
        }

        public SelectedItemDisplayMode SelectionDisplayMode
        {
            get { return (SelectedItemDisplayMode)GetValue(SelectionDisplayModeProperty); }
            set { SetValue(SelectionDisplayModeProperty, value); }
        }

        public bool AllowDeselectAll
        {
            get { return (bool)GetValue(AllowDeselectAllProperty); }
            set { SetValue(AllowDeselectAllProperty, value); }
        }

        public string CustomDisplayString
        {
            get { return (string)GetValue(CustomDisplayStringProperty); }
            set { SetValue(CustomDisplayStringProperty, value); }
        }

        public string AppendedDisplayStringSeparator
        {
            get { return (string)GetValue(AppendedDisplayStringSeparatorProperty); }
            set { SetValue(AppendedDisplayStringSeparatorProperty, value); }
        }

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        public enum SelectedItemDisplayMode
        {
            Appended = 0,
            Custom = 1
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // While the bound collection is being copied in, the override returns before
            // base.OnSelectionChanged, so no SelectionChanged event is raised and the collection
            // is not written back while it is being read.
            if (_ignoreSelectionChanged) return;

            base.OnSelectionChanged(e);

            // Re-adding the removed item raises OnSelectionChanged again, and that nested call
            // syncs the bound collection and the display. The return stops this call from then
            // writing an empty selection. The base call above has already raised the event with
            // nothing selected. Only the first removed item is restored.
            if (!AllowDeselectAll && base.SelectedItems.Count == 0 && e.RemovedItems.Count>0)
            {
                //Don't allow deselect
                base.SelectedItems.Add(e.RemovedItems[0]);
                return;
            }

            if (this.SelectedItems != null)
            {
                // Clearing and refilling the bound collection raises CollectionChanged. Without
                // the flag, UpdateSelectedItems would clear base.SelectedItems while this loop
                // enumerates it.
                _ignoreCollectionChanged = true;
                this.SelectedItems.Clear();
                foreach (var o in base.SelectedItems)
                {
                    this.SelectedItems.Add(o);
                }

                _ignoreCollectionChanged = false;
            }

            UpdateSelectionDisplay();
        }

        /// <summary>
        /// Update the display string with the current selection.
        /// </summary>
        private void UpdateSelectionDisplay()
        {
            // Starting with NoSelectionText covers zero selections. Both branches below clear it
            // when something is selected.
            var sb = new List<object> { NoSelectionText };

            if (base.SelectedItems.Count == 1)
            {
                sb.Clear();
                // A BBColor is kept as the object itself, not text, so the template can show it as
                // a colour swatch.
                if (base.SelectedItems[0] is BBColor)
                {
                    sb.Add(base.SelectedItems[0]);//do not change BBColors, they are displayed in the predetermine colors
                }
                else
                {
                    sb.Add(GetItemDisplayText(base.SelectedItems[0]));
                }
            }

            if (base.SelectedItems.Count > 1)
            {
                sb.Clear();

                switch (SelectionDisplayMode)
                {
                    case SelectedItemDisplayMode.Appended:
                        // Only the first item is checked. If it is a BBColor, every item is passed
                        // through as a raw object.
                        if (base.SelectedItems[0] is BBColor)
                        {
                            foreach (var selectedItem in base.SelectedItems)
                            {
                                sb.Add(selectedItem);
                            }
                        }
                        else
                        {
                            // Items "A", "B" and "C" with separator ", " give "A, B, C". No
                            // separator follows the last item.
                            var temp = "";
                            for (int i = 0; i < base.SelectedItems.Count; i++)
                            {
                                temp += GetItemDisplayText(base.SelectedItems[i]);
                                if (i < base.SelectedItems.Count - 1) temp += AppendedDisplayStringSeparator;
                            }
                            sb.Add(temp);
                        }
                        break;
                    case SelectedItemDisplayMode.Custom:
                        // Custom mode only applies to two or more items. A single item still shows
                        // its own text.
                        sb.Add(CustomDisplayString);
                        break;
                }

            }
            // A new list is assigned each time, so the property value changes and bindings refresh
            // even when the contents match.
            DisplayedSelection = sb;
        }

        internal void UpdateSelectedItems()
        {
            if (SelectedItems != null)
            {
                // With the flag set, each Add below skips OnSelectionChanged entirely, so the
                // bound collection is not rewritten once per item.
                _ignoreSelectionChanged = true;
                base.SelectedItems.Clear();
                foreach (var o in SelectedItems)
                {
                    base.SelectedItems.Add(o);
                }
                UpdateSelectionDisplay();
                _ignoreSelectionChanged = false;
            }
            // This runs even when SelectedItems is null, so the display still matches the current
            // base selection.
            UpdateSelectionDisplay();
        }

        /// <summary>
        /// Gets the display text for an item based on the display member path
        /// </summary>
        /// <param name="item">The item to get display text for</param>
        /// <returns>The display text of the item</returns>
        private string GetItemDisplayText(object item)
        {
            // DisplayMemberPath is treated as one public property name on the item's runtime type.
            // A dotted path or a missing or null property falls back to ToString. The item must
            // not be null.
            if (!string.IsNullOrEmpty(DisplayMemberPath))
            {
                var prop = item.GetType().GetProperty(DisplayMemberPath);
                if (prop != null)
                {
                    var value = prop.GetValue(item);
                    if (value != null)
                        return value.ToString();
                }
            }

            return item.ToString();
        }
    }
}
