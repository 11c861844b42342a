using System.Collections.Generic;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// A default value has OK false and FilePaths null.
    /// </summary>
    public struct OpenDialogResult
    {
        public bool OK;
        public List<string> FilePaths;
    }

    /// <summary>
    /// A default value has OK false and FileName null.
    /// </summary>
    public struct SaveDialogResult
    {
        public bool OK;
        public string FileName;
    }

    /// <summary>
    /// Wraps save-file, save-folder and open-file dialogs, each returning one of the two result
    /// structs.
    /// </summary>
    public interface ISaveOpenUtilities
    {
        SaveDialogResult GetSaveFileLocation(string pFileToSave, List<string> pAllowedExtensions, string pInitialDirectory, string pDialogTitle);
        SaveDialogResult GetSaveFolderLocation(string pDialogTitle);

        /// <summary>
        /// pDialogTitle is null unless passed.
        /// </summary>
        OpenDialogResult GetFilesToOpen(List<string> pAllowedExtensions, string pInitialDirectory, bool pMultipleSelection, string pDialogTitle = null);
    }
}
