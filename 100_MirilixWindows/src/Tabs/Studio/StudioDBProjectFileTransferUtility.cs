using System;
using System.IO;
using System.Linq;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// The Studio DB project file transfer utility implementation.
    /// </summary>
    public class StudioDBProjectFileTransferUtility : ITransferUtility
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Studio Web service that is configured to interact with the repository.
        /// </summary>
        /// <value>
        /// The Studio web service.
        /// </value>
        public StudioWebService StudioWebService { get; private set; }

        /// <summary>
        /// Gets or sets the project file.
        /// </summary>
        /// <value>
        /// The project file.
        /// </value>
        public ProjectFile ProjectFile { get; private set; }

        #endregion

        /// <summary>
        /// Creates the specified studio web service.
        /// </summary>
        /// <param name="pStudioWebService">The studio web service.</param>
        /// <param name="pProjectFile">The project file.</param>
        /// <returns></returns>
        public static ITransferUtility Create (StudioWebService pStudioWebService, ProjectFile pProjectFile)
        {
            // Construction goes only through this factory, because the constructor is private and
            // both properties have private setters.
            return new StudioDBProjectFileTransferUtility { StudioWebService = pStudioWebService, ProjectFile = pProjectFile };
        }

        private StudioDBProjectFileTransferUtility() { }

        /// <summary>
        /// Download the file if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to save to.</param>
        /// <returns>true if the file was successfuly downloaded, false otherwise</returns>
        public bool Download(string pFullPath)
        {
            return Download(pFullPath, null);
        }

        /// <summary>
        /// Download the file if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to save to.</param>
        /// <param name="pCallback">An optional callback to fire on progress with the progress amount</param>
        /// <returns>true if the file was successfuly downloaded, false otherwise</returns>
        public bool Download(string pFullPath, Action<DownloadEventArgs> pCallback)
        {
            // The threshold is the static Session.Chunk_Size, shared with session transfers.
            if (ProjectFile.Size < Session.Chunk_Size)
            {
                // Download the file all at once.
                var bytes = StudioWebService.DownloadProjectFile(ProjectFile.Project.PublicID, ProjectFile.ID);

                if (pCallback != null)
                {
                    // The single completion event fires before the bytes are written to disk.
                    pCallback(new DownloadEventArgs(bytes.Length, bytes.Length, bytes.Length));
                }

                // Make sure we close the stream when we are done!
                using (var writeStream = new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // Write the document bytes to file in one shot
                    foreach (var aByte in bytes)
                    {
                        writeStream.WriteByte(aByte);
                    }
                    writeStream.Flush();
                }
                return true;
            }

            var downloadUID = StudioWebService.DownloadProjectFileStart(ProjectFile.Project.PublicID, ProjectFile.ID);
            if (string.IsNullOrEmpty(downloadUID) == false)
            {
                // Download the file chunkwise.
                var writeStream = new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None);
                try
                {
                    var position = 0;
                    // The service advances position through the ref parameter until it returns -1.
                    while (position > -1)
                    {
                        var bytes = StudioWebService.DownloadProjectFileChunk(ProjectFile.Project.PublicID, ProjectFile.ID, downloadUID, Session.Chunk_Size, ref position);
                        if (bytes != null)
                        {
                            // Write the document bytes to file
                            writeStream.Write(bytes, 0, bytes.Length);

                            // Progress uses the service position as the number of bytes received
                            // so far, against ProjectFile.Size.
                            var args = new DownloadEventArgs(bytes.Length, ProjectFile.Size, position);
                            if (pCallback != null)
                            {
                                pCallback(args);
                            }

                            if (args.Cancel)
                            {
                                return false;
                            }
                        }
                    }
                }
                finally
                {
                    // This runs on success, cancel and exceptions, so the local file is always
                    // released.
                    writeStream.Close();
                    writeStream.Dispose();
                    StudioWebService.DownloadProjectFileFinalize(ProjectFile.Project.PublicID, ProjectFile.ID, downloadUID);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Upload the file if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to use to upload data from.</param>
        /// <returns>true if the file was successfuly uploaded, false otherwise</returns>
        public bool Upload(string pFullPath)
        {
            return Upload(pFullPath, null);
        }

        /// <summary>
        /// Upload the file if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to use to upload data from.</param>
        /// <param name="pCallback">An optional callback to fire on progress with the progress amount</param>
        /// <returns>true if the file was successfuly uploaded, false otherwise</returns>
        public bool Upload(string pFullPath, Action<UploadEventArgs> pCallback)
        {
            // Calculate file hash value and length.
            var crc = CRC32.CalculateCRC(pFullPath);
            var size = new FileInfo(pFullPath).Length;

            // If the file is small, just upload it one shot.
            // If the file is large, upload it in chunks.
            if (size < Session.Upload_Chunk_Size)
            {
                byte[] fileContents = null;
                using (var readStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Small files are read fully into memory and sent in one request.
                    fileContents = readStream.ToByteBlob();
                }

                // Add data to project.
                ProjectFile.ID = StudioWebService.UploadProjectFile(ProjectFile.Project.PublicID, ProjectFile.ParentFolderID,
                                                                       fileContents, ProjectFile.Name, crc);

                // A one-shot upload reports a single event showing the full size as sent.
                if (pCallback != null)
                {
                    pCallback(new UploadEventArgs(size, fileContents.LongLength));
                }
                return true;
            }

            // Starting a chunked upload yields a transfer UID. A null or empty UID returns false
            // without reading the file.
            var uid = StudioWebService.UploadProjectFileStart(ProjectFile.Project.PublicID, ProjectFile.ParentFolderID, ProjectFile.Name, crc);
            if (string.IsNullOrEmpty(uid) == false)
            {
                // Upload the file chunkwise.
                var readStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                try
                {
                    var buffer = new byte[Session.Upload_Chunk_Size];
                    int currentBytesRead;
                    long totalBytesRead = 0;

                    // Read may return fewer bytes than asked. Only a return of 0 ends the loop.
                    while ((currentBytesRead = readStream.Read(buffer, 0, Session.Upload_Chunk_Size)) != 0)
                    {
                        // Fill up the last buffer with only the number of bytes needed.
                        // Note: We could just write the whole thing, but it's more efficient and compatible 
                        // w/ existing tools this way.
                        var bytes = new byte[currentBytesRead];

                        // All the bytes we just read to our clen array. Read overwrites the buffer blindly.
                        Buffer.BlockCopy(buffer, 0, bytes, 0, currentBytesRead);
                        // If Upload_Chunk_Size were 4,194,304, a 10,000,000-byte file would go as
                        // 4,194,304, 4,194,304 and 1,611,392 bytes.
                        totalBytesRead += currentBytesRead;
                        StudioWebService.UploadProjectFileChunk(ProjectFile.Project.PublicID, uid, bytes);

                        var args = new UploadEventArgs(size, totalBytesRead);
                        if (pCallback != null)
                        {
                            pCallback(args);
                        }

                        // Cancel is checked after the chunk has been sent, so the server is told
                        // to drop the partial upload.
                        if (args.Cancel)
                        {
                            StudioWebService.UploadProjectFileCancel(ProjectFile.Project.PublicID, uid);
                            return false;
                        }
                    }
                   
                    // The finalize call returns the server ID of the new file, which replaces
                    // ProjectFile.ID.
                    ProjectFile.ID = StudioWebService.UploadProjectFileFinalize(ProjectFile.Project.PublicID, uid);
                    return true;
                }
                finally
                { 
                    readStream.Close();
                    readStream.Dispose();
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
            return CheckIn(pComment, pFullPath, null);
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
            // Calculate file hash value and length.
            var crc = CRC32.CalculateCRC(pFullPath);
            var size = new FileInfo(pFullPath).Length;

            // If the file is small, just upload it one shot.
            // If the file is large, upload it in chunks.
            if (size < Session.Upload_Chunk_Size)
            {
                byte[] fileContents = null;
                using (var readStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    fileContents = readStream.ToByteBlob();
                }

                // Check the data in.
                StudioWebService.CheckInProjectItem(ProjectFile.Project.PublicID, ProjectFile.ID, fileContents, crc,  pComment);

                if (pCallback != null)
                {
                    pCallback(new CheckInEventArgs(size, fileContents.LongLength));
                }
                return true;
            }

            // The CRC and comment are sent up front. A null or empty UID means nothing is read or
            // sent.
            var uid = StudioWebService.CheckInProjectItemStart(ProjectFile.Project.PublicID, ProjectFile.ID, crc, pComment);
            if (string.IsNullOrEmpty(uid) == false)
            {
                // Upload the file chunkwise.
                var readStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                try
                {
                    var buffer = new byte[Session.Upload_Chunk_Size];
                    int currentBytesRead;
                    long totalBytesRead = 0;

                    // Read may return fewer bytes than asked. Only a return of 0 ends the loop.
                    while ((currentBytesRead = readStream.Read(buffer, 0, Session.Upload_Chunk_Size)) != 0)
                    {
                        // Fill up the last buffer with only the number of bytes needed.
                        // Note: We could just write the whole thing, but it's more efficient and compatible 
                        // w/ existing tools this way.
                        var bytes = new byte[currentBytesRead];

                        // All the bytes we just read to our clen array. Read overwrites the buffer blindly.
                        Buffer.BlockCopy(buffer, 0, bytes, 0, currentBytesRead);
                        totalBytesRead += currentBytesRead;
                        StudioWebService.CheckInProjectItemChunk(ProjectFile.Project.PublicID, ProjectFile.ID, uid, bytes);

                        var args = new CheckInEventArgs(size, totalBytesRead);
                        if (pCallback != null)
                        {
                            pCallback(args);
                        }

                        // Cancel is checked after each chunk has been sent, so the server is told
                        // to drop the partial revision.
                        if (args.Cancel)
                        {
                            StudioWebService.CheckInProjectItemCancel(ProjectFile.Project.PublicID, ProjectFile.ID, uid);
                            return false;
                        }
                    }

                    // The new revision only takes effect once every chunk has been sent and
                    // finalize is called.
                    StudioWebService.CheckInProjectItemFinalize(ProjectFile.Project.PublicID, ProjectFile.ID, uid);
                    return true;
                }
                finally
                {
                    // The source file is released on success, cancel and exceptions alike.
                    readStream.Close();
                    readStream.Dispose();
                }
            }

            return false;
        }
   }
}
