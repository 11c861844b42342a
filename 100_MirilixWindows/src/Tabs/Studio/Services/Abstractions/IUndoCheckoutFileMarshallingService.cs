/*
 * Undo-checkout file contract: an UpdateRequired flag, a read-only TempFilePath, a reference
 * update, and per-file working-copy deletion.
 */
using Mirilix.Windows.Tabs.Studio.Models;
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IUndoCheckoutFileMarshallingService
    {
        void UpdateProjectCopyFileReference(ProjectFile targetFile);
        bool UpdateRequired { get; set; }
        string TempFilePath { get; }
        void DeleteWorkingCopy(ProjectFile targetFile);
    }
}
