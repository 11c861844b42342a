using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK
{
    // these bizarre interfaces are everywhere to allow weird generic series of configurations while still providing access and modification.

    /// <summary>
    /// Represents a repository that allows full listing
    /// </summary>
    public interface IRepositoryAll<in TKey, TMetadata> : IRepository<TKey, TMetadata>, IRepository
    {
        /// <summary>
        /// Delete all entries in the repository
        /// </summary>
        new void DeleteAll();

        /// <summary>
        /// Returns every stored entry as a new list.
        /// </summary>
        List<TMetadata> RetrieveAll();

        /// <summary>
        /// Runs a raw query string against the store and maps the rows to metadata.
        /// </summary>
        List<TMetadata> Query(string pQuery);

        /// <summary>
        /// Saves a collection of new data
        /// </summary>
        void CreateOrReplace(IEnumerable<TMetadata> metadata);

        /// <summary>
        /// Deletes a collection of data using the primary keys
        /// </summary>
        void Delete(IEnumerable<TKey> keys);
    }
}
