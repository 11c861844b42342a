/*
 * Repository for MarkupDto rows keyed by string Id that adds one query for the highest
 * CheckpointUtcTicks in the cache.
 */
using System;
using System.Linq;
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.MarkupCache.CacheObjects;
using Mirilix.Studio.Services.SqliteCache;
// ReSharper disable StyleCop.SA1633

namespace Mirilix.Studio.Services.MarkupCache.Repositories
{
    public class MarkupRepository : Repository<MarkupDto, string>, IMarkupRepository
    {
        public MarkupRepository(SQLiteConnection connection)
            : base(connection)
        {
        }

        /// <summary>
        /// The maximum ignores rows with a null checkpoint, so the result is null when the table is
        /// empty or holds no checkpoints. Every exception is caught and also returns null, so a
        /// caller cannot tell a failed query from an empty cache.
        /// </summary>
        public long? GetLatestCheckpointUtcTicks()
        {
            try
            {
                return Connection.Table<MarkupDto>().Max(x => x.CheckpointUtcTicks);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
