/*
 * Event data carrying the ProjectFolder of a delete, which is assigned once in the constructor.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    public class DeletingFolderEventArgs : EventArgs
    {
        #region Members

        private ProjectFolder mProjectFolder;

        #endregion

        #region Constructor

        public DeletingFolderEventArgs(ProjectFolder pProjectFolder)
        {
            ProjectFolder = pProjectFolder;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The private setter keeps this read-only to handlers, and a null argument is stored
        /// without any check.
        /// </summary>
        public ProjectFolder ProjectFolder
        {
            get
            {
                return mProjectFolder;
            }
            private set
            {
                mProjectFolder = value;
            }
        }

        #endregion
    }
}
