using System.Collections.Generic;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Provides Save and Open utilities.
    /// This is a backup for legacy code only - it's considered deprectated as FileSourceFactory provides the functionality.
    /// See <see cref="Mirilix.Core.SharedUtilities.IO.IFileSourceFactory"/> for more information.
    /// </summary>
    public interface ISaveOpenUtilities
    {
        /// <summary>
        /// When given valid parameters, presents a dialog to saving a file of a certain location with specified extensions.
        /// </summary>
        /// <param name="pFileToSave"></param>
        /// <param name="pAllowedExtensions"></param>
        /// <param name="pInitialDirectory"></param>
        /// <param name="pDialogTitle"></param>
        /// <returns></returns>
        SaveDialogResult GetSaveFileLocation(string pFileToSave, List<string> pAllowedExtensions, string pInitialDirectory, string pDialogTitle);

        /// <summary>
        /// When given valid parameters, presents a dialog to save a folder in a certain location.
        /// </summary>
        SaveDialogResult GetSaveFolderLocation(string pDialogTitle);

        /// <summary>
        /// When given valid parameters, presents a dialog to open a file with one or multiple selection.  This dialog will filter for specified extensions.
        /// </summary>
        /// <param name="pAllowedExtensions"></param>
        /// <param name="pInitialDirectory"></param>
        /// <param name="pMultipleSelection"></param>
        OpenDialogResult GetFilesToOpen(List<string> pAllowedExtensions, string pInitialDirectory, bool pMultipleSelection, string pDialogTitle = null);
    }

    /// <summary>
    /// Contains information relating to a save dialog result.
    /// </summary>
    public struct SaveDialogResult
    {
        /// <summary>
        /// Indicates whether or not the result was properly generated.
        /// </summary>
        public bool OK;

        /// <summary>
        /// The filename that was specified.
        /// </summary>
        public string FileName;
    }

    /// <summary>
    /// Contains information relating to an open dialog result.
    /// </summary>
    public struct OpenDialogResult
    {
        /// <summary>
        /// Indicates whether or not the result was properly generated.
        /// </summary>
        public bool OK;

        /// <summary>
        /// A list of files selected by the user.
        /// </summary>
        public List<string> FilePaths;
    }
}
