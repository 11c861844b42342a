using System.ComponentModel;
using System.IO;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.DataContracts;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using Newtonsoft.Json;


namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
	/// <summary>
	/// Keeps two local copies per file: a read-only project (master) copy and a writable working
	/// copy. Paths come from the path provider.
	/// </summary>
	public class StudioProjectFileSystem : IStudioProjectFileSystem
	{
		private readonly IProjectPathProvider m_ProjectPathProvider;

		public StudioProjectFileSystem(IProjectPathProvider pProjectPathProvider)
		{
			m_ProjectPathProvider = pProjectPathProvider;
		}

		public bool IsWorkingCopyReady(IStudioProjectFile pProjectFile)
		{
			var path = GetWorkingCopyPathFor(pProjectFile);
			return File.Exists(path);
		}

		public bool IsProjectCopyReady(IStudioProjectFile pProjectFile)
		{
			var path = GetProjectCopyPathFor(pProjectFile);
			return File.Exists(path);
		}

		/// <summary>
		/// The working copy must exist or File.Copy throws, leaving no project copy because it was
		/// deleted first.
		/// </summary>
		public void ReplaceProjectCopyWithWorkingCopy(IStudioProjectFile pProjectFile)
		{
			// Copy the working copy to the project copy path

			// Make sure that the path exists and delete the project copy
			DeleteProjectCopy(pProjectFile);

			var ProjectCopyPath = GetProjectCopyPathFor(pProjectFile);
			var WorkingCopyPath = GetWorkingCopyPathFor(pProjectFile);
			
			// Copy the file
			File.Copy(WorkingCopyPath, ProjectCopyPath);

			// Attributes updating
			ApplyProjectCopyFileAttributesTo(ProjectCopyPath);
		}

        public void ReplaceWorkingCopyWithProjectCopy(IStudioProjectFile pProjectFile)
        {
			// Copy the project copy to the projects working copy path

			// Make sure that the path exists and delete the working copy
			DeleteWorkingCopy(pProjectFile);

			var ProjectCopyPath = GetProjectCopyPathFor(pProjectFile);
			var WorkingCopyPath = GetWorkingCopyPathFor(pProjectFile);

			// Copy the file
			File.Copy(ProjectCopyPath, WorkingCopyPath);

			// Attributes updating
			ApplyWorkingCopyFileAttributesTo(WorkingCopyPath);
		}

		public void ReplaceProjectCopyWithSpecifiedPath(IStudioProjectFile pProjectFile, string pPath)
		{
			// Delete the project copy
			DeleteProjectCopy(pProjectFile);

			var ProjectCopyPath = GetProjectCopyPathFor(pProjectFile);

			// Copy the file
			File.Copy(pPath, ProjectCopyPath);

			// Attributes updating
			ApplyProjectCopyFileAttributesTo(ProjectCopyPath);
		}

		public void ReplaceWorkingCopyWithSpecifiedPath(IStudioProjectFile pProjectFile, string pPath)
		{
			// Delete the working copy
			DeleteWorkingCopy(pProjectFile);

			var WorkingCopy = GetWorkingCopyPathFor(pProjectFile);

			// Copy the file
			File.Copy(pPath, WorkingCopy);

			// Attributes updating
			ApplyWorkingCopyFileAttributesTo(WorkingCopy);
		}

		/// <summary>
		/// Attributes are cleared first because File.Delete fails on read-only files such as
		/// project copies. The extracted file is left writable.
		/// </summary>
		public void ExtractProjectCopyToSpecifiedPath(IStudioProjectFile pProjectFile, string pPath)
		{
			// Make sure that the path exists and delete the file there
			if (File.Exists(pPath))
			{
				File.SetAttributes(pPath, FileAttributes.Normal);
				File.Delete(pPath);
			}

			var ProjectCopyPath = GetProjectCopyPathFor(pProjectFile);

			// Copy the file
			File.Copy(ProjectCopyPath, pPath);

			// Attributes updating
			ApplyWorkingCopyFileAttributesTo(pPath);
		}

		public void ExtractWorkingCopyToSpecifiedPath(IStudioProjectFile pProjectFile, string pPath)
		{
			// Make sure that the path exists and delete the file there
			if (File.Exists(pPath))
			{
				File.SetAttributes(pPath, FileAttributes.Normal);
				File.Delete(pPath);
			}

			var WorkingCopyPath = GetWorkingCopyPathFor(pProjectFile);

			// Copy the file
			File.Copy(WorkingCopyPath, pPath);

			// Attributes updating
			ApplyWorkingCopyFileAttributesTo(pPath);
		}

		public void DeleteProjectCopy(IStudioProjectFile pProjectFile)
		{
			var ProjectCopyPath = GetProjectCopyPathFor(pProjectFile);

			// Check the path to see if the project copy exists
			if (File.Exists(ProjectCopyPath))
			{
				// Reset the attributes to normal
				File.SetAttributes(ProjectCopyPath, FileAttributes.Normal);

				// Make sure that the path exists and delete the files
				File.Delete(ProjectCopyPath);
			}
		}

		/// <summary>
		/// Unlike the project copy, attributes are not reset here, so a read-only working copy
		/// makes File.Delete throw.
		/// </summary>
		public void DeleteWorkingCopy(IStudioProjectFile pProjectFile)
		{
            var WorkingCopyPath = GetWorkingCopyPathFor(pProjectFile);

			// Delete the specified file
			if (File.Exists(WorkingCopyPath))
			{
                File.Delete(WorkingCopyPath);
			}
		}

		public void DeleteProjectFile(IStudioProjectFile pProjectFile)
		{
            DeleteProjectCopy(pProjectFile);
            DeleteWorkingCopy(pProjectFile);
		}

		/// <summary>
		/// This replaces all attributes with ReadOnly alone, dropping flags such as Hidden.
		/// </summary>
		public void ApplyProjectCopyFileAttributesTo(string pPath)
		{
			if (File.Exists(pPath))
			{
				// Mark the file as read-only
				File.SetAttributes(pPath, FileAttributes.ReadOnly);
			}
		}

		public void ApplyWorkingCopyFileAttributesTo(string pPath)
		{
			if (File.Exists(pPath))
			{
				// Reset the attributes to normal
				File.SetAttributes(pPath, FileAttributes.Normal);
			}
		}

        public string GetActiveCopyPathFor(IStudioProjectFile targetFile)
        {
            return m_ProjectPathProvider.GetActiveCopyPathFor(targetFile);
        }

	    public string GetWorkingCopyPathFor(IStudioProjectFile targetFile)
	    {
	        return m_ProjectPathProvider.GetWorkingCopyPathFor(targetFile);
	    }

	    public string GetProjectCopyPathFor(IStudioProjectFile targetFile)
	    {
	        return m_ProjectPathProvider.GetProjectCopyPathFor(targetFile);
	    }

		public void ApplyProjectCopyFileAttributesTo(IStudioProjectFile pProjectFile)
		{
			var ProjectCopyPath = GetProjectCopyPathFor(pProjectFile);

			ApplyProjectCopyFileAttributesTo(ProjectCopyPath);
		}

		public void ApplyWorkingCopyFileAttributesTo(IStudioProjectFile pProjectFile)
		{
			var WorkingCopyPath = GetWorkingCopyPathFor(pProjectFile);

			ApplyWorkingCopyFileAttributesTo(WorkingCopyPath);
		}

		/// <summary>
		/// Both files are made writable first so the delete and the move do not fail on read-only
		/// files. The moved file keeps Normal attributes.
		/// </summary>
		public void RenameFile(string pPreviousPath, string pDesiredPath)
		{
			// Delete any other file currently at the desired path
			if (File.Exists(pDesiredPath)
				&& !string.Equals(Path.GetFullPath(pPreviousPath), Path.GetFullPath(pDesiredPath), System.StringComparison.OrdinalIgnoreCase))
			{
				File.SetAttributes(pDesiredPath, FileAttributes.Normal);
				File.Delete(pDesiredPath);
			}
			
			// Move the file
			File.SetAttributes(pPreviousPath, FileAttributes.Normal);
			File.Move(pPreviousPath, pDesiredPath);
		}

		/// <summary>
		/// Order matters: the working copy must be copied into place before it is deleted,
		/// otherwise the edits are lost.
		/// </summary>
		public void CheckIn(IProjectFileToken pProjectFileToken)
		{
			// Delete the old project copy
			DeleteProjectCopy(pProjectFileToken.ProjectFile);

			// Move this checked in version to be the project copy
			ReplaceProjectCopyWithWorkingCopy(pProjectFileToken.ProjectFile);
			
			// Delete the working copy, as data will be accessed through the project copy from now on
			DeleteWorkingCopy(pProjectFileToken.ProjectFile);
		}

		public void DiscardChanges(IProjectFileToken pProjectFileToken)
		{
			// Delete the working copy, as data will be accessed through the project copy from now on
			DeleteWorkingCopy(pProjectFileToken.ProjectFile);
		}

		public void EditOffline(IProjectFileToken pProjectFileToken)
		{
			DeleteWorkingCopy(pProjectFileToken.ProjectFile);
			ReplaceWorkingCopyWithProjectCopy(pProjectFileToken.ProjectFile);
		}

        public void ReplaceFile(IProjectFileToken pProjectFileToken, string pPath)
        {
            DeleteWorkingCopy(pProjectFileToken.ProjectFile);
            ReplaceWorkingCopyWithSpecifiedPath(pProjectFileToken.ProjectFile, pPath);
        }

		/// <summary>
		/// Download first, then make the working copy, so the working copy starts from the
		/// refreshed project copy.
		/// </summary>
		public void CheckOut(IProjectFileToken pProjectFileToken, bool pPrepareWorkingCopy)
		{
			// See if the current project file is out of date
			if (pProjectFileToken.UpdateRequired)
			{
				// Replace the project copy with the temp file that was downloaded
				DeleteProjectCopy(pProjectFileToken.ProjectFile);
				ReplaceProjectCopyWithSpecifiedPath(pProjectFileToken.ProjectFile, pProjectFileToken.TempFilePath);
			}

			if(pPrepareWorkingCopy)
			{
				// Make a working copy so that we can discard changes if needed
				DeleteWorkingCopy(pProjectFileToken.ProjectFile);
				ReplaceWorkingCopyWithProjectCopy(pProjectFileToken.ProjectFile);
			}
		}

		public void OpenWorkingCopy(IProjectFileToken pProjectFileToken, bool pPrepareWorkingCopy)
		{
			// See if the current project file is out of date
			if (pProjectFileToken.UpdateRequired)
			{
				// Replace the project copy with the temp file that was downloaded
				DeleteProjectCopy(pProjectFileToken.ProjectFile);
				ReplaceProjectCopyWithSpecifiedPath(pProjectFileToken.ProjectFile, pProjectFileToken.TempFilePath);
			}

			if(pPrepareWorkingCopy)
			{
				// Make a working copy so that we can discard changes if needed
				DeleteWorkingCopy(pProjectFileToken.ProjectFile);
				ReplaceWorkingCopyWithProjectCopy(pProjectFileToken.ProjectFile);
			}
		}

		public void OpenProjectCopy(IProjectFileToken pProjectFileToken)
		{
			// See if the current project file is out of date
			if (pProjectFileToken.UpdateRequired)
			{
				// Replace the project copy with the temp file that was downloaded
				DeleteProjectCopy(pProjectFileToken.ProjectFile);
				ReplaceProjectCopyWithSpecifiedPath(pProjectFileToken.ProjectFile, pProjectFileToken.TempFilePath);
			}
		}

		/// <summary>
		/// Always overwrites the working copy, even when no download was needed.
		/// </summary>
		public void RevertChanges(IProjectFileToken pProjectFileToken)
		{
			// See if the current project file is out of date
			if (pProjectFileToken.UpdateRequired)
			{
				// Replace the project copy with the temp file that was downloaded
				DeleteProjectCopy(pProjectFileToken.ProjectFile);
				ReplaceProjectCopyWithSpecifiedPath(pProjectFileToken.ProjectFile, pProjectFileToken.TempFilePath);
			}

			// Replace any changes to the file with the project copy
			DeleteWorkingCopy(pProjectFileToken.ProjectFile);
			ReplaceWorkingCopyWithProjectCopy(pProjectFileToken.ProjectFile);
		}

		public void Sync(IProjectFileToken pProjectFileToken)
		{
			// See if the current project file is out of date
			if (pProjectFileToken.UpdateRequired)
			{
				// Replace the project copy with the temp file that was downloaded
				DeleteProjectCopy(pProjectFileToken.ProjectFile);
				ReplaceProjectCopyWithSpecifiedPath(pProjectFileToken.ProjectFile, pProjectFileToken.TempFilePath);
			}
		}

		public void UndoCheckOut(IProjectFileToken pProjectFileToken)
		{
			// See if the current project file is out of date
			if (pProjectFileToken.UpdateRequired)
			{
				// Replace the project copy with the temp file that was downloaded
				DeleteProjectCopy(pProjectFileToken.ProjectFile);
				ReplaceProjectCopyWithSpecifiedPath(pProjectFileToken.ProjectFile, pProjectFileToken.TempFilePath);
			}

			DeleteWorkingCopy(pProjectFileToken.ProjectFile);
		}

        public string GetWorkingCopyPathFor(IStudioProjectFolder targetFolder)
        {
            throw new System.NotSupportedException();
        }

	    /// <summary>
	    /// Folders are not renamed here; the key returned is always empty and EndRenameFolder does
	    /// nothing.
	    /// </summary>
	    public string BeginRenameFolder(string pFolderPath)
	    {
		    return string.Empty;
	    }

	    public void EndRenameFolder(string pFolderKey, string pDesiredName)
	    {
		    
	    }
	}
}
