// ILastUpdatedDto's members are the two that its row classes (LastUpdatedCacheObject, LastUpdatedDto) carry;
// the repositories key the row by Id.
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.MarkupCache.CacheObjects
{
    public interface ILastUpdatedDto : IIdentifyable<string>
    {
        long? TimestampUtcTicks { get; }
    }
}
