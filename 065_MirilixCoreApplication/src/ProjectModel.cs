/*
 * Wraps one studio project and a statistics snapshot in a single item model that calling code can
 * read and act on. Calls that change or fetch project data go straight to the wrapped project and
 * are awaited. Restricted-user and permission results come back wrapped in their own model types.
 * Counts, dates and access mode come from the statistics object passed to the constructor, which
 * nothing here replaces, so they can lag behind changes made through the project. Subscriptions to
 * Updated are attached directly to the project, so the project must be set before anyone
 * subscribes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.API.Client.Model.Projects;

namespace Mirilix.Core.Application
{
    public class ProjectModel : IStudioItemModel
    {
        #region Property(s)

        public IStudioProject Project { get; private set; }
        public StatisticsDto Statistics { get; private set; }

        public string AttendeeAccessLabel
        {
            get { return CoreLoc.Translated.StrUserAccess; }
        }

        #endregion


        #region Event(s)

        /// <summary>
        /// Handlers are added to and removed from the project's own event, so this model keeps no
        /// handler list of its own.
        /// </summary>
        public event EventHandler Updated
        {
            add
            {
                Project.Updated += value;
            }
            remove
            {
                Project.Updated -= value;
            }
        }

        #endregion

        #region Contructor(s)

        /// <summary>
        /// Neither argument is checked; both are stored as given and read by most members below.
        /// </summary>
        public ProjectModel(IStudioProject pProject, StatisticsDto pStatistics)
        {
            Project = pProject;
            Statistics = pStatistics;
        }

        #endregion

        #region Method(s)

        public async Task ChangeName(string newName)
        {
            await Project.ChangeName(newName);
        }

        public bool CanManageAttendees()
        {
            return Project.Permissions.CanManageParticipants();
        }

        public bool CanManagePermissions()
        {
            return Project.Permissions.CanManagePermissions();
        }

        public async Task<String> GetManageNotificationsUrl()
        {
            return await Project.GetManageNotificationsUrl();
        }

        public async Task<IRestrictedUsers> GetRestrictedUserManager()
        {
            // Each call fetches the project's current restricted users and wraps them in a new
            // model instance.
            return new ProjectRestrictedUsersModel(await Project.GetProjectRestrictedUsers());
        }

        public async Task UpdateRestrictAttendees(Boolean pRestrictAttendees)
        {
            // Only the project is asked to update, and RestrictAttendeeAccess keeps reading the
            // statistics given at construction, so this instance will not show the change.
            await Project.UpdateRestrictedAttendees(pRestrictAttendees);
        }

        public async Task Invite(String pMessage, List<String> pEmails)
        {
            await Project.Invite(pMessage, pEmails);
        }

        public async Task Invite(String pMessage, String pEmail)
        {
            await Project.Invite(pMessage, pEmail);
        }

        public async Task<IPermissionsModel> GetPermissionsModel()
        {
            // Each call awaits freshly updated project-level permissions; the next method does the
            // same for folder-level permissions.
            return new ProjectPermissionsModel(await Project.GetUpdatedProjectPermissions());
        }

        public async Task<IPermissionsModel> GetFolderPermissionsModel()
        {
            return new ProjectFolderPermissionsModel(await Project.GetUpdatedProjectFolderPermissions());
        }

        #endregion

        #region IStudioItemModel Properties

        public String Name
        {
            get { return Project.Info.Name; }
        }

        public String Type
        {
            get { return CoreLoc.Translated.StrProject; }
        }

        public String ID
        {
            get { return Project.Info.Id.Value; }
        }

        public int TotalUsers
        {
            // A missing count falls back to zero, so 0 cannot tell none from unknown; for example,
            // a null UserCount gives TotalUsers 0.
            get { return Statistics.UserCount ?? 0; }
        }

        public int TotalFiles
        {
            get { return Statistics.FileCount ?? 0; }
        }

        public long TotalFileSize
        {
            get { return Statistics.TotalBytes ?? 0; }
        }

        public int Version
        {
            // Projects report fixed values here and below: version 0, no expiration date, and
            // never expiring.
            get { return 0; }
        }

        public DateTime? CreatedDate
        {
            get { return Statistics.Created; }
        }

        public DateTime? ExpirationDate
        {
            get { return null; }
        }

        public bool Expires
        {
            get { return false; }
        }

        public Boolean RestrictAttendeeAccess
        {
            // True only for ClosedAccess; any other value gives false.
            get { return Statistics.AccessControlMode == RESTUserAccessControlMode.ClosedAccess; }
        }

        public String AttendeeName
        {
            // AttendeeName and MyEmail return the same current-user identifier value.
            get { return Project.UserId.Value; }
        }

        public String FullID
        {
            // Unlike ID, which returns the raw identifier value, this builds the project's join
            // URL from that identifier.
            get { return Project.Info.Id.GetJoinUrl(); }
        }

        public String MyEmail
        {
            get { return Project.UserId.Value; }
        }

        public String HostEmail
        {
            // A missing Info or owner email gives an empty string rather than null.
            get { return Project.Info?.OwnerEmail ?? string.Empty; }
        }

        public async Task<string> GetManageSharedLinkUrl()
        {
            // The shared links address is fetched from the project's connection rather than from
            // the project itself.
            return await Project.Connection.GetSharedLinksUrl();
        }

        public int TotalFolders
        {
            get { return Statistics.FolderCount ?? 0; }
        }

        #endregion

        #region IStudioItemModel Methods

        public bool CanChangeName()
        {
            // Renaming requires full control of the project, unlike the other Can checks, which
            // each ask for one specific permission.
            return Project.Permissions.HasFullControl();
        }

        public bool CanManageFolderPermissions()
        {
            return Project.Permissions.CanManageFolderPermissions();
        }

        public string GetInvitationStr()
        {
            return Project.GetInvitationStr();
        }

        #endregion
    }
}
