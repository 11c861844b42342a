using Mirilix.Studio.API.Client.Model;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Interface for a download operation
    /// </summary>
    public interface IDownloadOperation
    {
        /// <summary>
        /// Raised with transfer progress while Download runs.
        /// </summary>
        event EventHandler<TransferEventArgs> DownloadProgressEvent;

        /// <summary>
        /// Download to the given stream
        /// </summary>
        /// <returns>Returns true if finished successfully</returns>
        Task<bool> Download(Stream outputStream);

        /// <summary>
        /// Token observed by the download; cancelling it ends the transfer.
        /// </summary>
        CancellationToken CancelToken { get; }
    }
}
