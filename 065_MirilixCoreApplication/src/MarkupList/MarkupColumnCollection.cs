using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Mirilix.Core.Application.MarkupList
{
    /// <summary>
    /// This is a collection of MarkupListColumnDefinition objects
    /// </summary>
    public class MarkupColumnCollection : ObservableCollection<MarkupListColumnDefinition>
    {
        /// <summary>
        /// Determines if the collection contains a column with the specified key
        /// </summary>
        /// <param name="pKey">key for column to check</param>
        /// <returns>true if the collection contains the column, otherwise false</returns>
        public bool ContainsKey(string pKey)
        {
            foreach (MarkupListColumnDefinition column in this)
            {
                // This uses ordinal, case-sensitive matching. A column with a null Key throws
                // here.
                if (column.Key.Equals(pKey))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if the collection contains the specified column
        /// </summary>
        /// <param name="pDefinition">definition for column to check</param>
        /// <returns>true if the collection contains the column, otherwise false</returns>
        public bool Contains(MarkupListColumnDefinition pDefinition)
        {
            foreach (MarkupListColumnDefinition column in this)
            {
                // Matching is by reference, so a different instance with the same key is not
                // found.
                if (column == pDefinition)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Set each column to hidden and trigger an update.
        /// </summary>
        public void HideAll()
        {
            // Visible is set without raising change events per item. The single notification
            // afterward is a Reset.
            foreach (MarkupListColumnDefinition column in this)
            {
                column.Visible = false;
            }
            // Tell our task list onto the list of columns was updated so we can update the task display.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Indexer for the collection that will pull columns based on key instead of index.
        /// </summary>
        /// <param name="pKey">key of column you want to get or set</param>
        /// <returns>the column with the specified key, or null if the column was not in the collection</returns>
        public MarkupListColumnDefinition this[string pKey]
        {
            get
            {
                foreach (MarkupListColumnDefinition column in this)
                {
                    // The first column with a matching key wins.
                    if (column.Key.Equals(pKey))
                        return column;
                }
                return null;
            }

            set
            {
                bool wasUpdated = false;
                for (int i = 0; i < this.Count; i++)
                {
                    // Every column with a matching key is replaced, and each replacement raises
                    // its own Replace notification. A key not found is appended.
                    if (this[i].Key.Equals(pKey))
                    {
                        this[i] = value;
                        wasUpdated = true;
                    }
                }

                if (!wasUpdated)
                    this.Add(value);
            }
        }

        /// <summary>
        /// This just triggers an update iin the dependant parts of the application.
        /// </summary>
        public void Update()
        {
            // This raises Reset without changing any contents, so listeners rebuild from the
            // current items.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Returns this collection as a List of MarkupListColumnDefinition objects.
        /// </summary>
        /// <returns></returns>
        public List<MarkupListColumnDefinition> ToList()
        {
            // The list is a snapshot copy. Later changes to the collection do not show in it.
            return new List<MarkupListColumnDefinition>(this);
        }
    }
}
