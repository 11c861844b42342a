/*
 * Downloads a project file to a local path. A file smaller than a download chunk is fetched in one
 * call; a larger one goes through a start, repeated chunk requests and a finalize. The output
 * stream comes from the overridable CreateOutputStream, and DownloadProgressEvent is raised for
 * each array received. In the chunked path, either a handler's Cancel flag or CancelToken stops
 * the loop. The finally block closes the file and finalizes the transfer on every exit.
 */
#region Using Directives

using Mirilix.Studio.Client;
using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Projects;

using System;
using System.Threading;
using System.IO;

#endregion

namespace Mirilix.Windows.Tabs.Studio.Transfers
{   
    public class StudioDBProjectFileDownloadOperation : IDownloadOperation
    {
        #region "​ Variables "

        public event EventHandler<TransferEventArgs> DownloadProgressEvent;

        private readonly IStudioWebService _studioWebService;        
        private readonly IStudioProjectFile _projectFile;
        private CancellationToken? _cancelToken;

        #endregion

        #region "​ Construction "

        public StudioDBProjectFileDownloadOperation(IStudioWebService pStudioWebService, IStudioProjectFile pProjectFile)
        {
            _studioWebService = pStudioWebService;
            _projectFile = pProjectFile;
        }

        #endregion

        #region "​ Properties "

        /// <summary>
        /// Can be set only once, and only before it is first read, because reading stores a default
        /// token and the setter then throws.
        /// </summary>
        public CancellationToken CancelToken 
        { 
            get 
            {
                if (_cancelToken == null)
                {
                    _cancelToken = new CancellationToken();
                }

                return _cancelToken.Value;
            }

            set 
            {
                if (_cancelToken != null)
                {
                    throw new InvalidOperationException();
                }

                _cancelToken = (value);
            }
        }
        #endregion

        #region "​ "

        public bool Download(string pFullPath)
        {            
            // The comparison is strict, so a file exactly one chunk long is downloaded in chunks.
            // This single-call path never consults CancelToken.
            if (_projectFile.Size < StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD)
            {
                byte[] tempArray = _studioWebService.DownloadProjectFile(_projectFile.Project.PublicID, _projectFile.ID);

                if (DownloadProgressEvent != null)
                {
                    // Progress is raised before the file is written. The array length is passed as
                    // the chunk size, the total and the expected size.
                    DownloadProgressEvent(this, new TransferEventArgs(tempArray.Length, tempArray.Length, tempArray.Length));
                }

                // Bytes are written one at a time and flushed, and disposal closes the file.
                using (Stream tempStream = CreateOutputStream(pFullPath))
                {
                    foreach (byte tempByte in tempArray)
                    {
                        tempStream.WriteByte(tempByte);
                    }

                    tempStream.Flush();
                } 
                
                return true;
            }

            // A null or empty transfer ID returns false before any output file is created.
            string tempTransferID = _studioWebService.DownloadProjectFileStart(_projectFile.Project.PublicID, _projectFile.ID);

            if (!string.IsNullOrEmpty(tempTransferID))
            {
                Stream tempWriter = CreateOutputStream(pFullPath);
                try
                {
                    int tempNumber = 0;

                    // The counter changes only through the ref argument. The loop therefore runs
                    // until the service sets it below zero; a null chunk writes nothing and the
                    // loop requests again.
                    while (tempNumber > -1)
                    {                        
                        byte[] tempArray = _studioWebService.DownloadProjectFileChunk(_projectFile.Project.PublicID, _projectFile.ID, 
                                                                               tempTransferID, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, ref tempNumber);

                        if (tempArray != null)
                        {
                            tempWriter.Write(tempArray, 0, tempArray.Length);

                            // The counter returned by the service is reported as the running
                            // total, with _projectFile.Size as the expected size.
                            TransferEventArgs earg = new TransferEventArgs(tempArray.Length, tempNumber, _projectFile.Size);

                            //  Raise event
                            if (DownloadProgressEvent != null)
                            {
                                DownloadProgressEvent(this, earg);
                            }

                           // Cancellation is checked only after a non-null chunk has been written
                           // and reported. If no token was set, reading CancelToken here stores a
                           // default token, after which the setter throws.
                           if (earg.Cancel || CancelToken.IsCancellationRequested)
                           {
                               return false;
                           }
                        }
                    }                    
                }
                finally
                {
                    // Runs on every exit, including cancel and exceptions, so after a cancel the
                    // server transfer is finalized rather than cancelled.
                    tempWriter.Close();
                    tempWriter.Dispose();
                    
                    _studioWebService.DownloadProjectFileFinalize(_projectFile.Project.PublicID, _projectFile.ID, tempTransferID);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Virtual so a subclass can supply another stream. The default creates or truncates the
        /// file and holds it exclusively.
        /// </summary>
        protected virtual Stream CreateOutputStream(string pFullPath)
        {
            return new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None);
        }
        #endregion
    }
}
