// LastUpdatedRepository implements it and MarkupCacheUnitOfWork.LastUpdated names it; its callers
// (MarkupCacheUnitOfWork.Complete, Markups' MarkupCache) call only CommitChanges and InsertOrUpdate, both of
// the generic repository over the row LastUpdatedRepository declares.
using Mirilix.Studio.Services.MarkupCache.CacheObjects;
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.MarkupCache.Repositories
{
    public interface ILastUpdatedRepository : IRepository<LastUpdatedDto, string>
    {
    }
}
