/*
 * Downloads one markup resource of a session to a local file through the web service. Above the
 * transfer chunk size, a download is started, chunks are pulled until the service's remainingBytes
 * value signals the end, and the download is finalized. Otherwise the data arrives in a single
 * call. The callback receives each written length, the recorded size and the running total, and
 * any exception makes the method return false.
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
    /// <see cref="IDownloadOperation"/> class for a Session Markup Resource
    /// </summary>
    public class SessionMarkupResourceDownloadOperation : IDownloadOperation
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionMarkupResourceDownloadOperation"/> class.
        /// </summary>
        /// <param name="pStudioWebService">
        /// The <see cref="IStudioWebService"/>.
        /// </param>
        /// <param name="pSession">
        /// The <see cref="ISession"/>.
        /// </param>
        /// <param name="pStudioRemoteMarkupResource">
        /// <see cref="StudioRemoteMarkupResource"/> for download.
        /// </param>
        public SessionMarkupResourceDownloadOperation(IStudioWebService pStudioWebService, ISession pSession, StudioRemoteMarkupResource pStudioRemoteMarkupResource)
        {
            m_StudioWebService = pStudioWebService;
            m_Session = pSession;
            m_StudioRemoteMarkupResource = pStudioRemoteMarkupResource;
        }

        #endregion Constructors

        #region IDownloadOperation Interface

        /// <summary>
        /// Failure is reported only as false, and the created file remains, possibly empty or
        /// partial. The callback cannot cancel, because Cancel is never checked.
        /// </summary>
        public bool Download(string pFullPath, Action<DownloadEventArgs> pCallback)
        {
            byte[] buffer = null;

            // Deleting first and creating with FileShare.None means the resource goes into a fresh
            // file that no one else can open until the stream closes.
            if (File.Exists(pFullPath))
            {
                File.Delete(pFullPath);
            }

            using (FileStream fs = new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                try
                {
                    // Only a size strictly greater than the chunk size takes the chunked route; a
                    // size equal to it uses the single call.
                    if (m_StudioRemoteMarkupResource.Size > StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD)
                    {
                        // The start call identifies the resource by markup ID and resource ID, not
                        // by document ID.
                        string resourceDownloadID = m_StudioWebService.DownloadMarkupResourceStart(m_Session.SessionID, m_StudioRemoteMarkupResource.MarkupID, m_StudioRemoteMarkupResource.ResourceID);

                        // Without a download ID the method returns false and skips finalize, since
                        // no download exists to finalize.
                        if (!string.IsNullOrEmpty(resourceDownloadID))
                        {
                            try
                            {
                                long totalWritten = 0;
                                int remainingBytes = 0;
                                int chunkSize = 0;

                                // Each chunk call rewrites remainingBytes, and only a value of -1
                                // or lower stops the loop. A null buffer is skipped without ending
                                // the loop, and chunkSize is received but never used.
                                while (remainingBytes > -1)
                                {
                                    buffer = m_StudioWebService.DownloadMarkupResourceChunk(resourceDownloadID, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD,
                                                                                      ref remainingBytes, out chunkSize);
                                    if (buffer != null)
                                    {
                                        fs.Write(buffer, 0, buffer.Length);

                                        totalWritten += buffer.Length;

                                        if (pCallback != null)
                                        {
                                            pCallback(new DownloadEventArgs(buffer.Length, m_StudioRemoteMarkupResource.Size, totalWritten));
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Once a download ID exists, finalize runs whether the chunk loop
                                // finished or threw. A failure of finalize is turned into false.
                                m_StudioWebService.DownloadMarkupResourceFinalize(resourceDownloadID);
                            }

                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        buffer = m_StudioWebService.DownloadMarkupResource(m_Session.SessionID, m_StudioRemoteMarkupResource.MarkupID, m_StudioRemoteMarkupResource.ResourceID);
                        // A null single-call result throws on its Length, and the method returns
                        // false.
                        fs.Write(buffer, 0, buffer.Length);

                        if (pCallback != null)
                        {
                            // One report covers the whole resource, with the received length as
                            // both chunk and total.
                            pCallback(new DownloadEventArgs(buffer.Length, m_StudioRemoteMarkupResource.Size, buffer.Length));
                        }
                    }

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        #endregion IDownloadOperation Interface

        #region Private Members

        private IStudioWebService m_StudioWebService;
        private ISession m_Session;
        private StudioRemoteMarkupResource m_StudioRemoteMarkupResource;

        #endregion Private Members
    }
}
