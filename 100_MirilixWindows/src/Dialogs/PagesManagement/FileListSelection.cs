using System.Collections;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// Keeps a view model's list of selected files (FileSelectorViewModel.SelectedDocItems) in step
    /// with the selection of the file list that shows them, so the remove command sees what is
    /// picked.
    /// </summary>
    public static class FileListSelection
    {
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.RegisterAttached("SelectedItems", typeof(IList), typeof(FileListSelection),
                new PropertyMetadata(null, OnSelectedItemsChanged));

        public static IList GetSelectedItems(DependencyObject pElement)
        {
            return (IList)pElement.GetValue(SelectedItemsProperty);
        }

        public static void SetSelectedItems(DependencyObject pElement, IList pValue)
        {
            pElement.SetValue(SelectedItemsProperty, pValue);
        }

        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Selector selector)
            {
                selector.SelectionChanged -= Selector_SelectionChanged;
                if (e.NewValue != null)
                {
                    selector.SelectionChanged += Selector_SelectionChanged;
                }
            }
        }

        private static void Selector_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            IList target = GetSelectedItems((DependencyObject)sender);
            if (target == null)
            {
                return;
            }

            foreach (object item in e.RemovedItems)
            {
                target.Remove(item);
            }

            foreach (object item in e.AddedItems)
            {
                if (!target.Contains(item))
                {
                    target.Add(item);
                }
            }
        }
    }
}
