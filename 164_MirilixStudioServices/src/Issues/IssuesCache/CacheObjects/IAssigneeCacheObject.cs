/*
 * A cached assignee keyed by a string id, with a settable email.
 */
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects
{
    public interface IAssigneeCacheObject : IIdentifyable<string>
    {
        string Email { get; set; }
    }
}
