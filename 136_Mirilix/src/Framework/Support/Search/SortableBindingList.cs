namespace Mirilix.Framework.Support.Search
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// A binding list that a grid can sort by clicking a column: the items are put in the order
    /// of the chosen property's values (compared as IComparable, nulls first).
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool _isSorted;
        private ListSortDirection _sortDirection;
        private PropertyDescriptor _sortProperty;

        protected override bool SupportsSortingCore => true;

        protected override bool IsSortedCore => _isSorted;

        protected override ListSortDirection SortDirectionCore => _sortDirection;

        protected override PropertyDescriptor SortPropertyCore => _sortProperty;

        protected override void ApplySortCore(PropertyDescriptor pProperty, ListSortDirection pDirection)
        {
            List<T> items = (List<T>)Items;
            Comparer<object> comparer = Comparer<object>.Default;
            // A stable sort keeps items with equal values in their current order.
            List<KeyValuePair<int, T>> indexed = new List<KeyValuePair<int, T>>();
            for (int i = 0; i < items.Count; i++)
                indexed.Add(new KeyValuePair<int, T>(i, items[i]));
            indexed.Sort((a, b) =>
            {
                int result = comparer.Compare(pProperty.GetValue(a.Value), pProperty.GetValue(b.Value));
                if (pDirection == ListSortDirection.Descending)
                    result = -result;
                return result != 0 ? result : a.Key.CompareTo(b.Key);
            });
            for (int i = 0; i < indexed.Count; i++)
                items[i] = indexed[i].Value;

            _sortProperty = pProperty;
            _sortDirection = pDirection;
            _isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            _isSorted = false;
            _sortProperty = null;
        }
    }
}
