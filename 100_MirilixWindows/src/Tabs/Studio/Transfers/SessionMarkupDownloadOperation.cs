/*
 * Downloads one session markup into a local file, replacing any existing file. A markup whose Size
 * is above FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD is fetched with a start, chunk and finalize sequence
 * on the studio web service; a smaller one comes back from a single call. Each write raises
 * DownloadProgressEvent, and any exception inside the try, including a cancel through an assigned
 * token, makes Download return false.
 */
using System;
using System.IO;
using System.Threading;
using DradeZa.Remote;
using Mirilix.Windows.Tabs.Studio.Utilities;
using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;

namespace Mirilix.Windows.Tabs.Studio.Transfers
{
    public class SessionMarkupDownloadOperation : IDownloadOperation
    {
        private event EventHandler<TransferEventArgs> mDownloadProgressEvent;

        readonly IStudioWebService mStudioWebService;
        readonly ISession mSession;
        readonly StudioRemoteMarkup mStudioRemoteMarkup;

        /// <summary>
        /// Stays null unless a token is assigned or the CancelToken getter runs. Download checks
        /// the field directly, so downloading never triggers the getter.
        /// </summary>
        CancellationToken? mCancelToken;

        public SessionMarkupDownloadOperation(IStudioWebService pStudioWebService, ISession pSession, StudioRemoteMarkup pStudioRemoteMarkup)
        {
            mStudioWebService = pStudioWebService;
            mSession = pSession;
            mStudioRemoteMarkup = pStudioRemoteMarkup;
        }

        public CancellationToken CancelToken
        {
            get
            {
                // Reading the property stores a default token that is never cancelled and blocks
                // any later assignment, so a real token must be set before anything reads it.
                if (!mCancelToken.HasValue)
                {
                    mCancelToken = new CancellationToken();
                }
                return mCancelToken.Value;
            }
            set
            {
                if (mCancelToken.HasValue)
                {
                    throw new InvalidOperationException();
                }
                mCancelToken = value;
            }
        }
        
        public event EventHandler<TransferEventArgs> DownloadProgressEvent
        {
            add { mDownloadProgressEvent += value; }
            remove { mDownloadProgressEvent -= value; }
        }

        public bool Download(string pFullPath)
        {
            byte[] outBytes = null;
            // The old file is removed before the output stream is created, even though the
            // stream's Create mode would also truncate it.
            if (File.Exists(pFullPath))
            {
                File.Delete(pFullPath);
            }

            // Opened outside the try, so a failure to create the file propagates instead of
            // returning false. Partial data written before a later failure stays in the file.
            using (Stream outputStream = CreateOutputStream(pFullPath))
            {
                try
                {
                    // The test is strictly greater, so a markup of exactly the chunk size still
                    // takes the single-call path.
                    if (mStudioRemoteMarkup.Size > StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD)
                    {
                        var transferID = mStudioWebService.DownloadMarkupStart(mSession.SessionID,
                            mStudioRemoteMarkup.DocumentID, mStudioRemoteMarkup.MarkupID);
                        // When no transfer ID comes back, nothing is written and the method
                        // returns false.
                        if (!string.IsNullOrEmpty(transferID))
                        {
                            try
                            {
                                int totalBytesRead = 0;
                                int offset = 0;
                                int chunkNumber = 0;
                                // The service moves offset forward through the ref argument and
                                // sets it to -1 after the last chunk; the loop ends there or when
                                // the token is cancelled.
                                while (offset > -1)
                                {
                                    // Checked only when a token was assigned. A cancel throws
                                    // OperationCanceledException, which runs the finalize below,
                                    // after which the outer catch returns false.
                                    if (mCancelToken.HasValue)
                                        mCancelToken.Value.ThrowIfCancellationRequested();
                                    outBytes = mStudioWebService.DownloadMarkupChunk(transferID,
                                        StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, ref offset, out chunkNumber);
                                    if (outBytes != null)
                                    {
                                        outputStream.Write(outBytes, 0, outBytes.Length);
                                        totalBytesRead += outBytes.Length;

                                        if (mDownloadProgressEvent != null)
                                            mDownloadProgressEvent(this,
                                                new TransferEventArgs(outBytes.Length, totalBytesRead,
                                                    mStudioRemoteMarkup.Size));
                                    }
                                }
                            }
                            finally
                            {
                                // Finalize runs whether the loop ends or throws. If finalize
                                // itself throws, the catch below returns false even when every
                                // chunk was written.
                                mStudioWebService.DownloadMarkupFinalize(transferID);
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // A null result throws when its Length is read, and the catch turns that
                        // into false.
                        outBytes = mStudioWebService.DownloadMarkup(mSession.SessionID, mStudioRemoteMarkup.DocumentID, mStudioRemoteMarkup.MarkupID);
                        outputStream.Write(outBytes, 0, outBytes.Length);

                        if (mDownloadProgressEvent != null)
                            mDownloadProgressEvent(this, new TransferEventArgs(outBytes.Length, outBytes.Length, mStudioRemoteMarkup.Size));
                    }

                    return true;
                }
                catch
                {
                    // Swallows every exception, so callers learn only that the download failed,
                    // with no detail.
                    return false;
                }
            }
        }

        protected virtual Stream CreateOutputStream(string pFullPath)
        {
            return new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None);
        }
    }
}
