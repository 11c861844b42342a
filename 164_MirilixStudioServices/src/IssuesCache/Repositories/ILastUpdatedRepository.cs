// ILastUpdatedRepository is the generic repository over the row that LastUpdatedRepository declares; IssueCache
// calls only InsertOrUpdate and CommitChanges on it.
using Mirilix.Studio.Services.IssuesCache.CacheObjects;
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.IssuesCache.Repositories
{
    public interface ILastUpdatedRepository : IRepository<LastUpdatedCacheObject, string>
    {
    }
}
