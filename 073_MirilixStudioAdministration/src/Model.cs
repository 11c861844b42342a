/*
 * Gathers the editable administration settings into one object made of per-area sub-models, each
 * created once in the constructor and never replaced because their setters are private. Load fills
 * them in two steps. LoadLocalSettings reads the local XML settings: connection string, service
 * account, hostname and certificate thumbprint. LoadDatabaseSettings then copies values from
 * Data.GlobalSettings into the emailer, session manager, portal, notifier, job queue, session
 * option and purge sub-models. When the local settings cannot be read, Load throws before the
 * database step runs.
 */
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Mirilix.Studio.Administration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Management;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Administration.Models;

namespace Mirilix.Studio.Administration
{
    public class Model
    {
        /// <summary>
        /// The only value held directly on Model rather than in a sub-model; it is filled from the
        /// local settings file and, unlike the sub-model properties, callers can also replace it.
        /// </summary>
        private string _hostname;
        private ConnectionStringModel _connectionStringModel;
        private EmailAccountModel _emailConfigModel;
        private SessionManagerServiceConfigModel _sessionManagerConfigModel;
        private PortalConfigModel _portalConfigModel;
        private UserNotifierServiceConfigModel _userNotifierConfigModel;
        private StudioSessionOptionsModel _studioSessionOptionsModel;
        private CertificateConfigModel _certificateConfigModel;
        private JobQueueConfigModel _jobQueueConfigModel;
        private PurgeDeletedProjectsConfigModel _purgeDeletedProjectsConfigModel;

        /// <summary>
        /// Creating every sub-model up front lets the Load methods write straight into them without
        /// null checks. No other code path assigns these properties, so a reference obtained once
        /// keeps seeing values from later loads.
        /// </summary>
        public Model()
        {
            ConnectionStringModel = new ConnectionStringModel();
            EmailerServiceConfigModel = new EmailAccountModel();
            SessionManagerServiceConfigModel = new SessionManagerServiceConfigModel();
            PortalConfigModel = new PortalConfigModel();
            UserNotifierServiceConfigModel = new UserNotifierServiceConfigModel();
            StudioSessionOptionsModel = new StudioSessionOptionsModel();
            CertificateConfigModel = new CertificateConfigModel();
            JobQueueConfigModel = new JobQueueConfigModel();
            PurgeDeletedProjectsConfigModel = new PurgeDeletedProjectsConfigModel();
        }

        public string Hostname
        {
            get { return _hostname; }
            set { _hostname = value; }
        }

        /// <summary>
        /// The private setter applies to all nine sub-model properties: outside code can edit their
        /// contents but cannot swap the objects.
        /// </summary>
        public ConnectionStringModel ConnectionStringModel
        {
            get { return _connectionStringModel; }
            private set { _connectionStringModel = value; }
        }

        public EmailAccountModel EmailerServiceConfigModel
        {
            get { return _emailConfigModel; }
            private set { _emailConfigModel = value; }
        }

        public SessionManagerServiceConfigModel SessionManagerServiceConfigModel
        {
            get { return _sessionManagerConfigModel; }
            private set { _sessionManagerConfigModel = value; }
        }

        public PortalConfigModel PortalConfigModel
        {
            get { return _portalConfigModel; }
            private set { _portalConfigModel = value; }
        }

        public UserNotifierServiceConfigModel UserNotifierServiceConfigModel
        {
            get { return _userNotifierConfigModel; }
            private set { _userNotifierConfigModel = value; }
        }

        public StudioSessionOptionsModel StudioSessionOptionsModel
        {
            get { return _studioSessionOptionsModel; }
            private set { _studioSessionOptionsModel = value; }
        }

        public CertificateConfigModel CertificateConfigModel
        {
            get { return _certificateConfigModel; }
            private set { _certificateConfigModel = value; }
        }

        public JobQueueConfigModel JobQueueConfigModel
        {
            get { return _jobQueueConfigModel; }
            private set { _jobQueueConfigModel = value; }
        }

        public PurgeDeletedProjectsConfigModel PurgeDeletedProjectsConfigModel
        {
            get { return _purgeDeletedProjectsConfigModel; }
            private set { _purgeDeletedProjectsConfigModel = value; }
        }

        /// <summary>
        /// Local settings come first; if they cannot be read, the FileNotFoundException propagates
        /// and no database values are copied.
        /// </summary>
        public void Load()
        {
            LoadLocalSettings();
            LoadDatabaseSettings();
        }

        /// <summary>
        /// Copies each value one to one from Data.GlobalSettings with no validation or conversion,
        /// overwriting whatever the sub-models held, so calling it again discards unsaved edits. It
        /// does not touch ConnectionStringModel, Hostname or CertificateConfigModel, and it can be
        /// called on its own to refresh only the database-backed settings.
        /// </summary>
        public void LoadDatabaseSettings()
        {
            // Settings from Studio Database
            EmailerServiceConfigModel.EmailAddress = Data.GlobalSettings.EmailerSettings.EmailAddress;
            EmailerServiceConfigModel.UserName = Data.GlobalSettings.EmailerSettings.Username;
            EmailerServiceConfigModel.Password = Data.GlobalSettings.EmailerSettings.Password;
            EmailerServiceConfigModel.Server = Data.GlobalSettings.EmailerSettings.EmailServer;
            EmailerServiceConfigModel.Port = Data.GlobalSettings.EmailerSettings.EmailServerPort;
            EmailerServiceConfigModel.ReplyToAddress = Data.GlobalSettings.EmailerSettings.ReplyTo;
            EmailerServiceConfigModel.EnableSsl = Data.GlobalSettings.EmailerSettings.EnableSsl;
            EmailerServiceConfigModel.EnableEmails = Data.GlobalSettings.EmailerSettings.Enabled;
            EmailerServiceConfigModel.PollingInterval = Data.GlobalSettings.EmailerSettings.PollingIntervalSeconds;

            // Retention thresholds are copied as plain day counts; nothing here checks that
            // deletion comes after archiving.
            SessionManagerServiceConfigModel.DaysBeforeArchivingNotifications = Data.GlobalSettings.SessionManagerSettings.ArchivingNotificationDays;
            SessionManagerServiceConfigModel.DaysBeforeArchivingSession = Data.GlobalSettings.SessionManagerSettings.ArchiveSessionAfterDays;
            SessionManagerServiceConfigModel.DaysBeforeDeletingNotifications = Data.GlobalSettings.SessionManagerSettings.DeletingNotificationDays;
            SessionManagerServiceConfigModel.DaysBeforeDeletingSession = Data.GlobalSettings.SessionManagerSettings.DeleteSessionAfterDays;
            SessionManagerServiceConfigModel.PollingInterval = Data.GlobalSettings.SessionManagerSettings.PollingIntervalSeconds;
            SessionManagerServiceConfigModel.WeekendBreak = Data.GlobalSettings.SessionManagerSettings.WeekendBreak;

            PortalConfigModel.ItemsPerPage = Data.GlobalSettings.PortalSettings.ItemsPerPage;
            PortalConfigModel.LocalTime = Data.GlobalSettings.PortalSettings.LocalTime;
            PortalConfigModel.LocalTimeOffset = Data.GlobalSettings.PortalSettings.LocalTimeOffset;
            PortalConfigModel.MaxColumnLength = Data.GlobalSettings.PortalSettings.MaxLengthColumnData;
            PortalConfigModel.MinimumPasswordLength = Data.GlobalSettings.PortalSettings.MinPasswordLength;
            PortalConfigModel.TimeZoneId = Data.GlobalSettings.PortalSettings.TimeZoneId;

            UserNotifierServiceConfigModel.ElapsedHour = Data.GlobalSettings.UserNotifierSettings.ElapsedHours;
            UserNotifierServiceConfigModel.Hour = Data.GlobalSettings.UserNotifierSettings.Hour;
            UserNotifierServiceConfigModel.PollingInterval = Data.GlobalSettings.UserNotifierSettings.PollingIntervalSeconds;

            JobQueueConfigModel.DaysToRetainDeletedSession = Data.GlobalSettings.JobQueueSettings.DaysToRetainDeletedSession;
            JobQueueConfigModel.PollingIntervalSeconds = Data.GlobalSettings.JobQueueSettings.PollingIntervalMinutes;

            StudioSessionOptionsModel.MaxAttendees = Data.GlobalSettings.StudioSessionSettings.MaxAttendeesPerSession;
            StudioSessionOptionsModel.MaxFileCount = Data.GlobalSettings.StudioSessionSettings.MaxFileCount;
            StudioSessionOptionsModel.MaxFileSize = Data.GlobalSettings.StudioSessionSettings.MaxFileSize;
            StudioSessionOptionsModel.MaxMarkupSize = Data.GlobalSettings.StudioSessionSettings.MaxMarkupSize;

            // Only these five purge properties are copied; the purge model's transaction size and
            // scheduling values keep whatever they held before.
            PurgeDeletedProjectsConfigModel.ProjectPurgingEnabled = Data.GlobalSettings.PurgeProjectSettings.ProjectPurgingEnabled;
            PurgeDeletedProjectsConfigModel.PurgeProjectAfterDays = Data.GlobalSettings.PurgeProjectSettings.PurgeProjectAfterDays;
            PurgeDeletedProjectsConfigModel.PurgeProjectItemAfterDays = Data.GlobalSettings.PurgeProjectSettings.PurgeProjectItemAfterDays;
            PurgeDeletedProjectsConfigModel.RevisionManagementEnabled = Data.GlobalSettings.PurgeProjectSettings.RevisionManagementEnabled;
            PurgeDeletedProjectsConfigModel.MaximumProjectItemRevisionsToKeep = Data.GlobalSettings.PurgeProjectSettings.MaximumProjectItemRevisionsToKeep;
        }

        /// <summary>
        /// Reads the settings object through Settings.ReadFromXML; a null result is reported as a
        /// FileNotFoundException with no message, thrown before any property of the model changes.
        /// </summary>
        public void LoadLocalSettings()
        {
            var settings = Settings.ReadFromXML();

            if (settings == null)
            {
                throw new FileNotFoundException();
            }

            try
            {
                // The builder parses the stored connection string; a malformed string makes it
                // throw, the catch below swallows that, and then none of the ConnectionStringModel
                // fields, service account ones included, are updated.
                var sqlConnection = new SqlConnectionStringBuilder(settings.ConnectionString);

                // The two authentication flags are always set as opposites; with integrated
                // security the stored User and Password keep their earlier values, since only the
                // SQL branch assigns them.
                if (sqlConnection.IntegratedSecurity)
                {
                    ConnectionStringModel.UseWindowsAuthentication = true;
                    ConnectionStringModel.UseSQLAuthentication = false;
                }
                else
                {
                    ConnectionStringModel.UseWindowsAuthentication = false;
                    ConnectionStringModel.UseSQLAuthentication = true;
                    ConnectionStringModel.User = sqlConnection.UserID;
                    ConnectionStringModel.Password = sqlConnection.Password;
                }

                // DataSource is the server part of the string, for example Data Source=dbhost\inst
                // yields dbhost\inst.
                ConnectionStringModel.Server = sqlConnection.DataSource;
                // The service account values come from the settings object, not the connection
                // string, but they sit inside the try, so a parse failure also skips them.
                ConnectionStringModel.ServiceAccountName = settings.ServiceAccountName;
                ConnectionStringModel.ServiceAccountPassword = settings.ServiceAccountPassword;
            }
            catch
            {
                // If the connection string is not set, no databases/servers to configure anyway.
            }

            // No big deal if hostname not set
            Hostname = settings.HostName;
            // Runs even when the connection string failed to parse because it is outside the try;
            // this is the thumbprint CertificateConfigModel.DisplayCertificate later searches for.
            CertificateConfigModel.CertificateHash = settings.StudioService.CertificateHash;
        }
    }
}
