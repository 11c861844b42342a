/*
 * Repository for MarkupLinkDto rows keyed by string Id; on top of the generic base it adds only a
 * lookup of the links that belong to one markup.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.MarkupCache.CacheObjects;
using Mirilix.Studio.Services.SqliteCache;
// ReSharper disable StyleCop.SA1633

namespace Mirilix.Studio.Services.MarkupCache.Repositories
{
    public class MarkupLinkRepository : Repository<MarkupLinkDto, string>, IMarkupLinkRepository
    {
        public MarkupLinkRepository(SQLiteConnection connection)
            : base(connection)
        {
        }

        /// <summary>
        /// Filters on MarkupId through the base's Connection and materialises the matches with
        /// ToList, so a markup without links yields an empty list.
        /// </summary>
        public IList<MarkupLinkDto> GetByMarkupId(string id)
        {
            return Connection.Table<MarkupLinkDto>().Where(l => l.MarkupId == id).ToList();
        }
    }
}
