/*
 * Keeps an observable, ordered list of custom-column items. After each removal or move, every
 * item's DisplayIndex is set to its position, starting from the first affected slot, and then a
 * Reset notification is raised. RebuildFromSource refills the list from the document model's
 * columns, and GetCustomColumns returns them in list order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
    public class CustomColumnListModel : ObservableCollection<ColumnListItem2>
    {
        private readonly IDocumentModel _documentModel;

        public CustomColumnListModel(IEnumerable<ColumnListItem2> pColumns, IDocumentModel pDocumentModel)
        {
            foreach (ColumnListItem2 columnItem in pColumns)
            {
                // Seeding writes to Items directly, so no change notifications fire and the given
                // display indexes stay as they are.
                Items.Add(columnItem);
            }
            
            _documentModel = pDocumentModel;
        }

        public void Add(ICustomColumn pColumnToAdd)
        {
            base.Add(new ColumnListItem2(pColumnToAdd, true));
        }

        public void Remove(ColumnListItem2 pColumnToRemove)
        {
            int index = base.IndexOf(pColumnToRemove);
            
            // The index is read before removal so renumbering starts at the vacated slot; with
            // four items, removing index 1 renumbers the former items 2 and 3 to 1 and 2.
            base.Remove(pColumnToRemove);
            UpdateDisplayOrders(index);
        }

        public void Move(int pOldIndex, int pNewIndex)
        {
            base.Move(pOldIndex, pNewIndex);
            // Only positions from the lower index onward can change; moving 3 to 1 renumbers
            // positions 1 to 3.
            int startingIndex = System.Math.Min(pOldIndex, pNewIndex);
            
            UpdateDisplayOrders(startingIndex);
        }

        public void Replace(ICustomColumn pColumnToReplace, ICustomColumn pNewColumn)
        {
            int index = IndexOf(this.FirstOrDefault(col => col.CustomColumn == pColumnToReplace));
            // The replacement takes the old item's slot without renumbering, so it keeps the new
            // column's own DisplayIndex; pColumnToReplace must be in the list.
            this[index] = new ColumnListItem2(pNewColumn, true);
        }

        private void UpdateDisplayOrders(int pIndexToStart = 0)
        {
            for (int iColumn = pIndexToStart; iColumn < Items.Count; iColumn++)
            {
                Items[iColumn].CustomColumn.DisplayIndex = iColumn;
            }

            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                                System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }

        public void RebuildFromSource()
        {
            Items.Clear();
            foreach(ICustomColumn column in _documentModel.CustomColumns)
            {
                // Each entry wraps the result of Clone() rather than the document's column object,
                // and a PropertyChanged for Items and a Reset follow.
                Items.Add(new ColumnListItem2(column.Clone(), true));
            }

            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Items)));
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                                System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }

        public List<ICustomColumn> GetCustomColumns()
        {
            List<ICustomColumn> result = new List<ICustomColumn>();
            foreach (ColumnListItem2 item in Items)
            {
                result.Add(item.CustomColumn);
            }
            
            return result;
        }
    }
}
