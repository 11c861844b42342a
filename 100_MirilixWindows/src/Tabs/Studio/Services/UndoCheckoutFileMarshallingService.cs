/*
 * Supports undoing a checkout. DeleteWorkingCopy removes the working copy and its whole folder.
 * UpdateProjectCopyFileReference, when UpdateRequired is set, moves the temp file over the project
 * copy and marks it read-only. Paths come from the injected path provider, and the temp path is
 * created once, on first read.
 */
using System;
using System.IO;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    public class UndoCheckoutFileMarshallingService : IUndoCheckoutFileMarshallingService
    {
        private readonly IProjectPathProvider mProjectPathProvider;
        private readonly Lazy<string> mTempFilePath;
        private bool mUpdateRequired;

        public UndoCheckoutFileMarshallingService(IProjectPathProvider pProjectPathProvider)
        {
            mProjectPathProvider = pProjectPathProvider;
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
            // Nothing happens while UpdateRequired is false, as it is on a new instance.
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

            // The project copy was deleted above because Move rejects an existing destination; the
            // temp file is gone after the move, so TempFilePath must be refilled before another
            // update.
            File.Move(TempFilePath, pathToProjectCopy);
            File.SetAttributes(pathToProjectCopy, FileAttributes.ReadOnly);
        }

        public void DeleteWorkingCopy(ProjectFile targetFile)
        {
            // A missing file or folder counts as already removed; other IO or access errors
            // propagate to the caller.
            try
            {
                var pathToWorkingCopy = mProjectPathProvider.GetWorkingCopyPathFor(targetFile);
                if (File.Exists(pathToWorkingCopy))
                {
                    File.SetAttributes(pathToWorkingCopy, FileAttributes.Normal);
                    File.Delete(pathToWorkingCopy);
                }

                var directoryOfWorkingCopy = Path.GetDirectoryName(pathToWorkingCopy);
                // Removes the folder that holds the working copy, with everything in it, not only
                // the file deleted above.
                Directory.Delete(directoryOfWorkingCopy, true); // recursive
            }
            catch (DirectoryNotFoundException)
            {
            } // Skip missing files
            catch (FileNotFoundException)
            {
            }
        }

        private static string CreateTempFilePath()
        {
            return Path.GetTempFileName();
        }
    }
}
