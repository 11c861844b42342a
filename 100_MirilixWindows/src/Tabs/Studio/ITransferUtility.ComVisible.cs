using System;
using System.Runtime.InteropServices;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Exposed to COM so script hosted in the collaboration tab can call these members. Every
    /// method returns false when the transfer cannot start, and the callback overloads report
    /// completion through their event args. Member names, overload shapes and parameter order are
    /// the script-facing contract, so renaming or reordering them breaks existing callers. All
    /// members are marked obsolete in favour of TransferUtility, so new code should target that
    /// type instead.
    /// </summary>
    [ComVisible(true)]
    public interface ITransferUtility
    {
        /// <summary>
        /// Downloads a file
        /// When invoked from JavaScript, it requires at least two parameters:
        ///     path: The path of the file to download to. 
        ///           It can be expressed in JavaScript-friendly string slash notation because 
        ///           we will do the necessary conversion.
        /// </summary>
        /// <param name="pFullPath">The download to</param>
        /// <returns>"true" if the file is able to download; otherwise, "false".</returns>
        [Obsolete("Deprecated, will be removed. Use TransferUtility.SimpleDownload instead.")]
        bool Download(string pFullPath);

        /// <summary>
        ///  Downloads a file
        /// </summary>
        /// <param name="pFullPath">The full path to download to</param>
        /// <param name="pCallback">The callback function that runs after the file is downloaded.</param>
        /// <returns>"true" if the file is able to download; otherwise, "false".</returns>
        [Obsolete("Deprecated, will be removed. Use TransferUtility.Download instead.")]
        bool Download(string pFullPath, Action<DownloadEventArgs> pCallback);

        /// <summary>
        /// Uploads a new, non-existent file.
        /// When invoked from JavaScript, it requires at least two parameters:
        ///     path: The path of the file to upload from. 
        ///           It can be expressed in JavaScript-friendly string slash notation because 
        ///           we will do the necessary conversion.
        /// </summary>
        /// <param name="pFullPath">The file to upload from</param>
        /// <returns>"true" if the file is able to upload; otherwise, "false".</returns>
        [Obsolete("Deprecated, will be removed. Use TransferUtility.Upload instead.")]
        bool Upload(string pFullPath);

        /// <summary>
        /// Uploads a new, non-existent file
        /// </summary>
        /// <param name="pFullPath">The file to upload from</param>
        /// <param name="pCallback">The callback function that runs after the file is uploaded.</param>
        /// <returns>"true" if the file is able to upload; otherwise, "false".</returns>
        [Obsolete("Deprecated, will be removed. Use TransferUtility.Upload instead.")]
        bool Upload(string pFullPath, Action<UploadEventArgs> pCallback);

        /// <summary>
        /// Checks in a file(Update a newer version as an existing file).
        /// When invoked from JavaScript, it requires at least two parameters:
        ///     path: The path of the file to check in. 
        ///           It can be expressed in JavaScript-friendly string slash notation because 
        ///           we will do the necessary conversion.
        /// </summary>
        /// <param name="pComment">The comment for checking-in this newer version.</param>
        /// <param name="pFullPath">The file to check in</param>
        /// <returns>"true" if the file is able to check in; otherwise, "false".</returns>
        [Obsolete("Deprecated, will be removed. Use TransferUtility.UploadRevision instead.")]
        bool CheckIn(string pComment, string pFullPath);

        /// <summary>
        /// Updates a newer version as an existing file.
        /// </summary>
        /// <param name="pComment">The comment for checking-in this newer version.</param>
        /// <param name="pFullPath">The file to check in</param>
        /// <param name="pCallback">The callback function that runs after the file is checked in.</param>
        /// <returns>"true" if the file is able to check in; otherwise, "false".</returns>
        [Obsolete("Deprecated, will be removed. Use TransferUtility.UploadRevision instead.")]
        bool CheckIn(string pComment, string pFullPath, Action<CheckInEventArgs> pCallback);
    }
}
