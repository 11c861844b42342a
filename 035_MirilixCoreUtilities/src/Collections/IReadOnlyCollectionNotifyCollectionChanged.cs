using System.Collections.Generic;
using System.Collections.Specialized;

namespace Mirilix.Core.Utilities.Collections
{
    /// <summary>
    /// A read-only collection that raises CollectionChanged (RangeObservableCollectionKeyed is one;
    /// view models hand it out for binding).
    /// </summary>
    public interface IReadOnlyCollectionNotifyCollectionChanged<out T> : IReadOnlyCollection<T>, INotifyCollectionChanged
    {
    }
}
