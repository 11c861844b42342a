/*
 * Downloads one markup resource of a session, identified by its markup and resource IDs, into a
 * local file, replacing any existing one. Resources larger than FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD
 * go through the web service's start, chunk and finalize calls, and smaller ones through a single
 * call. Progress is reported after each write with the resource's Size as the total. Every
 * exception inside the try, including a cancel through an assigned token, becomes a false result.
 */
using System;
using System.IO;
using System.Threading;
using DradeZa.Remote;
using Mirilix.Windows.Tabs.Studio.Utilities;
using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;

namespace Mirilix.Windows.Tabs.Studio.Transfers
{
    public class SessionMarkupResourceDownloadOperation : IDownloadOperation
    {
        private event EventHandler<TransferEventArgs> mDownloadProgressEvent;

        readonly IStudioWebService mStudioWebService;
        readonly ISession mSession;
        readonly StudioRemoteMarkupResource mStudioRemoteMarkupResource;

        /// <summary>
        /// Null unless a token is assigned or the getter runs; Download reads this field directly
        /// rather than through the property.
        /// </summary>
        CancellationToken? mCancelToken;

        public SessionMarkupResourceDownloadOperation(IStudioWebService pStudioWebService, ISession pSession, StudioRemoteMarkupResource pStudioRemoteMarkupResource)
        {
            mStudioWebService = pStudioWebService;
            mSession = pSession;
            mStudioRemoteMarkupResource = pStudioRemoteMarkupResource;
        }

        public CancellationToken CancelToken
        {
            get
            {
                // The first read fixes a default token that never signals cancellation, after
                // which the setter throws, so a real token has to be assigned first.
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
            // The existing file is deleted before the new output stream is opened, so a failed
            // download never leaves the old contents behind.
            if (File.Exists(pFullPath))
            {
                File.Delete(pFullPath);
            }

            // Created outside the try, so an error opening the file escapes to the caller rather
            // than becoming false.
            using (Stream outputStream = CreateOutputStream(pFullPath))
            {
                try
                {
                    // Only a Size strictly above the chunk constant uses the chunked transfer;
                    // equal or smaller sizes use one call.
                    if (mStudioRemoteMarkupResource.Size > StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD)
                    {
                        var transferID = mStudioWebService.DownloadMarkupResourceStart(mSession.SessionID,
                            mStudioRemoteMarkupResource.MarkupID, mStudioRemoteMarkupResource.ResourceID);
                        // An empty transfer ID means the download could not start, so false is
                        // returned along with an empty output file.
                        if (!string.IsNullOrEmpty(transferID))
                        {
                            try
                            {
                                int totalBytesRead = 0;
                                int offset = 0;
                                int chunkNumber = 0;
                                // Ends when the service sets offset to -1 or the token is cancelled;
                                // chunks that come back null are skipped without counting progress.
                                while (offset > -1)
                                {
                                    // A cancel throws OperationCanceledException; the finalize
                                    // call below still runs before the outer catch returns false.
                                    if (mCancelToken.HasValue)
                                        mCancelToken.Value.ThrowIfCancellationRequested();
                                    outBytes = mStudioWebService.DownloadMarkupResourceChunk(transferID,
                                        StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, ref offset, out chunkNumber);
                                    if (outBytes != null)
                                    {
                                        outputStream.Write(outBytes, 0, outBytes.Length);
                                        // Running total reported with each event. Example: chunks
                                        // of 100, 100 and 50 bytes against a Size of 250 give
                                        // totals 100, 200 and 250.
                                        totalBytesRead += outBytes.Length;

                                        if (mDownloadProgressEvent != null)
                                            mDownloadProgressEvent(this,
                                                new TransferEventArgs(outBytes.Length, totalBytesRead,
                                                    mStudioRemoteMarkupResource.Size));
                                    }
                                }
                            }
                            finally
                            {
                                // Always called once a transfer ID exists, so the service is told
                                // the transfer ended even after a failed or cancelled chunk.
                                mStudioWebService.DownloadMarkupResourceFinalize(transferID);
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // A null result throws on Length, which the catch below turns into false.
                        outBytes = mStudioWebService.DownloadMarkupResource(mSession.SessionID,
                            mStudioRemoteMarkupResource.MarkupID, mStudioRemoteMarkupResource.ResourceID);
                        outputStream.Write(outBytes, 0, outBytes.Length);
                        if (mDownloadProgressEvent != null)
                            mDownloadProgressEvent(this,
                                new TransferEventArgs(outBytes.Length, outBytes.Length,
                                    mStudioRemoteMarkupResource.Size));
                    }
                    return true;
                }
                catch
                {
                    // Every failure, whether a service error, a cancel or a finalize error,
                    // collapses into false.
                    return false;
                }
            }
        }

        /// <summary>
        /// Protected and virtual, so a subclass can supply another target stream; the default opens
        /// the file for exclusive writing.
        /// </summary>
        protected virtual Stream CreateOutputStream(string pFullPath)
        {
            return new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None);
        }
    }
}
