/*
 * Adds a local file to a collaboration session through the studio database service, writing the
 * same bytes into a local session file. Small files go up in one UploadFile call. Larger ones use
 * a server upload session that takes chunks until the file ends, the session flag is false, the
 * server returns a nonzero status or the callback cancels. That session is then finalized or
 * canceled. Any exception is reported, cancels a started server session and yields false, and both
 * streams are closed in every case.
 */
using System;
using System.IO;

using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using DradeZa.Util;
using DradeZa;
using DradeZa.Remote;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Windows.Tabs.Studio
{
    public class StudioDBSessionFileUploadOperation : IUploadOperation
    {
        readonly DradeZa.Document document;
        readonly String publicSessionID;
        readonly String fileName;
        readonly String sourcePath;
        readonly IStudioWebService studioWebService;
        /// <summary>
        /// Fixed when the operation is built; the loop reads this copy, so a session that ends
        /// later does not stop the upload.
        /// </summary>
        readonly bool activeSession;

        public StudioDBSessionFileUploadOperation(DradeZa.Document pDocument, String pPublicSessionID, String pFileName, String pSourcePath, IStudioWebService pStudioWebService, bool pActiveSession)
        {
            this.document = pDocument;
            this.publicSessionID = pPublicSessionID;
            this.fileName = pFileName;
            this.sourcePath = pSourcePath;
            this.studioWebService = pStudioWebService;
            this.activeSession = pActiveSession;
        }
        public bool Upload(string pFullPath, Action<StudioEventArgs.UploadEventArgs> pCallback)
        {            
            FileStream reader = null;
            Stream writer = null;
            string sessionID = null;

            try // to add the document to the session
            {
                bool canceled = false;
                bool uploaded = true;
                reader = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read);

                int rStatus;
                BinaryReader br = new BinaryReader(reader);
                long totalFileSize = reader.Length;
                long totalBytesSent = 0;

                // The CRC is computed from the document's LocalFileName, while the bytes come from
                // pFullPath; it is sent to the server and also tags the local copy.
                string crc = CRC32.CRCString(this.document.LocalFileName);
                // The local copy's path comes from the session ID and the file name of the
                // document's LocalFileName.
                writer = new DradeZa.Remote.TempFileStream(SessionDocument.GetLocalFileName(this.publicSessionID, Path.GetFileName(this.document.LocalFileName)), crc, true, true);

                if (totalFileSize < StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD)
                {
                    // for small documents
                    byte[] bytes = br.ReadBytes(StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD);
                    // The small path returns true once UploadFile returns, because uploaded starts
                    // as true; no progress event is raised here.
                    this.studioWebService.UploadFile(this.publicSessionID, bytes, this.fileName, this.sourcePath, crc);
                    writer.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    // for big documents
                    sessionID = this.studioWebService.UploadFileStart(this.publicSessionID, this.fileName, this.sourcePath, (int)reader.Length, crc, out rStatus);
                    // From here on, the result stays false unless finalize returns a zero status.
                    uploaded = false;
                    // Chunked upload runs only when the server returns a session ID and a zero
                    // status; otherwise nothing is sent and false is returned.
                    if (sessionID != String.Empty && rStatus == 0)
                    {
                        while (rStatus == 0 && this.activeSession && !canceled)
                        {
                            // An empty array marks the end of the file and exits the loop
                            // normally, so finalize still runs.
                            byte[] bytes = br.ReadBytes(StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD);
                            if (bytes == null || bytes.Length == 0)
                            {
                                break;
                            }

                            // Each chunk's status is checked by the loop condition before the next
                            // read, and the chunk is written locally even when that status is
                            // nonzero.
                            rStatus = this.studioWebService.UploadFileChunk(bytes, sessionID);
                            writer.Write(bytes, 0, bytes.Length);

                            totalBytesSent += bytes.Length;
                            if (pCallback != null)
                            {
                                var eventArgs  = new StudioEventArgs.UploadEventArgs(totalFileSize, totalBytesSent);
                                pCallback(eventArgs);
                                canceled = eventArgs.Cancel;
                            }                            
                        }

                        // Finalizes only when every chunk was accepted, the session flag is true
                        // and nobody canceled; otherwise the server session is canceled and false
                        // is returned. Example: a cancel after the second chunk sends
                        // UploadFileCancel and returns false.
                        if (rStatus == 0 && this.activeSession && !canceled)
                        {
                            rStatus = this.studioWebService.UploadFileFinalize(sessionID);
                            uploaded = rStatus == 0;
                        }
                        else
                        {
                            rStatus = this.studioWebService.UploadFileCancel(sessionID);
                        }
                    }
                }

                return uploaded;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);

                // sessionID is set only on the chunked path, so an exception on the small path
                // cancels nothing on the server.
                if(!String.IsNullOrEmpty(sessionID))
                {
                    this.studioWebService.UploadFileCancel(sessionID);
                }

                return false;
            }
            finally
            {
                // The reader and the local session file are closed on every exit, including the
                // exception path.
                if (reader != null)
                {
                    reader.Close();
                }

                if(writer != null)
                {
                    writer.Close();
                }
            }
        }
    }
}
