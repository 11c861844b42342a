/*
 * Event data pairing a ProjectFile with the new name requested for it, and both are fixed at
 * construction.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    public class RenamingFileEventArgs : EventArgs
    {
        #region Members

        private string mNewFileName;
        private ProjectFile mProjectFile;

        #endregion

        #region Constructor

        /// <summary>
        /// Neither argument is validated, so a null or empty pNewFileName is stored exactly as
        /// given.
        /// </summary>
        public RenamingFileEventArgs(string pNewFileName, ProjectFile pProjectFile)
        {
            NewFileName = pNewFileName;
            ProjectFile = pProjectFile;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Both properties have private setters, so handlers can read the rename request but cannot
        /// alter it.
        /// </summary>
        public string NewFileName
        {
            get
            {
                return mNewFileName;
            }
            private set
            {
                mNewFileName = value;
            }
        }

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
