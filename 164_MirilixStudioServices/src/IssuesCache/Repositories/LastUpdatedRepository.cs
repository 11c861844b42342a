/*
 * Binds the shared SQLite repository base to last-updated rows keyed by string, such as the fixed
 * "last-updated" key.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.IssuesCache.CacheObjects;
using Mirilix.Studio.Services.SqliteCache;

namespace Mirilix.Studio.Services.IssuesCache.Repositories
{
	public class LastUpdatedRepository : Repository<LastUpdatedCacheObject, string>, ILastUpdatedRepository
	{
		public LastUpdatedRepository(SQLiteConnection connection) : base(connection)
		{
		}
	}
}
