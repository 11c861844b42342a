/*
 * Downloads one 3D view of a session to a local file through the web service. A view whose
 * recorded size fits in one transfer chunk comes back in a single call. A larger view is fetched
 * by starting a download, requesting chunks until the service signals the end or returns no data,
 * and finalizing when a download ID was issued. Progress is reported after each write, and any
 * exception makes the method return false.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    #region Using Directives

    using DradeZa.Remote;
    using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
    using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
    using System;
    using System.IO;

    #endregion Using Directives

    /// <summary>
    /// <see cref="IDownloadOperation"/> class for a Session View
    /// </summary>
    public class SessionViewDownloadOperation : IDownloadOperation
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionViewDownloadOperation"/> class.
        /// </summary>
        /// <param name="pStudioWebService">
        /// The <see cref="IStudioWebService"/>.
        /// </param>
        /// <param name="pSession">
        /// The <see cref="ISession"/>.
        /// </param>
        /// <param name="pStudioRemoteView">
        /// <see cref="StudioRemoteView"/> for download.
        /// </param>
        public SessionViewDownloadOperation(IStudioWebService pStudioWebService, ISession pSession, StudioRemoteView pStudioRemoteView)
        {
            m_StudioWebService = pStudioWebService;
            m_Session = pSession;
            m_StudioRemoteView = pStudioRemoteView;
        }
        #endregion Constructors

        #region IDownloadOperation Interface

        /// <summary>
        /// False means an exception occurred, and the file created below is left as written. The
        /// callback's Cancel flag is never consulted.
        /// </summary>
        public bool Download(string pFullPath, Action<DownloadEventArgs> pCallback)
        {
            if (File.Exists(pFullPath))
            {
                File.Delete(pFullPath);
            }

            byte[] buffer;
            using (FileStream fs = new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                try
                {
                    // Here the single-call test is <=, so a view of exactly the chunk size is
                    // fetched in one call.
                    if (m_StudioRemoteView.Size <= StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD)
                    {
                        buffer = m_StudioWebService.Download3DView(m_Session.SessionID, m_StudioRemoteView.ViewID);

                        fs.Write(buffer, 0, buffer.Length);

                        if (pCallback != null)
                        {
                            pCallback(new DownloadEventArgs(buffer.Length, m_StudioRemoteView.Size, buffer.Length));
                        }
                    }
                    else
                    {
                        // The ID is declared outside the try so the finally can tell whether the
                        // start call produced one. An empty ID is not rejected before the chunk
                        // loop runs.
                        string fileDownloadID = null;
                        try
                        {
                            fileDownloadID = m_StudioWebService.Download3DViewStart(m_Session.SessionID, m_StudioRemoteView.DocumentID, m_StudioRemoteView.ViewID);

                            long totalWritten = 0;
                            int remainingBytes = 0;

                            while (remainingBytes > -1)
                            {
                                // The request size is the smaller of the chunk size and the
                                // recorded size minus remainingBytes. On the first pass
                                // remainingBytes is 0, and this path needs a size above the chunk
                                // size, so the first request asks for a full chunk.
                                var chunkSize = Math.Min(StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, m_StudioRemoteView.Size - remainingBytes);

                                buffer = m_StudioWebService.Download3DViewChunk(m_Session.SessionID, m_StudioRemoteView.ViewID, fileDownloadID, chunkSize,
                                                                    ref remainingBytes);
                                // A null buffer ends the loop here, whereas the markup downloads
                                // keep looping on one. A remainingBytes of -1 or lower also ends
                                // the loop.
                                if (buffer == null)
                                {
                                    break;
                                }

                                fs.Write(buffer, 0, buffer.Length);

                                totalWritten += buffer.Length;

                                if (pCallback != null)
                                {
                                    pCallback(new DownloadEventArgs(buffer.Length, m_StudioRemoteView.Size, totalWritten));
                                }
                            }
                        }
                        finally
                        {
                            // Finalize is skipped when the start call failed or returned no ID. If
                            // finalize runs and throws, the catch below returns false.
                            if (!string.IsNullOrEmpty(fileDownloadID))
                            {
                                m_StudioWebService.Download3DViewFinalize(m_Session.SessionID, m_StudioRemoteView.ViewID, fileDownloadID);
                            }
                        }
                    }

                    return true;
                }
                catch
                {
                    // This catch also covers exceptions raised by the callback and by the finalize
                    // call.
                    return false;
                }
                
            }
        }

        #endregion IDownloadOperation Interface

        #region Private Members

        private IStudioWebService m_StudioWebService;
        private ISession m_Session;
        private StudioRemoteView m_StudioRemoteView;

        #endregion Private Members
    }
}
