using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    /// <summary>
    /// Hands out one reader/writer lock per key, made the first time the key is asked for, so the
    /// reads and writes of one document's stored items wait for each other while other documents
    /// go on.
    /// </summary>
    public class StorageLocker<TKey>
    {
        private readonly ConcurrentDictionary<TKey, ReaderWriterLockSlim> locks = new ConcurrentDictionary<TKey, ReaderWriterLockSlim>();

        /// <summary>
        /// Every call for the same key returns the same lock. It allows recursion, so a holder of
        /// the write lock may also read.
        /// </summary>
        public Task<ReaderWriterLockSlim> GetLock(TKey key)
        {
            return Task.FromResult(locks.GetOrAdd(key, _ => new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion)));
        }
    }
}
