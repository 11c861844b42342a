using System;


namespace SelviDex
{
    /// <summary>
    /// This object is opened at the start of a Using block and remains active till it
    /// goes out of scope.  When it does the dispose is called which closes open background
    /// documents.
    /// </summary>
    internal class BackgroundDocumentMonitor : IDisposable
    {
        private APlugin m_oPlugin;

        public BackgroundDocumentMonitor(APlugin pPlugin)
        {
            m_oPlugin = pPlugin;
        }

        /// <summary>
        /// Each call closes background documents again. A null plugin fails here, not in the
        /// constructor.
        /// </summary>
        public void Dispose()
        {
            m_oPlugin.CloseBackgroundDocuments();
        }
    }
}
