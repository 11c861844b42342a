using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// An async repository of elements by key that can also be walked through, element by element.
    /// </summary>
    public interface IAsyncEnumerableRepository<in TKey, TMetadata> : IAsyncRepository<TKey, TMetadata>, IEnumerable<TMetadata>
    {
    }
}
