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
		/// Copies server fields over this project; Sessions must not be null or ToList throws.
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
			Sessions = source.Sessions.ToList();

			// With no content host the storage location keeps its previous value.
			if (source.ContentHost == null)
			{
				return;
			}

			// Only "db", compared without case, means server database storage; any other non-null
			// host is treated as cloud.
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

		/// <summary>
		/// Privileges and statistics start as empty objects so callers never see null there.
		/// </summary>
		public Project(string pPublicID)
		{
			PublicID = pPublicID;
			Privileges = new ProjectPrivileges();
			Statistics = new ProjectStatisticsDTO();
		}

		/// <summary>
		/// Type is set after the copy because the server object does not carry it.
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
			// Folder ID 0 marks the root.
			return new ProjectFolder(this, 0);
		}
	}
}
