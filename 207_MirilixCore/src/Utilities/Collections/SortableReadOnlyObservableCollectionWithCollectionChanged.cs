/*
 * A read-only view that can still reorder its RangeObservableCollection source. Sort copies the
 * items, sorts the copy with the comparison and writes it back through ResetToRange, so listeners
 * see a Reset rather than per-item events. Move forwards directly to the source.
 */
namespace Mirilix.Core.Utilities.Collections
{
  using System;
  using System.Linq;

  public class SortableReadOnlyObservableCollectionWithCollectionChanged<T> : ReadOnlyObservableCollectionWithCollectionChanged<T>
  {
    private readonly RangeObservableCollection<T> _sourceCollection;
    public SortableReadOnlyObservableCollectionWithCollectionChanged(RangeObservableCollection<T> list) : base(list) 
    {
      _sourceCollection = list;
    }

    public void Sort(Comparison<T> comparison)
    {
      var sortedList = _sourceCollection.ToList();
      sortedList.Sort(comparison);
      _sourceCollection.ResetToRange(sortedList);
    }

    public virtual void Move(int oldIndex, int newIndex)
    {
      _sourceCollection.Move(oldIndex, newIndex);
    }
  }
}
