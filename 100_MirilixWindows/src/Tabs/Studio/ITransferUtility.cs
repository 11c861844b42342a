using System;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// This interface describes all transfer methods allowed for a project or session file.
    /// </summary>
    public interface ITransferUtility
    {
        /// <summary>
        /// Download the file if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to save to.</param>
        /// <returns>true if the file was successfuly downloaded, false otherwise</returns>
        bool Download(string pFullPath);

        /// <summary>
        /// Download the file if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to save to.</param>
        /// <param name="pCallback">An optional callback to fire on progress with the progress amount</param>
        /// <returns>true if the file was successfuly downloaded, false otherwise</returns>
        bool Download(string pFullPath, Action<DownloadEventArgs> pCallback);

        /// <summary>
        /// Upload the file if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to use to upload data from.</param>
        /// <returns>true if the file was successfuly uploaded, false otherwise</returns>
        bool Upload(string pFullPath);

        /// <summary>
        /// Upload the file if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to use to upload data from.</param>
        /// <param name="pCallback">An optional callback to fire on progress with the progress amount</param>
        /// <returns>true if the file was successfuly uploaded, false otherwise</returns>
        bool Upload(string pFullPath, Action<UploadEventArgs> pCallback);

        /// <summary>
        /// Checks the file into the repository and creates a new revision.
        /// </summary>
        /// <param name="pComment">A comment associated with the new version of the file.</param>
        /// <param name="pFullPath">Fully qualified path to the file to check in.</param>
        /// <returns>True on success, false otherwise.</returns>
        bool CheckIn(string pComment, string pFullPath);

        /// <summary>
        /// Checks the file into the repository and creates a new revision.
        /// </summary>
        /// <param name="pComment">A comment associated with the new version of the file.</param>
        /// <param name="pFullPath">Fully qualified path to the file to check in.</param>
        /// <param name="pCallback">An optional callback to fire on progress with the progress amount</param>
        /// <returns>True on success, false otherwise.</returns>
        bool CheckIn(string pComment, string pFullPath, Action<CheckInEventArgs> pCallback);
    }
}
