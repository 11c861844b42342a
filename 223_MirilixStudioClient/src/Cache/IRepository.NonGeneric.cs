// The non-generic base that IRepository<TKey, TMetadata> names; nothing calls a member of it, so it has none.
namespace Mirilix.Studio.Client.Cache
{
	/// <summary>
	/// Common base of the cache's repositories, whatever their key and metadata types.
	/// </summary>
	public interface IRepository
	{
	}
}
