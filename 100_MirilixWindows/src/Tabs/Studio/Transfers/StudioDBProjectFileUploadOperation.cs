/*
 * Uploads a local file as a new project file under its parent folder and stores the ID the server
 * assigns by calling SetID. As in check-in, file size chooses between a single in-memory call and
 * a start, chunk and finalize transfer. A progress handler can cancel the chunked path, which then
 * cancels the server transfer and returns false without assigning an ID. Exceptions from the file
 * or the service propagate to the caller.
 */
#region Using Directives

using Mirilix.Studio.Client;
using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
using Mirilix.Core.Utilities.IO;

using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Utilities;

using System;
using System.IO;

#endregion

namespace Mirilix.Windows.Tabs.Studio.Transfers
{   
    public class StudioDBProjectFileUploadOperation : IUploadOperation
    {
        #region "​ Variables "

        public event EventHandler<TransferEventArgs> UploadProgressEvent;

        private readonly IStudioWebService _studioWebService;        
        private readonly IStudioProjectFile _projectFile;

        #endregion

        #region "​ Construction "

        public StudioDBProjectFileUploadOperation(IStudioWebService pStudioWebService, IStudioProjectFile pProjectFile)
        {
            _studioWebService = pStudioWebService;
            _projectFile = pProjectFile;
        }

        #endregion

        #region "​ "

        public bool Upload(string pFullPath)
        {
            //  CRC calculation
            int tempCrc = CRC32.CalculateCRC(pFullPath);
            // The length is read from disk and used both to choose the path and as the expected
            // total in every progress event.
            long tempTotalFileSize = new FileInfo(pFullPath).Length;

            // The comparison is strict, so a file exactly one upload chunk long goes through the
            // chunked transfer.
            if (tempTotalFileSize < StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD)
            {
                byte[] arr = null;

                using (FileStream tempReader = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (MemoryStream ms = new MemoryStream())
                {
                    tempReader.CopyTo(ms);
                    arr = ms.ToArray();
                }

                // The file is sent with its Name under ParentFolderID. The call returns the
                // server's ID for it, which SetID stores before progress is reported.
                int tempNewID = _studioWebService.UploadProjectFile(_projectFile.Project.PublicID, _projectFile.ParentFolderID, arr, _projectFile.Name, tempCrc);

                _projectFile.SetID(tempNewID);

                if (UploadProgressEvent != null)
                {
                    UploadProgressEvent(this, new TransferEventArgs(0, arr.LongLength, tempTotalFileSize));
                }
            }
            else
            {
                // A null or empty ID from the start call returns false before the file is opened.
                string tempID = _studioWebService.UploadProjectFileStart(_projectFile.Project.PublicID, _projectFile.ParentFolderID, 
                                                                      _projectFile.Name, tempCrc);
                if (!string.IsNullOrEmpty(tempID))
                {                    
                    FileStream tempReader = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    try
                    {
                        byte[] array = new byte[StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD];                        
                        int bytesToRead = 0;

                        long tempBytesTransfered = 0;

                        while ((bytesToRead = tempReader.Read(array, 0, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD)) != 0)
                        {
                            // Copying into an array sized to bytesToRead keeps the final, shorter
                            // read from sending leftover bytes from the reused buffer.
                            byte[] partialArray = new byte[bytesToRead];
                            System.Buffer.BlockCopy(array, 0, partialArray, 0, bytesToRead);

                            tempBytesTransfered += bytesToRead;
                            _studioWebService.UploadProjectFileChunk(_projectFile.Project.PublicID, tempID, partialArray);

                            TransferEventArgs earg = new TransferEventArgs(bytesToRead, tempBytesTransfered, tempTotalFileSize);

                            if (UploadProgressEvent != null) 
                            {
                                UploadProgressEvent(this, earg);
                            }

                            // Cancel set by a handler stops the upload after the current chunk.
                            // UploadProjectFileCancel runs, SetID is not called, and the finally
                            // still closes the file.
                            if (earg.Cancel)
                            {
                                _studioWebService.UploadProjectFileCancel(_projectFile.Project.PublicID, tempID);

                                return false;
                            }                            
                        }

                        // Reached only after Read returns 0 with no cancel. Only here does the
                        // chunked path obtain and store the new ID.
                        int tempNewID = _studioWebService.UploadProjectFileFinalize(_projectFile.Project.PublicID, tempID);

                        _projectFile.SetID(tempNewID);
                    }
                    finally
                    {
                        tempReader.Close();
                        tempReader.Dispose();                        
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }



        #endregion
    }
}
