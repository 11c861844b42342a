/*
 * Binds the shared SQLite repository base to priority rows keyed by int, matching the PriorityId
 * stored on each issue row.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects;
using Mirilix.Studio.Services.Issues.IssuesCache.DtoConverters;

namespace Mirilix.Studio.Services.Issues.IssuesCache.Repositories
{
	public class PriorityRepository : Mirilix.Studio.Services.SqliteCache.Repository<PriorityCacheObject, int>, IPriorityRepository
	{
		public PriorityRepository(SQLiteConnection connection) : base(connection)
		{
		}
	}
}
