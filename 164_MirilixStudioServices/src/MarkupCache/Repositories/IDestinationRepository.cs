// DestinationRepository implements it and MarkupCacheUnitOfWork.Destinations names it; its callers
// (MarkupCacheUnitOfWork.Complete, Markups' MarkupCache) call only CommitChanges, InsertOrUpdate and GetEntity, all of
// the generic repository over the row DestinationRepository declares.
using Mirilix.Studio.Services.MarkupCache.CacheObjects;
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.MarkupCache.Repositories
{
    public interface IDestinationRepository : IRepository<DestinationDto, string>
    {
    }
}
