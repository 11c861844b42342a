/*
 * Wraps open and save file dialogs in awaitable calls. For saving, every argument is optional;
 * opening requires the extension filter and a multi-select flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.UI.Dialogs
{
    public interface IFileDialogService
    {
        Task<OpenDialogResult> ShowOpenFileDialog(IEnumerable<string> pAllowedExtensions, bool pAllowMultipleSelection, string pInitialDirectory = null, string pDialogTitle = null);
        Task<SaveDialogResult> ShowSaveFileDialog(string pFileName = null, IEnumerable<string> pAllowedExtensions = null, string pInitialDirectory = null, string pDialogTitle = null);
    }
}
