/*
 * Copies, extracts and deletes the two local files kept for each project file: a read-only project
 * copy and a writable working copy. Paths come from the path provider, or, in the node overloads,
 * from the node's project file through an asynchronous lookup that is waited on. The public
 * methods resolve paths and pass them to private helpers, and those helpers set the attributes
 * that mark each copy's role. The copy helpers call File.Copy without overwrite, so an existing
 * target makes them throw IOException and has to be deleted first. The delete methods do nothing
 * when the file or folder is absent.
 */
using System.IO;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class ProjectFileMarshallingService : IProjectFileMarshallingService
	{
		private readonly IProjectPathProvider m_oPathProvider;

		/// <summary>
		/// BulkCheckinWorkflowService passes its project context here, so a project context can
		/// serve as the path provider.
		/// </summary>
		public ProjectFileMarshallingService(IProjectPathProvider pProjectPathProvider)
		{
			m_oPathProvider = pProjectPathProvider;
		}

		/// <summary>
		/// Readiness means only that the file exists; its contents and attributes are not checked.
		/// </summary>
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

		/// <summary>
		/// Fails if a project copy already exists at the target path, so DeleteProjectCopy has to
		/// run first.
		/// </summary>
		public void ReplaceProjectCopyWithWorkingCopy(IProjectFile pProjectFile)
		{
			CopyToProjectCopy(m_oPathProvider.GetWorkingCopyPathFor(pProjectFile), m_oPathProvider.GetProjectCopyPathFor(pProjectFile));
		}

		public void ReplaceWorkingCopyWithProjectCopy(IProjectFile pProjectFile)
		{
			CopyToWorkingCopy(m_oPathProvider.GetProjectCopyPathFor(pProjectFile), m_oPathProvider.GetWorkingCopyPathFor(pProjectFile));
		}

		/// <summary>
		/// Copies an arbitrary file, such as a downloaded temp file, into the project copy slot and
		/// marks it read-only; the target must not exist yet.
		/// </summary>
		public void ReplaceProjectCopyWithSpecifiedPath(IProjectFile pProjectFile, string pPath)
		{
			CopyToProjectCopy(pPath, m_oPathProvider.GetProjectCopyPathFor(pProjectFile));
		}

		public void ReplaceWorkingCopyWithSpecifiedPath(IProjectFile pProjectFile, string pPath)
		{
			CopyToWorkingCopy(pPath, m_oPathProvider.GetWorkingCopyPathFor(pProjectFile));
		}

		/// <summary>
		/// Unlike the copy helpers, extraction overwrites its target: an existing file is made
		/// writable, then deleted, because File.Delete refuses read-only files.
		/// </summary>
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

			// File.Copy carries over the source's attributes, including the read-only flag on
			// project copies, which is why they are reset right after copying.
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

			// Mirrors the project-copy extraction, with the working copy as the source.
			File.Copy(workingCopyPath, pPath);
			// By default the files are readonly, change them to writable also
			File.SetAttributes(pPath, FileAttributes.Normal);
		}

		public void DeleteProjectCopy(IProjectFile pProjectFile)
		{
			DeleteProjectCopyAt(m_oPathProvider.GetProjectCopyPathFor(pProjectFile));
		}

		public void DeleteWorkingCopy(IProjectFile pProjectFile)
		{
			DeleteWorkingCopyAt(m_oPathProvider.GetWorkingCopyPathFor(pProjectFile));
		}

		/// <summary>
		/// Removes the whole folder that holds the project copy, recursively, including any other
		/// files in it.
		/// </summary>
		public void DeleteProjectCopyDir(IProjectFile pProjectFile)
		{
			string projectCopyPath = m_oPathProvider.GetProjectCopyPathFor(pProjectFile);
			// For example, a project copy at C:\Proj\7\plan.pdf gives the folder C:\Proj\7.
			string projectCopyDirPath = Path.GetDirectoryName(projectCopyPath);

			if (Directory.Exists(projectCopyDirPath))
			{
				Directory.Delete(projectCopyDirPath, true);
			}
		}

		public void DeleteWorkingCopyDir(IProjectFile pProjectFile)
		{
			DeleteWorkingCopyDirOf(m_oPathProvider.GetWorkingCopyPathFor(pProjectFile));
		}

		/// <summary>
		/// The node overloads behave like the IProjectFile versions, but each one blocks while it
		/// resolves its paths from the node's project file.
		/// </summary>
		public void ReplaceWorkingCopyWithProjectCopy(IProjectFileNode pProjectFile)
		{
			CopyToWorkingCopy(GetProjectCopyPath(pProjectFile), GetWorkingCopyPath(pProjectFile));
		}

		public void ReplaceProjectCopyWithSpecifiedPath(IProjectFileNode pProjectFile, string pPath)
		{
			CopyToProjectCopy(pPath, GetProjectCopyPath(pProjectFile));
		}

		public void ReplaceWorkingCopyWithSpecifiedPath(IProjectFileNode pProjectFile, string pPath)
		{
			CopyToWorkingCopy(pPath, GetWorkingCopyPath(pProjectFile));
		}

		public void DeleteProjectCopy(IProjectFileNode pProjectFile)
		{
			DeleteProjectCopyAt(GetProjectCopyPath(pProjectFile));
		}

		public void DeleteWorkingCopy(IProjectFileNode pProjectFile)
		{
			DeleteWorkingCopyAt(GetWorkingCopyPath(pProjectFile));
		}

		public void DeleteWorkingCopyDir(IProjectFileNode pProjectFile)
		{
			DeleteWorkingCopyDirOf(GetWorkingCopyPath(pProjectFile));
		}

		/// <summary>
		/// ReadOnly replaces every other attribute and marks the file as a copy not to be edited;
		/// DeleteProjectCopyAt clears the flag again before deleting.
		/// </summary>
		private static void CopyToProjectCopy(string pSourcePath, string pProjectCopyPath)
		{
			File.Copy(pSourcePath, pProjectCopyPath);
			File.SetAttributes(pProjectCopyPath, FileAttributes.ReadOnly);
		}

		/// <summary>
		/// Setting Normal clears a read-only flag copied from the source, which happens when the
		/// source is a project copy.
		/// </summary>
		private static void CopyToWorkingCopy(string pSourcePath, string pWorkingCopyPath)
		{
			File.Copy(pSourcePath, pWorkingCopyPath);
			File.SetAttributes(pWorkingCopyPath, FileAttributes.Normal);
		}

		/// <summary>
		/// The read-only flag set by CopyToProjectCopy has to be cleared first, or File.Delete
		/// throws UnauthorizedAccessException.
		/// </summary>
		private static void DeleteProjectCopyAt(string pProjectCopyPath)
		{
			if (File.Exists(pProjectCopyPath))
			{
				File.SetAttributes(pProjectCopyPath, FileAttributes.Normal);
				File.Delete(pProjectCopyPath);
			}
		}

		/// <summary>
		/// No attribute reset is done here, because CopyToWorkingCopy leaves working copies with
		/// Normal attributes.
		/// </summary>
		private static void DeleteWorkingCopyAt(string pWorkingCopyPath)
		{
			if (File.Exists(pWorkingCopyPath))
			{
				File.Delete(pWorkingCopyPath);
			}
		}

		/// <summary>
		/// Deletes the working copy's parent folder recursively, taking everything else in it too.
		/// </summary>
		private static void DeleteWorkingCopyDirOf(string pWorkingCopyPath)
		{
			string workingCopyDirPath = Path.GetDirectoryName(pWorkingCopyPath);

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
			// This call blocks until the path task completes. ConfigureAwait(false) keeps the
			// task's continuation from needing the calling thread's synchronization context, so
			// waiting on the UI thread does not wait on itself.
			return pProjectFile.ProjectFile.GetProjectCopyPath().ConfigureAwait(false).GetAwaiter().GetResult();
		}

		private static string GetWorkingCopyPath(IProjectFileNode pProjectFile)
		{
			return pProjectFile.ProjectFile.GetWorkingCopyPath().ConfigureAwait(false).GetAwaiter().GetResult();
		}
	}
}
