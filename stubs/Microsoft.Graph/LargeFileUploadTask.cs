// Stand-in for the Microsoft Graph client library's large-file upload and its service error (Microsoft.Graph 4.x and
// its Core): the package registry reached here does not serve the generation they belong to. Only what 100's
// SharePoint Graph connection calls. The upload refuses as the requests do: nothing is sent.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    /// <summary>The service's error: Code names it ("itemNotFound", "nameAlreadyExists", ...).</summary>
    public class Error
    {
        public string Code { get; set; }

        public string Message { get; set; }
    }

    public class ServiceException : Exception
    {
        public ServiceException(Error error, Exception innerException = null)
            : base(error?.Message ?? error?.Code, innerException)
        {
            Error = error;
        }

        public Error Error { get; }

        public override string ToString()
        {
            return "Code: " + Error?.Code + Environment.NewLine + "Message: " + Error?.Message + Environment.NewLine + base.ToString();
        }
    }

    /// <summary>The outcome of an upload: whether it completed, and the item it made.</summary>
    public class UploadResult<T>
    {
        public bool UploadSucceeded { get; set; }

        public T ItemResponse { get; set; }

        public Uri Location { get; set; }
    }

    /// <summary>Sends a file to an upload session in slices of at most the given size.</summary>
    public class LargeFileUploadTask<T>
    {
        public const int DefaultMaxSliceSize = 5 * 1024 * 1024;

        private readonly UploadSession _session;
        private readonly Stream _uploadStream;

        public LargeFileUploadTask(UploadSession uploadSession, Stream uploadStream, int maxSliceSize = DefaultMaxSliceSize)
        {
            if (uploadSession == null)
                throw new ArgumentNullException(nameof(uploadSession));
            if (uploadStream == null || !uploadStream.CanRead || !uploadStream.CanSeek)
                throw new ArgumentException("Must provide stream that can read and seek", nameof(uploadStream));
            _session = uploadSession;
            _uploadStream = uploadStream;
            MaxSliceSize = maxSliceSize;
        }

        public int MaxSliceSize { get; }

        /// <summary>
        /// Would send the slices, retrying a failed one up to maxTries times. The Graph client runtime is not
        /// installed here, so nothing is sent and the task fails with a ServiceException.
        /// </summary>
        public Task<UploadResult<T>> UploadAsync(IProgress<long> progress = null, int maxTries = 3, CancellationToken cancellationToken = default(CancellationToken))
        {
            return GraphServiceClient.Refuse<UploadResult<T>>(_session.UploadUrl ?? "the upload session");
        }
    }
}
