/*
 * Binds the shared SQLite repository base to status rows keyed by int, which issues reference
 * through StatusId.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects;

namespace Mirilix.Studio.Services.Issues.IssuesCache.Repositories
{
	public class StatusRepository : Mirilix.Studio.Services.SqliteCache.Repository<StatusCacheObject, int>, IStatusRepository
	{
		public StatusRepository(SQLiteConnection connection) : base(connection)
		{
		}
	}
}
