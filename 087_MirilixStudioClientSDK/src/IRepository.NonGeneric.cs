// IRepository<TKey, TMetadata> (src/IRepository.cs) and IRepositoryAll (src/IRepositoryAll.cs) derive from it;
// IRepositoryAll's "new void DeleteAll()" hides its one member, so it has that member only.
namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Common base of the SDK's repositories, whatever their key and metadata types.
    /// </summary>
    public interface IRepository
    {
        /// <summary>
        /// Delete all entries in the repository
        /// </summary>
        void DeleteAll();
    }
}
