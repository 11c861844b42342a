/*
 * Extends the client studio project with settable metadata, read-only values and factories. The
 * metadata covers public ID, access control mode, notifications, type, name, creation date, owner
 * e-mail, Guid and sessions. The read-only values are privileges, statistics and storage location,
 * and the factories create files, folders and a root folder.
 */
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using System;
using System.Collections.Generic;
using ProjectPrivileges = Mirilix.Studio.Client.ProjectPrivileges;
using ProjectType = Mirilix.Studio.Client.ProjectType;

namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
	using Session = Mirilix.Studio.Data.ResponseObjects.Session;
	using Project = Mirilix.Studio.Data.ResponseObjects.Project;
	using UserAccessControlMode = Mirilix.Core.Utilities.Collaboration.UserAccessControlMode;
	public interface IProject : Mirilix.Studio.Client.IStudioProject
	{
		string PublicID { get; set; }

		UserAccessControlMode AccessControlMode { get; set; }

		bool EmailNotifications { get; set; }

		ProjectType Type { get; set; }

		string Name { get; set; }

		DateTime Created { get; set; }

		string OwnerEmail { get; set; }

		ProjectPrivileges Privileges { get; }

		ProjectStatisticsDTO Statistics { get; }

		StorageLocationType StorageLocation { get; }

		Guid Guid { get; set; }

		List<Session> Sessions { get; set; }

		/// <summary>
		/// Takes the server response Project type aliased above, not another IProject.
		/// </summary>
		void UpdatePropertiesFrom(Project source);

		IProjectFile CreateFile();

		/// <summary>
		/// One overload creates a bare file, and this one places the file under a parent folder ID
		/// with a name.
		/// </summary>
		IProjectFile CreateFile(int pParentFolderID, string pName);

		IProjectFolder CreateFolder();

		IProjectFolder CreateRootFolder();
	}
}
