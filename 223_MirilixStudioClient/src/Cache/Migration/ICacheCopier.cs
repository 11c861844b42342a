/*
 * Declares copies of one project file between the working and backup locations of a source cache
 * and a destination cache.
 */
using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client.Cache.Migration
{
    public interface ICacheCopier
    {
        /// <summary>
        /// Returns true if the souce cache location supports storing pending changes.
        /// </summary>
        bool SourceSupportsPendingChanges();

        void CopyWorkingToWorking(Project project, ProjectFile projectFile);
        /// <summary>
        /// Each copy has a void form and a Try form that reports the outcome as a bool, so callers
        /// can choose how to handle a failed copy.
        /// </summary>
        bool TryCopyWorkingToWorking(Project project, ProjectFile projectFile);
        void CopyBackupToWorking(Project project, ProjectFile projectFile);
        bool TryCopyBackupToWorking(Project project, ProjectFile projectFile);
        void CopyBackupToBackup(Project project, ProjectFile projectFile);
        bool TryCopyBackupToBackup(Project project, ProjectFile projectFile);
    }
}
