using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Represents what to do when a document upload has failed
    /// </summary>
    public enum FailedUploadProcessEnum
    {
        /// <summary>
        /// Choice returned by IFailedUploadHandler for a failed upload.
        /// </summary>
        DropUploadItem,
        RetryUpload,
        WorkOffline
    }
}
