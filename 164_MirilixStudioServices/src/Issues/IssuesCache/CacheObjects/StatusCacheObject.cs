/*
 * SQLite row for one status, keyed by integer id and referenced by an issue's StatusId; Name stays
 * raw text here.
 */
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects
{
    public class StatusCacheObject : IStatusCacheObject
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Name { get; set; }
        public int Rank { get; set; }
        public string Color { get; set; }
    }
}
