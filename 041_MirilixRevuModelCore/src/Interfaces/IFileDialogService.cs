/*
 * Declares asynchronous open and save file dialogs whose results callers await. The open dialog
 * requires the allowed extensions and a multiple-selection flag, while every argument of the save
 * dialog is optional and defaults to null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    public interface IFileDialogService
    {
        Task<OpenDialogResult> ShowOpenFileDialog(IEnumerable<string> pAllowedExtensions, bool pAllowMultipleSelection,
                                                  string pInitialDirectory = null, string pDialogTitle = null);

        Task<SaveDialogResult> ShowSaveFileDialog(string pFileName = null, IEnumerable<string> pAllowedExtensions = null,
                                                  string pInitialDirectory = null, string pDialogTitle = null);
    }
}
