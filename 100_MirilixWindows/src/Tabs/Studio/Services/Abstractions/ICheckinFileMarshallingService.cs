/*
 * Per-file working-copy contract: a boolean readiness test plus void calls to prepare a project
 * copy or remove the working copy.
 */
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface ICheckinFileMarshallingService
    {
        bool IsWorkingCopyReady(ProjectFile targetFile);
        void PrepareProjectCopy(ProjectFile targetFile);
        void RemoveWorkingCopy(ProjectFile targetFile);
    }
}
