/*
 * Lazily yields the cached metadata of a start folder and all folders below it in pre-order, each
 * folder followed by its whole subtree before its next sibling. Folders are read from the item-ID
 * repository only as the walk reaches them. An uncached start folder yields nothing, and uncached
 * child IDs are skipped. Every GetEnumerator call starts a new walk.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Studio.Client.Cache.Services
{
    public class ProjectFolderMetadataDepthFirstIterator : IEnumerable<ProjectFolderMetadata>
    {
        private readonly IHostnameProvider hostnameProvider;
        private readonly SDK.IRepository<int, ProjectFolderMetadata> m_oProjectItemSyncCache;
        private readonly string                       m_oUserEmail;
        private readonly string                       m_oPublicProjectID;
        private readonly int                          m_oItemID;

        public ProjectFolderMetadataDepthFirstIterator(IHostnameProvider hostnameProvider, SDK.IRepository<int, ProjectFolderMetadata> pProjectItemSyncCache, string pUserEmail, string pPublicProjectID, int pItemID)
        {
            this.hostnameProvider = hostnameProvider;
            m_oProjectItemSyncCache = pProjectItemSyncCache;
            m_oUserEmail = pUserEmail;
            m_oPublicProjectID = pPublicProjectID;
            m_oItemID = pItemID;
        }

        public IEnumerator<ProjectFolderMetadata> GetEnumerator()
        {
            var root = m_oProjectItemSyncCache.Retrieve(m_oItemID);
            if (root == null)
            {
                yield break;
            }

            var stack = new Stack<ProjectFolderMetadata>();
            stack.Push(root);

            while (stack.Any())
            {
                var current = stack.Pop();

                yield return current;

                // Reversing before pushing makes the first-listed child pop first: children [1, 2,
                // 3] are pushed 3, 2, 1, so 1 and its subtree come out before 2. LoadTree relies
                // on this order and stops at the first match.
                foreach (var folderID in current.GetProjectFolderIDs().Reverse())
                {
                    var folderMetadata = m_oProjectItemSyncCache.Retrieve(folderID);
                    if (folderMetadata != null)
                    {
                        stack.Push(folderMetadata);
                    }
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
