/*
 * Answers yes/no questions about the document context: online state, a file's checkout, conflict
 * and cache status, clipboard paste and link-sharing availability, and write and delete permission
 * on a folder.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Documents;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    public interface IDocumentContextStateProvider
    {
        bool Online();
        bool CheckedOut(ProjectFileNode pFile);
        bool CheckedOutByMe(ProjectFileNode pFile);
        bool CanRevokeCheckout();
        bool IsInConflict(ProjectFileNode pFile);
        bool FileExistsInCache(ProjectFileNode pFile);
        bool ClipboardHasItemToPaste();
        bool CanShareLinks();
        bool HasWritePermission(ProjectFolderNode pFolder);
        bool HasDeletePermission(ProjectFolderNode pFolder);
    }
}
