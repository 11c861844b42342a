using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using JetBrains.Annotations;

namespace Mirilix.Windows.Utilities.UI.Dialogs
{
    /// <summary>
    /// Provides access to open and save file dialog for desktop client.
    /// </summary>
    public interface IFileDialogService
    {
        #region Methods

        /// <summary>
        /// Opens a dialog that allows the user to select at least one file to open.
        /// </summary>
        /// <param name="pAllowedExtensions">
        ///  List of file types that are allowed to open, not including the dot; example jpg, png, bmp, .etc
        /// </param>
        /// <param name="pAllowMultipleSelection">If set to true then user can select multiple files at the same time.</param>
        /// <param name="pInitialDirectory">The initial directory that is displayed to users when it is trying to select files to open.</param>
        /// <param name="pDialogTitle">Title of the dialog.</param>
        /// <returns>The response for FileOpenDialog.</returns>
        Task<OpenDialogResult> ShowOpenFileDialog(IEnumerable<string> pAllowedExtensions, bool pAllowMultipleSelection,
            [CanBeNull] string pInitialDirectory = null, [CanBeNull] string pDialogTitle = null);

        /// <summary>
        /// Prompts the user to select a location and enter a filename to save a file as.
        /// </summary>
        /// <param name="pFileName">The name of the file to save as.</param>
        /// <param name="pAllowedExtensions">
        ///  List of file types that are allowed to save as, not including the dot; example jpg, png, bmp, .etc
        /// </param>
        /// <param name="pInitialDirectory">The initial directory that is displayed to users when they select a file to save.</param>
        /// <param name="pDialogTitle">Dialog's title.</param>
        Task<SaveDialogResult> ShowSaveFileDialog([CanBeNull] string pFileName = null, [CanBeNull] IEnumerable<string> pAllowedExtensions = null,
            [CanBeNull] string pInitialDirectory = null, [CanBeNull] string pDialogTitle = null);

        #endregion	   
    }
}
