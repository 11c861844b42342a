/*
 * Keeps a local copy of a Studio project's metadata and creates the files and folders that belong
 * to it. One constructor starts from a public ID and gives Privileges and Statistics empty
 * objects, so neither is null after construction. The other constructor runs the first and then
 * copies a server Project response through UpdatePropertiesFrom. The CreateFile and CreateFolder
 * factories pass this instance to each new item, and a new file copies the project's
 * StorageLocation at that moment.
 */
namespace Mirilix.Windows.Tabs.Studio.Projects
{
    using Mirilix;
    using Mirilix.Studio.Client.Cache;
    using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Tabs.Studio.Projects.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

    public class StudioProject : IStudioProject
    {
        private string _PublicID;
        private UserAccessControlMode _AccessControlMode;
        private bool _EmailNotifications;
        private ProjectType _Type;
        private string _Name;
        private DateTime _Created;
        private string _OwnerEmail;
        private ProjectPrivileges _Privileges;
        private ProjectStatisticsDTO _Statistics;
        private StorageLocationType _StorageLocation;
        private Guid _Guid;
        /// <summary>
        /// Replaced with a new list on every UpdatePropertiesFrom call, so adding or removing
        /// entries here does not change the response's own collection. The Session objects inside
        /// are still the same references.
        /// </summary>
        private List<Mirilix.Studio.Data.ResponseObjects.Session> _Sessions;

        /// <summary>
        /// Updates local copy of properties with source, ignoring any studio property that does not exist
        /// locally.
        /// </summary>
        /// <param name="source">The source.</param>
        public void UpdatePropertiesFrom(Mirilix.Studio.Data.ResponseObjects.Project source)
        {
            // Privileges, Statistics and Type are not taken from the response, so they keep
            // whatever values they already had.
            this.Name = source.Name;
            this.PublicID = source.PublicID;
            this.Created = source.Created;
            this.OwnerEmail = source.OwnerEmail;
            this.AccessControlMode = source.AccessControlMode;
            this.EmailNotifications = source.Notifications;
            this.Guid = source.Guid;

            // ToList throws if source.Sessions is null, so the response must always carry a
            // sessions collection, even an empty one.
            this.Sessions = source.Sessions.ToList();

            // When ContentHost is null the current StorageLocation is left as it is, which on a
            // new instance is the enum's default value.
            if (source.ContentHost != null)
            {
                // The match ignores case, so "DB" or "db" selects the server database. Any other
                // non-null host, such as "s3", selects cloud storage.
                if (source.ContentHost.ToLower() == "db")
                {
                    this.StorageLocation = StorageLocationType.StudioServerDB;
                }
                else
                {
                    this.StorageLocation = StorageLocationType.AmazonS3Cloud;
                }
            }
        }

        #region IStudioProject Members

        public string PublicID
        {
            get
            {
                return this._PublicID;
            }
            set
            {
                this._PublicID = value;
            }
        }

        public UserAccessControlMode AccessControlMode
        {
            get
            {
                return this._AccessControlMode;
            }
            set
            {
                this._AccessControlMode = value;
            }
        }

        public bool EmailNotifications
        {
            get
            {
                return this._EmailNotifications;
            }
            set
            {
                this._EmailNotifications = value;
            }
        }

        public ProjectType Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                this._Type = value;
            }
        }

        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }

        public DateTime Created
        {
            get
            {
                return this._Created;
            }
            set
            {
                this._Created = value;
            }
        }

        public string OwnerEmail
        {
            get
            {
                return this._OwnerEmail;
            }
            set
            {
                this._OwnerEmail = value;
            }
        }

        public ProjectPrivileges Privileges
        {
            get
            {
                return this._Privileges;
            }
            set
            {
                this._Privileges = value;
            }
        }

        public ProjectStatisticsDTO Statistics
        {
            get
            {
                return this._Statistics;
            }
            set
            {
                this._Statistics = value;
            }
        }

        public StorageLocationType StorageLocation
        {
            get
            {
                return this._StorageLocation;
            }
            set
            {
                this._StorageLocation = value;
            }
        }

        public Guid Guid
        {
            get
            {
                return this._Guid;
            }
            set
            {
                this._Guid = value;
            }
        }

        public List<Mirilix.Studio.Data.ResponseObjects.Session> Sessions
        {
            get
            {
                return this._Sessions;
            }
            set
            {
                this._Sessions = value;
            }
        }

        #endregion IStudioProject Members

        #region Constructors

        /// <summary>
        /// Fills Privileges and Statistics with fresh objects so callers can read them before any
        /// server data arrives.
        /// </summary>
        public StudioProject(string pPublicID)
        {
            this.PublicID = pPublicID;

            this.Privileges = new ProjectPrivileges();
            this.Statistics = new ProjectStatisticsDTO();
        }

        /// <summary>
        /// The chained constructor runs first and sets PublicID, Privileges and Statistics.
        /// UpdatePropertiesFrom then overwrites the copied fields. Type is set last because
        /// UpdatePropertiesFrom never assigns it, so it can only come from the caller.
        /// </summary>
        public StudioProject(Mirilix.Studio.Data.ResponseObjects.Project pSource, ProjectType pProjectType)
            : this(pSource.PublicID)
        {
            this.UpdatePropertiesFrom(pSource);
            this.Type = pProjectType;
        }

        /// <summary>
        /// Creates the file.
        /// </summary>
        /// <returns></returns>
        public IStudioProjectFile CreateFile()
        {
            // The new file copies this project's StorageLocation when it is constructed. Changing
            // the project's location later does not update files created earlier.
            return new StudioProjectFile(this);
        }

        /// <summary>
        /// Creates the file.
        /// </summary>
        /// <param name="pParentFolderID">Parent folder ID.</param>
        /// <param name="pName">File name.</param>
        /// <returns></returns>
        public IStudioProjectFile CreateFile(int pParentFolderID, string pName)
        {
            // Like the parameterless overload, but it also sets the parent folder ID and the name.
            // The file's ID stays 0 until the server assigns one.
            return new StudioProjectFile(this, pParentFolderID, pName);
        }

        /// <summary>
        /// Creates a folder in the project.
        /// </summary>
        /// <returns></returns>
        public IStudioProjectFolder CreateFolder()
        {
            // The folder's ID keeps its default value here, and the root-folder setup only happens
            // in the two-argument folder constructor. The caller must fill in ID and the other
            // properties, usually through the folder's UpdatePropertiesFrom.
            IStudioProjectFolder folder = new StudioProjectFolder(this);
            return folder;
        }

        /// <summary>
        /// Creates the root folder.
        /// </summary>
        /// <returns></returns>
        public IStudioProjectFolder CreateRootFolder()
        {
            // Folder ID 0 marks the root. The folder constructor then copies this project's Name
            // and sets Path to "/", so Name should be set before this is called.
            IStudioProjectFolder folder = new StudioProjectFolder(this, 0);
            return folder;
        }
        #endregion

    }
}
