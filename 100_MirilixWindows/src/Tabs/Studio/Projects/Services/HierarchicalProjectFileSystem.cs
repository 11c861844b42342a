/*
 * Keeps up to three local copies of each project file: a read-only project copy of the server
 * version, a writable working copy, and a read-only backup that CheckOut takes of the working
 * copy. Project-file paths come from the injected IProjectPathProvider. Operations driven by a
 * token, such as opening, check-out, revert, sync and undo, first overwrite the project copy with
 * the token's TempFilePath when UpdateRequired is set. Read-only flags are cleared before any
 * delete or overwrite, because File.Delete rejects read-only files.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Services;
using System.IO;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
	public class HierarchicalProjectFileSystem : IStudioProjectFileSystem
	{
		private readonly IProjectPathProvider mProjectPathProvider;

		public HierarchicalProjectFileSystem(IProjectPathProvider pProjectPathProvider)
		{
			mProjectPathProvider = pProjectPathProvider;
		}

		#region IStudioProjectFileSystem Members

		/// <summary>
		/// Only tests that a file exists at the provider's working-copy path; its contents are not
		/// checked.
		/// </summary>
		public bool IsWorkingCopyReady(IStudioProjectFile pProjectFile)
		{
			string targetPath = GetWorkingCopyPathFor(pProjectFile);
			return File.Exists(targetPath);
		}

		public bool IsProjectCopyReady(IStudioProjectFile pProjectFile)
		{
			string targetPath = mProjectPathProvider.GetProjectCopyPathFor(pProjectFile);
			return File.Exists(targetPath);
		}

		public void ReplaceProjectCopyWithWorkingCopy(IStudioProjectFile pProjectFile)
		{
			string sourcePath = GetWorkingCopyPathFor(pProjectFile);
			ReplaceProjectCopyWithSpecifiedPath(pProjectFile, sourcePath);
		}

		public void ReplaceWorkingCopyWithProjectCopy(IStudioProjectFile pProjectFile)
		{
			string sourcePath = GetProjectCopyPathFor(pProjectFile);
			ReplaceWorkingCopyWithSpecifiedPath(pProjectFile, sourcePath);
		}

		public void ReplaceProjectCopyWithSpecifiedPath(IStudioProjectFile pProjectFile, string pPath)
		{
			string targetPath = GetProjectCopyPathFor(pProjectFile);
			// Uses an ordinal, case-sensitive string comparison. Without this guard, a call naming
			// the project copy itself would delete the source before copying it.
			if (targetPath != pPath)
			{
				if (File.Exists(targetPath))
				{
					File.SetAttributes(targetPath, FileAttributes.Normal);
					File.Delete(targetPath);
				}
				File.Copy(pPath, targetPath);
				// A replaced project copy ends read-only, the same attribute that
				// ApplyProjectCopyFileAttributesTo sets.
				File.SetAttributes(targetPath, FileAttributes.ReadOnly);
			}
		}

		public void ReplaceWorkingCopyWithSpecifiedPath(IStudioProjectFile pProjectFile, string pPath)
		{
			string targetPath = GetWorkingCopyPathFor(pProjectFile);
			if (targetPath != pPath)
			{
				if (File.Exists(targetPath))
				{
					File.SetAttributes(targetPath, FileAttributes.Normal);
					File.Delete(targetPath);
				}
				File.Copy(pPath, targetPath);
			}
			// Runs even when the two paths were equal, so the working copy ends writable either
			// way.
			if (File.Exists(targetPath))
			{
				File.SetAttributes(targetPath, FileAttributes.Normal);
			}
		}

		public void ExtractProjectCopyToSpecifiedPath(IStudioProjectFile pProjectFile, string pPath)
		{
			string sourcePath = GetProjectCopyPathFor(pProjectFile);
			if (File.Exists(pPath))
			{
				File.SetAttributes(pPath, FileAttributes.Normal);
				File.Delete(pPath);
			}
			// The destination is overwritten and left writable, even though the project copy it
			// came from is read-only.
			File.Copy(sourcePath, pPath);
			File.SetAttributes(pPath, FileAttributes.Normal);
		}

		public void ExtractWorkingCopyToSpecifiedPath(IStudioProjectFile pProjectFile, string pPath)
		{
			string sourcePath = GetWorkingCopyPathFor(pProjectFile);
			if (File.Exists(pPath))
			{
				File.SetAttributes(pPath, FileAttributes.Normal);
				File.Delete(pPath);
			}
			File.Copy(sourcePath, pPath);
			File.SetAttributes(pPath, FileAttributes.Normal);
		}

		public void DeleteProjectCopy(IStudioProjectFile pProjectFile)
		{
			string targetPath = GetProjectCopyPathFor(pProjectFile);
			if (File.Exists(targetPath))
			{
				File.SetAttributes(targetPath, FileAttributes.Normal);
				File.Delete(targetPath);
			}
		}

		public void DeleteWorkingCopy(IStudioProjectFile pProjectFile)
		{
			string targetPath = GetWorkingCopyPathFor(pProjectFile);
			if (File.Exists(targetPath))
			{
				File.SetAttributes(targetPath, FileAttributes.Normal);
				File.Delete(targetPath);
			}
		}

		public void DeleteProjectFile(IStudioProjectFile pProjectFile)
		{
			DeleteProjectCopy(pProjectFile);
			DeleteWorkingCopy(pProjectFile);

			// Both paths are passed so that cached thumbnails for either copy are cleared once the
			// files are gone.
			RevuIntegrationService.ClearThumbnailCache(GetProjectCopyPathFor(pProjectFile), GetWorkingCopyPathFor(pProjectFile));
		}

		/// <summary>
		/// Sets ReadOnly on its own, replacing any other attributes; a missing path is ignored.
		/// </summary>
		public void ApplyProjectCopyFileAttributesTo(string pPath)
		{
			if (File.Exists(pPath))
			{
				File.SetAttributes(pPath, FileAttributes.ReadOnly);
			}
		}

		public void ApplyProjectCopyFileAttributesTo(IStudioProjectFile pProjectFile)
		{
			string targetPath = GetProjectCopyPathFor(pProjectFile);
			ApplyProjectCopyFileAttributesTo(targetPath);
		}

		public void ApplyWorkingCopyFileAttributesTo(string pPath)
		{
			if (File.Exists(pPath))
			{
				File.SetAttributes(pPath, FileAttributes.Normal);
			}
		}

		public void ApplyWorkingCopyFileAttributesTo(IStudioProjectFile pProjectFile)
		{
			string targetPath = GetWorkingCopyPathFor(pProjectFile);
			ApplyWorkingCopyFileAttributesTo(targetPath);
		}

		public string GetActiveCopyPathFor(IStudioProjectFile pProjectFile)
		{
			return mProjectPathProvider.GetActiveCopyPathFor(pProjectFile);
		}

		public string GetWorkingCopyPathFor(IStudioProjectFile pProjectFile)
		{
			return mProjectPathProvider.GetWorkingCopyPathFor(pProjectFile);
		}

		public string GetProjectCopyPathFor(IStudioProjectFile pProjectFile)
		{
			return mProjectPathProvider.GetProjectCopyPathFor(pProjectFile);
		}

		public void RenameFile(string pPreviousPath, string pDesiredPath)
		{
			// A file already at the destination is removed first, unless both paths resolve,
			// ignoring case, to the same file, where deleting it would destroy the source.
			if (File.Exists(pDesiredPath)
				&& !string.Equals(Path.GetFullPath(pPreviousPath), Path.GetFullPath(pDesiredPath), StringComparison.OrdinalIgnoreCase))
			{
				File.SetAttributes(pDesiredPath, FileAttributes.Normal);
				File.Delete(pDesiredPath);
			}
			// Clears read-only on the source, so the renamed file ends writable.
			File.SetAttributes(pPreviousPath, FileAttributes.Normal);
			File.Move(pPreviousPath, pDesiredPath);
		}

		public void OpenWorkingCopy(IProjectFileToken pProjectFileToken, bool pPrepareWorkingCopy)
		{
			if (pProjectFileToken.UpdateRequired)
			{
				ReplaceProjectCopyWithSpecifiedPath(pProjectFileToken.ProjectFile, pProjectFileToken.TempFilePath);
			}

			if (pPrepareWorkingCopy)
			{
				// Rebuilds the working copy from the project copy, which may just have been
				// refreshed, and leaves it writable.
				ReplaceWorkingCopyWithProjectCopy(pProjectFileToken.ProjectFile);
			}
		}

		public void OpenProjectCopy(IProjectFileToken pProjectFileToken)
		{
			if (pProjectFileToken.UpdateRequired)
			{
				ReplaceProjectCopyWithSpecifiedPath(pProjectFileToken.ProjectFile, pProjectFileToken.TempFilePath);
			}
		}

		/// <summary>
		/// When preparing a working copy with no update required, the working copy must already
		/// exist, because it is the source of the backup and File.Copy throws otherwise.
		/// </summary>
		public void CheckOut(IProjectFileToken pProjectFileToken, bool pPrepareWorkingCopy)
		{
			if (pProjectFileToken.UpdateRequired)
			{
				ReplaceProjectCopyWithSpecifiedPath(pProjectFileToken.ProjectFile, pProjectFileToken.TempFilePath);
			}

			if (pPrepareWorkingCopy)
			{
				string workingCopyPath = GetWorkingCopyPathFor(pProjectFileToken.ProjectFile);
				if (pProjectFileToken.UpdateRequired)
				{
					if (File.Exists(workingCopyPath))
					{
						File.SetAttributes(workingCopyPath, FileAttributes.Normal);
						File.Delete(workingCopyPath);
					}
					ReplaceWorkingCopyWithSpecifiedPath(pProjectFileToken.ProjectFile, pProjectFileToken.TempFilePath);
				}
				// The backup holds the working copy as checked out, read-only, for DiscardChanges
				// and UndoCheckOut to restore from.
				string projCopyBackupPath = mProjectPathProvider.GetProjectCopyBackupPathFor(pProjectFileToken.ProjectFile);
				if (File.Exists(projCopyBackupPath))
				{
					File.SetAttributes(projCopyBackupPath, FileAttributes.Normal);
					File.Delete(projCopyBackupPath);
				}
				File.Copy(workingCopyPath, projCopyBackupPath);
				File.SetAttributes(projCopyBackupPath, FileAttributes.ReadOnly);

				ApplyWorkingCopyFileAttributesTo(workingCopyPath);
			}
		}

		public void CheckIn(IProjectFileToken pProjectFileToken)
		{
			// Check-in removes the backup and puts the project copy back to read-only.
			string projectCopyBackup = mProjectPathProvider.GetProjectCopyBackupPathFor(pProjectFileToken.ProjectFile);
			if (File.Exists(projectCopyBackup))
			{
				File.SetAttributes(projectCopyBackup, FileAttributes.Normal);
				File.Delete(projectCopyBackup);
			}
			string projectCopy = GetProjectCopyPathFor(pProjectFileToken.ProjectFile);
			if (File.Exists(projectCopy))
			{
				ApplyProjectCopyFileAttributesTo(projectCopy);
			}
		}

		/// <summary>
		/// Removes the working copy and, when a backup exists, restores it from that backup as
		/// read-only; without a backup the working copy stays deleted.
		/// </summary>
		public void DiscardChanges(IProjectFileToken pProjectFileToken)
		{
			DeleteWorkingCopy(pProjectFileToken.ProjectFile);
			string projectBackupCopy = mProjectPathProvider.GetProjectCopyBackupPathFor(pProjectFileToken.ProjectFile);
            string workingCopyPath = GetWorkingCopyPathFor(pProjectFileToken.ProjectFile);

            //this gets called when trying to check in files that are not checked out in a session or project, so the backup file might not exist at that time
            if (File.Exists(projectBackupCopy))
            {
                File.Copy(projectBackupCopy, workingCopyPath);
                File.SetAttributes(workingCopyPath, FileAttributes.ReadOnly);
            }
		}

		public void EditOffline(IProjectFileToken pProjectFileToken)
		{
			mProjectPathProvider.GetProjectCopyBackupPathFor(pProjectFileToken.ProjectFile);
			// The edited working copy becomes the new read-only project copy, and the working copy
			// itself stays writable.
			ReplaceProjectCopyWithWorkingCopy(pProjectFileToken.ProjectFile);
			ApplyWorkingCopyFileAttributesTo(pProjectFileToken.ProjectFile);
		}

		public void ReplaceFile(IProjectFileToken pProjectFileToken, string pPath)
		{
			ReplaceWorkingCopyWithSpecifiedPath(pProjectFileToken.ProjectFile, pPath);
		}

		public void RevertChanges(IProjectFileToken pProjectFileToken)
		{
			if (pProjectFileToken.UpdateRequired)
			{
				ReplaceProjectCopyWithSpecifiedPath(pProjectFileToken.ProjectFile, pProjectFileToken.TempFilePath);
			}
			// Runs after the refresh, so the working copy is rebuilt from the newest project copy.
			ReplaceWorkingCopyWithProjectCopy(pProjectFileToken.ProjectFile);
		}

		public void Sync(IProjectFileToken pProjectFileToken)
		{
			if (pProjectFileToken.UpdateRequired)
			{
				ReplaceProjectCopyWithSpecifiedPath(pProjectFileToken.ProjectFile, pProjectFileToken.TempFilePath);
			}
		}

		/// <summary>
		/// Restores the working copy from the backup as read-only. The backup itself is kept, and
		/// the working copy is left untouched when no backup exists.
		/// </summary>
		public void UndoCheckOut(IProjectFileToken pProjectFileToken)
		{
			if (pProjectFileToken.UpdateRequired)
			{
				ReplaceProjectCopyWithSpecifiedPath(pProjectFileToken.ProjectFile, pProjectFileToken.TempFilePath);
			}
			string projectCopyBackupPath = mProjectPathProvider.GetProjectCopyBackupPathFor(pProjectFileToken.ProjectFile);
			string workingCopy = mProjectPathProvider.GetWorkingCopyPathFor(pProjectFileToken.ProjectFile);
			if (File.Exists(projectCopyBackupPath))
			{
				if (File.Exists(workingCopy))
				{
					File.SetAttributes(workingCopy, FileAttributes.Normal);
					File.Delete(workingCopy);
				}
				File.Copy(projectCopyBackupPath, workingCopy);
				File.SetAttributes(workingCopy, FileAttributes.ReadOnly);
			}
		}

		/// <summary>
		/// First half of a two-step folder rename. The folder moves to a hidden sibling named by a
		/// new GUID, for example C:\P\Docs to C:\P\&lt;guid&gt;, and that path is the key
		/// EndRenameFolder needs.
		/// </summary>
		public string BeginRenameFolder(string pFolderPath)
		{
			Guid token = Guid.NewGuid();

			string rootPath = Path.GetDirectoryName(pFolderPath);
			string tokenPath = Path.Combine(rootPath, token.ToString());

			System.IO.Directory.Move(pFolderPath, tokenPath);
			var directoryInfo = new DirectoryInfo(tokenPath);
			directoryInfo.Attributes = FileAttributes.Hidden;

			return tokenPath;
		}

		public void EndRenameFolder(string pFolderKey, string pDesiredName)
		{
			string rootPath = Path.GetDirectoryName(pFolderKey);
			string newPath = Path.Combine(rootPath, pDesiredName);
			// Accepts only a name that stays a direct child of the key's parent. With parent C:\P,
			// "..\Q" resolves to C:\Q, whose parent C:\ differs, so it throws; a rooted name
			// pointing elsewhere fails the same way.
			if (!string.Equals(Path.GetDirectoryName(Path.GetFullPath(newPath)), Path.GetFullPath(rootPath), StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidOperationException("The folder name is not valid.");
			}

			Directory.Move(pFolderKey, newPath);
			var directoryInfo = new DirectoryInfo(newPath);
			// Setting Normal clears the Hidden flag that BeginRenameFolder applied.
			directoryInfo.Attributes = FileAttributes.Normal;
		}

		public string GetWorkingCopyPathFor(IStudioProjectFolder targetFolder)
		{
			return mProjectPathProvider.GetWorkingCopyPathFor(targetFolder);
		}

		#endregion
	}
}
