namespace Mirilix.Windows.Tabs.Studio
{
    #region Using Directives

    using DradeZa.Util;
    using Mirilix.Core.Utilities.IO;
    using Mirilix.Windows.Tabs.Studio.Extensions;
    using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
    using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
    using Mirilix.Studio.Data.ResponseObjects;
    using System;
    using System.IO;

    #endregion

    /// <summary>
    /// Concrete implementation of the <see cref="ICheckInOperation"/> interface to check in a <see cref="IProjectFile"/> via WF.
    /// </summary>
    public class StudioDBProjectFileCheckInOperation : ICheckInOperation
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StudioDBProjectFileCheckInOperation"/> class.
        /// </summary>
        /// <param name="pStudioWebService">
        /// The <see cref="IStudioWebService"/>.
        /// </param>
        /// <param name="pProjectFile">
        /// <see cref="IProjectFile"/> to check in.
        /// </param>
        public StudioDBProjectFileCheckInOperation(IStudioWebService pStudioWebService, IProjectFile pProjectFile)
        {
            m_StudioWebService = pStudioWebService;
            m_ProjectFile = pProjectFile;
        }
        #endregion

        #region ICheckInOperation Interface

        /// <summary>
        /// Uploads a local file to Studio WF.
        /// </summary>
        /// <param name="pComment">
        /// The comment required to check in.
        /// </param>
        /// <param name="pFullPath">
        /// The full path of the file to upload.
        /// </param>
        /// <param name="pCallback">
        /// Callback to push progress into.
        /// </param>
        /// <returns></returns>
        public bool CheckIn(string pComment, string pFullPath, Action<CheckInEventArgs> pCallback)
        {
            // The CRC is taken over the whole file before any data is sent, so both branches
            // report the same checksum to the service.
            int fileCRC = CRC32.CalculateCRC(pFullPath);
            long fileSize = new FileInfo(pFullPath).Length;

            // Files smaller than one upload chunk go up in a single call; a file of exactly the
            // chunk size or larger takes the chunked path.
            if (fileSize < StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD)
            {
                //large files will throw an exception when converting to a byte blob

                byte[] bytes;

                using (var fs = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    //convert the open stream into an array of bytes
                    bytes = fs.ToByteBlob();
                }

                // Single-call check-in, so progress is reported once, after the whole blob has
                // been sent.
                m_StudioWebService.CheckInProjectItem(m_ProjectFile.Project.PublicID, m_ProjectFile.ID, bytes, fileCRC, pComment);

                if (pCallback != null)
                {
                    pCallback(new CheckInEventArgs(fileSize, bytes.LongLength));
                }

                return true;
            }
            else
            {
                //start.
                string fileUploadID = m_StudioWebService.CheckInProjectItemStart(m_ProjectFile.Project.PublicID, m_ProjectFile.ID, fileCRC, pComment);

                // An empty or null upload ID means the service did not open a chunked session;
                // nothing is sent and the method returns false.
                if (!string.IsNullOrEmpty(fileUploadID))
                {
                    //Open the file, read chunks & pass them to Studio.
                    FileStream fs = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read);

                    try
                    {
                        byte[] buf = new byte[StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD];
                        int actual = 0;
                        long totalWritten = 0;

                        //read the file chunk by chunk.
                        while ((actual = fs.Read(buf, 0, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD)) != 0)
                        {
                            // The last read is usually shorter than the buffer, so only the bytes
                            // actually read are copied into a right-sized array for the chunk
                            // call.
                            byte[] sendBuf = new byte[actual];
                            Buffer.BlockCopy(buf, 0, sendBuf, 0, actual);

                            totalWritten += actual;

                            //add the chunk.
                            m_StudioWebService.CheckInProjectItemChunk(m_ProjectFile.Project.PublicID, m_ProjectFile.ID, fileUploadID, sendBuf);

                            // Progress is reported as total file size against bytes sent so far,
                            // for example 3 of 4 chunks of 1 MB gives 3145728 of the file size.
                            var args = new CheckInEventArgs(fileSize, totalWritten);

                            if (pCallback != null)
                            {
                                pCallback(args);

                            }
                            // Cancel is checked after each chunk has been sent, so the chunk in
                            // flight always completes before the service-side upload is cancelled.
                            if (args.Cancel)
                            {
                                //need to cancel the upload operation on WF level
                                m_StudioWebService.CheckInProjectItemCancel(m_ProjectFile.Project.PublicID, m_ProjectFile.ID, fileUploadID);

                                return false;
                            }

                        }
                        
                        // Finalize is called only after every chunk was sent without a cancel; an
                        // exception from a chunk call skips it and leaves the upload open.
                        m_StudioWebService.CheckInProjectItemFinalize(m_ProjectFile.Project.PublicID, m_ProjectFile.ID, fileUploadID);

                        return true;
                    }
                    finally
                    {
                        if (fs != null)
                        {
                            fs.Close();
                            fs.Dispose();
                        }
                    }
                }
                return false;
            }
        }

        #endregion

        #region Private Members

        private IStudioWebService m_StudioWebService;
        private IProjectFile m_ProjectFile;

        #endregion
    }
}
