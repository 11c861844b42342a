/*
 * SQLite row for one priority, keyed by its integer id, which issue rows reference through
 * PriorityId.
 */
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects
{
    public class PriorityCacheObject : IPriorityCacheObject
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Name { get; set; }
        public int Rank { get; set; }
    }
}
