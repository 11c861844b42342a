/*
 * Client-side model of a studio project, filled from a server response, that also serves the
 * studio client's IStudioProject interface by converting values between the two sets of types.
 * UpdatePropertiesFrom is where server data is copied in; the explicit interface update rebuilds a
 * response object from the SDK type and passes it through that same method. The project also
 * creates its files and folders, handing itself to each so they can read its storage location and
 * public ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Models
{
	using Session = Mirilix.Studio.Data.ResponseObjects.Session;
	using UserAccessControlMode = Mirilix.Core.Utilities.Collaboration.UserAccessControlMode;
	using ProjectType = Mirilix.Studio.Client.ProjectType;
	using ProjectPrivileges = Mirilix.Studio.Client.ProjectPrivileges;
	public class Project : IProject
	{
		/// <summary>
		/// Type, Privileges and Statistics are not touched here; they keep whatever the
		/// constructors or callers set.
		/// </summary>
		public void UpdatePropertiesFrom(global::Mirilix.Studio.Data.ResponseObjects.Project source)
		{
			Name = source.Name;
			PublicID = source.PublicID;
			Created = source.Created;
			OwnerEmail = source.OwnerEmail;
			AccessControlMode = source.AccessControlMode;
			EmailNotifications = source.Notifications;
			Guid = source.Guid;
			// The list is copied, so later edits to the source's sessions don't change this
			// project; a null Sessions on the source makes ToList throw.
			Sessions = source.Sessions.ToList();
			PermissionVersion = source.PermissionVersion;

			// With no content host the previous StorageLocation is kept, which for a newly built
			// project is the enum's default.
			if (source.ContentHost == null)
			{
				return;
			}

			// Only "db", in any case, means server database storage; every other host value maps
			// to cloud storage.
			if (source.ContentHost.ToLower() == "db")
			{
				StorageLocation = StorageLocationType.StudioServerDB;
			}
			else
			{
				StorageLocation = StorageLocationType.AmazonS3Cloud;
			}
		}

		public string PublicID { get; set; }

		public UserAccessControlMode AccessControlMode { get; set; }

		public bool EmailNotifications { get; set; }

		public ProjectType Type { get; set; }

		public string Name { get; set; }

		public DateTime Created { get; set; }

		public string OwnerEmail { get; set; }

		public ProjectPrivileges Privileges { get; set; }

		public ProjectStatisticsDTO Statistics { get; set; }

		public StorageLocationType StorageLocation { get; set; }

		public Guid Guid { get; set; }

		public List<Session> Sessions { get; set; }

		public int? PermissionVersion { get; set; }

		/// <summary>
		/// The studio server the project is on.
		/// </summary>
		public string Hostname
		{
			// Read from DradeZa.APreferences.Keg on each access and not stored per project, so
			// every instance reports the same value.
			get { return DradeZa.APreferences.Keg.StudioURL; }
		}

		#region Studio client's IStudioProject Members

		/// <summary>
		/// The studio client's forms of the project's data: the same values in its types.
		/// </summary>
		void Mirilix.Studio.Client.IStudioProject.UpdatePropertiesFrom(Mirilix.Studio.Client.SDK.Data.Project source)
		{
			// Version, the counts, the byte totals and IsPremium are set on the intermediate
			// object but not read by the update above. A null SDK session list becomes an empty
			// one so the ToList in the update doesn't throw.
			UpdatePropertiesFrom(new global::Mirilix.Studio.Data.ResponseObjects.Project
			{
				Name = source.Name,
				PublicID = source.PublicID,
				OwnerEmail = source.OwnerEmail,
				Created = source.Created,
				Guid = source.Guid,
				AccessControlMode = source.AccessControlMode == Mirilix.Studio.Client.SDK.Data.UserAccessControlMode.ClosedAccess
					? UserAccessControlMode.ClosedAccess
					: UserAccessControlMode.OpenAccess,
				Notifications = source.Notifications,
				Version = source.Version,
				ContentHost = source.ContentHost,
				UserCount = source.UserCount,
				FileCount = source.FileCount,
				FolderCount = source.FolderCount,
				TotalBytes = source.TotalBytes,
				MaxBytes = source.MaxBytes,
				IsPremium = source.IsPremium,
				PermissionVersion = source.PermissionVersion,
				Sessions = (source.Sessions ?? new List<Mirilix.Studio.Client.SDK.Data.Session>()).Select(s => new Session
				{
					Name = s.Name,
					PublicID = s.PublicID,
					OwnerEmail = s.OwnerEmail,
					Created = s.Created,
					LastConnected = s.LastConnected,
					Status = s.Status
				}).ToList()
			});
		}

		Mirilix.Studio.Client.SDK.Data.UserAccessControlMode Mirilix.Studio.Client.IStudioProject.AccessControlMode
		{
			get
			{
				// Only ClosedAccess maps to ClosedAccess in either direction; any other value
				// becomes OpenAccess.
				return AccessControlMode == UserAccessControlMode.ClosedAccess
					? Mirilix.Studio.Client.SDK.Data.UserAccessControlMode.ClosedAccess
					: Mirilix.Studio.Client.SDK.Data.UserAccessControlMode.OpenAccess;
			}
			set
			{
				AccessControlMode = value == Mirilix.Studio.Client.SDK.Data.UserAccessControlMode.ClosedAccess
					? UserAccessControlMode.ClosedAccess
					: UserAccessControlMode.OpenAccess;
			}
		}

		Mirilix.Studio.Client.SDK.Projects.StorageLocationType Mirilix.Studio.Client.IStudioProject.StorageLocation
		{
			get
			{
				return StorageLocation == StorageLocationType.AmazonS3Cloud
					? Mirilix.Studio.Client.SDK.Projects.StorageLocationType.AmazonS3Cloud
					: Mirilix.Studio.Client.SDK.Projects.StorageLocationType.StudioServerDB;
			}
		}

		List<Mirilix.Studio.Client.SDK.Data.Session> Mirilix.Studio.Client.IStudioProject.Sessions
		{
			get
			{
				// Each read builds a new converted list, so adding to the returned list never
				// changes Sessions.
				return (Sessions ?? new List<Session>()).Select(s => new Mirilix.Studio.Client.SDK.Data.Session
				{
					Name = s.Name,
					PublicID = s.PublicID,
					OwnerEmail = s.OwnerEmail,
					Created = s.Created,
					LastConnected = s.LastConnected,
					Status = s.Status
				}).ToList();
			}
		}

		Mirilix.Studio.Client.ProjectStatisticsDTO Mirilix.Studio.Client.IStudioProject.Statistics
		{
			get
			{
				// A new copy is built on each read, and this throws if Statistics has been set to
				// null.
				return new Mirilix.Studio.Client.ProjectStatisticsDTO
				{
					TotalFilesInProject = Statistics.TotalFilesInProject,
					TotalFoldersInProject = Statistics.TotalFoldersInProject,
					TotalDiskSpaceUsedInAccount = Statistics.TotalDiskSpaceUsedInAccount,
					TotalDiskSpaceUsedInProject = Statistics.TotalDiskSpaceUsedInProject,
					TotalMembersInProject = Statistics.TotalMembersInProject,
					DiskSpaceCapacityInAccount = Statistics.DiskSpaceCapacityInAccount,
					DiskSpaceCapacityInProject = Statistics.DiskSpaceCapacityInProject,
					AccountHasStorageQuota = Statistics.AccountHasStorageQuota,
					ProjectHasStorageQuota = Statistics.ProjectHasStorageQuota
				};
			}
		}

		#endregion

		public Project(string pPublicID)
		{
			PublicID = pPublicID;
			Privileges = new ProjectPrivileges();
			Statistics = new ProjectStatisticsDTO();
		}

		/// <summary>
		/// Type is assigned after the update, which never sets it.
		/// </summary>
		public Project(
			global::Mirilix.Studio.Data.ResponseObjects.Project pSource,
			ProjectType pProjectType)
			: this(pSource.PublicID)
		{
			UpdatePropertiesFrom(pSource);
			Type = pProjectType;
		}

		public IProjectFile CreateFile()
		{
			return new ProjectFile(this);
		}

		public IProjectFile CreateFile(int pParentFolderID, string pName)
		{
			return new ProjectFile(this, pParentFolderID, pName);
		}

		public IProjectFolder CreateFolder()
		{
			return new ProjectFolder(this);
		}

		public IProjectFolder CreateRootFolder()
		{
			return new ProjectFolder(this, 0);
		}
	}
}
