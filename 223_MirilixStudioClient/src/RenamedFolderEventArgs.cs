/*
 * Event data for a renamed folder. It carries the old path, the new path and the folder object,
 * all fixed at construction. Both paths are plain strings, so handlers can find items filed under
 * the old path.
 */
using System;

namespace Mirilix.Studio.Client
{
    public class RenamedFolderEventArgs : EventArgs
    {
        /// <summary>
        /// The paths are stored as given; nothing here checks that they differ or that either one
        /// is non-null.
        /// </summary>
        public RenamedFolderEventArgs(string pOldFolderPath, string pNewFolderPath, IStudioProjectFolder pProjectFolder)
        {
            m_sOldFolderPath = pOldFolderPath;
            m_sNewFolderPath = pNewFolderPath;
            m_oProjectFolder = pProjectFolder;
        }

        private readonly string m_sOldFolderPath;
        public string OldFolderPath
        {
            get { return m_sOldFolderPath; }
        }

        private readonly string m_sNewFolderPath;
        public string NewFolderPath
        {
            get { return m_sNewFolderPath; }
        }

        private readonly IStudioProjectFolder m_oProjectFolder;
        public IStudioProjectFolder ProjectFolder
        {
            get { return m_oProjectFolder; }
        }
    }
}
