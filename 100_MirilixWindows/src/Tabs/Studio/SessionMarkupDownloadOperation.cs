/*
 * Downloads one session markup to a local file through the web service, choosing a single call or
 * a chunked transfer by the markup's recorded size. A markup larger than the transfer chunk size
 * is fetched by starting a download, pulling chunks until the service signals the end through
 * remainingBytes, and finalizing; a smaller one comes back in one call. Progress is reported after
 * each write, and every exception is turned into a false return.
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
    /// <see cref="IDownloadOperation"/> class for a Session Markup
    /// </summary>
    public class SessionMarkupDownloadOperation : IDownloadOperation
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionMarkupDownloadOperation"/> class.
        /// </summary>
        /// <param name="pStudioWebService">
        /// The <see cref="IStudioWebService"/>.
        /// </param>
        /// <param name="pSession">
        /// The <see cref="ISession"/>.
        /// </param>
        /// <param name="pStudioRemoteMarkup">
        /// <see cref="StudioRemoteMarkup"/> for download.
        /// </param>
        public SessionMarkupDownloadOperation(IStudioWebService pStudioWebService, ISession pSession, StudioRemoteMarkup pStudioRemoteMarkup)
        {
            m_StudioWebService = pStudioWebService;
            m_Session = pSession;
            m_StudioRemoteMarkup = pStudioRemoteMarkup;
        }

        #endregion Constructors

        #region IDownloadOperation Interface

        /// <summary>
        /// Returns false on any exception or on an empty download ID, and leaves the created file
        /// in place, possibly empty or partial. Cancel on the callback's arguments is never read,
        /// so the callback cannot stop the transfer.
        /// </summary>
        public bool Download(string pFullPath, Action<DownloadEventArgs> pCallback)
        {
            byte[] buffer = null;

            // Any existing file is removed first, and FileShare.None then keeps others from
            // opening the new file while it is written.
            if (File.Exists(pFullPath))
            {
                File.Delete(pFullPath);
            }

            using (FileStream fs = new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                try
                {
                    // The test is strict, so a markup of exactly the chunk size takes the
                    // single-call path.
                    if (m_StudioRemoteMarkup.Size > StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD)
                    {
                        string markupDownloadID = m_StudioWebService.DownloadMarkupStart(m_Session.SessionID, m_StudioRemoteMarkup.DocumentID, m_StudioRemoteMarkup.MarkupID);

                        // A null or empty ID means no download was started, so false is returned
                        // and no finalize call is made.
                        if (!string.IsNullOrEmpty(markupDownloadID))
                        {
                            try
                            {
                                long totalWritten = 0;
                                int remainingBytes = 0;
                                int chunkSize = 0;

                                // remainingBytes starts at 0 and each chunk call updates it. The
                                // loop runs until the service sets it to -1 or below, so ending
                                // the loop rests wholly on that value. A null buffer writes
                                // nothing but does not end the loop, and the chunkSize out value
                                // is not used.
                                while (remainingBytes > -1)
                                {
                                    buffer = m_StudioWebService.DownloadMarkupChunk(markupDownloadID, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD,
                                                                                      ref remainingBytes, out chunkSize);
                                    if (buffer != null)
                                    {
                                        fs.Write(buffer, 0, buffer.Length);

                                        totalWritten += buffer.Length;

                                        if (pCallback != null)
                                        {
                                            pCallback(new DownloadEventArgs(buffer.Length, m_StudioRemoteMarkup.Size, totalWritten));
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Once the start call has succeeded, finalize runs whether the
                                // chunk loop finished or threw. If finalize throws, the outer
                                // catch turns that into false.
                                m_StudioWebService.DownloadMarkupFinalize(markupDownloadID);
                            }

                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        buffer = m_StudioWebService.DownloadMarkup(m_Session.SessionID, m_StudioRemoteMarkup.DocumentID, m_StudioRemoteMarkup.MarkupID);
                        // A null buffer from the single call throws here, and the method returns
                        // false.
                        fs.Write(buffer, 0, buffer.Length);

                        if (pCallback != null)
                        {
                            // The single-call path reports once, with the received length as both
                            // the chunk and the running total.
                            pCallback(new DownloadEventArgs(buffer.Length, m_StudioRemoteMarkup.Size, buffer.Length));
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
        private StudioRemoteMarkup m_StudioRemoteMarkup;

        #endregion Private Members
    }
}
