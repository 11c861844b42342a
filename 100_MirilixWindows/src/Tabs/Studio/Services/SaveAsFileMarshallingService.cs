/*
 * Copies the working copy of the project file given at construction to a path the caller chooses,
 * replacing any file already there, and leaves the copy writable.
 */
using System.IO;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    public class SaveAsFileMarshallingService : ISaveAsFileMarshallingService
    {
        private readonly ProjectFile mProjectFile;
        private readonly IProjectPathProvider mProjectPathProvider;

        public SaveAsFileMarshallingService(IProjectPathProvider pProjectPathProvider, ProjectFile pProjectFile)
        {
            mProjectPathProvider = pProjectPathProvider;
            mProjectFile = pProjectFile;
        }

        public void ExtractWorkingCopyTo(string pSaveAsPath)
        {
            // A missing working copy makes either copy below throw FileNotFoundException.
            var pathToWorkingCopy = mProjectPathProvider.GetWorkingCopyPathFor(mProjectFile);

            //  Overwrite existing
            if (File.Exists(pSaveAsPath))
            {
                // An existing target is made writable and deleted because File.Copy does not
                // overwrite; both branches then end with the same copy and attribute reset.
                File.SetAttributes(pSaveAsPath, FileAttributes.Normal);
                File.Delete(pSaveAsPath);
                File.Copy(pathToWorkingCopy, pSaveAsPath);
                File.SetAttributes(pSaveAsPath, FileAttributes.Normal);
            }
            else
            {   //  Create new file
                File.Copy(pathToWorkingCopy, pSaveAsPath);
                File.SetAttributes(pSaveAsPath, FileAttributes.Normal);
            }
        }
    }
}
