/*
 * Binds the shared SQLite repository base to assignee rows keyed by string, over a connection
 * supplied by the caller; IssueCacheUnitOfWork creates one per connection.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects;
using Mirilix.Studio.Services.Issues.IssuesCache.DtoConverters;

namespace Mirilix.Studio.Services.Issues.IssuesCache.Repositories
{
    public class AssigneeRepository : Mirilix.Studio.Services.SqliteCache.Repository<AssigneeCacheObject, string>, IAssigneeRepository
    {
        public AssigneeRepository(SQLiteConnection connection) : base(connection)
        {
        }
    }
}
