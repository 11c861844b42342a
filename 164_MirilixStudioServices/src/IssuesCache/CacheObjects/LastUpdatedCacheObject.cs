/*
 * SQLite row holding a timestamp as UTC ticks; IssueCache writes it under the fixed Id
 * "last-updated".
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.MarkupCache.CacheObjects;

namespace Mirilix.Studio.Services.IssuesCache.CacheObjects
{
    public class LastUpdatedCacheObject : ILastUpdatedDto
    {
        [PrimaryKey]
        public string Id { get; set; }
        public long? TimestampUtcTicks { get; set; }
    }
}
