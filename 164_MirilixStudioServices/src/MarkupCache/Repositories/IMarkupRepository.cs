/*
 * Repository of cached markups keyed by a string id; it reports the latest checkpoint as nullable
 * UTC ticks.
 */
using Mirilix.Studio.Services.MarkupCache.CacheObjects;
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.MarkupCache.Repositories
{
    public interface IMarkupRepository : IRepository<MarkupDto, string>
    {
        long? GetLatestCheckpointUtcTicks();
    }
}
