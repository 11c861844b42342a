/*
 * Lazily yields the cached metadata of a start folder and every folder below it in level order.
 * Each folder is read from an item-ID repository only when the walk reaches it. An uncached start
 * folder yields nothing, and a child ID with no cached metadata is skipped together with its
 * subtree. Each GetEnumerator call starts a fresh walk.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Studio.Client.Cache.Services
{
    public class ProjectFolderMetadataBreadthFirstIterator : IEnumerable<ProjectFolderMetadata>
    {
        private readonly IHostnameProvider hostnameProvider;
        private readonly IRepository<int, ProjectFolderMetadata> m_oRepository;
        private readonly string                       m_oUserEmail;
        private readonly string                       m_oPublicProjectID;
        private readonly int                          m_oItemID;

        public ProjectFolderMetadataBreadthFirstIterator(IHostnameProvider hostnameProvider, IRepository<int, ProjectFolderMetadata> pRepository, string pUserEmail, string pPublicProjectID, int pItemID)
        {
            this.hostnameProvider = hostnameProvider;
            m_oRepository = pRepository;
            m_oUserEmail = pUserEmail;
            m_oPublicProjectID = pPublicProjectID;
            m_oItemID = pItemID;
        }

        public IEnumerator<ProjectFolderMetadata> GetEnumerator()
        {
            var root = m_oRepository.Retrieve(m_oItemID);
            if (root == null)
            {
                yield break;
            }

            var queue = new Queue<ProjectFolderMetadata>();
            queue.Enqueue(root);

            while (queue.Any())
            {
                var current = queue.Dequeue();

                // Yielded before its children are fetched, so a consumer that stops here never
                // retrieves them.
                yield return current;

                // Children go to the back of the queue, so a root with [1, 2], where 1 holds [3],
                // gives root, 1, 2, 3.
                foreach (var folderID in current.GetProjectFolderIDs())
                {
                    var folderMetadata = m_oRepository.Retrieve(folderID);
                    if (folderMetadata != null)
                    {
                        queue.Enqueue(folderMetadata);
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
