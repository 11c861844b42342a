namespace Mirilix.Studio.Client.Cache.Repositories
{
    using System;

    using Mirilix.Core.Utilities.Studio.Log;
    using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;

    /// <summary>
    /// Opens the folder and file tables of one project's items database for a user; both tables
    /// live in the same database file.
    /// </summary>
    public class ProjectItemRepositoryFactory
    {
        private readonly Func<string, string, string> m_oDatabasePathFor;
        private readonly IStudioLogger m_oLogger;

        /// <param name="pDatabasePathFor">Gives the database path for a user e-mail and a public project ID.</param>
        public ProjectItemRepositoryFactory(Func<string, string, string> pDatabasePathFor, IStudioLogger pLogger)
        {
            m_oDatabasePathFor = pDatabasePathFor;
            m_oLogger = pLogger;
        }

        public ProjectFolderRepository GetFolderRepo(string userEmail, string publicProjectID)
        {
            return new ProjectFolderRepository(m_oDatabasePathFor(userEmail, publicProjectID), m_oLogger);
        }

        public ProjectFileRepository GetFileRepo(string userEmail, string publicProjectID)
        {
            return new ProjectFileRepository(m_oDatabasePathFor(userEmail, publicProjectID), m_oLogger);
        }
    }
}
