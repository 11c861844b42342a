using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Utilities;

namespace Mirilix.Windows.Utilities.UI.Dialogs
{
    /// <summary>
    /// The Windows file open, file save and folder pickers that UtilitiesFactory.Worker hands out; the file
    /// dialogs are FileDialogService's, owned by no window.
    /// </summary>
    public class SaveOpenUtilities : ISaveOpenUtilities
    {
        private readonly FileDialogService _fileDialogService = new FileDialogService();

        public SaveDialogResult GetSaveFileLocation(string pFileToSave, List<string> pAllowedExtensions, string pInitialDirectory, string pDialogTitle)
        {
            return _fileDialogService.ShowSaveFileDialog(pFileToSave, pAllowedExtensions, pInitialDirectory, pDialogTitle).Result;
        }

        /// <summary>
        /// FileName holds the chosen folder.
        /// </summary>
        public SaveDialogResult GetSaveFolderLocation(string pDialogTitle)
        {
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog { Description = pDialogTitle, ShowNewFolderButton = true })
            {
                DialogResult dr = folderDialog.ShowDialog();
                return new SaveDialogResult
                {
                    OK = dr == DialogResult.OK,
                    FileName = folderDialog.SelectedPath
                };
            }
        }

        public OpenDialogResult GetFilesToOpen(List<string> pAllowedExtensions, string pInitialDirectory, bool pMultipleSelection, string pDialogTitle = null)
        {
            return _fileDialogService.ShowOpenFileDialog(pAllowedExtensions, pMultipleSelection, pInitialDirectory, pDialogTitle).Result;
        }
    }
}
