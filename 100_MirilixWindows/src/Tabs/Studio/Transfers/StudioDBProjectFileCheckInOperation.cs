/*
 * Checks in a local file for an existing project item, sending a comment and the file's CRC32. A
 * file under one upload chunk is read fully into memory and sent in one call. A larger file opens
 * a server transfer, is sent chunk by chunk, and the transfer is then finalized.
 * CheckInProgressEvent is raised after each send, and in the chunked path a handler can set Cancel
 * to abort the server transfer. The method returns false on cancel or when no transfer ID is
 * issued; exceptions propagate to the caller.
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
    public class StudioDBProjectFileCheckInOperation : ICheckInOperation
    {
        #region "​ Variables "

        public event EventHandler<TransferEventArgs> CheckInProgressEvent;

        private readonly IStudioWebService _studioWebService;
        private readonly IStudioProjectFile _projectFile;

        #endregion

        #region "​ Construction "

        public StudioDBProjectFileCheckInOperation(IStudioWebService pStudioWebService, IStudioProjectFile pProjectFile)
        {
            _studioWebService = pStudioWebService;
            _projectFile = pProjectFile;
        }

        #endregion       

        #region "​ "

        public bool CheckIn(string pComment, string pFullPath)
        {
            // The CRC and length come from the file on disk before any transfer starts, and the
            // same CRC is sent on either path.
            int tempCrc = CRC32.CalculateCRC(pFullPath);
            long tempTotalFileSize = new FileInfo(pFullPath).Length;
            // The comparison is strict, so a file exactly one upload chunk long is sent in chunks.
            if (tempTotalFileSize < StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD)
            {
                byte[] arr = null;

                using (FileStream tempReader = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (MemoryStream ms = new MemoryStream())
                {
                    tempReader.CopyTo(ms);
                    arr = ms.ToArray();
                }

                _studioWebService.CheckInProjectItem(_projectFile.Project.PublicID, _projectFile.ID, arr, tempCrc, pComment);

                if (CheckInProgressEvent != null)
                {
                    // This event is raised once, after the single call returns. It reports zero as
                    // the chunk size and the whole array as transferred.
                    CheckInProgressEvent(this, new TransferEventArgs(0, arr.LongLength, tempTotalFileSize));
                }
            }
            else
            {
                // A null or empty transfer ID ends the check-in with false before the file is
                // opened.
                string tempID = _studioWebService.CheckInProjectItemStart(_projectFile.Project.PublicID, _projectFile.ID, tempCrc, pComment);
                if (!string.IsNullOrEmpty(tempID))
                {                    
                    FileStream tempReader = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    // There is no catch here: exceptions from reading or from the service calls
                    // reach the caller after the finally has closed the file.
                    try
                    {
                        // The buffer is reused for each read. Each chunk is copied into an array
                        // of exactly bytesToRead bytes, so the last, shorter read sends no
                        // leftover bytes from the previous one.
                        byte[] array = new byte[StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD];                        
                        int bytesToRead = 0;

                        long tempBytesTransfered = 0;

                        while ((bytesToRead = tempReader.Read(array, 0, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD)) != 0)
                        {
                            byte[] partialArray = new byte[bytesToRead];
                            System.Buffer.BlockCopy(array, 0, partialArray, 0, bytesToRead);

                            tempBytesTransfered += bytesToRead;
                            _studioWebService.CheckInProjectItemChunk(_projectFile.Project.PublicID, _projectFile.ID, 
                                                                   tempID, partialArray);

                            // The args object is built before raising so that its Cancel flag can
                            // be read after all handlers have run. If no handler is attached, the
                            // flag keeps its default.
                            TransferEventArgs earg = new TransferEventArgs(bytesToRead, tempBytesTransfered, tempTotalFileSize);

                            if (CheckInProgressEvent != null) 
                            {
                                CheckInProgressEvent(this, earg);
                            }

                            // A handler that sets Cancel stops the transfer after the current
                            // chunk. The server transfer is cancelled instead of finalized, and
                            // the finally still closes the file.
                            if (earg.Cancel)
                            {
                                _studioWebService.CheckInProjectItemCancel(_projectFile.Project.PublicID, _projectFile.ID, tempID);

                                return false;
                            }                            
                        }

                        // Reached only once Read returns 0, meaning every byte of the file has
                        // been sent.
                        _studioWebService.CheckInProjectItemFinalize(_projectFile.Project.PublicID, _projectFile.ID, tempID);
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
