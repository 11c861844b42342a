using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
    public class ColumnListModel : ObservableCollection<ColumnListItem2>
    {
        private readonly IEnumerable<IColumnItem> _defaultColumns;

        public ColumnListModel(IEnumerable<ColumnListItem2> pCurrentColumns, IEnumerable<IColumnItem> pDefaultColumns, IDocumentModel pDocumentModel)
        {
            // The array is indexed by DisplayIndex, so custom columns must have distinct indices
            // from 0 to count minus 1; a gap leaves a null slot and an index outside that range
            // throws.
            var customColumns = new ColumnListItem2[pCurrentColumns.Count(col => col.BuiltIn == false)];
            foreach (var item in pCurrentColumns)
            {
                Items.Add(item);
                if (!item.BuiltIn)
                {
                    customColumns[item.CustomColumn.DisplayIndex] = item;
                }
            }

            _defaultColumns = pDefaultColumns;
            CustomColumns = new CustomColumnListModel(customColumns.ToList(), pDocumentModel);
            // Changes to the custom list are mirrored into this list through SyncColumnModels.
            CustomColumns.CollectionChanged += SyncColumnModels;
        }

        private void SyncColumnModels(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // Multiple scenarios exist to consider when attempting to sync columns from the CustomColumnListModel (the source) to the ColumnListModel (the destination). These scenarios are ADD, INSERT, DELETE, and RECONFIGURE/MOVE
            // If we are adding
            //   - At the end of `Items` we don't really need to search to an insertion point at all, we can just add each subsequent item as we find them in the source. We should skip any fixed columns that are hidden
            // If we are inserting
            //   - we can (and should) just search until we find the insertion point, ignoring the action type. Ignoring the action type forces us to treat an ADD the same as an INSERT at the end of the collection as well
            //     - This is needed to catch fixed columns that could be active but not displayed in the list (or that are also not included in `Items` at all)
            // If we are deleting anywhere
            //   - again the only important bit is the insertion point, skip all hidden (or missing) fixed columns and sync up
            // If we are relocating/resorting
            //   - again, the only important bit (in our case, because we are always relocating single items) is the insertion point, skip all hidden (or missing) fixed columns and sync up

            // In an interesting twist, the Replace and Reset event types don't seemingly get called, even when renaming a column which switches them to be `Replace`
            // We are able to capture these events with our logic by iterating the `CustomColumnListModel` and updating every entry in the sync

            int insert = 0;
            // Built-in rows keep their places; custom slots are refilled in order from
            // CustomColumns, and surplus slots are removed, with i stepped back so the next row is
            // not skipped.
            for (int i = 0; i < Items.Count; i++)
            {
                if (!Items[i].BuiltIn)
                {
                    if (insert < CustomColumns.Count)
                    {
                        // Overwriting every custom slot also picks up renamed or replaced entries,
                        // even when no Replace event is raised.
                        Items[i] = CustomColumns[insert];
                        insert++;
                    }
                    else
                    {
                        Items.Remove(Items[i]);
                        i--;
                    }
                }
            }

            // Custom columns beyond the existing custom slots are added at the end.
            if (insert < CustomColumns.Count)
            {
                for(; insert < CustomColumns.Count; insert++)
                {
                    Items.Add(CustomColumns[insert]);
                }
            }

            // Trigger a reset of the collection so bindings are updated
            OnPropertyChanged(new PropertyChangedEventArgs("Items"));
            // Writing through Items skips per-item notifications, so one Reset event refreshes the
            // bindings.
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }

        public CustomColumnListModel CustomColumns { get; }

        /// <summary>
        /// Restores the default built-in columns and makes every custom column visible again,
        /// appending customs after all built-ins.
        /// </summary>
        public void Reset()
        {
            Items.Clear();
            foreach (var item in _defaultColumns)
            {
                Items.Add(new ColumnListItem2(item.Text, item.Key, true));
            }
            foreach (var cc in CustomColumns)
            {
                cc.Visible = true;
                Items.Add(cc);
            }
            OnPropertyChanged(new PropertyChangedEventArgs("Items"));
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Custom rows are removed before CustomColumns rebuilds, then re-added at the end, after
        /// the built-ins.
        /// </summary>
        public void RebuildCustomColumnsFromSource()
        {
            // ToList copies the rows first so removing them does not change the sequence while it
            // is being walked.
            foreach (var cc in this.Where(col => col.BuiltIn == false).ToList())
            {
                Items.Remove(cc);
            }

            CustomColumns.RebuildFromSource();
            foreach (var cc in CustomColumns)
                if (!Items.Contains(cc))
                    Items.Add(cc);

            OnPropertyChanged(new PropertyChangedEventArgs("Items"));
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
    }
}
