/*
 * Code-behind for the saved-filter manager. Changes to the saved-filter list's items and to the
 * prompt panel's visibility both raise ListSizeChanged, which a host can use to resize. It also
 * provides helpers to toggle vertical scrollbars and to fetch the list's inner ScrollViewer, and
 * it trims a multi-selection toward the newly added item.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Mirilix.Windows.Tabs.Markup
{
  public partial class FilterManagerView : UserControl
  {
    public event EventHandler ListSizeChanged;

    public FilterManagerView()
    {
      this.InitializeComponent();
      // The ListBox's Items collection reports changes, so every add, remove or reset raises
      // ListSizeChanged.
      INotifyCollectionChanged items = this.listBoxSavedFilters.Items;
      if (items == null)
        return;
      items.CollectionChanged += new NotifyCollectionChangedEventHandler(this.SavedFilters_CollectionChanged);
    }

    private void SavedFilters_CollectionChanged(
      object sender,
      NotifyCollectionChangedEventArgs e)
    {
      this.ListSizeChanged?.Invoke((object) this, new EventArgs());
    }

    public void SetVerticalScrollbarVisibility(bool pIsVisible, DependencyObject pControl = null)
    {
      // A null pControl means the saved-filter list; false hides the bar rather than disabling it.
      pControl = pControl ?? (DependencyObject) this.listBoxSavedFilters;
      ScrollViewer.SetVerticalScrollBarVisibility(pControl, pIsVisible ? ScrollBarVisibility.Visible : ScrollBarVisibility.Hidden);
    }

    public ScrollViewer GetScrollViewer()
    {
      // Assumes the list's template is applied, with a Border as its first child and a
      // ScrollViewer inside that; otherwise a cast throws.
      Border child1 = (Border) VisualTreeHelper.GetChild((DependencyObject) this.listBoxSavedFilters, 0);
      return (ScrollViewer) VisualTreeHelper.GetChild((DependencyObject) child1, 0);
    }

    private void listBoxSavedFilters_SelectionChanged(
      object sender,
      SelectionChangedEventArgs e)
    {
      // Events that only remove items from the selection are ignored.
      if (e.AddedItems.Count <= 0)
        return;
      if (this.listBoxSavedFilters.SelectedItem == null)
      {
        this.listBoxSavedFilters.SelectedItems.Clear();
      }
      else
      {
        object selectedItem1 = this.listBoxSavedFilters.SelectedItem;
        object addedItem = e.AddedItems[0];
        // When the primary selection isn't the newly added item, every other selected item is
        // dropped; if the old primary is still the selection afterwards, the selection is cleared.
        if (selectedItem1 != addedItem)
        {
          foreach (object selectedItem2 in new System.Collections.ArrayList((System.Collections.ICollection) this.listBoxSavedFilters.SelectedItems))
          {
            if (addedItem != selectedItem2)
              this.listBoxSavedFilters.SelectedItems.Remove(selectedItem2);
          }
          if (selectedItem1 == this.listBoxSavedFilters.SelectedItem)
            this.listBoxSavedFilters.SelectedItems.Clear();
        }
        if (this.listBoxSavedFilters.SelectedItem == null)
          return;
        this.listBoxSavedFilters.ScrollIntoView(this.listBoxSavedFilters.SelectedItem);
      }
    }

    private void PromptPanel_IsVisibleChanged(
      object sender,
      DependencyPropertyChangedEventArgs e)
    {
      this.ListSizeChanged?.Invoke((object) this, new EventArgs());
    }
  }
}
