namespace Mirilix.Studio.Client.Transfers
{
    using System;
    using System.IO;
    using System.Threading;

    /// <summary>
    /// A download of a Studio project file, or of one of its revisions, to a local path.
    /// </summary>
    public abstract class ProjectFileDownloadOperation : IDownloadOperation
    {
        private CancellationToken? m_oCancelToken;

        /// <summary>
        /// Occurs when the download progress has changed; setting Cancel stops the download.
        /// </summary>
        public event EventHandler<TransferEventArgs> DownloadProgressEvent;

        /// <summary>
        /// Can be assigned once, before it is first read; read unassigned, it is a token that is never cancelled.
        /// </summary>
        public CancellationToken CancelToken
        {
            get { return (CancellationToken)(m_oCancelToken ?? (m_oCancelToken = new CancellationToken())); }
            set
            {
                if (m_oCancelToken.HasValue)
                {
                    throw new InvalidOperationException();
                }

                m_oCancelToken = value;
            }
        }

        /// <summary>
        /// Downloads the file to the full path.
        /// </summary>
        /// <returns><see langword="true"/> if successful; otherwise, <see langword="false"/>.</returns>
        public abstract bool Download(string pFullPath);

        /// <summary>
        /// Writes the content to the full path, replacing any file there, with progress reported against the
        /// expected size.
        /// </summary>
        /// <returns><see langword="false"/> when there is no content or the download is cancelled (the part
        /// written stays); otherwise, <see langword="true"/>.</returns>
        protected bool Save(Stream pContent, string pFullPath, long pSize)
        {
            if (pContent == null)
            {
                return false;
            }

            using (pContent)
            using (var output = new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                var buffer = new byte[81920];
                long transferred = 0;
                int read;
                while ((read = pContent.Read(buffer, 0, buffer.Length)) > 0)
                {
                    if (CancelToken.IsCancellationRequested)
                    {
                        return false;
                    }

                    output.Write(buffer, 0, read);
                    transferred += read;

                    var transferArgs = new TransferEventArgs(read, transferred, Math.Max(pSize, transferred));
                    if (DownloadProgressEvent != null)
                    {
                        DownloadProgressEvent(this, transferArgs);
                    }

                    if (transferArgs.Cancel)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
