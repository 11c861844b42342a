/*
 * Uploads a local file into a project folder through the studio database service, then stores the
 * server's file ID on the project file object. Files smaller than the upload chunk size are sent
 * in one call. Larger ones open an upload session, send chunk-sized pieces with a progress event
 * after each, and finalize the session to get the ID. A cancel from the callback during chunking
 * tells the server to drop the session and returns false.
 */
using System;
using System.IO;

using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Extensions;
using DradeZa.Util;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Windows.Tabs.Studio
{
    public class StudioDBProjectFileUploadOperation : IUploadOperation
    {
        readonly IStudioWebService studioWebService;
        readonly IProjectFile fileProperty;

        public StudioDBProjectFileUploadOperation(IStudioWebService pStudioWebService, IProjectFile pProjectFile)
        {
            this.studioWebService = pStudioWebService;
            this.fileProperty = pProjectFile;
        }        

        public bool Upload(string pFullPath, Action<StudioEventArgs.UploadEventArgs> pCallback)
        {
            // The CRC covers the whole file and is sent with the single or start call, before any
            // bytes are transferred.
            int crc = CRC32.CalculateCRC(pFullPath);
            long fileSize = new FileInfo(pFullPath).Length;
            if (fileSize < StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD)
            {
                byte[] bytes = null;
                using(FileStream fileStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    bytes = fileStream.ToByteBlob();
                }
                int fileID = this.studioWebService.UploadProjectFile(this.fileProperty.Project.PublicID, this.fileProperty.ParentFolderID, bytes, this.fileProperty.Name, crc);
                this.fileProperty.SetID(fileID);
                // One event is raised, and only after the upload has succeeded, so this path
                // cannot be canceled.
                pCallback?.Invoke(new StudioEventArgs.UploadEventArgs(fileSize, bytes.LongLength));
                return true;
            }
            else
            {
                String sessionID = this.studioWebService.UploadProjectFileStart(this.fileProperty.Project.PublicID, this.fileProperty.ParentFolderID, this.fileProperty.Name, crc);

                // A null or empty session ID returns false without opening the file.
                if (!String.IsNullOrEmpty(sessionID))
                {
                    FileStream reader = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    try
                    {
                        Byte[] bytes = new Byte[StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD];
                        int bytesRead = 0;
                        long bytesSent = 0;
                        while ((bytesRead = reader.Read(bytes, 0, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD)) != 0)
                        {
                            // Copies only the bytes actually read, because the last read is
                            // usually shorter than the buffer. Example: a file 2.5 chunk sizes
                            // long goes out as two full chunks and then a half-size chunk.
                            byte[] chunk = new byte[bytesRead];
                            
                            Buffer.BlockCopy(bytes, 0, chunk, 0, bytesRead);
                            bytesSent += bytesRead;

                            // Each chunk is sent before its progress event, so a cancel takes
                            // effect only after that chunk has reached the server.
                            this.studioWebService.UploadProjectFileChunk(this.fileProperty.Project.PublicID, sessionID, chunk);

                            var eventArgs = new StudioEventArgs.UploadEventArgs(fileSize, bytesSent);
                            pCallback?.Invoke(eventArgs);
                            if(eventArgs.Cancel)
                            {
                                this.studioWebService.UploadProjectFileCancel(this.fileProperty.Project.PublicID, sessionID);
                                return false;
                            }
                        }

                        // Finalize returns the new file ID; a cancel returns before this point, so
                        // the ID is set only on success.
                        int fileID = this.studioWebService.UploadProjectFileFinalize(this.fileProperty.Project.PublicID, sessionID);
                        this.fileProperty.SetID(fileID);

                        return true;
                    }
                    finally
                    {
                        // The reader is closed on every exit, including cancel and exceptions.
                        reader.Close();
                        reader.Dispose();
                    }
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
