/*
 * An Entity Framework ObjectContext over the legacy database's four entity sets. Each set property
 * creates its ObjectSet on first access and caches it in a field, so later reads such as the
 * Count() calls in Program reuse the same set object, while each enumeration still queries the
 * store. The three constructors differ only in how the connection is supplied, and each one turns
 * on lazy loading so navigation properties load related rows when read.
 */
namespace Mirilix.DbMigrationUtil {
    using System.Data.Objects;
    using System.Data.EntityClient;
    
    public partial class RevuDBEntities : ObjectContext {
    	/// <summary>
    	/// These start null and are filled by their properties on first use.
    	/// </summary>
    	private ObjectSet<PinnedFile> _PinnedFiles;
        private ObjectSet<PinnedFolder> _PinnedFolders;
        private ObjectSet<RecentFile> _RecentFiles;
        private ObjectSet<RecentFileAccess> _RecentFileAccesses;
    
        public RevuDBEntities() : base("name=RevuDBEntities", "RevuDBEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Program uses this overload with an EDM connection string that it builds itself.
        /// </summary>
        public RevuDBEntities(string connectionString) : base(connectionString, "RevuDBEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        public RevuDBEntities(EntityConnection connection) : base(connection, "RevuDBEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        
        public ObjectSet<PinnedFile> PinnedFiles
        {
            get
            {
                // The set is created once per context instance and returned on every later call.
                if (_PinnedFiles == null)
                {
                    _PinnedFiles = CreateObjectSet<PinnedFile>("PinnedFiles");
                }
                return _PinnedFiles;
            }
        }

        public ObjectSet<PinnedFolder> PinnedFolders
        {
            get
            {
                if (_PinnedFolders == null)
                {
                    _PinnedFolders = CreateObjectSet<PinnedFolder>("PinnedFolders");
                }
                return _PinnedFolders;
            }
        }

        public ObjectSet<RecentFile> RecentFiles
        {
            get
            {
                if (_RecentFiles == null)
                {
                    _RecentFiles = CreateObjectSet<RecentFile>("RecentFiles");
                }
                return _RecentFiles;
            }
        }

        public ObjectSet<RecentFileAccess> RecentFileAccesses
        {
            get
            {
                if (_RecentFileAccesses == null)
                {
                    _RecentFileAccesses = CreateObjectSet<RecentFileAccess>("RecentFileAccesses");
                }
                return _RecentFileAccesses;
            }
        }

        #region AddTo Methods

        /// <summary>
        /// The entity is only staged under the named set; nothing is written until SaveChanges is
        /// called on the context.
        /// </summary>
        public void AddToPinnedFiles(PinnedFile pinnedFile)
        {
            base.AddObject("PinnedFiles", pinnedFile);
        }

        public void AddToPinnedFolders(PinnedFolder pinnedFolder)
        {
            base.AddObject("PinnedFolders", pinnedFolder);
        }

        public void AddToRecentFiles(RecentFile recentFile)
        {
            base.AddObject("RecentFiles", recentFile);
        }

        public void AddToRecentFileAccesses(RecentFileAccess recentFileAccess)
        {
            base.AddObject("RecentFileAccesses", recentFileAccess);
        }

        #endregion

    }
}
