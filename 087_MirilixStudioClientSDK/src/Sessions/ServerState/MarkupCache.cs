/*
 * Keeps markup objects in an SQLite-backed repository keyed by long IDs, and adds a bulk
 * reassignment: one UPDATE statement sets the user and original owner of each listed markup row,
 * run through the base class's TryNTimes with a count of 10.
 */
using System.Collections.Generic;

using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    public class MarkupCache : DataModelRepo<long, MarkupCacheObject>
    {
        public MarkupCache(string dbPath, IStudioLogger logger = null) : base(dbPath, logger) { }


        public void UpdateMarkupUserIds(IEnumerable<long> markupIDs, int newUserId, int originalAuthorId)
        {
            TryNTimes(
                () =>
                {
                    using (var connection = getConnection())
                    {
                        // The ID list is joined into a comma-separated IN clause, so IDs 4 and 9
                        // give MarkupID IN (4,9).
                        var query = $@"UPDATE MarkupCacheObject
                    SET UserID = '{newUserId}',
                        OriginalOwnerID = '{originalAuthorId}'
                    WHERE
                        MarkupID IN ({string.Join(",", markupIDs)});";
                        
                        SQLiteCommand command = connection.CreateCommand(query);
                        command.ExecuteNonQuery();
                    }
                }, 10
            );
        }
    }
}
