using System;
using Mirilix.Core.RecentsDb;
using Mirilix.Windows.DMS;

namespace Mirilix.Windows.Tabs.FileManager
{
    /// <summary>
    /// A row of the file manager's history: one access of a recent file. It is the file's row (opening, removing and
    /// drawing act on the file); the access only dates it, for the history period it is listed under.
    /// </summary>
    public class RecentItemHistory : RecentItemFile
    {
        private readonly FileAccessDbItem m_oFileAccess;

        public RecentItemHistory(FileAccessDbItem pFileAccess, IWinDMSManager pDMSManager) : base(pFileAccess.RecentFile, null, pDMSManager)
        {
            m_oFileAccess = pFileAccess;
        }

        /// <summary>
        /// The access id is the tick count of the time the file was opened.
        /// </summary>
        public DateTime LastAccessDate
        {
            get { return new DateTime(m_oFileAccess.AccessID); }
        }
    }
}
