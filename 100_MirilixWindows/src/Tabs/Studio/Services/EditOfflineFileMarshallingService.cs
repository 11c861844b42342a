/*
 * Builds a writable working copy of a project file from its project copy, using the injected path
 * provider for both locations, and can report whether the project copy exists yet.
 */
using System.IO;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    public class EditOfflineFileMarshallingService : IEditOfflineFileMarshallingService
    {
        private readonly IProjectPathProvider mProjectPathProvider;

        public EditOfflineFileMarshallingService(IProjectPathProvider pProjectPathProvider)
        {
            mProjectPathProvider = pProjectPathProvider;
        }

        public bool IsProjectCopyReady(ProjectFile targetFile)
        {
            // Ready only means that a file exists at the project copy path; its content is not
            // checked.
            var pathToProjectCopy = mProjectPathProvider.GetProjectCopyPathFor(targetFile);
            return File.Exists(pathToProjectCopy);
        }

        public void PrepareOfflineEdit(ProjectFile targetFile)
        {
            var pathToWorkingCopy = mProjectPathProvider.GetWorkingCopyPathFor(targetFile);
            // File.Copy below does not overwrite, so an existing working copy is cleared first;
            // resetting its attributes lets Delete succeed even when the file was read-only.
            if (File.Exists(pathToWorkingCopy))
            {
                File.SetAttributes(pathToWorkingCopy, FileAttributes.Normal);
                File.Delete(pathToWorkingCopy);
            }

            var pathToProjectCopy = mProjectPathProvider.GetProjectCopyPathFor(targetFile);
            File.Copy(pathToProjectCopy, pathToWorkingCopy);
            File.SetAttributes(pathToWorkingCopy, FileAttributes.Normal);
        }
    }
}
