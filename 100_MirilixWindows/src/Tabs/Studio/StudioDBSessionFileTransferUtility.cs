using System;
using System.IO;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio;

namespace Mirilix.Windows.Tabs.Studio
{
    using StudioWebService = Mirilix.Windows.Tabs.Studio.Models.StudioWebService;
    using PDF = DradeZa;

    /// <summary>
    /// The DB file transfer utility imlementation for sessions that are stored in the database.
    /// </summary>
    public class StudioDBSessionFileTransferUtility : ITransferUtility
    {
        #region Properties

        /// <summary>
        /// Gets or sets the local file cache path.
        /// </summary>
        /// <value>
        /// The local file cache path.
        /// </value>
        public string LocalFileCachePath { get; set; }

        /// <summary>
        /// Gets or sets the document.
        /// </summary>
        /// <value>
        /// The document.
        /// </value>
        public StudioRemoteDocument StudioRemoteDocument { get; set; }

        /// <summary>
        /// Gets or sets the Studio Web service that is configured to interact with the repository.
        /// </summary>
        /// <value>
        /// The Studio web service.
        /// </value>
        public StudioWebService StudioWebService { get; set; }

        /// <summary>
        /// Gets or sets the session.
        /// </summary>
        /// <value>
        /// The session.
        /// </value>
        public Session Session { get; set; }

        /// <summary>
        /// Gets or sets the document.
        /// </summary>
        /// <value>
        /// The document.
        /// </value>
        public PDF.Document Document { get; set; }

        /// <summary>
        /// The ID of the session for which to open the file.
        /// </summary>
        /// <value>
        /// The session ID.
        /// </value>
        public string SessionID { get; set; }

        /// <summary>
        /// Gets or sets the name of the file to transfer.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the source path.
        /// </summary>
        /// <value>
        /// The source path.
        /// </value>
        public string SourcePath { get; set; }

        /// <summary>
        /// A value indicating whether or not this session file transfer util's session is active.
        /// </summary>
        /// <value>
        /// <c>true</c> if [active session]; otherwise, <c>false</c>.
        /// </value>
        public bool ActiveSession { get; set; }

        #endregion

        /// <summary>
        /// Download the file if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to save to.</param>
        /// <returns>True if the file was successfuly downloaded, false otherwise</returns>
        public bool Download(string pFullPath)
        {
            return Download(pFullPath, null);
        }

        /// <summary>
        /// Download the file if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to save to.</param>
        /// <param name="pCallback">An optional callback to fire on progress with the progress amount</param>
        /// <returns>True if the file was successfuly downloaded, false otherwise</returns>
        public bool Download(string pFullPath, Action<DownloadEventArgs> pCallback)
        {
            // Documents smaller than one chunk are fetched in a single call.
            if (StudioRemoteDocument.Size < Session.Chunk_Size)
            {
                // Download the file all at once.
                var bytes = StudioWebService.DownloadSessionDocument(StudioRemoteDocument.DocumentID);

                // A null result means the service gave nothing. No file is created.
                if (bytes == null)
                {
                    return false;
                }

                var writeStream = new TempFileStream(pFullPath, StudioRemoteDocument.CRC, true, true);
                
                // Write the document bytes to file
                writeStream.Write(bytes, 0, bytes.Length);
                writeStream.Close();

                if (pCallback != null)
                {
                    // A single-shot download reports one event with the whole length as both chunk
                    // and total.
                    pCallback(new DownloadEventArgs(bytes.Length, bytes.Length, bytes.Length));
                }

                return true;
            }

            // A chunked download needs a non-empty transfer UID. Without one, nothing is written
            // and false is returned.
            var downloadUID = StudioWebService.DownloadSessionDocumentStart(StudioRemoteDocument.DocumentID);
            if (string.IsNullOrEmpty(downloadUID) == false)
            {
                // Open the writer
                var writeStream = new TempFileStream(pFullPath, StudioRemoteDocument.CRC, true, true);

                try
                {
                    // The service advances position through the ref parameter. A value of -1 marks
                    // the end of the data.
                    var position = 0;
                    var status = 0;
                    while (position > -1 && Session.Active)
                    {
                        // Download the file chunkwise.
                        var bytes = StudioWebService.DownloadSessionDocumentChunk(downloadUID, Session.Chunk_Size,
                                                                                  ref position, out status);
                        // Any non-OK status marks the document as user-canceled and returns false.
                        // The finally block still closes the stream and finalizes the transfer.
                        if (status != (int) StudioWebService.Status.OK)
                        {
                            StudioRemoteDocument.Status = ARemoteDocument.StatusEnum.UserCanceled;
                            return false;
                        }

                        if (bytes != null)
                        {
                            // Write the document bytes to file
                            writeStream.Write(bytes, 0, bytes.Length);
                            if (pCallback != null)
                            {
                                pCallback(new DownloadEventArgs(bytes.Length, bytes.Length, bytes.Length));
                            }
                        }
                    }
                }
                finally
                {
                    if (writeStream != null)
                    {
                        // false because we've already done CRC check once from storing data chunk by chunk.
                        writeStream.Close(false);
                    }
               
                    // Once a download has started, the transfer is finalized exactly here, on
                    // every exit path.
                    StudioWebService.DownloadSessionDocumentFinalize(downloadUID);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Upload the file if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to use to upload data from.</param>
        /// <returns>True if the file was successfuly uploaded, false otherwise</returns>
        public bool Upload(string pFullPath)
        {
            return Upload(pFullPath, null);
        } 
   
        /// <summary>
        /// Upload the file if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to use to upload data from.</param>
        /// <param name="pCallback">An optional callback to fire on progress with the progress amount</param>
        /// <returns>True if the file was successfuly uploaded, false otherwise</returns>
        public bool Upload(string pFullPath, Action<UploadEventArgs> pCallback)
        {
            // Open the reader
            FileStream readStream = null;
            Stream writeStream = null;

            // Declared outside the try so the catch can abort a chunked upload that has already
            // begun.
            string addForSessionUID = null;

            try
            {
                bool canceled = false;

                readStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                
                var binaryReader = new BinaryReader(readStream);

                var fileSize = readStream.Length;
                var uploaded = 0L;
                
                // The CRC and the cache file name come from Document.LocalFileName, not from
                // pFullPath.
                var crcString = CRC32.CRCString(Document.LocalFileName);
                writeStream = new TempFileStream(SessionDocument.GetLocalFileName(SessionID, Path.GetFileName(Document.LocalFileName)), crcString, true, true);

                // The threshold here is Upload_Chunk_Size, while the chunked reads below use
                // Chunk_Size.
                if (fileSize < Session.Upload_Chunk_Size)
                {
                    // Read all the file in memory and upload it
                    var buffer = binaryReader.ReadBytes((int) fileSize);
                    StudioWebService.UploadSessionDocument(SessionID, buffer, FileName, SourcePath, crcString);
                    writeStream.Write(buffer, 0, buffer.Length);
                }
                else
                {
                    int status;
                    addForSessionUID = StudioWebService.BeginUploadSessionDocument(SessionID, FileName, SourcePath,
                                                                                    (int) readStream.Length, crcString,
                                                                                    out status);
                    // Chunks are sent only if the begin call returned both a non-empty UID and an
                    // OK status.
                    if (addForSessionUID != string.Empty && status == (int) StudioWebService.Status.OK)
                    {
                        // The loop stops at the end of the file, on a non-OK status, when the
                        // session goes inactive, or on cancel.
                        while (status == (int) StudioWebService.Status.OK && ActiveSession == true && canceled == false)
                        {
                            var buffer = binaryReader.ReadBytes(Session.Chunk_Size);
                            if (buffer == null || buffer.Length == 0)
                            {
                                break;
                            }
                            // Each chunk is sent first and then appended to the local cache file.
                            status = StudioWebService.UploadSessionDocumentChunk(buffer, addForSessionUID);
                            
                            // Write file to local cache
                            writeStream.Write(buffer, 0, buffer.Length);
                            uploaded += buffer.Length;

                            if (pCallback != null)
                            {
                                var args = new UploadEventArgs(fileSize, uploaded);
                                pCallback(args);
                                // Cancellation is only possible when a callback is supplied.
                                canceled = args.Cancel;
                            }
                        }

                        // The upload is finalized only if every condition that kept the loop
                        // running still holds. Otherwise the server is told to discard the partial
                        // upload.
                        if (status == (int) StudioWebService.Status.OK && ActiveSession == true && canceled == false)
                        {
                            status = StudioWebService.FinalizeUploadSessionDocument(addForSessionUID);
                        }
                        else
                        {
                            // Canceled the upload, remove that canceled upload from server.
                            status = StudioWebService.AbortSessionDocumentUpload(addForSessionUID);
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception e) 
            {
                // Exceptions are logged, and a chunked upload that has begun is aborted on the
                // server. The method then falls through to return false.
                PDFUtil.Report.Err(e);
                if (String.IsNullOrEmpty (addForSessionUID) == false)
                {
                    // Abort the the upload, remove the partial data
                    StudioWebService.AbortSessionDocumentUpload(addForSessionUID);
                }
            }
            finally
            {
                if (readStream != null)
                {
                    // Both streams are closed on every path, including after an exception.
                    readStream.Close();
                }

                if (writeStream != null)
                {
                    writeStream.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the file into the repository and creates a new revision.
        /// </summary>
        /// <param name="pComment">A comment associated with the new version of the file.</param>
        /// <param name="pFullPath">Fully qualified path to the file to check in.</param>
        /// <returns>True on success, false otherwise.</returns>
        public bool CheckIn(String pComment, string pFullPath)
        {
            // Check-in does not apply to session files, so this always fails.
            return false;
        }

        /// <summary>
        /// Checks the file into the repository and creates a new revision.
        /// </summary>
        /// <param name="pComment">A comment associated with the new version of the file.</param>
        /// <param name="pFullPath">Fully qualified path to the file to check in.</param>
        /// <param name="pCallback">An optional callback to fire on progress with the progress amount</param>
        /// <returns>True on success, false otherwise.</returns>
        public bool CheckIn(string pComment, string pFullPath, Action<CheckInEventArgs> pCallback)
        {
            return false;
        }
    }
}
