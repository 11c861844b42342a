/*
 * Holds one project's properties in memory, filled from a server project record by
 * UpdatePropertiesFrom. The constructor that takes a server record sets the public ID, calls
 * UpdatePropertiesFrom and then sets Type. Every constructor creates empty Statistics and
 * Privileges objects. Hostname is set only by the constructor that receives it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Client.Projects
{
    /// <summary>
    /// Represents a Studio project in local memory.
    /// </summary>
    public class StudioProject : IStudioProject
    {
        #region Public Methods

        /// <summary>
        /// Updates project properties (name, public ID, created date, etc) to match
        /// the properties of the ProjectList object.
        /// </summary>
        /// <param name="source"></param>
        public void UpdatePropertiesFrom(SDK.Data.Project source)
        {
            Name = source.Name;
            PublicID = source.PublicID;
            Created = source.Created;
            OwnerEmail = source.OwnerEmail;
            AccessControlMode = source.AccessControlMode;
            EmailNotifications = source.Notifications;
            Guid = source.Guid;
            // Copies the sessions into a new list, so later changes to the source collection do
            // not reach this project. ToList throws if source.Sessions is null.
            Sessions = source.Sessions.ToList();
            PermissionVersion = source.PermissionVersion;

            // A null ContentHost leaves StorageLocation unchanged. "db" in any case maps to
            // StudioServerDB and any other value maps to AmazonS3Cloud. The file-level mapping in
            // StudioProjectFile falls back the opposite way, to StudioServerDB.
            if(source.ContentHost != null)
            {
                if(source.ContentHost.ToLower() == "db"){
                    StorageLocation = SDK.Projects.StorageLocationType.StudioServerDB;
                }
                else{
                    StorageLocation = SDK.Projects.StorageLocationType.AmazonS3Cloud;
                }
            }
        }

        #endregion

        #region IStudioProject Members

        public String PublicID { get; set; }
        public String Hostname { get; private set; }

        public SDK.Data.UserAccessControlMode AccessControlMode { get; set; }

        public Boolean EmailNotifications { get; private set; }

        public ProjectType Type { get; private set; }

        public String Name { get; set; }

        public DateTime Created { get; set; }

        public String OwnerEmail { get; set; }

        public ProjectStatisticsDTO Statistics { get; set; }

        public SDK.Projects.StorageLocationType StorageLocation { get; set; }

        public Guid Guid { get; set; }

        public Int32? PermissionVersion { get; set; }

        public ProjectPrivileges Privileges { get; private set; }

        public List<SDK.Data.Session> Sessions { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The only constructor that sets Hostname. Type stays at its default value here.
        /// </summary>
        public StudioProject(String pHostname, String pPublicID)
        {
            Hostname = pHostname;
            PublicID = pPublicID;
            Statistics = new ProjectStatisticsDTO();
            Privileges = new ProjectPrivileges();
        }

        /// <summary>
        /// Leaves Hostname null and Type at its default value. Other properties stay unset until
        /// UpdatePropertiesFrom is called.
        /// </summary>
        public StudioProject(String pPublicID)
        {
            PublicID = pPublicID;
            Statistics = new ProjectStatisticsDTO();
            Privileges = new ProjectPrivileges();
        }

        /// <summary>
        /// A project as the server lists it, of the given type (created or joined by the user).
        /// </summary>
        public StudioProject(SDK.Data.Project pSource, ProjectType pProjectType)
            : this(pSource.PublicID)
        {
            // Runs after the chained constructor has created Statistics and Privileges, so those
            // objects survive the update.
            UpdatePropertiesFrom(pSource);
            Type = pProjectType;
        }

        #endregion
    }
}
