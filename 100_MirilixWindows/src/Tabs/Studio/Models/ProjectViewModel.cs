/*
 * Passes every project, folder and file operation unchanged to the IProjectContext given at
 * construction and returns its results directly; the only state it holds is that reference. Calls
 * therefore behave exactly as the context implements them, including what happens with null
 * folders or files and with IDs that match nothing.
 */
using Mirilix.Framework;
using static Mirilix.Framework.Redline;
using DradeZa;
using Mirilix.Properties;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Controllers;
using Mirilix.Windows.Tabs.Studio.Views;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Models
{
	public class ProjectViewModel : IProjectViewModel
	{
		public ProjectViewModel(IProjectContext pProjectContext)
		{
			this.projectContext = pProjectContext;
		}

		public void AddFolderToFolder(string newFolderName, IStudioProjectFolder parent)
		{
			this.projectContext.AddFolderToFolder(newFolderName, parent);
		}

		public void UpdateProjectInfo()
		{
			this.projectContext.UpdateProjectInfo();
		}

		public void RenameFolder(IStudioProjectFolder folder, string newFolderName)
		{
			this.projectContext.RenameFolder(folder, newFolderName);
		}

		/// <summary>
		/// Returns whatever the context finds for this item ID, including its result when no item
		/// has that ID.
		/// </summary>
		public IStudioProjectFolder FindParentOf(int pProjectItemID)
		{
			return this.projectContext.FindParentOf(pProjectItemID);
		}

		public void DeleteFolder(IStudioProjectFolder folder)
		{
			this.projectContext.DeleteFolder(folder);
		}

		/// <summary>
		/// Shorthand for the three-argument overload below, called with pShowByForce true and
		/// recursive false.
		/// </summary>
		public void RefreshFolderContents(IStudioProjectFolder parentFolder)
		{
			this.projectContext.RefreshFolderContents(parentFolder, true, false);
		}

		public void DeleteFile(IStudioProjectFile file)
		{
			this.projectContext.DeleteFile(file);
		}

		public void RenameFile(IStudioProjectFile file, string newFileName)
		{
			this.projectContext.RenameFile(file, newFileName);
		}

		public void UpdateProjectFileInfo(IStudioProjectFile targetFile)
		{
			this.projectContext.UpdateProjectFileInfo(targetFile);
		}

		public void RefreshFolderContents(IStudioProjectFolder targetFolder, bool pShowByForce, bool recursive)
		{
			this.projectContext.RefreshFolderContents(targetFolder, pShowByForce, recursive);
		}

		public IStudioProjectFolder FindFolderByID(int pProjectFolderID)
		{
			return this.projectContext.FindFolderByID(pProjectFolderID);
		}

		public void UpdateProjectFolderInfo(IStudioProjectFolder targetFolder)
		{
			this.projectContext.UpdateProjectFolderInfo(targetFolder);
		}

		/// <summary>
		/// Set once in the constructor and used by every method.
		/// </summary>
		private readonly IProjectContext projectContext;
	}
}
