/*
 * Wraps List<T> so that each mutating call first raises a Before event that can cancel it, then
 * runs the matching List<T> operation, then raises an After event. Every public mutator follows
 * the same three steps. A private OnBefore helper returns true when no handler is attached, or
 * else returns the handler's verdict. The base method then runs, and an OnAfter helper notifies
 * subscribers with the same arguments plus any result. Because List<T> members are not virtual,
 * these methods hide the base ones, so the events fire only when the call is made through an
 * EventList<T> reference, not through List<T> or IList<T>.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Converters
{
   /// <summary>
   /// Read-only members such as Contains, IndexOf or the indexer getter are inherited unchanged and
   /// raise no events.
   /// </summary>
   [Serializable]
   public class EventList<T> : List<T>
   { 
      /// <summary>
      /// Backing store for Tag; the list never reads it, so it only carries caller data alongside
      /// the list.
      /// </summary>
      private object m_oTag;

      /// <summary>
      /// Before delegates return bool: true lets the operation proceed, and false cancels it and
      /// suppresses the After event. With several subscribers on one event, only the last handler's
      /// return value reaches the caller, so a false from an earlier handler is lost.
      /// </summary>
      public delegate bool boolIntIntComparerDelegate(EventList<T> sender, int a, int b, IComparer<T> comparer);
      public event boolIntIntComparerDelegate BeforeSortedRangeComparer;

      public delegate bool boolComparerDelegate(EventList<T> sender, IComparer<T> comparer);
      public event boolComparerDelegate BeforeSortedComparer;

      public delegate bool boolComparisonDelegate(EventList<T> sender, Comparison<T> comparison);
      public event boolComparisonDelegate BeforeSortedComparison;

      /// <summary>
      /// Shared by BeforeSorted, BeforeCleared and BeforeReversed, which pass only the list itself.
      /// </summary>
      public delegate bool boolDelegate(EventList<T> sender);

      public event boolDelegate BeforeSorted;

      public delegate bool boolEnumerableDelegate(EventList<T> sender, IEnumerable<T> collection);
      public event boolEnumerableDelegate BeforeAddedRange;

      public delegate bool boolIntEnumerableDelegate(EventList<T> sender, int a, IEnumerable<T> collection);
      public event boolIntEnumerableDelegate BeforeInsertedRange;

      public delegate bool boolIntIntDelegate(EventList<T> sender, int a, int b);
      public event boolIntIntDelegate BeforeRemovedRange;

      public delegate bool boolIntDelegate(EventList<T> sender, int a);
      public event boolIntDelegate BeforeRemovedAt;

      /// <summary>
      /// Shared by BeforeAdded and BeforeRemoved; for removal the item is the value to search for,
      /// not necessarily one present in the list.
      /// </summary>
      public delegate bool boolItemDelegate(EventList<T> sender, T item);

      public event boolItemDelegate BeforeAdded;
      public event boolItemDelegate BeforeRemoved;

      public delegate bool boolItemBoolDelegate(EventList<T> sender, T item, bool b);

      public delegate bool boolPredicateDelegate(EventList<T> sender, Predicate<T> predicate);
      public event boolPredicateDelegate BeforeRemovedAll;

      public event boolDelegate BeforeCleared;

      public delegate bool boolIntItemDelegate(EventList<T> sender, int a, T item);
      public event boolIntItemDelegate BeforeInserted;
      public event boolIntItemDelegate BeforeItemChanged;

      public event boolDelegate BeforeReversed;

      public event boolIntIntDelegate BeforeReversedRange;

      /// <summary>
      /// Constructors forward to List&lt;T&gt;; items copied in by the collection constructor raise
      /// no events, since no handler can be attached yet.
      /// </summary>
      public EventList() : base() { }
      public EventList(IEnumerable<T> collection) : base(collection) { }
      public EventList(int capacity) : base (capacity) { }

      /// <summary>
      /// Arbitrary caller-owned object; setting it raises no event.
      /// </summary>
      public object Tag
      {
         set { m_oTag = value; }
         get { return m_oTag; }
      }

      #region Process Events

      /// <summary>
      /// Each OnBefore helper treats a missing subscriber as consent, so an EventList with no
      /// handlers behaves like a plain List&lt;T&gt;.
      /// </summary>
      private bool OnBeforeSort(int index, int count, IComparer<T> comparer)
      {
         if (BeforeSortedRangeComparer == null)
            return true;
         else
            return BeforeSortedRangeComparer(this, index, count, comparer);
      }

      private bool OnBeforeSort(IComparer<T> comparer)
      {
         if (BeforeSortedComparer == null)
            return true;
         else
            return BeforeSortedComparer(this, comparer);
      }

      private bool OnBeforeSort(Comparison<T> comparison)
      {
         if (BeforeSortedComparison == null)
            return true;
         else
            return BeforeSortedComparison(this, comparison);
      }

      private bool OnBeforeSort()
      {
         if (BeforeSorted == null)
            return true;
         else
            return BeforeSorted(this);
      }

      private bool OnBeforeAddRange(IEnumerable<T> collection)
      {
         if (BeforeAddedRange == null)
            return true;
         else
            return BeforeAddedRange(this, collection);
      }

      private bool OnBeforeInsertRange(int index, IEnumerable<T> collection)
      {
         if (BeforeInsertedRange == null)
            return true;
         else
            return BeforeInsertedRange(this, index, collection);
      }
      
      private bool OnBeforeRemoveRange(int index, int count)
      {
         if (BeforeRemovedRange == null)
            return true;
         else
            return BeforeRemovedRange(this, index, count);
      }

      private bool OnBeforeRemoveAt(int index)
      {
         if (BeforeRemovedAt == null)
            return true;
         else
            return BeforeRemovedAt(this, index);
      }
 
      /// <summary>
      /// Runs before base.Add, so a handler reading sender.Count sees the size before the item
      /// arrives.
      /// </summary>
      private bool OnBeforeAdd(T item) 
      { 
         if (BeforeAdded == null)
            return true;
         else
            return BeforeAdded(this, item);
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
      
      /// <summary>
      /// Receives only the new value; since the base slot is untouched at this point, a handler can
      /// read sender[index] to get the value being replaced.
      /// </summary>
      private bool OnBeforeItemChange(int index, T value)
      {
         if (BeforeItemChanged == null)
            return true;
         else
            return BeforeItemChanged(this, index, value);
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
      #endregion

      /// <summary>
      /// After delegates return nothing and cannot undo the change; they run only when the Before
      /// event allowed the operation and the base call finished without throwing.
      /// </summary>
      public delegate void voidIntIntComparerDelegate(EventList<T> sender, int a, int b, IComparer<T> comparer);
      public event voidIntIntComparerDelegate AfterSortedRangeComparer;

      public delegate void voidComparerDelegate(EventList<T> sender, IComparer<T> comparer);
      public event voidComparerDelegate AfterSortedComparer;

      public delegate void voidComparisonDelegate(EventList<T> sender, Comparison<T> comparison);
      public event voidComparisonDelegate AfterSortedComparison;

      public delegate void voidDelegate(EventList<T> sender);

      public event voidDelegate AfterSorted;

      public delegate void voidEnumerableDelegate(EventList<T> sender, IEnumerable<T> collection);
      public event voidEnumerableDelegate AfterAddedRange;

      public delegate void voidIntEnumerableDelegate(EventList<T> sender, int a, IEnumerable<T> collection);
      public event voidIntEnumerableDelegate AfterInsertedRange;

      public delegate void voidIntBoolDelegate(EventList<T> sender, int a, bool b);
 
      public delegate void voidIntIntDelegate(EventList<T> sender, int a, int b);
      public event voidIntIntDelegate AfterRemovedRange;
      public event voidIntIntDelegate AfterReversedRange;

      public delegate void voidIntDelegate(EventList<T> sender, int a);
      public event voidIntDelegate AfterRemovedAt;
      
      public delegate void voidItemDelegate(EventList<T> sender, T item);
      public event voidItemDelegate AfterAdded;
      
      /// <summary>
      /// The bool carries the result of List&lt;T&gt;.Remove: true if a matching item was found and
      /// removed.
      /// </summary>
      public delegate void voidItemBoolDelegate(EventList<T> sender, T item, bool b);
      public event voidItemBoolDelegate AfterRemoved;
      
      /// <summary>
      /// The int carries the number of items RemoveAll removed.
      /// </summary>
      public delegate void voidPredicateIntDelegate(EventList<T> sender, Predicate<T> predicate, int a);
      public event voidPredicateIntDelegate AfterRemovedAll;

      public event voidDelegate AfterCleared;

      public delegate void voidIntItemDelegate(EventList<T> sender, int a, T item);
      public event voidIntItemDelegate AfterInserted;
      public event voidIntItemDelegate AfterItemChanged;

      public event voidDelegate AfterReversed;
      #region Process Events

      /// <summary>
      /// Each OnAfter helper does nothing when no handler is attached.
      /// </summary>
      private void OnAfterSort(int index, int count, IComparer<T> comparer)
      {
         if (AfterSortedRangeComparer != null)
            AfterSortedRangeComparer(this, index, count, comparer);
      }

      private void OnAfterSort(IComparer<T> comparer)
      {
         if (AfterSortedComparer != null)
            AfterSortedComparer(this, comparer);
      }

      private void OnAfterSort(Comparison<T> comparison)
      {
         if (AfterSortedComparison != null)
            AfterSortedComparison(this, comparison);
      }

      private void OnAfterSort()
      {
         if (AfterSorted != null)
            AfterSorted(this);
      }

      private void OnAfterAddRange(IEnumerable<T> collection)
      {
         if (AfterAddedRange != null)
            AfterAddedRange(this, collection);
      }

      private void OnAfterInsertRange(int index, IEnumerable<T> collection)
      {
         if (AfterInsertedRange != null)
            AfterInsertedRange(this, index, collection);
      }

      private void OnAfterRemoveRange(int index, int count) 
      {
         if (AfterRemovedRange != null)
            AfterRemovedRange(this, index, count);
      }

      private void OnAfterRemoveAt(int index)
      {
         if (AfterRemovedAt != null)
            AfterRemovedAt(this, index);
      }

      private void OnAfterAdd(T item)
      {
         if (AfterAdded != null)
            AfterAdded(this, item);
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

      private void OnAfterItemChange(int index, T value)
      {
         if (AfterItemChanged != null)
            AfterItemChanged(this, index, value);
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
      #endregion

      #region Lookup

      /// <summary>
      /// Hides the List&lt;T&gt; indexer: reads go straight to the base list, while writes pass
      /// through BeforeItemChanged and AfterItemChanged.
      /// </summary>
      public T this[int index]
      {
         get { return base[index]; }
         set
         {
             // If the handler returns false, the assignment is dropped without notice and the slot
             // keeps its old value. An out-of-range index is only rejected by base[index] after
             // the Before event has already fired, and then no After event follows.
             if (OnBeforeItemChange(index, value))
             {
                base[index] = value;
                OnAfterItemChange(index, value);
             }
         }
      }

      #endregion

      #region List Process

      /// <summary>
      /// Like every mutator below, if the base call throws, the Before event has already run but
      /// the After event does not.
      /// </summary>
      public void Add(T item)
      {
         if (OnBeforeAdd(item))
         {
            base.Add(item);
            OnAfterAdd(item);
         }
      }

      /// <summary>
      /// The same IEnumerable instance goes to both handlers and to base.AddRange, so a lazy
      /// sequence is enumerated again by any handler that iterates it.
      /// </summary>
      public void AddRange(IEnumerable<T> collection)
      {
         if (OnBeforeAddRange(collection))
         {
            base.AddRange(collection);
            OnAfterAddRange(collection);
         }
      }

      /// <summary>
      /// AfterCleared fires even when the list was already empty.
      /// </summary>
      public void Clear()
      {
         if (OnBeforeClear()) 
         {
            base.Clear();
            OnAfterClear();
         }
      }

      /// <summary>
      /// After the insert the item sits at index, and the items that were at index onward have
      /// shifted up by one; for example, inserting 9 at 1 into [1,2,3] gives [1,9,2,3].
      /// </summary>
      public void Insert(int index, T item)
      {
         if (OnBeforeInsert(index, item))
         {
            base.Insert(index, item);
            OnAfterInsert(index, item);
         }
      }

      public void InsertRange(int index, IEnumerable<T> collection)
      {
         if (OnBeforeInsertRange(index, collection)) 
         {
            base.InsertRange(index, collection);
            OnAfterInsertRange(index, collection);
         }
      }

      /// <summary>
      /// Returns false both when a handler cancelled the removal and when the item was not found.
      /// AfterRemoved runs whenever the removal was allowed, and its flag tells found from not
      /// found.
      /// </summary>
      public bool Remove(T item)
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
      /// Returns 0 when cancelled. For example, on [1,2,3,2] with match x == 2, base.RemoveAll
      /// leaves [1,3], and both the return value and AfterRemovedAll receive 2.
      /// </summary>
      public int RemoveAll(Predicate<T> match)
      {
         int ret = 0;
         if (OnBeforeRemoveAll(match))
         {
            ret = base.RemoveAll(match);
            OnAfterRemoveAll(match, ret);
         }
         return ret;
      }

      /// <summary>
      /// Neither event receives the removed item. A BeforeRemovedAt handler can still read
      /// sender[index]; by the time AfterRemovedAt runs, that index holds the next item or is past
      /// the end.
      /// </summary>
      public void RemoveAt(int index)
      {
         if (OnBeforeRemoveAt(index))
         {
            base.RemoveAt(index);
            OnAfterRemoveAt(index);
         }
      }

      /// <summary>
      /// Only base.RemoveRange checks index and count, so handlers may see a range that then fails.
      /// For example, index 1 and count 2 on [a,b,c,d] leaves [a,d].
      /// </summary>
      public void RemoveRange(int index, int count)
      {
         if (OnBeforeRemoveRange(index, count))
         {
     	    base.RemoveRange(index, count);
            OnAfterRemoveRange(index, count);
         }
      }

      /// <summary>
      /// Reverse and Reverse(index, count) raise separate event pairs, so a subscriber to
      /// BeforeReversed alone does not see range reversals.
      /// </summary>
      public void Reverse()
      {
         if (OnBeforeReverse())
         {
            base.Reverse();
            OnAfterReverse();
         }
      }

      public void Reverse(int index, int count)
      {
         if (OnBeforeReverse(index, count)) 
         {
            base.Reverse(index, count);
            OnAfterReverse(index, count);
         }
      }

      /// <summary>
      /// Each Sort overload raises its own Before/After pair; a handler on BeforeSorted is not
      /// called for Sort(comparison) or Sort(comparer).
      /// </summary>
      public void Sort()
      {
         if (OnBeforeSort()) 
         {
            base.Sort();
            OnAfterSort();
         }
      }

      public void Sort(Comparison<T> comparison)
      {
         if (OnBeforeSort(comparison)) 
         {
            base.Sort(comparison);
            OnAfterSort(comparison);
         }
      }

      public void Sort(IComparer<T> comparer)
      {
         if (OnBeforeSort(comparer))
         {
            base.Sort(comparer);
            OnAfterSort(comparer);
         }
      }

      /// <summary>
      /// The comparer reaches the handlers as given, so it may be null when the caller wants the
      /// default comparer.
      /// </summary>
      public void Sort(int index, int count, IComparer<T> comparer)
      {
         if (OnBeforeSort(index, count,comparer))
         {
	         base.Sort(index, count, comparer);
            OnAfterSort(index, count, comparer);
         }
      }
      #endregion
   }


}
