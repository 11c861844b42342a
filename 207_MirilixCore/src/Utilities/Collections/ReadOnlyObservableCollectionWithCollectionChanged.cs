/*
 * Exposes ReadOnlyObservableCollection's protected CollectionChanged as a public event by
 * forwarding add and remove to its explicit INotifyCollectionChanged implementation, so callers
 * can subscribe without casting.
 */
namespace Mirilix.Core.Utilities.Collections
{
   using System.Collections.ObjectModel;
   using System.Collections.Specialized;

   public class ReadOnlyObservableCollectionWithCollectionChanged<T> : ReadOnlyObservableCollection<T>
   {
      public ReadOnlyObservableCollectionWithCollectionChanged(ObservableCollection<T> list) : base(list) { }

      public new event NotifyCollectionChangedEventHandler CollectionChanged
      {
         add
         {
            ((INotifyCollectionChanged)this).CollectionChanged += value;
         }
         remove
         {
            ((INotifyCollectionChanged)this).CollectionChanged -= value;
         }
      }
   }
}
