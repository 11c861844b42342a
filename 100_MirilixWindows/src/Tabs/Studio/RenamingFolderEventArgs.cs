/*
 * Event data pairing a ProjectFolder with the new name requested for it, and both are fixed at
 * construction.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    public class RenamingFolderEventArgs : EventArgs
    {
        #region Members

        private string mNewFolderName;
        private ProjectFolder mProjectFolder;

        #endregion

        #region Constructor

        /// <summary>
        /// Neither argument is validated, so a null or empty pNewFolderName is stored exactly as
        /// given.
        /// </summary>
        public RenamingFolderEventArgs(string pNewFolderName, ProjectFolder pProjectFolder)
        {
            NewFolderName = pNewFolderName;
            ProjectFolder = pProjectFolder;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Both properties have private setters, so handlers can read the rename request but cannot
        /// alter it.
        /// </summary>
        public string NewFolderName
        {
            get
            {
                return mNewFolderName;
            }
            private set
            {
                mNewFolderName = value;
            }
        }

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
