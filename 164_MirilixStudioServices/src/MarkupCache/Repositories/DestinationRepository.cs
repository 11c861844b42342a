/*
 * Repository for DestinationDto rows keyed by string Id. It adds nothing to the generic Repository
 * base, which works on the SQLiteConnection it is given.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.MarkupCache.CacheObjects;
using Mirilix.Studio.Services.SqliteCache;
// ReSharper disable StyleCop.SA1633

namespace Mirilix.Studio.Services.MarkupCache.Repositories
{
    public class DestinationRepository : Repository<DestinationDto, string>, IDestinationRepository
    {
        public DestinationRepository(SQLiteConnection connection)
            : base(connection)
        {
        }
    }
}
