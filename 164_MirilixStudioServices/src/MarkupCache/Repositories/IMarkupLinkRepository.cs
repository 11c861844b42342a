/*
 * Repository of cached markup links keyed by a string id, adding a lookup of the links that belong
 * to one markup.
 */
using System.Collections.Generic;
using Mirilix.Studio.Services.MarkupCache.CacheObjects;
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.MarkupCache.Repositories
{
    public interface IMarkupLinkRepository : IRepository<MarkupLinkDto, string>
    {
        IList<MarkupLinkDto> GetByMarkupId(string id);
    }
}
