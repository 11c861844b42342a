/*
 * Groups the four markup cache repositories over one SQLite connection so their pending changes
 * are written together. The constructor builds every repository on the same connection it keeps
 * for itself. Callers queue changes through the repository properties and then call Complete,
 * which runs each repository's CommitChanges, in the order markups, links, destinations,
 * last-updated, inside a single RunInTransaction call.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Studio.Services.MarkupCache.Repositories;

namespace Mirilix.Studio.Services.MarkupCache
{
    public class MarkupCacheUnitOfWork
    {
        private SQLiteConnection _connection;
        public MarkupCacheUnitOfWork(SQLiteConnection connection)
        {
            _connection = connection;
            Markups = new MarkupRepository(connection);
            MarkupLinks = new MarkupLinkRepository(connection);
            Destinations = new DestinationRepository(connection);
            LastUpdated = new LastUpdatedRepository(connection);
        }

        public IMarkupRepository Markups { get; }
        public IMarkupLinkRepository MarkupLinks { get; }
        public IDestinationRepository Destinations { get; }
        public ILastUpdatedRepository LastUpdated { get; }

        public void Complete()
        {
            _connection.RunInTransaction(() =>
            {
                Markups.CommitChanges();
                MarkupLinks.CommitChanges();
                Destinations.CommitChanges();
                LastUpdated.CommitChanges();
            });
        }
    }
}
