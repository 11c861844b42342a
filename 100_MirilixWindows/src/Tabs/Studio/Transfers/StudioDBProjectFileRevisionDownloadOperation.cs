/*
 * Downloads one revision of a project file through the web service into a local file. A revision
 * smaller than the download chunk size is fetched in a single call and written at once. A larger
 * one uses a start, chunk and finalize sequence: start returns a transfer id, chunks are fetched
 * until the service sets its position output to a negative value, and each chunk is written and
 * reported through DownloadProgressEvent, whose handler can cancel. Once a transfer id is
 * obtained, finalize runs in a finally block after the file is closed, whether the loop ends
 * normally, by cancellation or by an exception.
 */
using Mirilix.Studio.Client;
using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
using System;

namespace Mirilix.Windows.Tabs.Studio.Transfers
{
    using System.IO;
    using System.Threading;
    using Mirilix.Windows.Tabs.Studio;
    using Mirilix.Windows.Tabs.Studio.Projects;
    using Mirilix.Windows.Tabs.Studio.Utilities;

    public class StudioDBProjectFileRevisionDownloadOperation : IDownloadOperation
    {
        #region private members
        /// <summary>
        /// The service, project and revision are fixed at construction; each download reads the
        /// project's public ID and the revision's ID, RevisionID and Size.
        /// </summary>
        private readonly IStudioWebService _studioWebService;
        private readonly IStudioProject _Project;
        private readonly IProjectFileRevision _Revision;
        #endregion

        /// <summary>
        /// Starts with an empty delegate, so progress can be reported without subscribers.
        /// </summary>
        public event EventHandler<TransferEventArgs> DownloadProgressEvent = delegate { };

        public StudioDBProjectFileRevisionDownloadOperation(IStudioWebService pStudioWebService,
                                                             IStudioProject pProject,
                                                             IProjectFileRevision pRevision)
        {
            this._studioWebService = pStudioWebService;
            this._Project = pProject;
            this._Revision = pRevision;
        }

        #region IDownloadOperation Members
        /// <summary>
        /// Nullable so the property can tell a token that was never set from one that was.
        /// </summary>
        private CancellationToken? m_cancelToken;
        public CancellationToken CancelToken
        {
            get
            {
                // Reading before any set fixes a default token that can never be cancelled, and
                // any later set then throws; a token must therefore be assigned once, before the
                // first read.
                if (!m_cancelToken.HasValue)
                {
                    m_cancelToken = new CancellationToken();
                }
                return m_cancelToken.Value;
            }
            set
            {
                if (m_cancelToken.HasValue)
                {
                    throw new InvalidOperationException();
                }
                m_cancelToken = value;
            }
        }

        public bool Download(string pFullPath)
        {
            // The comparison is strict, so a revision whose size equals the chunk size takes the
            // chunked path.
            if (_Revision.Size < StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD)
            {
                var contents = _studioWebService.DownloadProjectFileVersion(_Project.PublicID, _Revision.ID,
                                                                               _Revision.RevisionID);

                // A single report with all three values equal to the content length marks the
                // transfer complete; its Cancel flag is not checked because the data has already
                // arrived.
                this.DownloadProgressEvent(this, new TransferEventArgs(contents.Length, contents.Length, contents.Length));
                using (Stream str = CreateOutputStream(pFullPath))
                {
                    foreach (var b in contents)
                    {
                        str.WriteByte(b);
                    }
                    str.Flush();
                }

                return true;
            }

            var transferId = _studioWebService.DownloadProjectFileVersionStart(_Project.PublicID, _Revision.ID,
                                                                                   _Revision.RevisionID);

            // A null or empty id ends the download with false before any file is created.
            if (string.IsNullOrEmpty(transferId))
            {
                //failed to download file
                return false;
            }
            // FileMode.Create truncates an existing file, and FileShare.None keeps other handles
            // from opening it while it is written.
            var stream = CreateOutputStream(pFullPath);
            try
            {
                // Starting at zero lets the loop run at least once; the service's out value
                // decides when it stops.
                var loc = 0;
                while (loc > -1)
                {
                    var data = _studioWebService.DownloadProjectFileVersionChunk(_Project.PublicID, _Revision.ID,
                                                                                   _Revision.RevisionID,
                                                                                   transferId,
                                                                                   StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD,
                                                                                   out loc);

                    // A null chunk writes and reports nothing, and the loop then continues or
                    // stops on the returned position alone.
                    if (data != null)
                    {
                        stream.Write(data, 0, data.Length);
                        // Each report carries the chunk's length, the position from the service
                        // and the revision's total size.
                        var transferReport = new TransferEventArgs(data.Length, loc, _Revision.Size);
                        this.DownloadProgressEvent(this, transferReport);
                        if (transferReport.Cancel)
                        {
                            // Returning here still runs the finally block, so the file is closed
                            // and the transfer finalized, and the part already written stays on
                            // disk.
                            return false;
                        }
                    }
                }
            }
            finally
            {
                stream.Close();
                stream.Dispose();

                // Finalize comes after the stream is released, and it runs even when the chunk
                // loop threw.
                _studioWebService.DownloadProjectFileVersionFinalize(_Project.PublicID, _Revision.ID,
                                                                       _Revision.RevisionID,
                                                                       transferId);
            }

            return true;
        }

        /// <summary>
        /// Overriding this lets a subclass send the downloaded bytes to a stream other than a file
        /// on disk.
        /// </summary>
        protected virtual System.IO.Stream CreateOutputStream(string pFullPath)
        {
            return new System.IO.FileStream(pFullPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
        }
        #endregion

    }
}
