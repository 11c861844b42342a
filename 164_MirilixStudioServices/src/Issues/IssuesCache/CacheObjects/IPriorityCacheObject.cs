/*
 * A cached issue priority keyed by an integer id, with a settable name and rank.
 */
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects
{
    public interface IPriorityCacheObject : IIdentifyable<int>
    {
        string Name { get; set; }
        int Rank { get; set; }
    }
}
