/*
 * Checkout file contract: per-file calls to prepare a working copy and update its project copy
 * reference, plus a settable UpdateRequired flag and a read-only TempFilePath.
 */
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface ICheckoutFileMarshallingService
    {
        void UpdateProjectCopyFileReference(ProjectFile targetFile);

        bool UpdateRequired { get; set; }

        string TempFilePath { get; }

        void PrepareWorkingCopy(ProjectFile targetFile);
    }
}
