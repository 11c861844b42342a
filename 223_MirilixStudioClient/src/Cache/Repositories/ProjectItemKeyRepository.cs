namespace Mirilix.Studio.Client.Cache.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The items of one user's project in a store that holds the items of every project, keyed by
    /// ProjectItemKey: read and written by item ID, as the project item tables are.
    /// </summary>
    public class ProjectItemKeyRepository<TMetadata> : SDK.IRepository<int, TMetadata>
        where TMetadata : class
    {
        private readonly IHostnameProvider hostnameProvider;
        private readonly IRepository<ProjectItemKey, TMetadata> repository;
        private readonly string userEmail;
        private readonly string publicProjectID;
        private readonly Func<IEnumerable<int>> projectItemIDs;

        /// <param name="pProjectItemIDs">Gives the IDs of the project's items in the store, which DeleteAll removes.</param>
        public ProjectItemKeyRepository(IHostnameProvider pHostnameProvider, IRepository<ProjectItemKey, TMetadata> pRepository,
                                        string pUserEmail, string pPublicProjectID, Func<IEnumerable<int>> pProjectItemIDs)
        {
            this.hostnameProvider = pHostnameProvider;
            this.repository = pRepository;
            this.userEmail = pUserEmail;
            this.publicProjectID = pPublicProjectID;
            this.projectItemIDs = pProjectItemIDs;
        }

        private ProjectItemKey Key(int itemID)
        {
            return new ProjectItemKey(this.hostnameProvider, this.userEmail, this.publicProjectID, itemID);
        }

        public void CreateOrReplace(int key, TMetadata metadata)
        {
            var itemKey = this.Key(key);
            if (this.repository.Retrieve(itemKey) == null)
            {
                this.repository.Create(itemKey, metadata);
            }
            else
            {
                this.repository.Update(itemKey, metadata);
            }
        }

        public TMetadata Retrieve(int key)
        {
            return this.repository.Retrieve(this.Key(key));
        }

        public void Update(int key, TMetadata metadata)
        {
            this.repository.Update(this.Key(key), metadata);
        }

        public void Delete(int key)
        {
            this.repository.Delete(this.Key(key));
        }

        public void DeleteAll()
        {
            // The IDs are taken first, because deleting folders ends the walk that finds them.
            foreach (int itemID in this.projectItemIDs().ToList())
            {
                this.Delete(itemID);
            }
        }
    }
}
