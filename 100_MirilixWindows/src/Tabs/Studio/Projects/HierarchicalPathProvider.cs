using System;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.PendingChanges;
using System.IO;
using System.Linq;

namespace Mirilix.Windows.Tabs.Studio.Projects
{
	/// <summary>
	/// Maps project files to disk locations under LocalApplicationData\Mirilix\&lt;user
	/// code&gt;\&lt;project ID&gt;.
	/// </summary>
	public class HierarchicalPathProvider : IProjectPathProvider
	{
		private readonly IPendingChangesService mPendingChangesService;
		private readonly IUserCodeProvider mUserCodeProvider;
		private readonly ICredentialsProvider mCredentialsProvider;
		private readonly IHostnameProvider mHostnameProvider;

		public HierarchicalPathProvider(IPendingChangesService pPendingChangesService, IUserCodeProvider pUserCodeProvider, ICredentialsProvider pCredentialsProvider, IHostnameProvider pHostnameProvider)
		{
			mPendingChangesService = pPendingChangesService;
			mUserCodeProvider = pUserCodeProvider;
			mCredentialsProvider = pCredentialsProvider;
			mHostnameProvider = pHostnameProvider;
		}

		private bool IsFileReadyForEdit(IStudioProjectFile pProjectFile)
		{
			PendingChangeItemMetadata pendingChange = mPendingChangesService.GetPendingChange(pProjectFile.ID);
			// A file counts as ready for edit whenever any pending change exists for it.
			return null != pendingChange;
		}

		public string GetActiveCopyPathFor(IStudioProjectFile targetFile)
		{
			// Files checked out by me, or with a pending change, open from the working copy; all
			// others open from the read-only project copy.
			if (targetFile.State == ProjectFileState.CheckedOutByMe)
			{
				return GetWorkingCopyPathFor(targetFile);
			}

			if (IsFileReadyForEdit(targetFile))
			{
				return GetWorkingCopyPathFor(targetFile);
			}

			return GetProjectCopyPathFor(targetFile);
		}

		public string GetWorkingCopyPathFor(IStudioProjectFile targetFile)
		{
			PendingChangeItemMetadata pendingChange = mPendingChangesService.GetPendingChange(targetFile.ID);

			string relativePath = targetFile.Path; //by default target path is assumed to be in the same location as rest of targetFile
			//if pending change item with specified URI
			if (null != pendingChange && !string.IsNullOrEmpty(pendingChange.OriginalURI))
			{
				//Original URI specified
				//	scheme://host/Project/Folder/file.pdf
				//Project path
				//	/Folder/file.pdf

				//clean the URI
				string cleanedURI = Uri.EscapeUriString(pendingChange.OriginalURI);
				//convert to project path
				var uriSections = cleanedURI.Split(new[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				uriSections = uriSections.Skip(3).ToArray();
				string candidateRelativePath = "/" + string.Join("/", uriSections);
				// The path was escaped only so that it could be split, so it is unescaped again
				// before being used on disk.
				candidateRelativePath = Uri.UnescapeDataString(candidateRelativePath);
				relativePath = candidateRelativePath;
			}

			// The user code comes from both the host and the email, so each account on each host
			// gets its own folder tree.
			int userCode = mUserCodeProvider.GetUserCodeFor(mHostnameProvider.DisplayHostname, mCredentialsProvider.Email);
			string fileLocation = GetProjectCopyPathFor(userCode, targetFile.Project.PublicID, relativePath);
			return fileLocation;
		}

		public string GetWorkingCopyPathFor(IStudioProjectFolder targetFolder)
		{
			int userCode = mUserCodeProvider.GetUserCodeFor(mHostnameProvider.DisplayHostname, mCredentialsProvider.Email);
			string folderLocation = GetProjectCopyPathFor(userCode, targetFolder.Project.PublicID, targetFolder.Path);
			return folderLocation;
		}

		public string GetProjectCopyPathFor(IStudioProjectFile targetFile)
		{
			PendingChangeItemMetadata pendingChange = mPendingChangesService.GetPendingChange(targetFile.ID);
			int userCode = mUserCodeProvider.GetUserCodeFor(mHostnameProvider.DisplayHostname, mCredentialsProvider.Email);
			// A pending change takes precedence, with its own ID and name, over the file's current
			// ID and name.
			if (null != pendingChange)
			{
				//if file is locked or deleted offline, the project copy is stored using the file id.
				return GetProjectCopyPathFor(userCode, targetFile.Project.PublicID, pendingChange.ID, pendingChange.Name);
			}

			if (targetFile.State == ProjectFileState.CheckedOutByMe)
			{
                //if file has been locked, the project copy is stored using the file id.
                return GetProjectCopyPathFor(userCode, targetFile.Project.PublicID, targetFile.ID, targetFile.Name);
			}
			
			//otherwise, project copy is stored via path.
			return GetProjectCopyPathFor(userCode, targetFile.Project.PublicID, targetFile.Path);
		}

		public string GetProjectCopyBackupPathFor(IStudioProjectFile targetFile)
		{
			int userCode = mUserCodeProvider.GetUserCodeFor(mHostnameProvider.DisplayHostname, mCredentialsProvider.Email);
			//project copy backups are stored using the file id only.
			return GetProjectCopyPathFor(userCode, targetFile.Project.PublicID, targetFile.ID, targetFile.Name);
		}

		/// <summary>
		/// Gets the path for the specified relative path using project path conventions.  This overload places the project file into the project's copy folder which is being designed to house the latest copies of the files as they exist on the server.
		/// </summary>
		private string GetProjectCopyPathFor(int pUserCode, string pPublicProjectID, string pRelativePath)
		{
			// Only backslashes split the directory part; GetDirectoryName has already turned
			// forward slashes into backslashes.
			string[] sections = Path.GetDirectoryName(pRelativePath).Split(new[] {"\\"}, StringSplitOptions.RemoveEmptyEntries);
			string fileName = Path.GetFileName(pRelativePath);
			string rootPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
			rootPath = Path.Combine(rootPath, "Mirilix");

			// The "00" format pads the code to two digits, so 5 becomes "05"; larger codes keep
			// all their digits.
			rootPath = Path.Combine(rootPath, pUserCode.ToString("00"));
			string userPath = rootPath;
			rootPath = EnsureWithin(userPath, Path.Combine(rootPath, pPublicProjectID));
			string projectPath = rootPath;

			foreach (var section in sections)
			{
				rootPath = Path.Combine(rootPath, section);
			}
			// Every segment has been joined, so a ".." in the relative path is rejected here,
			// before any directory is created.
			EnsureWithin(projectPath, rootPath);
			Directory.CreateDirectory(rootPath);

			return EnsureWithin(projectPath, Path.Combine(rootPath, fileName));
		}

		/// <summary>
		/// Gets the path for the specified file id using project path conventions.  This overload is generally used whenever a project file has been targeted for check out or to store backups of items already checked out.
		/// </summary>
		private string GetProjectCopyPathFor(int pUserCode, string pPublicProjectID, int pFileID, string pFileName)
		{
			string rootPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			rootPath = Path.Combine(rootPath, "Mirilix");

			rootPath = Path.Combine(rootPath, pUserCode.ToString("00"));
			string userPath = rootPath;
			rootPath = EnsureWithin(userPath, Path.Combine(rootPath, pPublicProjectID));
			rootPath = Path.Combine(rootPath, ".ProjectCopies");
			DirectoryInfo directoryInfo = Directory.CreateDirectory(rootPath);
			// This sets Hidden as the only attribute on the .ProjectCopies folder, replacing any
			// that were there before.
			directoryInfo.Attributes = FileAttributes.Hidden;
			rootPath = Path.Combine(rootPath, pFileID.ToString());
			// This check keeps the file name from escaping its per-ID folder.
			string filePath = EnsureWithin(rootPath, Path.Combine(rootPath, pFileName));
			Directory.CreateDirectory(rootPath);

			return filePath;
		}

		/// <summary>
		/// Returns the specified path if it resolves to the base folder or a location beneath it.
		/// </summary>
		private static string EnsureWithin(string pBasePath, string pPath)
		{
			// Trailing separators are removed so that "C:\a\" and "C:\a" compare equal. The
			// comparison ignores case to match Windows paths.
			string basePath = Path.GetFullPath(pBasePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			string fullPath = Path.GetFullPath(pPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			if (!string.Equals(fullPath, basePath, StringComparison.OrdinalIgnoreCase) &&
				!fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidOperationException("The path is outside of the project folder.");
			}
			// The original argument is returned unchanged, not the normalized full path.
			return pPath;
		}
	}
}
