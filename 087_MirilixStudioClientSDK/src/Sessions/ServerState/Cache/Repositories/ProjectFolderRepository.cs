/*
 * Reads cached folder metadata by sync state and decides whether a folder is included or lies
 * above any included folder or file. HasIncludedItems gets its included files from the file
 * repository passed to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Core.Utilities.Studio.Log;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories
{
    public class ProjectFolderRepository : DataModelRepo<int, ProjectFolderMetadata>
    {
        public ProjectFolderRepository(string dbPath, IStudioLogger logger = null) : base(dbPath, logger) { }

        public List<ProjectFolderMetadata> GetIncludedFolders()
        {
            using (var conn = getConnection())
            {
                return conn.Table<ProjectFolderMetadata>().Where(a => a.SyncState == SyncState.Include).ToList();
            }
        }

        public List<ProjectFolderMetadata> GetExcludedFolders()
        {
            using (var conn = getConnection())
            {
                return conn.Table<ProjectFolderMetadata>().Where(a => a.SyncState == SyncState.Exclude).ToList();
            }
        }

        public bool HasIncludedItems(int itemId, ProjectFileRepository fileRepo)
        {
            List<ProjectFolderMetadata> includedFolders = GetIncludedFolders();

            // Check if the desired folderId is included
            if (includedFolders.Any(a => a.ID == itemId))
            {
                return true;
            }

            // Check if the folder is an ancestor of any included folder or file
            List<ProjectFileMetadata> includedFiles = fileRepo.GetIncludedFiles();
            // The first frontier is the parent folders of every included folder and file.
            List<int> toVisit = includedFolders
                .Select(a => a.ParentFolderID)
                .Union(includedFiles.Select(a => a.ParentFolderID))
                .Distinct().ToList();
            HashSet<int> visited = new HashSet<int>();

            using (var conn = getConnection())
            {
                while (toVisit.Any())
                {
                    if (toVisit.Contains(itemId))
                        return true;

                    // One query loads each level of the frontier; an ID with no matching row drops
                    // out here.
                    List<ProjectFolderMetadata> parentFolders = conn.Table<ProjectFolderMetadata>().Where(a => toVisit.Contains(a.ID)).ToList();

                    foreach (int id in toVisit)
                        visited.Add(id);
                    toVisit.Clear();
                    // A parent ID of 0 ends a branch. Example: a file in folder 7, whose parent is
                    // 3, whose parent is 0, gives the frontiers [7], then [3]; so
                    // HasIncludedItems(3) returns true on the second pass.
                    toVisit = parentFolders.Select(a => a.ParentFolderID).Where(a => a != 0).ToList();
                }
            }
            return false;
        }
    }
}
