/*
 * Open-file contract with the same members as the checkout file contract: an UpdateRequired flag,
 * a read-only TempFilePath, and per-file reference update and working-copy preparation.
 */
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IOpenFileMarshallingService
    {
        bool UpdateRequired { get; set; }

        string TempFilePath { get; }

        void UpdateProjectCopyFileReference(ProjectFile targetFile);

        void PrepareWorkingCopy(ProjectFile targetFile);
    }
}
