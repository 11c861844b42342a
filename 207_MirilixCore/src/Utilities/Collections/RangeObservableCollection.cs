/*
 * An ObservableCollection that can batch its notifications. The range methods enter a
 * DisposableMonitor in a using block, and while it is entered the OnCollectionChanged and
 * OnPropertyChanged overrides queue events instead of raising them. RaiseNotifications, given to
 * the monitor at construction, later flushes the queue: each distinct property name once, then
 * either the single queued collection event or one Reset. SuspendNotification and
 * ResumeNotification let callers open and close such a batch around their own edits.
 */
namespace Mirilix.Core.Utilities.Collections
{
   using System;
   using System.Collections.Generic;
   using System.Collections.Specialized;
   using System.Collections.ObjectModel;
   using System.ComponentModel;
   using System.Linq;
   using Eventing;

   public class RangeObservableCollection<T> : ObservableCollection<T>
   {
      private readonly DisposableMonitor _monitor;
      private List<NotifyCollectionChangedEventArgs> _collectionChangeList;
      /// <summary>
      /// A set, so repeated names collapse: adding three items in one batch queues Count and Item[]
      /// three times each, but each is raised once.
      /// </summary>
      private readonly HashSet<string> _propertyChanges = new HashSet<string>();

      public RangeObservableCollection() : base()
      {
         _collectionChangeList = new List<NotifyCollectionChangedEventArgs>();
         _monitor = new DisposableMonitor(this.RaiseNotifications);
      }

      public RangeObservableCollection(IEnumerable<T> collection) : base(collection)
      {
         _collectionChangeList = new List<NotifyCollectionChangedEventArgs>();
         _monitor = new DisposableMonitor(this.RaiseNotifications);
      }

      public IDisposable SuspendNotification()
      {
         return _monitor.Enter();
      }

      public void ResumeNotification()
      {
         if (_monitor.IsEntered)
         {
            _monitor.Dispose();
         }
      }

      /// <summary>
      /// Property changes are raised before the collection change, and each queue is cleared after
      /// its events go out so the next batch starts empty.
      /// </summary>
      void RaiseNotifications()
      {
         if (_propertyChanges.Count > 0)
         {
            foreach (var propertyName in _propertyChanges)
            {
               this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            }
            _propertyChanges.Clear();
         }
         if (_collectionChangeList.Count > 0)
         {
            var consolidatedChanges = this.GetConsolidatedChanges(_collectionChangeList);
            if (consolidatedChanges != null)
            {
               this.OnCollectionChanged(consolidatedChanges);
            }
            else
            {
               this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            _collectionChangeList.Clear();
         }
      }

      /// <summary>
      /// Returns the lone queued event only when exactly one was queued and it is not a Remove, or
      /// Count is below its OldStartingIndex. Any other case, including an exception, yields null,
      /// which the caller turns into a Reset; for example, AddRange of three items queues three
      /// Adds and so gives null.
      /// </summary>
      NotifyCollectionChangedEventArgs GetConsolidatedChanges(List<NotifyCollectionChangedEventArgs> collectionChangeList)
      {
         try
         {
            // note: seems to be an issue with consolidating changes when this is placed behind a filter
            // currently only going to address single successive item removal producing incorrect behavior
            if(collectionChangeList.Count == 1)
            {
               if (collectionChangeList[0].Action != NotifyCollectionChangedAction.Remove || this.Count < collectionChangeList[0].OldStartingIndex)
               {
                  return collectionChangeList[0];
               }
            }
         }
         catch (Exception)
         {
         }
         return null;
         
      }

      public void AddRange(IEnumerable<T> items)
      {
         using(_monitor.Enter())
         {
            foreach (var item in items)
            {
               base.Add(item);
            }
         }
      }

      public void InsertRange(int pIndex,IEnumerable<T> items)
      {
         using(_monitor.Enter())
         {
            foreach (var item in items)
            {
               // The post-increment keeps source order: inserting a, b at index 2 puts a at 2 and
               // b at 3.
               base.Insert(pIndex++, item);
            }
         }
      }

      public void ResetToRange(IEnumerable<T> items)
      {
         using (_monitor.Enter())
         {
            // Clear queues its own Reset, so a non-empty collection always flushes as a single
            // Reset; starting empty with one item, the lone Add is raised instead.
            if (this.Count > 0)
            {
               this.Clear();
            }

            foreach (var item in items)
            {
               base.Add(item);
            }
         }
      }

      public void RemoveRange(IEnumerable<T> items)
      {
         using(_monitor.Enter())
         {
            foreach (var item in items)
            {
               // Remove returns false for items not present; those are skipped and queue nothing.
               base.Remove(item);
            }
         }
         
      }

      protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
      {
         if (_monitor.IsEntered)
         {
             _collectionChangeList.Add(e);
         }
         else
         {
            base.OnCollectionChanged(e);
         }
      }

      protected override void OnPropertyChanged(PropertyChangedEventArgs e)
      {
         if (_monitor.IsEntered)
         {
            _propertyChanges.Add(e.PropertyName);
         }
         else
         {
            base.OnPropertyChanged(e);
         }
      }
   }
}
