/*
 * Revert file contract: an UpdateRequired flag, a read-only TempFilePath, a reference update, and
 * a per-file RevertChanges call.
 */
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IRevertChangesFileMarshallingService
    {
        void UpdateProjectCopyFileReference(ProjectFile targetFile);
        bool UpdateRequired { get; set; }
        string TempFilePath { get; }
        void RevertChanges(ProjectFile targetFile);
    }
}
