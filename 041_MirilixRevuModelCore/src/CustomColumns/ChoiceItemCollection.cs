using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.Model.Core.CustomColumns
{
    /// <summary>
    ///     A collection of ChoiceItems with helper functions.
    /// </summary>
    public class ChoiceItemCollection : ObservableCollection<ChoiceItem>
    {
        /// <summary>
        ///     Adds a ChoiceItem to the collection and makes sure all other ChoiceItems have their default values set properly.
        /// </summary>
        public void AddAndUpdate(ChoiceItem pChoiceItem)
        {
            // If pChoiceItem has a new default value, let's make sure the old one doesn't also have a default value
            if (pChoiceItem.Default)
            {
                // Clearing the old default before the add keeps at most one default per subject at
                // all times, so a listener reacting to the add never sees two defaults in the same
                // subject.
                RemoveDefault(pChoiceItem);
            }

            // Add the item to the collection
            Add(pChoiceItem);
        }

        /// <summary>
        /// Replaces the item at pIndexToReplace, keeping at most one default per subject. An index
        /// outside the collection throws from the indexer after any old default has already been
        /// cleared.
        /// </summary>
        public void ReplaceAndUpdateAt(int pIndexToReplace, ChoiceItem pChoiceItem)
        {
            // If pChoiceItem has a new default value, let's make sure the old one doesn't also have a default value
            if (pChoiceItem.Default)
            {
                // The old default is cleared before the replace. If the replaced slot itself holds
                // the old default, it is first rewritten as a non-default copy and then
                // overwritten by pChoiceItem.
                RemoveDefault(pChoiceItem);
            }

            // Replace the item at the index with the new item
            this[pIndexToReplace] = pChoiceItem;
        }

        /// <summary>
        ///     Searches the collection for any ChoiceItem that shares the same category subject as pNewDefault and has a default
        ///     value.
        ///     If it finds one, we set its default value to false because only one ChoiceItem per subject can have a default.
        /// </summary>
        /// <param name="pNewDefault">The ChoiceItem we want to set as the default value for the collection</param>
        private void RemoveDefault(ChoiceItem pNewDefault)
        {
            // Search the list for any ChoiceItems that have a the same subject and a default value
            var defaultItem = this.FirstOrDefault(item => item.Default && item.Subject == pNewDefault.Subject);

            // If we didn't find one, we exit
            if (defaultItem == null)
            {
                // With no existing default in this subject, the new item simply becomes the first
                // one.
                return;
            }

            // Find the item's index in the collection
            var index = IndexOf(defaultItem);

            // Update the ChoiceItem at the specified index, setting the new value for default to false
            this[index] = new ChoiceItem(defaultItem.Item,
                                         defaultItem.Subject,
                                         defaultItem.HasNumericValue,
                                         defaultItem.NumericValue,
                                         defaultItem.Precision,
                                         isDefault: false);
        }

        /// <summary>
        ///     Sorts the collection by pColumnToSortBy
        /// </summary>
        /// <param name="pColumnToSortBy">The name of the collum to sort by</param>        
        public void Sort(string pColumnToSortBy)
        {
            // The sort works on a copy because Items must be cleared and refilled below. Sorting
            // the copy leaves the original order intact until the refill.
            List<ChoiceItem> list = new List<ChoiceItem>(Items);
            // The column names are compared with the translated strings, so the caller must pass
            // the localized header text. An unmatched name falls through to the default-flag sort.
            if (pColumnToSortBy == CoreLoc.Translated.StrItem)
            {
                // Sorting the list here and converting back to a collection because .OrderBy returns a sorted enumerable and does not sort the original list
                list = list.OrderBy(x => x.Item).ToList();
            }
            else if (pColumnToSortBy == CoreLoc.Translated.StrAutoCompleteCategorySubject)
            {
                // Sorting by Subject, then Item. Needs to be done using .ThenBy because .OrderBy returns a sorted enumerable and does not sort the original list
                list = list.OrderBy(x => x.Subject).ThenBy(x => x.Item).ToList();
            }
            else if (pColumnToSortBy == CoreLoc.Translated.StrFieldNumber)
            {
                // Sorting by NumericValue, then Item. Needs to be done using .ThenBy because .OrderBy returns a sorted enumerable and does not sort the original list
                list = list.OrderBy(x => x.NumericValue).ThenBy(x => x.Item).ToList();
            }
            else // Sorting by default, then Item. Needs to be done using .ThenBy because .OrderBy returns a sorted enumerable and does not sort the original list
            {
                // False orders before true, so items without a default come first and the defaults
                // come last.
                list = list.OrderBy(x => x.Default).ThenBy(x => x.Item).ToList();
            }
            // Writing to Items directly raises no per-item events. The single Reset below then
            // tells bound views to reload once instead of once per item.
            Items.Clear();
            foreach (var item in list)
            {
                Items.Add(item);
            }

            // Without this Reset, bound lists would not see the new order, since Items was changed
            // silently.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        ///     Repopulates the collection from pSource
        /// </summary>
        /// <param name="pSource">Collection that the values will be transferred from</param>
        public void Repopulate(IEnumerable<ChoiceItem> pSource)
        {
            // Clear and populate the list to preserve binding
            Items.Clear();
            // An empty pSource leaves the collection empty. The default-per-subject rule is not
            // enforced here, so pSource must already keep it.
            foreach (var item in pSource)
            {
                Items.Add(item);
            }

            // Sends a signal telling the UI to update any listviews or lists that are bound to this
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Sets every item's precision in place and raises no collection event. Views must pick up
        /// the change through each item's own notifications.
        /// </summary>
        public void UpdatePrecision(int pNewPrecision)
        {
            // Updating the refs because we are using PropertyChanged event instead of ObservableCollection for performance reasons.
            foreach (var item in Items)
            {
                item.Precision = pNewPrecision;
            }
        }

        /// <summary>
        /// Each item is cloned, so editing the copy's items never changes this collection's items.
        /// The Add calls raise events only on the new, unbound collection.
        /// </summary>
        public ChoiceItemCollection Clone()
        {
            var value = new ChoiceItemCollection();
            foreach (var item in this)
            {
                value.Add(item.Clone());
            }
            return value;
        }
    }
}
