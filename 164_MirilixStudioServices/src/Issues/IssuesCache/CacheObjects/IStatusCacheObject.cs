/*
 * A cached issue status keyed by an integer id, with a settable name, rank and color.
 */
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects
{
    public interface IStatusCacheObject : IIdentifyable<int>
    {
        string Name { get; set; }
        int Rank { get; set; }
        string Color { get; set; }
    }
}
