/*
 * Groups one repository per cache table over a single SQLite connection, so a caller can change
 * any of the tables and commit them together. Complete wraps every repository's CommitChanges in
 * one RunInTransaction call, in a fixed order from issues through to the last-updated row.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.Issues.IssuesCache.Repositories;
using Mirilix.Studio.Services.IssuesCache.Repositories;

namespace Mirilix.Studio.Services.IssuesCache
{
    public class IssueCacheUnitOfWork
    {
        private SQLiteConnection _connection;

        public IssueCacheUnitOfWork(SQLiteConnection connection)
        {
            // The connection is never disposed here; IssueCache's using block owns it, so a unit
            // of work must not outlive that block.
            _connection = connection;

            Issues = new IssueRepository(connection);
            Statuses = new StatusRepository(connection);
            Priorities = new PriorityRepository(connection);
            Assignees = new AssigneeRepository(connection);
            LastUpdated = new LastUpdatedRepository(connection);
        }

        public IIssueRepository Issues { get; }
        public IStatusRepository Statuses { get; }
        public IPriorityRepository Priorities { get; }
        public IAssigneeRepository Assignees { get; }
        public ILastUpdatedRepository LastUpdated { get; }

        public void Complete()
        {
            _connection.RunInTransaction(() =>
            {
                Issues.CommitChanges();
                Statuses.CommitChanges();
                Priorities.CommitChanges();
                Assignees.CommitChanges();
                LastUpdated.CommitChanges();
            });
        }
    }
}
