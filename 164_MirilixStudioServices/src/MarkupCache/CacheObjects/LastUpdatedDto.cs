/*
 * Cache row keyed by a string Id that holds an optional UTC tick count; null means no timestamp is
 * stored.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.MarkupCache.CacheObjects
{
    public class LastUpdatedDto : ILastUpdatedDto, IIdentifyable<string>
    {
        [PrimaryKey]
        public string Id { get; set; }

        public long? TimestampUtcTicks { get; set; }
    }
}
