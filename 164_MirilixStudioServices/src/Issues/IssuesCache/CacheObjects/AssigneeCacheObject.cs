/*
 * SQLite row for an assignee, keyed by name identifier; issues find it through AssignedTo.
 */
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects
{
    public class AssigneeCacheObject : IAssigneeCacheObject
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string Email { get; set; }
    }
}
