/*
 * Restores a project file's working copy from its project copy. Separately, when UpdateRequired is
 * set, it can swap the project copy for the temp file's content and mark the new project copy
 * read-only. Both paths come from the injected path provider, and the temp path is created lazily
 * and then kept for the instance's lifetime.
 */
using System;
using System.IO;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    public class RevertChangesFileMarshallingService : IRevertChangesFileMarshallingService
    {
        private readonly IProjectPathProvider mProjectPathProvider;
        private readonly Lazy<string> mTempFilePath;
        private bool mUpdateRequired;

        public RevertChangesFileMarshallingService(IProjectPathProvider pProjectPathProvider)
        {
            mProjectPathProvider = pProjectPathProvider;
            mTempFilePath = new Lazy<string>(CreateTempFilePath);
        }

        public void RevertChanges(ProjectFile targetFile)
        {
            var pathToWorkingCopy = mProjectPathProvider.GetWorkingCopyPathFor(targetFile);
            // Copy does not overwrite, so the existing working copy is unlocked and deleted first;
            // any local edits in it are lost.
            if (File.Exists(pathToWorkingCopy))
            {
                File.SetAttributes(pathToWorkingCopy, FileAttributes.Normal);
                File.Delete(pathToWorkingCopy);
            }

            var pathToProjectCopy = mProjectPathProvider.GetProjectCopyPathFor(targetFile);
            File.Copy(pathToProjectCopy, pathToWorkingCopy);
            File.SetAttributes(pathToWorkingCopy, FileAttributes.Normal);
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
            // False, which is the value for a new instance, leaves both files as they are.
            if (UpdateRequired == false)
            {
                return; // Nop
            }

            var pathToProjectCopy = mProjectPathProvider.GetProjectCopyPathFor(targetFile);
            if (File.Exists(pathToProjectCopy))
            {
                File.SetAttributes(pathToProjectCopy, FileAttributes.Normal);
                File.Delete(pathToProjectCopy);
            }

            // Move needs a free destination, hence the delete above; it also consumes the temp
            // file, so a repeat call needs TempFilePath filled again.
            File.Move(TempFilePath, pathToProjectCopy);
            File.SetAttributes(pathToProjectCopy, FileAttributes.ReadOnly);
        }

        private static string CreateTempFilePath()
        {
            return Path.GetTempFileName();
        }
    }
}
