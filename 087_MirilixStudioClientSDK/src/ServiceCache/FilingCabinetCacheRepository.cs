using System;
using System.IO;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;
using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Studio.Client.SDK.ServiceCache
{
    /// <summary>
    ///     Filing Cabinet data storage.
    /// </summary>
    /// <remarks>
    ///     Encapsulates the SQLite database and individual repository connections.
    ///     Each repository has its own connection.  The approach avoids marshalling all repository access
    ///     through the same connection but means we need to be careful to not cross the streams.  This
    ///     is true both for the listed repositories as well as transaction handling between repositories.
    /// </remarks>
    internal class FilingCabinetCacheRepository
    {
        #region Constructors
        
        /// <summary>
        /// Builds one database file under the root folder and opens four repositories on it, each
        /// with its own connection, so a transaction on one repository does not cover writes made
        /// through another.
        /// </summary>
        public FilingCabinetCacheRepository(string repositoryRootPath, IStudioLogger logger = null)
        {
            // ArgumentException is thrown with the parameter name as its message, not as
            // ParamName.
            if (string.IsNullOrWhiteSpace(repositoryRootPath))
                throw new ArgumentException(nameof(repositoryRootPath));

            // E.g. DB_VERSION 1 gives "filing_cabinet_data_v1.db"; raising the version makes a new
            // file, so the old cache is ignored rather than migrated.
            string databaseName = string.Format(DB_FILENAME, DB_VERSION);
            RepositoryFilePath = Path.Combine(repositoryRootPath, databaseName);
            // The file source is opened here but never read by this class.
            RepositoryFileSource = 
                UtilitiesFactory.Worker.CreateFileSourceFactory().Create(RepositoryFilePath, false);
            
            DisciplineLookup = new DataModelRepo<int, DrawingDisciplineInfo>(RepositoryFilePath, logger);
            DrawingSheetVersionLookup = new DataModelRepo<string,DrawingSheetVersionInfo>(RepositoryFilePath,logger);
            BatchLookup = new DataModelRepo<string, BatchInfo>(RepositoryFilePath, logger);
            CheckpointLookup = new DataModelRepo<CheckPointTarget, DrawingCheckpointInfo>(RepositoryFilePath, logger);
        }

        #endregion

        #region DataModelTables

        /// <summary>
        ///     The full path to the repository cache file.
        /// </summary>
        public string RepositoryFilePath { get; }

        private IFileSource RepositoryFileSource { get; }

        /// <summary>
        ///     Drawing discipline lookup during SQL query construction.
        /// </summary>
        public DataModelRepo<int, DrawingDisciplineInfo> DisciplineLookup { get; }

        /// <summary>
        ///     SQL repository for drawing sheet version metadata.
        /// </summary>
        public DataModelRepo<string, DrawingSheetVersionInfo> DrawingSheetVersionLookup { get; }

        /// <summary>
        ///     Batch look up.
        /// </summary>
        public DataModelRepo<string, BatchInfo> BatchLookup { get; }

        public DataModelRepo<CheckPointTarget, DrawingCheckpointInfo> CheckpointLookup { get; }
        #endregion

        #region Impl

        /// <summary>
        ///     Incremented when the data model changes in any way.
        /// </summary>
        private const int DB_VERSION = 1;

        /// <summary>
        ///     Database is stored outside specific project decendants, based on configuration
        /// </summary>
        private const string DB_FILENAME = "filing_cabinet_data_v{0}.db";

        #endregion
    }
}
