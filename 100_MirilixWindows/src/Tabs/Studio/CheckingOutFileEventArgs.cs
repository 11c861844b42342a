/*
 * Cancelable event data for a check-out. Handlers can read the file and the download flag, and can
 * set the Cancel flag inherited from CancelEventArgs.
 */
using System.ComponentModel;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    public class CheckingOutFileEventArgs : CancelEventArgs
    {
        #region Members

        private ProjectFile mProjectFile;
        private bool mEnableDownload;

        #endregion

        #region Constructor

        /// <summary>
        /// pEnableDownload defaults to true, so a caller that passes only the file gets
        /// EnableDownload as true.
        /// </summary>
        public CheckingOutFileEventArgs(ProjectFile pProjectFile, bool pEnableDownload = true)
        {
            ProjectFile = pProjectFile;
            EnableDownload = pEnableDownload;
        }

        #endregion

        #region Public Properties

        public ProjectFile ProjectFile
        {
            get
            {
                return mProjectFile;
            }
            private set
            {
                mProjectFile = value;
            }
        }

        /// <summary>
        /// Like ProjectFile, this is fixed at construction, so a handler cannot change it; it can
        /// only set Cancel.
        /// </summary>
        public bool EnableDownload
        {
            get
            {
                return mEnableDownload;
            }
            private set
            {
                mEnableDownload = value;
            }
        }

        #endregion
    }
}
