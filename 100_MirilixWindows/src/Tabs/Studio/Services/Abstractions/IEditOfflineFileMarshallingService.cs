/*
 * Offline-edit file contract: a boolean project-copy readiness test and a void call to prepare a
 * file for offline editing.
 */
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IEditOfflineFileMarshallingService
    {
        bool IsProjectCopyReady(ProjectFile targetFile);

        void PrepareOfflineEdit(ProjectFile targetFile);
    }
}
