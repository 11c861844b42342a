using System;
using System.Threading;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// A single file download that reports progress and can be cancelled.
    /// </summary>
    public interface IDownloadOperation
    {
        /// <summary>
        /// Raised while the transfer is in progress.
        /// </summary>
        event EventHandler<TransferEventArgs> DownloadProgressEvent;

        ///<summary>Downloads a file from Studio and puts it in the right place.</summary>
        ///<param name="pFullPath">File path to download to.</param>
        ///<returns>Success.</returns>
        Boolean Download (String pFullPath);

        ///<summary>Cancellation Token to pass to everything that may interupt the operation.</summary>
        CancellationToken CancelToken { get; set; }
    }
}
