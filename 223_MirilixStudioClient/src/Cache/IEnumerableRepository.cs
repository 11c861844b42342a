using System.Collections.Generic;

namespace Mirilix.Studio.Client.Cache
{
	/// <summary>
	/// A repository of elements by key that can also be walked through, element by element.
	/// </summary>
	public interface IEnumerableRepository<TElementKey, TMetadata> : IRepository<TElementKey, TMetadata>, IEnumerable<TMetadata>
	{
	}
}
