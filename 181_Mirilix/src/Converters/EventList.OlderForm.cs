/*
 * Extends List<T> so that each mutating call is announced to listeners. A Before event's bool
 * result can cancel the change, and only if the change went ahead is the After event raised. The
 * After event gets the same arguments, plus the result for Remove and RemoveAll. Each public
 * method hides its List<T> counterpart with new and follows the same shape: ask the private
 * OnBefore helper, call the base method, then call the private OnAfter helper. Reads, including
 * the indexer getter, go straight to the base list. Because the members hide rather than override,
 * calls through a List<T> or interface reference reach the base list and raise no events.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Mirilix.Converters
{
    [Serializable]
    public class EventList<T> : List<T>
    {
        /// <summary>
        /// The bool delegates type the Before events, whose handlers return false to cancel; the
        /// void delegates type the After events. Each passes the list as sender, then the arguments
        /// of the wrapped List&lt;T&gt; call.
        /// </summary>
        public delegate bool boolItemDelegate(EventList<T> sender, T item);
        public delegate bool boolItemBoolDelegate(EventList<T> sender, T item, bool b);
        public delegate bool boolEnumerableDelegate(EventList<T> sender, IEnumerable<T> collection);
        public delegate bool boolIntDelegate(EventList<T> sender, int a);
        public delegate bool boolIntItemDelegate(EventList<T> sender, int a, T item);
        public delegate bool boolIntEnumerableDelegate(EventList<T> sender, int a, IEnumerable<T> collection);
        public delegate bool boolIntIntDelegate(EventList<T> sender, int a, int b);
        public delegate bool boolIntIntComparerDelegate(EventList<T> sender, int a, int b, IComparer<T> comparer);
        public delegate bool boolPredicateDelegate(EventList<T> sender, Predicate<T> predicate);
        public delegate bool boolDelegate(EventList<T> sender);
        public delegate bool boolComparerDelegate(EventList<T> sender, IComparer<T> comparer);
        public delegate bool boolComparisonDelegate(EventList<T> sender, Comparison<T> comparison);

        public delegate void voidItemDelegate(EventList<T> sender, T item);
        public delegate void voidItemBoolDelegate(EventList<T> sender, T item, bool b);
        public delegate void voidEnumerableDelegate(EventList<T> sender, IEnumerable<T> collection);
        public delegate void voidIntDelegate(EventList<T> sender, int a);
        public delegate void voidIntBoolDelegate(EventList<T> sender, int a, bool b);
        public delegate void voidIntItemDelegate(EventList<T> sender, int a, T item);
        public delegate void voidIntEnumerableDelegate(EventList<T> sender, int a, IEnumerable<T> collection);
        public delegate void voidIntIntDelegate(EventList<T> sender, int a, int b);
        public delegate void voidIntIntComparerDelegate(EventList<T> sender, int a, int b, IComparer<T> comparer);
        public delegate void voidPredicateIntDelegate(EventList<T> sender, Predicate<T> predicate, int a);
        public delegate void voidDelegate(EventList<T> sender);
        public delegate void voidComparerDelegate(EventList<T> sender, IComparer<T> comparer);
        public delegate void voidComparisonDelegate(EventList<T> sender, Comparison<T> comparison);
        /// <summary>
        /// A Before event with several handlers returns only the last handler's result, so a later
        /// handler's true can override an earlier handler's false.
        /// </summary>
        public event boolItemDelegate BeforeAdded;
        public event boolEnumerableDelegate BeforeAddedRange;
        public event boolDelegate BeforeCleared;
        public event boolIntItemDelegate BeforeInserted;
        public event boolIntEnumerableDelegate BeforeInsertedRange;
        public event boolItemDelegate BeforeRemoved;
        public event boolPredicateDelegate BeforeRemovedAll;
        public event boolIntDelegate BeforeRemovedAt;
        public event boolIntIntDelegate BeforeRemovedRange;
        public event boolDelegate BeforeReversed;
        public event boolIntIntDelegate BeforeReversedRange;
        public event boolDelegate BeforeSorted;
        public event boolComparisonDelegate BeforeSortedComparison;
        public event boolComparerDelegate BeforeSortedComparer;
        public event boolIntIntComparerDelegate BeforeSortedRangeComparer;
        /// <summary>
        /// Raised by the indexer setter with the index and the new value; the old value can still
        /// be read through sender[index] at that point.
        /// </summary>
        public event boolIntItemDelegate BeforeItemChanged;

        public event voidItemDelegate AfterAdded;
        public event voidEnumerableDelegate AfterAddedRange;
        public event voidDelegate AfterCleared;
        public event voidIntItemDelegate AfterInserted;
        public event voidIntEnumerableDelegate AfterInsertedRange;
        /// <summary>
        /// Gets the bool from List&lt;T&gt;.Remove, so handlers see false when the item was not in
        /// the list even though the call went ahead.
        /// </summary>
        public event voidItemBoolDelegate AfterRemoved;
        /// <summary>
        /// Gets the predicate and the number of items removed, which can be zero.
        /// </summary>
        public event voidPredicateIntDelegate AfterRemovedAll;
        public event voidIntDelegate AfterRemovedAt;
        public event voidIntIntDelegate AfterRemovedRange;
        public event voidDelegate AfterReversed;
        public event voidIntIntDelegate AfterReversedRange;
        public event voidDelegate AfterSorted;
        public event voidComparisonDelegate AfterSortedComparison;
        public event voidComparerDelegate AfterSortedComparer;
        public event voidIntIntComparerDelegate AfterSortedRangeComparer;
        public event voidIntItemDelegate AfterItemChanged;

        /// <summary>
        /// Holds caller data; the list itself never reads it.
        /// </summary>
        private Object m_oTag;

        public EventList()
        {
        }

        /// <summary>
        /// Copies the collection through the base constructor; no events fire, because no handler
        /// can be attached yet.
        /// </summary>
        public EventList(IEnumerable<T> collection)
            : base(collection)
        {
        }

        public EventList(int capacity)
            : base(capacity)
        {
        }

        public Object Tag
        {
            get { return m_oTag; }
            set { m_oTag = value; }
        }

        #region Public List Methods

        /// <summary>
        /// If BeforeAdded returns false, the item is dropped without error and AfterAdded is not
        /// raised, so the caller gets no sign of the cancellation.
        /// </summary>
        public new void Add(T item)
        {
            if (OnBeforeAdd(item))
            {
                base.Add(item);
                OnAfterAdd(item);
            }
        }

        /// <summary>
        /// The same collection object goes to both events and to the base call, so a
        /// BeforeAddedRange handler can inspect the items before they are copied. Cancelling skips
        /// the whole range, not just some of its items.
        /// </summary>
        public new void AddRange(IEnumerable<T> collection)
        {
            if (OnBeforeAddRange(collection))
            {
                base.AddRange(collection);
                OnAfterAddRange(collection);
            }
        }

        /// <summary>
        /// BeforeCleared receives only the sender, but the items are still present, so a handler
        /// can read them before they go.
        /// </summary>
        public new void Clear()
        {
            if (OnBeforeClear())
            {
                base.Clear();
                OnAfterClear();
            }
        }

        /// <summary>
        /// BeforeInserted runs before List&lt;T&gt; checks the index, so a handler can see an index
        /// outside 0 to Count. The base call then throws ArgumentOutOfRangeException, and
        /// AfterInserted is not raised.
        /// </summary>
        public new void Insert(int index, T item)
        {
            if (OnBeforeInsert(index, item))
            {
                base.Insert(index, item);
                OnAfterInsert(index, item);
            }
        }

        public new void InsertRange(int index, IEnumerable<T> collection)
        {
            if (OnBeforeInsertRange(index, collection))
            {
                base.InsertRange(index, collection);
                OnAfterInsertRange(index, collection);
            }
        }

        /// <summary>
        /// Returns false both when the item is absent and when BeforeRemoved cancels. AfterRemoved
        /// is raised, with false, only in the first case, so an After handler can tell the two
        /// apart.
        /// </summary>
        public new bool Remove(T item)
        {
            bool ret = false;
            if (OnBeforeRemove(item))
            {
                ret = base.Remove(item);
                OnAfterRemove(item, ret);
            }
            return ret;
        }

        /// <summary>
        /// A cancelled call returns 0, the same as a predicate that matched nothing. For example,
        /// on [1, 2, 3] with x =&gt; x &gt; 1 and no cancellation, the base removes two items and
        /// AfterRemovedAll receives 2.
        /// </summary>
        public new int RemoveAll(Predicate<T> match)
        {
            int ret = 0;
            if (OnBeforeRemoveAll(match))
            {
                ret = base.RemoveAll(match);
                OnAfterRemoveAll(match, ret);
            }
            return ret;
        }

        public new void RemoveAt(int index)
        {
            if (OnBeforeRemoveAt(index))
            {
                base.RemoveAt(index);
                OnAfterRemoveAt(index);
            }
        }

        /// <summary>
        /// Handlers get index and count exactly as passed, and List&lt;T&gt; checks them only after
        /// BeforeRemovedRange returns true. With Count 5, index 3 and count 3, the end would be 6,
        /// so the base throws and AfterRemovedRange is skipped.
        /// </summary>
        public new void RemoveRange(int index, int count)
        {
            if (OnBeforeRemoveRange(index, count))
            {
                base.RemoveRange(index, count);
                OnAfterRemoveRange(index, count);
            }
        }

        public new void Reverse()
        {
            if (OnBeforeReverse())
            {
                base.Reverse();
                OnAfterReverse();
            }
        }

        /// <summary>
        /// For [1, 2, 3, 4, 5], Reverse(1, 3) gives [1, 4, 3, 2, 5]; both events receive the same
        /// index and count.
        /// </summary>
        public new void Reverse(int index, int count)
        {
            if (OnBeforeReverse(index, count))
            {
                base.Reverse(index, count);
                OnAfterReverse(index, count);
            }
        }

        /// <summary>
        /// Uses Comparer&lt;T&gt;.Default, which throws InvalidOperationException when T has no
        /// default ordering; AfterSorted is then not raised.
        /// </summary>
        public new void Sort()
        {
            if (OnBeforeSort())
            {
                base.Sort();
                OnAfterSort();
            }
        }

        public new void Sort(Comparison<T> comparison)
        {
            if (OnBeforeSort(comparison))
            {
                base.Sort(comparison);
                OnAfterSort(comparison);
            }
        }

        public new void Sort(IComparer<T> comparer)
        {
            if (OnBeforeSort(comparer))
            {
                base.Sort(comparer);
                OnAfterSort(comparer);
            }
        }

        /// <summary>
        /// Only this overload raises BeforeSortedRangeComparer; sorting the whole list with a
        /// comparer raises BeforeSortedComparer instead, so handlers on one event miss the other.
        /// </summary>
        public new void Sort(int index, int count, IComparer<T> comparer)
        {
            if (OnBeforeSort(index, count, comparer))
            {
                base.Sort(index, count, comparer);
                OnAfterSort(index, count, comparer);
            }
        }

        /// <summary>
        /// Getting an item raises nothing. Setting one asks BeforeItemChanged first, and a
        /// cancelled set leaves the old value in place without an error. An out-of-range index on
        /// set still reaches the Before handler before the base throws.
        /// </summary>
        public new T this[int index]
        {
            get { return base[index]; }
            set
            {
                if (OnBeforeItemChange(index, value))
                {
                    base[index] = value;
                    OnAfterItemChange(index, value);
                }
            }
        }

        #endregion Public List Methods

        #region Event Methods

        #region Before Methods

        /// <summary>
        /// Every Before helper returns true when no handler is attached, so a list nobody watches
        /// behaves like a plain List&lt;T&gt;.
        /// </summary>
        private bool OnBeforeAdd(T item)
        {
            if (BeforeAdded == null)
                return true;
            else
                return BeforeAdded(this, item);
        }

        private bool OnBeforeAddRange(IEnumerable<T> collection)
        {
            if (BeforeAddedRange == null)
                return true;
            else
                return BeforeAddedRange(this, collection);
        }

        private bool OnBeforeClear()
        {
            if (BeforeCleared == null)
                return true;
            else
                return BeforeCleared(this);
        }

        private bool OnBeforeInsert(int index, T item)
        {
            if (BeforeInserted == null)
                return true;
            else
                return BeforeInserted(this, index, item);
        }

        private bool OnBeforeInsertRange(int index, IEnumerable<T> collection)
        {
            if (BeforeInsertedRange == null)
                return true;
            else
                return BeforeInsertedRange(this, index, collection);
        }

        private bool OnBeforeRemove(T item)
        {
            if (BeforeRemoved == null)
                return true;
            else
                return BeforeRemoved(this, item);
        }

        private bool OnBeforeRemoveAll(Predicate<T> match)
        {
            if (BeforeRemovedAll == null)
                return true;
            else
                return BeforeRemovedAll(this, match);
        }

        private bool OnBeforeRemoveAt(int index)
        {
            if (BeforeRemovedAt == null)
                return true;
            else
                return BeforeRemovedAt(this, index);
        }

        private bool OnBeforeRemoveRange(int index, int count)
        {
            if (BeforeRemovedRange == null)
                return true;
            else
                return BeforeRemovedRange(this, index, count);
        }

        private bool OnBeforeReverse()
        {
            if (BeforeReversed == null)
                return true;
            else
                return BeforeReversed(this);
        }

        private bool OnBeforeReverse(int index, int count)
        {
            if (BeforeReversedRange == null)
                return true;
            else
                return BeforeReversedRange(this, index, count);
        }

        private bool OnBeforeSort()
        {
            if (BeforeSorted == null)
                return true;
            else
                return BeforeSorted(this);
        }

        private bool OnBeforeSort(Comparison<T> comparison)
        {
            if (BeforeSortedComparison == null)
                return true;
            else
                return BeforeSortedComparison(this, comparison);
        }

        private bool OnBeforeSort(IComparer<T> comparer)
        {
            if (BeforeSortedComparer == null)
                return true;
            else
                return BeforeSortedComparer(this, comparer);
        }

        private bool OnBeforeSort(int index, int count, IComparer<T> comparer)
        {
            if (BeforeSortedRangeComparer == null)
                return true;
            else
                return BeforeSortedRangeComparer(this, index, count, comparer);
        }

        /// <summary>
        /// Same rule as the other Before helpers, written as a single expression.
        /// </summary>
        private bool OnBeforeItemChange(int index, T value)
        {
            return (BeforeItemChanged == null || BeforeItemChanged(this, index, value));
        }

        #endregion Before Methods

        #region After Methods

        /// <summary>
        /// The After helpers run only after the base call has returned, so a base call that throws
        /// skips them.
        /// </summary>
        private void OnAfterAdd(T item)
        {
            if (AfterAdded != null)
                AfterAdded(this, item);
        }

        private void OnAfterAddRange(IEnumerable<T> collection)
        {
            if (AfterAddedRange != null)
                AfterAddedRange(this, collection);
        }

        private void OnAfterClear()
        {
            if (AfterCleared != null)
                AfterCleared(this);
        }

        private void OnAfterInsert(int index, T item)
        {
            if (AfterInserted != null)
                AfterInserted(this, index, item);
        }

        private void OnAfterInsertRange(int index, IEnumerable<T> collection)
        {
            if (AfterInsertedRange != null)
                AfterInsertedRange(this, index, collection);
        }

        private void OnAfterRemove(T item, bool ret)
        {
            if (AfterRemoved != null)
                AfterRemoved(this, item, ret);
        }

        private void OnAfterRemoveAll(Predicate<T> match, int ret)
        {
            if (AfterRemovedAll != null)
                AfterRemovedAll(this, match, ret);
        }

        private void OnAfterRemoveAt(int index)
        {
            if (AfterRemovedAt != null)
                AfterRemovedAt(this, index);
        }

        private void OnAfterRemoveRange(int index, int count)
        {
            if (AfterRemovedRange != null)
                AfterRemovedRange(this, index, count);
        }

        private void OnAfterReverse()
        {
            if (AfterReversed != null)
                AfterReversed(this);
        }

        private void OnAfterReverse(int index, int count)
        {
            if (AfterReversedRange != null)
                AfterReversedRange(this, index, count);
        }

        private void OnAfterSort()
        {
            if (AfterSorted != null)
                AfterSorted(this);
        }

        private void OnAfterSort(Comparison<T> comparison)
        {
            if (AfterSortedComparison != null)
                AfterSortedComparison(this, comparison);
        }

        private void OnAfterSort(IComparer<T> comparer)
        {
            if (AfterSortedComparer != null)
                AfterSortedComparer(this, comparer);
        }

        private void OnAfterSort(int index, int count, IComparer<T> comparer)
        {
            if (AfterSortedRangeComparer != null)
                AfterSortedRangeComparer(this, index, count, comparer);
        }

        private void OnAfterItemChange(int index, T value)
        {
            if (AfterItemChanged != null)
                AfterItemChanged(this, index, value);
        }

        #endregion After Methods

        #endregion Event Methods
    }
}
