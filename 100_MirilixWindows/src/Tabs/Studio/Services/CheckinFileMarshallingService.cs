/*
 * Moves a file's content from its working copy to a read-only project copy on disk at check-in,
 * taking every path from the injected path provider. IsWorkingCopyReady reports whether the
 * working copy exists. PrepareProjectCopy replaces the project copy with a read-only copy of the
 * working copy, and RemoveWorkingCopy deletes the working copy and its folder.
 */
using System.IO;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class CheckinFileMarshallingService : ICheckinFileMarshallingService
	{
		#region Field members

		private readonly IProjectPathProvider _projectPathProvider;

		#endregion
	
		#region Constructors/Destructors
	
		public CheckinFileMarshallingService(IProjectPathProvider pProjectPathProvider)
		{
			_projectPathProvider = pProjectPathProvider;
		}
	
		#endregion

		#region ICheckinFileMarshallingService Members

		public bool IsWorkingCopyReady(ProjectFile targetFile)
		{
			string workingCopyPath = _projectPathProvider.GetWorkingCopyPathFor(targetFile);
			return File.Exists(workingCopyPath);
		}

		public void PrepareProjectCopy(ProjectFile targetFile)
		{
			string projectCopyPath = _projectPathProvider.GetProjectCopyPathFor(targetFile);
			if (File.Exists(projectCopyPath))
			{
				// Read-only is cleared first, because File.Delete throws on a read-only file.
				File.SetAttributes(projectCopyPath, FileAttributes.Normal);
				File.Delete(projectCopyPath);
			}
			string workingCopyPath = _projectPathProvider.GetWorkingCopyPathFor(targetFile);
			// File.Copy throws if the working copy is missing; IsWorkingCopyReady reports that
			// case beforehand.
			File.Copy(workingCopyPath, projectCopyPath);
			File.SetAttributes(projectCopyPath, FileAttributes.ReadOnly);
		}

		public void RemoveWorkingCopy(ProjectFile targetFile)
		{
			try
			{
				string workingCopyPath = _projectPathProvider.GetWorkingCopyPathFor(targetFile);
				if (File.Exists(workingCopyPath))
				{
					File.SetAttributes(workingCopyPath, FileAttributes.Normal);
					File.Delete(workingCopyPath);
				}

				// The whole directory holding the working copy is deleted recursively, and any
				// exception from these steps is swallowed, so callers never see a failure.
				Directory.Delete(Path.GetDirectoryName(workingCopyPath), true);
			}
			catch
			{
			}
		}

		#endregion
	}
}
