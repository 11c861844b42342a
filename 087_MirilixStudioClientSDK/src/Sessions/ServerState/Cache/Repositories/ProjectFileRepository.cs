/*
 * Queries cached project file metadata by sync state. Each call opens its own connection and
 * returns a list that is filled before the connection closes.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Core.Utilities.Studio.Log;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories
{
    public class ProjectFileRepository : DataModelRepo<int, ProjectFileMetadata>
    {
        public ProjectFileRepository(string path, IStudioLogger logger = null) : base(path, logger) { }

        public List<ProjectFileMetadata> GetExcludedFiles()
        {
            using (var conn = getConnection())
            {
                // ToList runs inside the using block, so the query executes while the connection
                // is still open.
                return conn.Table<ProjectFileMetadata>().Where(a => a.SyncState == SyncState.Exclude).ToList();
            }
        }

        public List<ProjectFileMetadata> GetIncludedFiles()
        {
            using (var conn = getConnection())
            {
                return conn.Table<ProjectFileMetadata>().Where(a => a.SyncState == SyncState.Include).ToList();
            }
        }
    }
}
