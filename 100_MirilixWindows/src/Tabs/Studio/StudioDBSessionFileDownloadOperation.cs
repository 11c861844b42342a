/*
 * Downloads a session document from the studio database service into a TempFileStream tied to the
 * document's CRC. Documents below the download chunk size come in one call. Larger ones use a
 * server download session that is read chunk by chunk and finalized on every exit. The chunked
 * loop also stops when the session becomes inactive, and a server error marks the document
 * invalid.
 */
using System;

using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using DradeZa.Remote;
using DradeZa.Util;

namespace Mirilix.Windows.Tabs.Studio
{
    public class StudioDBSessionFileDownloadOperation : IDownloadOperation
    {
        readonly StudioRemoteDocument studioRemoteDocument;
        readonly IStudioWebService studioWebService;
        readonly ISession session;

        public StudioDBSessionFileDownloadOperation(StudioRemoteDocument pStudioRemoteDocument, IStudioWebService pStudioWebService, ISession pSession)
        {
            this.studioRemoteDocument = pStudioRemoteDocument;
            this.studioWebService = pStudioWebService;
            this.session = pSession;
        }

        public bool Download(string pFullPath, Action<StudioEventArgs.DownloadEventArgs> pCallback)
        {
            if (this.studioRemoteDocument.Size < StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD)
            {
                byte[] bytes = this.studioWebService.DownloadFile(this.studioRemoteDocument.DocumentID);
                // A null result returns false before any temp file is created.
                if (bytes == null)
                    return false;

                using (TempFileStream sessionFile = new TempFileStream(pFullPath, this.studioRemoteDocument.CRC, true, true))
                {
                    sessionFile.Write(bytes, 0, bytes.Length);
                }
                // The single event reports the whole length in all three fields and is raised
                // after the bytes are written.
                pCallback?.Invoke(new StudioEventArgs.DownloadEventArgs(bytes.Length, bytes.Length, bytes.Length));                
                return true;
            }
            else
            {
                String sessionID = this.studioWebService.DownloadFileStart(this.studioRemoteDocument.DocumentID);

                if (!String.IsNullOrEmpty(sessionID))
                {
                    TempFileStream sessionFile = new TempFileStream(pFullPath, this.studioRemoteDocument.CRC, true, true);
                    try
                    {
                        Int32 offset = 0, error = 0;
                        // The service moves offset by reference and makes it negative after the
                        // last chunk. If the session becomes inactive first, the loop ends early
                        // and the method still returns true.
                        while (offset > -1 && this.session.Active)
                        {
                            var bytes = this.studioWebService.DownloadFileChunk(sessionID, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, ref offset, out error);
                            // A nonzero error marks the document INVALID and returns false; the
                            // finally block still closes the temp file and finalizes the server
                            // session.
                            if (error != 0)
                            {
                                this.studioRemoteDocument.Status = DradeZa.Remote.StudioRemoteDocument.StatusEnum.INVALID;
                                return false;
                            }
                            if (bytes != null)
                            {
                                sessionFile.Write(bytes, 0, bytes.Length);
                                // Each event carries only this chunk's length in all three fields,
                                // not a running total, and its cancel flag is not read here.
                                pCallback?.Invoke(new StudioEventArgs.DownloadEventArgs(bytes.Length, bytes.Length, bytes.Length));
                            }
                        }
                    }
                    finally
                    {
                        if (sessionFile != null)
                        {
                            sessionFile.Close(false);
                        }
                        this.studioWebService.DownloadFileFinalize(sessionID);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
    
}
