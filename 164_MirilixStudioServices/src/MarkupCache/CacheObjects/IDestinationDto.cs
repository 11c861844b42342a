// The cache row DestinationDto declares it beside IIdentifyable<string>; no caller reads a member through it (the
// repositories key the row by Id), so it adds none.
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.MarkupCache.CacheObjects
{
    public interface IDestinationDto : IIdentifyable<string>
    {
    }
}
