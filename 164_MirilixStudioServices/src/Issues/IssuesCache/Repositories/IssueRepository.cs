/*
 * Binds the shared SQLite repository base to issue rows keyed by their string id; all behavior
 * comes from the base.
 */
using Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects;
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Studio.Services.Issues.IssuesCache.Repositories
{
	public class IssueRepository : Mirilix.Studio.Services.SqliteCache.Repository<IssueCacheObject, string>, IIssueRepository
	{
		public IssueRepository(SQLiteConnection connection) : base(connection)
		{
		}
	}
}
