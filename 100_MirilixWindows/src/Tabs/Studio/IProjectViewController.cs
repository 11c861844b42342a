/*
 * Declares the controller for a project view, modeled on an IProjectContext. Its commands add a
 * folder under a parent, update project, file or folder info, rename files and folders, delete
 * them singly or in sequences, and refresh a folder.
 */
using Mirilix.Windows.Tabs.Studio.Controllers.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio
{
	public interface IProjectViewController : IController<IProjectContext>
	{
		#region Add Commands

		void AddFolderToFolder(string newFolderName,IProjectFolder parent);

		#endregion

		#region Update Commands

		void UpdateProjectInfo();

		void UpdateProjectFileInfo(IProjectFile targetFile);

		void UpdateProjectFolderInfo(IProjectFolder targetFolder);

		#endregion

		#region Rename Commands

		void RenameFolder(IProjectFolder targetFolder, string newFolderName);

		void RenameFile(IProjectFile targetFile, string newFileName);

		#endregion

		#region Delete Commands

		void DeleteFile(IProjectFile targetFile);

		void DeleteFiles(IEnumerable<IProjectFile> targetFile);

		void DeleteFolder(IProjectFolder targetFolder);

		void DeleteFolders(IEnumerable<IProjectFolder> targetFolders);

		/// <summary>
		/// Accepts a mixed sequence of items, unlike the file-only and folder-only delete methods
		/// above it.
		/// </summary>
		void DeleteProjectItems(IEnumerable<IProjectItem> targetItems);

		#endregion

		#region Refresh Commands

		void RefreshFolder(IProjectFolder targetFolder);

		#endregion
	}
}
