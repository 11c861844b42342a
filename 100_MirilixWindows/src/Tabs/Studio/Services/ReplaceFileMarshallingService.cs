/*
 * Overwrites a project file's working copy with a copy of any given source file, leaving the
 * result writable.
 */
using System.IO;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    public class ReplaceFileMarshallingService : IReplaceFileMarshallingService
    {
        private readonly IProjectPathProvider mProjectPathProvider;

        public ReplaceFileMarshallingService(IProjectPathProvider pProjectPathProvider)
        {
            mProjectPathProvider = pProjectPathProvider;
        }

        public void ReplaceFile(string source, ProjectFile targetFile)
        {
            var pathToWorkingCopy = mProjectPathProvider.GetWorkingCopyPathFor(targetFile);
            // File.Copy will not overwrite, so any existing working copy is made writable and
            // deleted first; the source file itself stays in place.
            if (File.Exists(pathToWorkingCopy))
            {
                File.SetAttributes(pathToWorkingCopy, FileAttributes.Normal);
                File.Delete(pathToWorkingCopy);
            }

            File.Copy(source, pathToWorkingCopy);
            File.SetAttributes(pathToWorkingCopy, FileAttributes.Normal);
        }
    }
}
