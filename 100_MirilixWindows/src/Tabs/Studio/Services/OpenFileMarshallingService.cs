/*
 * Maintains two local copies of a project file at the project context's paths. PrepareWorkingCopy
 * rebuilds a writable working copy from the project copy. UpdateProjectCopyFileReference, when
 * UpdateRequired is set, replaces the project copy with the file at TempFilePath and marks it
 * read-only.
 */
using System;
using System.IO;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    public class OpenFileMarshallingService : IOpenFileMarshallingService
    {
		private readonly ProjectContext mProjectContext;
        /// <summary>
        /// One temp path per instance, created on first read; Path.GetTempFileName also creates an
        /// empty file at that path.
        /// </summary>
        private readonly Lazy<string> mTempFilePath;
		private bool mUpdateRequired;

		public OpenFileMarshallingService(ProjectContext pProjectContext)
		{
			mProjectContext = pProjectContext;
		    mTempFilePath = new Lazy<string>(CreateTempFilePath);
		}

		public string TempFilePath
		{
			get { return mTempFilePath.Value; }
		}

		public bool UpdateRequired
		{
			get { return mUpdateRequired; }
			set { mUpdateRequired = value; }
		}

		public void UpdateProjectCopyFileReference(ProjectFile targetFile)
		{
		    // With UpdateRequired false, which is the value for a new instance, no file is
		    // touched.
		    if (UpdateRequired == false)
		    {
		        return; // Nop
		    }

			var pathToProjectCopy = mProjectContext.GetProjectCopyPathFor(targetFile);
			if (File.Exists(pathToProjectCopy))
			{
				File.SetAttributes(pathToProjectCopy, FileAttributes.Normal);
				File.Delete(pathToProjectCopy);
			}

			// Move fails if the destination exists, hence the delete above; after the move no file
			// remains at TempFilePath, so a second update needs it written again.
			File.Move(TempFilePath, pathToProjectCopy);
			File.SetAttributes(pathToProjectCopy, FileAttributes.ReadOnly);
		}

		public void PrepareWorkingCopy(ProjectFile targetFile)
		{
			var pathToWorkingCopy = mProjectContext.GetWorkingCopyPathFor(targetFile);
			if (File.Exists(pathToWorkingCopy))
			{
				File.SetAttributes(pathToWorkingCopy, FileAttributes.Normal);
				File.Delete(pathToWorkingCopy);
			}

			var pathToProjectCopy = mProjectContext.GetProjectCopyPathFor(targetFile);
			File.Copy(pathToProjectCopy, pathToWorkingCopy);
			File.SetAttributes(pathToWorkingCopy, FileAttributes.Normal);
		}

        private static string CreateTempFilePath()
        {
            return Path.GetTempFileName();
        }
	}
}
