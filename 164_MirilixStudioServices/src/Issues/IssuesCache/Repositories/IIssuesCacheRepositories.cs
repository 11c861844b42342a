// Each is the generic repository over the entity and key that its class (IssueRepository, StatusRepository, ...)
// declares; IssueCacheUnitOfWork calls only the IRepository members on them.
using Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects;
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.Issues.IssuesCache.Repositories
{
    public interface IIssueRepository : IRepository<IssueCacheObject, string>
    {
    }

    public interface IStatusRepository : IRepository<StatusCacheObject, int>
    {
    }

    public interface IPriorityRepository : IRepository<PriorityCacheObject, int>
    {
    }

    public interface IAssigneeRepository : IRepository<AssigneeCacheObject, string>
    {
    }
}
