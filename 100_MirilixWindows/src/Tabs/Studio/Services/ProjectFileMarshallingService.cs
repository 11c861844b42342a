using System.IO;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class ProjectFileMarshallingService : IProjectFileMarshallingService
	{
		private readonly IProjectPathProvider m_oPathProvider;

		public ProjectFileMarshallingService(IProjectPathProvider pProjectPathProvider)
		{
			m_oPathProvider = pProjectPathProvider;
		}

		public bool IsWorkingCopyReady(IProjectFile pProjectFile)
		{
			string path = m_oPathProvider.GetWorkingCopyPathFor(pProjectFile);
			return File.Exists(path);
		}

		public bool IsProjectCopyReady(IProjectFile pProjectFile)
		{
			string path = m_oPathProvider.GetProjectCopyPathFor(pProjectFile);
			return File.Exists(path);
		}

		public void ReplaceProjectCopyWithWorkingCopy(IProjectFile pProjectFile)
		{
			string projectCopyPath = m_oPathProvider.GetProjectCopyPathFor(pProjectFile);
			string workingCopyPath = m_oPathProvider.GetWorkingCopyPathFor(pProjectFile);
			// File.Copy without overwrite throws if the destination already exists, so callers
			// delete the target first.
			File.Copy(workingCopyPath, projectCopyPath);
			// Project copies are kept read-only; working copies are set back to Normal so they
			// stay editable.
			File.SetAttributes(projectCopyPath, FileAttributes.ReadOnly);
		}

		public void ReplaceWorkingCopyWithProjectCopy(IProjectFile pProjectFile)
		{
			string projectCopyPath = m_oPathProvider.GetProjectCopyPathFor(pProjectFile);
			string workingCopyPath = m_oPathProvider.GetWorkingCopyPathFor(pProjectFile);
			File.Copy(projectCopyPath, workingCopyPath);
			File.SetAttributes(workingCopyPath, FileAttributes.Normal);
		}

		public void ReplaceProjectCopyWithSpecifiedPath(IProjectFile pProjectFile, string pPath)
		{
			string projectCopyPath = m_oPathProvider.GetProjectCopyPathFor(pProjectFile);
			File.Copy(pPath, projectCopyPath);
			File.SetAttributes(projectCopyPath, FileAttributes.ReadOnly);
		}

		public void ReplaceWorkingCopyWithSpecifiedPath(IProjectFile pProjectFile, string pPath)
		{
			string workingCopyPath = m_oPathProvider.GetWorkingCopyPathFor(pProjectFile);
			File.Copy(pPath, workingCopyPath);
			File.SetAttributes(workingCopyPath, FileAttributes.Normal);
		}

		public void ExtractProjectCopytoSpecifiedPath(IProjectFile pProjectFile, string pPath)
		{
			string projectCopyPath = m_oPathProvider.GetProjectCopyPathFor(pProjectFile);

			// If the file already exists, delete it first
			if (File.Exists(pPath))
			{
				// First change the mode to writable
				File.SetAttributes(pPath, FileAttributes.Normal);
				File.Delete(pPath);
			}

			File.Copy(projectCopyPath, pPath);
			// By default the files are readonly, change them to writable also
			File.SetAttributes(pPath, FileAttributes.Normal);
		}

		public void ExtractWorkingCopyToSpecifiedPath(IProjectFile pProjectFile, string pPath)
		{
			string workingCopyPath = m_oPathProvider.GetWorkingCopyPathFor(pProjectFile);

			// If the file already exists, delete it first
			if (File.Exists(pPath))
			{
				// First change the mode to writable
				File.SetAttributes(pPath, FileAttributes.Normal);
				File.Delete(pPath);
			}

			File.Copy(workingCopyPath, pPath);
			// By default the files are readonly, change them to writable also
			File.SetAttributes(pPath, FileAttributes.Normal);
		}

		public void DeleteProjectCopy(IProjectFile pProjectFile)
		{
			string projectCopyPath = m_oPathProvider.GetProjectCopyPathFor(pProjectFile);

			if (File.Exists(projectCopyPath))
			{
				// Project copies are read-only, so the attribute is cleared before delete; working
				// copies skip this since they are kept Normal.
				File.SetAttributes(projectCopyPath, FileAttributes.Normal);
				File.Delete(projectCopyPath);
			}
		}

		public void DeleteWorkingCopy(IProjectFile pProjectFile)
		{
			string workingCopyPath = m_oPathProvider.GetWorkingCopyPathFor(pProjectFile);

			if (File.Exists(workingCopyPath))
			{
				File.Delete(workingCopyPath);
			}
		}

		public void DeleteProjectCopyDir(IProjectFile pProjectFile)
		{
			string projectCopyPath = m_oPathProvider.GetProjectCopyPathFor(pProjectFile);
			string projectCopyDirPath = Path.GetDirectoryName(projectCopyPath);

			if (Directory.Exists(projectCopyDirPath))
			{
				// Recursive delete removes the whole containing folder, not only this file's copy.
				Directory.Delete(projectCopyDirPath, true);
			}
		}

		public void DeleteWorkingCopyDir(IProjectFile pProjectFile)
		{
			string workingCopyPath = m_oPathProvider.GetWorkingCopyPathFor(pProjectFile);
			string workingCopyDirPath = Path.GetDirectoryName(workingCopyPath);

			if (Directory.Exists(workingCopyDirPath))
			{
				Directory.Delete(workingCopyDirPath, true);
			}
		}

		public void ReplaceWorkingCopyWithProjectCopy(IProjectFileNode pProjectFile)
		{
			string projectCopyPath = GetProjectCopyPath(pProjectFile);
			string workingCopyPath = GetWorkingCopyPath(pProjectFile);
			File.Copy(projectCopyPath, workingCopyPath);
			File.SetAttributes(workingCopyPath, FileAttributes.Normal);
		}

		public void ReplaceProjectCopyWithSpecifiedPath(IProjectFileNode pProjectFile, string pPath)
		{
			string projectCopyPath = GetProjectCopyPath(pProjectFile);
			File.Copy(pPath, projectCopyPath);
			File.SetAttributes(projectCopyPath, FileAttributes.ReadOnly);
		}

		public void ReplaceWorkingCopyWithSpecifiedPath(IProjectFileNode pProjectFile, string pPath)
		{
			string workingCopyPath = GetWorkingCopyPath(pProjectFile);
			File.Copy(pPath, workingCopyPath);
			File.SetAttributes(workingCopyPath, FileAttributes.Normal);
		}

		public void DeleteProjectCopy(IProjectFileNode pProjectFile)
		{
			string projectCopyPath = GetProjectCopyPath(pProjectFile);

			if (File.Exists(projectCopyPath))
			{
				File.SetAttributes(projectCopyPath, FileAttributes.Normal);
				File.Delete(projectCopyPath);
			}
		}

		public void DeleteWorkingCopy(IProjectFileNode pProjectFile)
		{
			string workingCopyPath = GetWorkingCopyPath(pProjectFile);

			if (File.Exists(workingCopyPath))
			{
				File.Delete(workingCopyPath);
			}
		}

		public void DeleteWorkingCopyDir(IProjectFileNode pProjectFile)
		{
			string workingCopyDirPath = Path.GetDirectoryName(GetWorkingCopyPath(pProjectFile));

			if (Directory.Exists(workingCopyDirPath))
			{
				Directory.Delete(workingCopyDirPath, true);
			}
		}

		/// <summary>
		/// The node's project file looks its copies' paths up asynchronously; the file moves wait
		/// for them.
		/// </summary>
		private static string GetProjectCopyPath(IProjectFileNode pProjectFile)
		{
			return pProjectFile.ProjectFile.GetProjectCopyPath().ConfigureAwait(false).GetAwaiter().GetResult();
		}

		private static string GetWorkingCopyPath(IProjectFileNode pProjectFile)
		{
			return pProjectFile.ProjectFile.GetWorkingCopyPath().ConfigureAwait(false).GetAwaiter().GetResult();
		}
	}
}
