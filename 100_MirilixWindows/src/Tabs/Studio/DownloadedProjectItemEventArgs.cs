/*
 * Event data carrying the ProjectFile of a download, which is assigned once in the constructor.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class DownloadedProjectItemEventArgs : EventArgs
    {
        #region Members

        private ProjectFile mProjectFile;

        #endregion

        #region Constructor

        public DownloadedProjectItemEventArgs(ProjectFile pProjectFile)
        {
            ProjectFile = pProjectFile;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The private setter keeps this read-only to handlers, and a null argument is stored
        /// without any check.
        /// </summary>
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

        #endregion
    }
}
