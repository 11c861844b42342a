/*
 * Lets a caller fetch the user's projects, pick which of them to migrate, or record that migration
 * was skipped. LoadProjects signs in with the stored user name and temporary password, asks the
 * data service for the user's projects, and hands the parsed list to ProjectsLoadedEvent
 * subscribers. ScheduleItem and UnscheduleItem edit one shared set of chosen projects and raise
 * ScheduledProjectsChangedEvent after each edit. SkipMigration only writes a line to the
 * migrator's log.
 */
namespace Mirilix.Windows.Tabs.Studio.Models
{
    using Mirilix.Studio.Client;
    using Mirilix.Studio.Client.Cache.Migration;
    using Mirilix.Studio.Client.Serialization;
    using Mirilix.Studio.Client.StudioServiceReference;
    using Mirilix.Studio.Data.ResponseObjects;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

    /// <summary>
    /// Data storage class for the migration options.
    /// </summary>
    public class MigrationOptionsModel : IMigrationOptionsModel, IModel
    {
        #region Fields
        // Backing fields
        private readonly IDataService m_oDataService;
        private readonly ICredentialsProvider m_oCredentials;
        private readonly IMigrator m_oMigrator;
        /// <summary>
        /// As a set, it keeps one entry per project under the Project type's equality, so
        /// scheduling the same project twice stores it once.
        /// </summary>
        private readonly ISet<Mirilix.Studio.Data.ResponseObjects.Project> m_oScheduledProjects;
        #endregion Fields

        #region Events
        /// <inheritdoc/>
        public event EventHandler<Mirilix.Windows.Tabs.Studio.ItemsLoadedEventArgs<Mirilix.Studio.Data.ResponseObjects.Project>> ProjectsLoadedEvent = delegate { };

        /// <inheritdoc/>
        public event EventHandler<EventArgs> ScheduledProjectsChangedEvent = delegate { };
        #endregion Events

        #region Constructors
        /// <summary>
        /// Constructs a new MigrationOptionsModel.
        /// </summary>
        /// <param name="pDataService">The <see cref="IDataService"/> to use.</param>
        /// <param name="pCredentials">The <see cref="ICredentialsProvider"/> to use.</param>
        /// <param name="pMigrator">The <see cref="IMigrator"/> to use.</param>
        public MigrationOptionsModel(IDataService pDataService, ICredentialsProvider pCredentials, IMigrator pMigrator)
        {
            this.m_oDataService = pDataService;
            this.m_oCredentials = pCredentials;
            this.m_oMigrator = pMigrator;
            this.m_oScheduledProjects = new HashSet<Mirilix.Studio.Data.ResponseObjects.Project>();
        }
        #endregion Constructors

        /// <inheritdoc/>
        public void LoadProjects()
        {
            int iErrorCode = 0;
            // The token must come first because the project query below is made with it; failure
            // is reported through the out error code, not by an exception.
            var sUserToken = m_oDataService.GetUserToken(out iErrorCode, m_oCredentials.UserName, m_oCredentials.TempPassword);

            // Any nonzero code stops the load at once and is passed on inside a StudioException,
            // so no event is raised.
            if (iErrorCode != 0)
            {
                throw new Mirilix.Core.Utilities.Collaboration.StudioException(iErrorCode);
            }

            // The same error variable is reused; the token call's code has already been checked,
            // so overwriting it is harmless.
            var sProjectsSerialized = m_oDataService.GetProjectsJoined(out iErrorCode, sUserToken);

            if (iErrorCode != 0)
            {
                throw new Mirilix.Core.Utilities.Collaboration.StudioException(iErrorCode);
            }

            var oProjects = Serializer.DeserializeObjectFromXML<MirilixCollaborationResponse>(sProjectsSerialized);

            // A null result means the XML did not deserialize, and no event is raised.
            if (oProjects == null)
            {
                throw new InvalidOperationException();
            }

            // ToList gives subscribers a list of their own.
            ProjectsLoadedEvent(this, new Mirilix.Windows.Tabs.Studio.ItemsLoadedEventArgs<Mirilix.Studio.Data.ResponseObjects.Project>(oProjects.Projects.ToList()));
        }

        /// <inheritdoc/>
        public IEnumerable<Mirilix.Studio.Data.ResponseObjects.Project> GetAllScheduledItems()
        {
            // Returning a new list means later scheduling changes do not alter what a caller
            // already holds.
            return m_oScheduledProjects.ToList();
        }

        /// <inheritdoc/>
        public void ScheduleItem(Mirilix.Studio.Data.ResponseObjects.Project project)
        {
            m_oScheduledProjects.Add(project);
            // The event is raised even when the project was already scheduled and the set did not
            // change.
            ScheduledProjectsChangedEvent(this, EventArgs.Empty);
        }

        /// <inheritdoc/>
        public void UnscheduleItem(Mirilix.Studio.Data.ResponseObjects.Project project)
        {
            m_oScheduledProjects.Remove(project);
            // The event is raised even when the project was not scheduled and nothing was removed.
            ScheduledProjectsChangedEvent(this, EventArgs.Empty);
        }
        /// <inheritdoc/>
        public void SkipMigration() => m_oMigrator.AppendToMigrationLog(Properties.Resources.StrMigrationSkipped);
    }
}
